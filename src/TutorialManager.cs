/*
 * Shows tutorial slides one at a time. For each name it loads an asset bundle from the game's
 * cache path, puts that bundle's sprite named after it plus .png on the image, and waits for a tap
 * before going on. StartTutorial only runs StartGimmickTutorial. The curtain is optional, but the
 * slide image must be set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using multi;

/// <summary>チュートリアルのスライド。名前のアセットバンドルの画像を一枚ずつ出し、タップで次へ進む</summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>スライドを出す画像</summary>
	[SerializeField]
	private Image slideImage;

	/// <summary>スライドの後ろの幕</summary>
	[SerializeField]
	private GameObject curtain;

	private bool tapped;

	/// <summary>スライドのタップ (ボタンの onClick から)</summary>
	public void OnTapSlide()
	{
		tapped = true;
	}

	/// <summary>ギミックの説明スライドを順に出す。最後の一枚を閉じたら終わり</summary>
	public IEnumerator StartGimmickTutorial(List<string> slideNames)
	{
		if (slideNames == null || slideNames.Count == 0)
		{
			yield break;
		}
		if (curtain != null) curtain.SetActive(true);
		slideImage.gameObject.SetActive(true);
		for (int i = 0; i < slideNames.Count; i++)
		{
			yield return StartCoroutine(loadSlide(slideNames[i]));
			// Drops any tap made while the slide was loading, so each slide needs a fresh tap.
			tapped = false;
			// 押しっぱなしのタップで飛ばさないよう1フレーム待つ
			yield return null;
			yield return new WaitUntil(() => tapped || Input.GetMouseButtonDown(0));
			GameAudioManager.Instance.AudioPlay(SEType.Button, GameAudioManager.GetTapSE());
		}
		slideImage.gameObject.SetActive(false);
		if (curtain != null) curtain.SetActive(false);
	}

	/// <summary>マップのチュートリアル。ファイル名のスライドを順に出す</summary>
	public IEnumerator StartTutorial(List<string> files)
	{
		yield return StartCoroutine(StartGimmickTutorial(files));
	}

	// WWWでの読み込み
	IEnumerator loadSlide(string filename)
	{
		using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
		{
			yield return www;
			AssetBundle bundle = www.assetBundle;
			if (bundle != null)
			{
				slideImage.sprite = bundle.LoadAsset<Sprite>(filename + ".png");
				// Unload(false) frees the bundle but keeps the sprite just loaded from it on the
				// image.
				bundle.Unload(false);
			}
			else
			{
				// On a failed load the previous sprite stays shown, and the loop still waits for a
				// tap.
				Debug.LogError("TutorialManager: Fail to Load: " + filename);
			}
		}
	}
}
