namespace SubStorySelectScene {
	/// <summary>サブストーリー選択画面のウィンドウID (WindowsManager.CtrlDic のキー、WindowsManager.ID と同じ値)</summary>
	public enum Win_ID {
		Scenario = 1,	// ScenarioWindowCtrl
		Story = 2,		// StoryWindowCtrl
		Log = 4,		// TabCtrl (ヘッダーのタブ)
		Summary = 9,	// SummaryWindowCtrl
	}
}
