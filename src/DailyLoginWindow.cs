/*
 * Pops the login bonus window open with an animation and a sound, and shows the bonus name when
 * the data has one. It deactivates itself only once the close animation reports closeFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// デイリーログインボーナスのポップアップ
/// 閉じるボタンは HomeSceneManager.daily_touch を呼ぶ
/// </summary>
public class DailyLoginWindow : MonoBehaviour
{
	public WindowAnimation win;
	public Text bonusName;

	void Awake()
	{
		win.closeFinish.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
	}

	/// <summary>homeAPI の loginBonus を受け取る</summary>
	public void LoadDailyData(JSONNode login)
	{
		if (login != null && login["name"] != null)
		{
			bonusName.text = login["name"];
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
