using SimpleJSON;

/// <summary>
/// 連続ログインボーナスのポップアップ (作りはデイリーと同じ)
/// 閉じるボタンは HomeSceneManager.chain_touch を呼ぶ
/// </summary>
public class ChainLoginWindow : DailyLoginWindow
{
	/// <summary>homeAPI の chainBonus を受け取る</summary>
	public void LoadChainData(JSONNode chain)
	{
		LoadDailyData(chain);
	}
}
