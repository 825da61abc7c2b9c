/*
 * Both scene changes first remove the Live2D model. The confirmation window's object is switched
 * on to open it and switched off by the close-finished listener registered in Awake.
 */
using UnityEngine;
using multi;

/// <summary>
/// サブストーリーへ行く前の確認
/// 宴のデータを読み込み済みならシナリオ選択へ、まだならダウンロードの確認を出す
/// </summary>
public class StoryDownloadWin : MonoBehaviour
{
	/// <summary>「先にストーリーのデータを読み込みます」のウィンドウ</summary>
	public WindowAnimation downloadWin;

	void Awake()
	{
		downloadWin.closeFinish.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
	}

	/// <summary>ストーリーボタン</summary>
	public void StoryButtonClicked()
	{
		// Only the value 1 counts as loaded; any other value opens the confirmation.
		if (SceneDataManager.Instance.PlayerData.isUtageLoadEnd == 1)
		{
			Live2dController.Instance.DeleteLive2D();
			SceneLoadManager.Instance.LoadNextScene(SceneState.ScenarioSelect);
			return;
		}
		gameObject.SetActive(true);
		downloadWin.Init();
		downloadWin.WindowOpenAnimation();
	}

	/// <summary>OK: 宴のデータを読み込むシーンへ (読み終わるとシナリオ選択へ進む)</summary>
	public void DownloadOK()
	{
		Live2dController.Instance.DeleteLive2D();
		SceneLoadManager.Instance.LoadNextScene(SceneState.UtageDialogue);
	}

	/// <summary>キャンセル</summary>
	public void DownloadCancel()
	{
		downloadWin.WindowCloseAnimation();
	}
}
