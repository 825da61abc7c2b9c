namespace GameScene.Info
{
	/// <summary>ギミックの見た目の種類 (GimmickInfo, GimmickRender)</summary>
	public enum GimmickType
	{
		Block,
		Crack,
		Cloud,
		Wall,
	}
}
