/*
 * Runs the card detail screen that opens from the result list. Open fills the character image,
 * affiliation badge and data widgets, then hides the big-image panel and plays a white flash.
 * First the white overlay fades in, then the detail CanvasGroup starts fading in, and the overlay
 * fades out while that fade continues. Going back mirrors this with a fade-out, and AppearBigImage
 * hands the stored card to the big-image panel. The CanvasGroup must already be on this object,
 * because Awake only looks it up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DataManager;
using Gacha;
using torretroLib;

	//resultで選んだカードの詳細データを表示する
public class Gacha2DetailMenuCtrl : SingletonMonoBehaviour<Gacha2DetailMenuCtrl> {

	public Sprite[] SkillLevelNumbers;
	public Sprite[] LevelNumbers;
	public Sprite[] GaugeNumbers;
	public Sprite[] SkillPowerNumbers;

	public Sprite[] ForNumberOfCard;
	public Sprite[] AffiliationSet;

	[SerializeField]
	private Gacha2DetailCardData data;

	[SerializeField]
	private Image white;
	private CanvasGroup canvasGroup;
	private Card card;

	[SerializeField]
	private Image affiliation;

	[SerializeField]
	private Image characterImage;

	[SerializeField]
	private Gacha2BigImagePanel bigImagePanel;

	[SerializeField]
	private float whiteDuration = 0.3f;

	void Awake () {
		this.canvasGroup = GetComponent<CanvasGroup> ();
	}

	public void Open (Card card) {
		this.card = card;
		this.setCardInfo (card);
		StartCoroutine (this.gotoDetail ());
	}

	void setCardInfo (Card card) {
		StartCoroutine (this.setCardResource (this.characterImage, card));

		// card.affiliation is used directly as an index, so it must lie within AffiliationSet.
		this.affiliation.sprite = this.AffiliationSet [card.affiliation];

		data.setCard (card);
	}

	/// <summary>
	/// WWWでキャラ画像切り抜きを読み込んで表示
	/// </summary>
	IEnumerator setCardResource (Image image, Card card) {
		// Loads <SystemName>_card from temporaryCachePath/cache; the sprite inside is that name
		// plus .png.
		using (var www = new WWW ("file://" + Application.temporaryCachePath + "/cache/" + card.SystemName + "_card")) {
			yield return www; var bundle = www.assetBundle;
			if (bundle != null) {
				image.sprite = bundle.LoadAsset (string.Format ("{0}.png", card.SystemName + "_card"), typeof(Sprite)) as Sprite;
				bundle.Unload (false);
			}
			else {
				Debug.LogError("Gacha2DetailMenuCtrl: ");
				print ("Fail to Load: " + card.SystemName);
			}
		}
	}

	//各カードの詳細情報に行く
	/// <summary>
	/// UI演出とともに遷移する
	/// </summary>
	IEnumerator gotoDetail () {
		// 拡大した画像を最初から表示しないように非表示先行
		this.bigImagePanel.CloseImmediate ();
		// ホワイトインする
		yield return StartCoroutine (this.whiteIn ());
		// This is not awaited, so the panel fade-in runs while whiteOut clears the overlay.
		StartCoroutine (this.increaseAlpha ());
		yield return StartCoroutine (this.whiteOut ());
	}

	public void OnTapBack () {
		StartCoroutine (this.goBackToResult ());
	}
	IEnumerator goBackToResult () {
		yield return StartCoroutine (this.whiteIn ());
		StartCoroutine (this.decreaseAlpha ());
		yield return StartCoroutine (this.whiteOut ());
	}
	IEnumerator whiteIn () {
		// The overlay catches raycasts while it fades, blocking taps on what lies beneath; it is
		// released once its alpha reaches 1.
		this.white.raycastTarget = true;
		while (this.white.color.a < 1.0f) {
			// Each frame adds deltaTime / whiteDuration to alpha, so 0.3 s spans about 18 frames
			// at 60 fps.
			Color alphaDiff = new Color (0, 0, 0, 1.0f * Time.deltaTime / this.whiteDuration);
			this.white.color += alphaDiff;
			yield return null;
		}
		this.white.raycastTarget = false;
	}
	IEnumerator whiteOut () {
		this.white.raycastTarget = true;
		while (this.white.color.a > 0.0f) {
			Color alphaDiff = new Color (0, 0, 0, 1.0f * Time.deltaTime / this.whiteDuration);
			this.white.color -= alphaDiff;
			yield return null;
		}
		this.white.raycastTarget = false;
	}

	/// <summary>
	/// コルーチンでフェードイン相当の演出
	/// </summary>
	IEnumerator increaseAlpha () {
		while (this.canvasGroup.alpha < 1.0f) {
			float alphaDiff = 1.0f * Time.deltaTime / this.whiteDuration;
			this.canvasGroup.alpha += alphaDiff;
			yield return null;
		}

		this.activateDetail ();
	}
	/// <summary>
	/// Canvasのalphaを1fにして、操作可能に
	/// </summary>
	void activateDetail () {
		this.canvasGroup.alpha = 1;
		this.canvasGroup.interactable = true;
		this.canvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// コルーチンでフェードアウト相当の演出
	/// </summary>
	IEnumerator decreaseAlpha () {
		// Interaction is cut before the fade starts, so taps are ignored while the panel
		// disappears.
		this.canvasGroup.interactable = false;
		this.canvasGroup.blocksRaycasts = false;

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
	void deactivateDetail () {
		this.canvasGroup.alpha = 0;
		this.canvasGroup.interactable = false;
		this.canvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// 表を押すと裏の画像が出て来る演出を
	/// </summary>
	public void AppearBigImage () {
		this.bigImagePanel.gameObject.SetActive (true);
		// Open also activates the panel, and it uses the card stored by the last Open on this
		// controller.
		this.bigImagePanel.Open (card);
	}
}
