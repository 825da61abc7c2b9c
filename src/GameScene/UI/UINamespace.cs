namespace GameScene.UI
{
	/// <summary>Gimmick.cs が using する名前空間。ここの型は使っていない</summary>
	internal static class UINamespace
	{
	}
}
