namespace SubStorySelectScene {
	/// <summary>シナリオの開放状態 (サーバーの isOpen)</summary>
	public enum OpenState {
		Close = 0,	// 未開放
		Open = 1,	// 開放済み
	}
}
