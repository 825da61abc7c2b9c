namespace GameScene.Particle
{
	/// <summary>Gimmick.cs が using する名前空間。パーティクルは PieceManager が出す</summary>
	internal static class ParticleNamespace
	{
	}
}
