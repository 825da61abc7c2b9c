using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// 連続ログインボーナスのポップアップ
/// 閉じるボタンは HomeSceneManager.chain_touch を呼ぶ
/// </summary>
public class ChainLoginWindow : MonoBehaviour
{
	public WindowAnimation win;
	public Text bonusName;

	JSONNode _chain;

	void Awake()
	{
		win.closeFinish.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
	}

	/// <summary>homeAPI の chainBonus を受け取る</summary>
	public void LoadChainData(JSONNode chain)
	{
		_chain = chain;
		if (chain != null && chain["name"] != null)
		{
			bonusName.text = chain["name"];
		}
	}

	public void Set_WindowActive()
	{
		win.Init();
		gameObject.SetActive(true);
		win.WindowOpenAnimation();
		GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.special);
	}

	public void Set_WindowInActive()
	{
		win.WindowCloseAnimation();
	}
}
