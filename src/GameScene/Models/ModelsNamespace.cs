namespace GameScene.Models
{
	/// <summary>Trafficker が using する名前空間。ここの型は使っていない</summary>
	internal static class ModelsNamespace
	{
	}
}
