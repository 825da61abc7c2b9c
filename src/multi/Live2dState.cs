/*
 * A flag set, so Home and Game together make 3, and None is 0.
 */
namespace multi
{
	/// <summary>Live2Dキャラクターを表示しているシーン</summary>
	[System.Flags]
	public enum Live2dState
	{
		None = 0,
		Home = 1,
		Game = 2,
	}
}
