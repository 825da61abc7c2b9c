namespace GameScene.Manager
{
	/// <summary>ギミックが出すパーティクル</summary>
	public class EffectManager
	{
		/// <summary>PieceManager のパーティクル表 (particleList) の番号</summary>
		public enum ParticleType
		{
			EaterEat = 24,		// hit_par: ドーナツを食べた
			EaterDeath = 61,	// eater_left_par: 食べて去る
			EaterDead = 62,		// eater_reborn_par: 現れる (生成・復活)
		}
	}
}
