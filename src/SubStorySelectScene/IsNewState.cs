namespace SubStorySelectScene {
	/// <summary>シナリオの新着状態 (サーバーの isNew)</summary>
	public enum IsNewState {
		None = 0,	// 新着ではない
		New = 1,	// 新着
	}
}
