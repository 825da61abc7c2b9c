/*
 * Drives the dialog for unlocking a map block: BlockWindow_Active shows a curtain and either the
 * released window or a check window whose star button works only with enough stars, and the
 * crystal window can replace it. BlockAPI posts the unlock request; on success blockAPIFinish
 * stores the new crystal total, tells MapSceneManager the block is released and runs a dialogue,
 * plus an end roll when flagged, before the release animation. The close paths all end in
 * fadeOutCurtain, whose completion hides the window and lets BlockAPI be tapped again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Dialogue;
using SimpleJSON;
using LitJson;
using DG.Tweening;
using multi;

public class BlockWindow : MonoBehaviour {

	/// <summary>
	/// Block currently shown; set by BlockWindow_Active and read by the API call and the dialogue.
	/// </summary>
	private BlockInfo block;
	public GameObject DialogueSet;

	public MapEndrollManager endrollWin;

	[Header("ウインドウ")]
	public Image Curtain; // カーテンレール

	public GameObject CheckWin;

	public GameObject CheckedWin;
	public GameObject CrystalWin;

	[Header("その他")]
	public GameObject StarButton;

	public Text allStarNum;
	public Text starNum;
	public Text crystalNum;

	public AudioClip checkedSound;

	WaitForSeconds waitThree = new WaitForSeconds(0.3f);

	private int allStar;

  	/// <summary>
  	/// Animators are looked up on first use; CheckwinAnim is set only when an unreleased block is
  	/// opened.
  	/// </summary>
  	WindowAnimation CheckwinAnim;
  	WindowAnimation CheckedWinAnim;
  	WindowAnimation CrystalWinAnim;

	// Blockのウインドウ
	/// <summary>
	/// BlockWindowを開く.
	/// </summary>
	/// <param name="_block">Block.</param>
	public void BlockWindow_Active(BlockInfo _block, int _allStar){
		gameObject.SetActive (true);

		block = _block;
		allStar = _allStar;

		fadeInCurtain ();

		// An already released block skips the check window and shows only the released window over
		// the curtain.
		if (block.IsRelease == 1) {
			CheckedWindow_Active ();
			return;
		}

		if (!CheckwinAnim) {
			CheckwinAnim = CheckWin.GetComponent<WindowAnimation> ();
		}


		// Example: with 12 stars and a block needing 15, the button is greyed to 0.7 and its
		// Button disabled, leaving only the crystal route.
		if (allStar >= block.Star) {
			// globalStarが必要な数習得している時だけ使えるように
			StarButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
			StarButton.GetComponent<Button> ().enabled = true;
			starNum.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
		} else {
			StarButton.GetComponent<Image> ().color = new Color (0.7f, 0.7f, 0.7f, 1f);
			StarButton.GetComponent<Button> ().enabled = false;
			starNum.GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
		}

		allStarNum.text = _allStar.ToString ();

		starNum.text = _block.Star.ToString ();
		crystalNum.text = _block.Crystal.ToString ();

		// Init is called before every open here, while the checked and crystal windows call it
		// only once.
		CheckwinAnim.Init ();
		CheckwinAnim.WindowOpenAnimation ();
	}

	public void BlockWindow_InActive(){
    	CheckwinAnim.WindowCloseAnimation ();  // CheckWinを上に
		fadeOutCurtain ();
	}

	/// <summary>
	/// CheckedWindowを開く.
	/// </summary>
	public void CheckedWindow_Active(){
		if (CheckedWinAnim == null) {
			CheckedWinAnim = CheckedWin.GetComponent<WindowAnimation> ();
			CheckedWinAnim.Init ();
		}

		CheckedWinAnim.WindowOpenAnimation ();
	}

	public void CheckedWindow_InActive(){
		CheckedWinAnim.WindowCloseAnimation ();
		fadeOutCurtain ();
	}

	/// <summary>
	/// CrystalWindowを開く.
	/// </summary>
	public void CrystalWindow_Active(){
		CheckwinAnim.WindowCloseAnimation ();  // CheckWinを上に
		if (CrystalWinAnim == null) {
			CrystalWinAnim = CrystalWin.GetComponent<WindowAnimation> ();
			CrystalWinAnim.Init();
		}

		CrystalWinAnim.WindowOpenAnimation ();
	}

	public void CrystalWindow_InActive(){
		CrystalWinAnim.WindowCloseAnimation ();
		fadeOutCurtain ();
	}

	/// <summary>
	/// Set when the server confirms a release, so GoNext plays the release animation once after the
	/// dialogue.
	/// </summary>
	bool isNowReleased = false;
	public void GoNext(){
		if (isNowReleased) {
			// 開封
			MapSceneManager.manager.BlockReleaseAnimation ();
			isNowReleased = false;
		}
	}
		
	public void StartDialogue(){ StartCoroutine (DialogueStart ()); }

	bool isTap = false;
	/// <summary>
	/// type 0 unlocks with stars and 1 with crystals; isTap ignores further taps until onFinish
	/// clears it.
	/// </summary>
	public void BlockAPI(int type){
		if (isTap) {return;}
		isTap = true;
		if(type == 1){  // crystalで解除の場合
			CrystalWinAnim.WindowCloseAnimation ();
		}else{
			CheckwinAnim.WindowCloseAnimation ();  // CheckWinを上に
		}

		// uid goes as its own field, and mapId, blockId and isCrystal go as one JSON string in
		// params.
		JsonData json = new JsonData ();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("uid",SceneDataManager.Instance.PlayerData.Uid);
		json["mapId"] = SceneDataManager.Instance.StageData.MapId;
		json["blockId"] = block.ID;
		if(type == 0){ //Star
			json["isCrystal"] = 0;
		} else { //Crystal
			json["isCrystal"] = 1;
		}

		wwwForm.AddField("params",json.ToJson());

		StartCoroutine(NetworkManager.Post(blockAPIFinish, wwwForm,"blockReleaseAPI",(int)NetworkManager.Header.ADVENTURE));

	}
	void blockAPIFinish(JSONNode data){
		// エラー判定
		if(!SceneDataManager.Instance.checkError.APIErrorCheck(data,SceneState.Map,"","")){
			fadeOutCurtain ();
			return;
		}
		// サウンド
		AudioPlayer ap = this.GetComponent<AudioPlayer> ();
		if (ap) {
			ap.AudioPlay (AudioPlayer.SoundType.special);
		}

		// The player's crystal count is replaced by the total the server returns.
		SceneDataManager.Instance.PlayerData.CurCrystal = data ["player"] ["crystal"].AsInt;

		isNowReleased = true;
		MapSceneManager.manager.BlockRelease ();

		StartDialogue ();
	}

	public void fadeInCurtain(){
		Curtain.gameObject.SetActive (true);
		// The curtain reaches 75% opacity over 0.5 s.
		Curtain.DOFade (0.75f, 0.5f);
	}
	public void fadeOutCurtain(){
		Curtain.DOFade (0f, 0.7f).OnComplete (onFinish);
	}
	/// <summary>
	/// Runs when the curtain fade-out ends; the only place isTap is reset.
	/// </summary>
	void onFinish(){
		Curtain.gameObject.SetActive (false);
		gameObject.SetActive (false);
		isTap = false;
	}
		
	IEnumerator DialogueStart(){
		int stageNum = block.ID;

		MapSceneManager.manager.DontAllowTouch.SetActive (true);
		MapSceneManager.manager.FadeBGM (0f);
		if(isNowReleased){
			// After a release the curtain goes fully opaque during the dialogue.
			Curtain.DOFade (1f, 0.5f);
		}

		// 会話表示
		GameObject obj = Instantiate(DialogueSet) ; 
		// Waits until the dialogue named from the block ID ends, e.g. ID 3 → "main3_10c".
		yield return StartCoroutine(obj.GetComponent<mDialogueManager>().StartDialogue("main" + stageNum + "_10c", false, false));

		if (block.isEndroll == 1) {//エンドロール
			yield return StartCoroutine (endrollWin.EndrollCo());
		}

		if(isNowReleased){
			// The 0.7 s fade-out deactivates this object at its end, which stops its coroutines;
			// the 0.3 s wait below ends first, so GoNext still runs.
			fadeOutCurtain ();
		}

		MapSceneManager.manager.FadeBGM (1f);
		MapSceneManager.manager.DontAllowTouch.SetActive (false);
		yield return waitThree;
		GoNext ();
	}

}
