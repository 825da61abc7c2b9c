/*
 * Builds one stage button from a StageInfo and sends its clicks to the map scene manager.
 * InitButton places the button, uses the event sprite when asked and writes the stage number. It
 * shows one star object per earned star and the bonus marker. It disables the button through
 * ButtonAnimation when not enabled, then hooks the click and activates it. SetParents moves the
 * number text and optional boss image under other transforms. StageEnabled and StageDisabled
 * toggle the button later.
 */
using UnityEngine;
using UnityEngine.UI;
using multi;

public class StageButton : MonoBehaviour {

	/// <summary>
	/// アイコンスプライト
	/// </summary>
	[Header("アイコン画像")]
	public Sprite[] ButtonSprite;

	/// <summary>
	/// アイコンオブジェクト
	/// </summary>
	[Header("ステージ構成オブジェクト")]
	public Image ButtonImage;
	public Text StageNumberText;
	public GameObject[] Stars;
	public GameObject IsBonus;
	public Image BossImage;
	private StageInfo stageInfo;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void InitButton(StageInfo info, bool isEvent, bool isEnable){
		stageInfo = info;
		GetComponent<RectTransform> ().localPosition = new Vector2 (info.PosX, info.PosY);

		if (isEvent) {
			ButtonImage.sprite = ButtonSprite [1];
		}

		StageNumberText.text = info.No.ToString ();
		// Star must not exceed Stars.Length, so a value of 3 shows Stars[0] through Stars[2].
		for(int i = 0; i < info.Star; i++){
			Stars [i].SetActive (true);
		}
		if (info.isBonus == 1) {
			IsBonus.SetActive (true);
		}

		ButtonAnimation anim = GetComponent<ButtonAnimation> ();
		if (!isEnable) {
			anim.ButtonDisable ();
		}
		anim.Event.AddListener (OnClicked);
		gameObject.SetActive (true);
	}

	public void SetParents(Transform num, Transform boss = null){
		StageNumberText.transform.SetParent (num, true);
		if (boss != null) {
			BossImage.gameObject.SetActive (true);
			BossImage.transform.SetParent (boss, false);
		}
	}

	/// <summary>
	/// 本オブジェクト クリック時呼び出し
	/// </summary>
	public void OnClicked ()
	{
		MapSceneManager.manager.StageButtonClick (stageInfo);
	}

	/// <summary>
	/// 選択可能
	/// </summary>
	public void StageEnabled(){
		GetComponent<ButtonAnimation> ().ButtonEnabled ();
	}

	/// <summary>
	/// 選択不可
	/// </summary>
	public void StageDisabled(){
		GetComponent<ButtonAnimation> ().ButtonDisable ();
	}
}
