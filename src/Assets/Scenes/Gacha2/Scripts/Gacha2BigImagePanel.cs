/*
 * Shows a full-size card image on a panel faded through its CanvasGroup. Open activates the panel,
 * loads the card sprite from a cached asset bundle and fades alpha up, enabling interaction only
 * once alpha reaches 1. Close fades alpha down and then disables interaction, while CloseImmediate
 * snaps straight to the hidden, non-interactive state. The sprite load and the fade run in
 * parallel, so the image can appear after the fade has begun.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using torretroLib;
using DataManager;

[RequireComponent (typeof (CanvasGroup))]
public class Gacha2BigImagePanel : MonoBehaviour {

	private Card card;
	private CanvasGroup canvasGroup;

	[SerializeField]
	private Image curtain;

	[SerializeField]
	private Image bigImage;

	[SerializeField]
	private float whiteDuration = 0.3f;

	private void Awake () {
		this.canvasGroup = GetComponent<CanvasGroup> ();
	}

	public void Open (Card card) {
		// 表示オブジェクトを表示状態に
		this.gameObject.SetActive (true);
		// 対象カードを更新
		this.card = card;

		// 演出終了後にボタンの有効化もしてしまう

		StartCoroutine (getSprite (card.SystemName + "_card"));
		//  コルーチンを開始
		StartCoroutine (this.increaseAlpha ());
	}

	public void Close () {
		StartCoroutine (this.Back ());
	}
	/// <summary>
	/// 即座に詳細画面を閉じてしまう
	/// </summary>
	public void CloseImmediate () {
		this.deactivateDetail ();
	}

	/// <summary>
	/// コルーチンで表示オブジェクトをフェードアウトさせます
	/// </summary>
	private IEnumerator Back () {
		yield return StartCoroutine (this.decreaseAlpha ());
	}

	/// <summary>
	/// コルーチンでフェードイン相当の演出
	/// </summary>
	private IEnumerator increaseAlpha () {
		while (this.canvasGroup.alpha < 1.0f) {
			// Each frame adds deltaTime / whiteDuration, so a full fade takes about whiteDuration
			// seconds. At 60 fps and 0.3 s that is roughly 0.056 per frame, about 18 frames.
			float alphaDiff = 1.0f * Time.deltaTime / this.whiteDuration;
			this.canvasGroup.alpha += alphaDiff;
			yield return null;
		}

		this.activateDetail ();
	}
	/// <summary>
	/// Canvasのalphaを1fにして、操作可能に
	/// </summary>
	private void activateDetail () {
		this.canvasGroup.alpha = 1;
		this.canvasGroup.interactable = true;
		this.canvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// コルーチンでフェードアウト相当の演出
	/// </summary>
	private IEnumerator decreaseAlpha () {
		while (this.canvasGroup.alpha > 0.0f) {
			float alphaDiff = 1.0f * Time.deltaTime / this.whiteDuration;
			this.canvasGroup.alpha -= alphaDiff;
			yield return null;
		}

		this.deactivateDetail ();
	}
	/// <summary>
	/// Canvasのalphaを0fにして、操作不可能に
	/// </summary>
	private void deactivateDetail () {
		// Only the CanvasGroup is reset; the GameObject itself stays active.
		this.canvasGroup.alpha = 0;
		this.canvasGroup.interactable = false;
		this.canvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// WWWでアセットから画像を読み込み
	/// </summary>
	private IEnumerator getSprite (string cardl) {
		// The bundle file is <SystemName>_card under the cache path, and the sprite inside it
		// carries the same name plus .png.
		using (var www = new WWW ("file://" + SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + cardl)) {
			yield return www;
			var bundle = www.assetBundle;
			if (bundle != null) {
				bigImage.sprite = bundle.LoadAsset (string.Format ("{0}.png", cardl), typeof(Sprite)) as Sprite;
				// Unload(false) frees the bundle but keeps the loaded sprite in use.
				bundle.Unload (false);
			} else {
				Debug.LogError("Gacha2BigImangePanel: ");
				print ("Fail to Load: " + cardl);
			}
		}
	}
}
