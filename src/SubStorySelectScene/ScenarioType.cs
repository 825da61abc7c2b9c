namespace SubStorySelectScene {
	/// <summary>シナリオの種類 (ScenarioInfo.scenarioType に入る値、SubstoryDataSender.ScenarioType と同じ並び)</summary>
	public enum ScenarioType {
		Main = 0,	// メインシナリオ
		Bonds = 1,	// 絆シナリオ
		Event = 2,	// イベントシナリオ
	}
}
