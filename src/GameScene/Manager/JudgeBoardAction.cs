/*
 * Nests board-action types; only the fall particle depth enum is defined here.
 */
namespace GameScene.Manager
{
	/// <summary>盤面の動き</summary>
	public class JudgeBoardAction
	{
		/// <summary>落下</summary>
		public class Fall
		{
			/// <summary>パーティクルの奥行き (z)。正の値はピースの奥</summary>
			public enum ParticlePos
			{
				backGround_3 = 3,
			}
		}
	}
}
