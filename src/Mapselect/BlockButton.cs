/*
 * Sets up one block icon on the map from a BlockInfo and passes its clicks to the map scene
 * manager. InitButton must run first. It stores the info, places the icon, swaps in the event
 * sprites and shows the unlocked book when the block is released. It then hooks the click and
 * activates the object. BlockRelease and IsCelebrate later change the same icon in place.
 */
using UnityEngine;
using UnityEngine.UI;
using multi;

public class BlockButton : MonoBehaviour {

	/// <summary>
	/// アイコンスプライト
	/// </summary>
	[Header("アイコン画像")]
	public Sprite[] BookSprite;
	public Sprite CheckButtonSprite;
	public Sprite EventArrowSprite;

	/// <summary>
	/// アイコンオブジェクト
	/// </summary>
	[Header("ステージ構成オブジェクト")]
	public Image ArrowImg;
	public Image ButtonImg;
	public Image BookImg;
	private BlockInfo blockInfo;
	public ParticleSystem particle;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void InitButton(bool isEvent, BlockInfo info){
		blockInfo = info;
		GetComponent<RectTransform> ().localPosition = new Vector2 (info.PosX, info.PosY);

		if (isEvent) {
			ArrowImg.sprite = EventArrowSprite;
			ButtonImg.sprite = CheckButtonSprite;
		}
		// IsRelease 1 means released, and index 1 of BookSprite is the unlocked book, so the array
		// needs at least two sprites.
		if (info.IsRelease == 1) {
			BookImg.sprite = BookSprite [1];
		}

		// イベントハンドラー登録
		Button button = GetComponent<Button> ();
		// Each call adds one more listener, so a second InitButton on the same object makes one
		// click call BlockWindowClick twice.
		button.onClick.AddListener (OnClicked);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 本オブジェクト クリック時呼び出し
	/// </summary>
	public void OnClicked ()
	{
		MapSceneManager.manager.BlockWindowClick (blockInfo);
	}

	/// <summary>
	/// 本のロックを解除する
	/// </summary>
	public void BlockRelease(){
		BookImg.sprite = BookSprite [1];
	}

	/// <summary>
	/// エンディング再生済みの場合、エフェクト再生
	/// </summary>
	public void IsCelebrate(){
		particle.Play ();
		Debug.Log ("BlockButton: Particle Play");
	}
}
