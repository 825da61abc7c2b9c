namespace GameScene.Gimmick
{
	/// <summary>Board, Bell が using する名前空間。型 Gimmick は GameScene.Object にある (ここに Gimmick という名前の型を置かないこと)</summary>
	internal static class GimmickNamespace
	{
	}
}
