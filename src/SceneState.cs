/// <summary>シーンの種類 (名前はシーン名)</summary>
public enum SceneState
{
	/// <summary>
	/// Passed by Purchaser.PaymentFinish as the scene argument of the payment error check.
	/// </summary>
	None,
	Title,
	DLSplash,
	Movie,
	Home,
	Map,
	Game,
	Gacha,
	PartySelect,
	ScenarioSelect,
	Novel,
	UtageDialogue,
	Prologue,
	GachaResult,
}
