namespace GameScene.Manager
{
	/// <summary>パズルの状態。GameManager.curState が持つ</summary>
	public enum GameState
	{
		Playing,				// 操作できる
		Pause,					// ポーズ中
		Lose,					// 負け
		Skill,					// スキル演出中 (盤面操作不可)
		Tutorial,				// チュートリアル中
		Win,					// クリア
		DropAndSpawn,			// 落下・生成中
		WaitingInputInSkill,	// スキルの対象ピースのタップ待ち
	}
}
