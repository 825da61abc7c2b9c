namespace multi
{
	/// <summary>Live2Dキャラを出している場面 (ホームとパズルでモーションとタップの動きが変わる)</summary>
	[System.Flags]
	public enum Live2dState
	{
		Home = 1,
		Game = 2,
	}
}
