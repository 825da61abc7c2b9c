/*
 * Runs a scripted tutorial on top of the party select screen. It first loads three sprites from
 * cached asset bundles. It then runs five phase coroutines one after another, each awaited before
 * the next starts. The phases dim or clear a curtain, move parts of the real UI under highlight
 * windows, animate pointing fingers and wait for taps. At the end it records tutorial progress 4
 * in PlayerPrefs and in the player data, clears card sprites and loads the Home scene.
 */
using UnityEngine;
using System.Collections;
using Dialogue;
using DG.Tweening;
using multi;
using torretroLib;
using Tutorial;
using PartySelectScene;
using LoadAsset;
using UnityEngine.UI;
using SimpleJSON;

public class Tutorial_PartySelect : MonoBehaviour {
	private MapSceneManager mapMana;

	public GameObject DialogueSet;
	public Image Curtain;
	public WindowAnimation win;

	[Header("チビキャラ情報")]
	public Transform ChibiCharaTrans;
	public string charaName = "imaoji_fukidashi_tutorial";
	/// <summary>
	/// Indexes 0 to 3 are read across Init, Phase2, Phase3 and Phase5, so at least four lines are
	/// needed.
	/// </summary>
	public string[] serifs;

	[Header("フェーズ3関係")]
	public Transform phase3Win;
	public Image Finger_phase3;
	public Transform RootOfParty;
	public Transform RootOfArrow;
	public Transform TrueRootOfParty;

	[Header("フェーズ5関係")]
	public Image Finger_phase5;
	public Transform phase5Win;
	public Transform RootOfHomeChara;
	public Image TapToNext;

	ChibiCharaClass chibi;
	Sprite[] BundleSprite = new Sprite[1];
	/// <summary>
	/// Cached once and reused on every yield; halfWait lasts 0.2 seconds.
	/// </summary>
	WaitForSeconds oneWait = new WaitForSeconds(1);
	WaitForSeconds halfWait = new WaitForSeconds(0.2f);
	
	void Start () {
		// Init has to run first because every phase uses chibi and the hidden start colours set
		// there.
		Init();
		StartCoroutine(MapTutorialProcessCo());
	}
	
	void Init () {
		mapMana = MapSceneManager.manager;
		chibi = new ChibiCharaClass(ChibiCharaTrans);
		chibi.ChangeText(serifs[0]);
		
		// The screen starts fully black, and Phase1 fades it out after the opening dialogue.
		Curtain.color = Color.black;
		Finger_phase3.color = new Color(1f, 1f, 1f, 0);
		Finger_phase5.color = new Color(1f, 1f, 1f, 0);
		TapToNext.color = new Color(1f, 1f, 1f, 0);

		win.gameObject.SetActive(false);
	}
	
	IEnumerator MapTutorialProcessCo () {
		// Loading finishes before any phase, so BundleSprite[0] is filled by the time Phase3 and
		// Phase5 assign it.
		yield return StartCoroutine(LoadTutorialResourceCo());
		
		yield return StartCoroutine(Phase1 ());
		yield return StartCoroutine(Phase2 ());
		yield return StartCoroutine(Phase3 ());
		yield return StartCoroutine(Phase4 ());
		yield return StartCoroutine(Phase5 ());
		
		// The progress is written both to disk and to the in-memory player data, so this session
		// and the next launch see the same value.
		PlayerPrefs.SetInt("istutorial", 4);
		SceneDataManager.Instance.PlayerData.isTutorial = 4;
		PlayerPrefs.Save ();
		CardListViewManager.cardList.CardSpriteClear();
		SceneLoadManager.Instance.LoadNextScene(SceneState.Home);
	}
	
	IEnumerator Phase1 () {
		GameObject obj = Instantiate(DialogueSet) as GameObject;
		yield return StartCoroutine(obj.GetComponent<mDialogueManager>().StartDialogue("tutorial6", false, false));
		
		Curtain.DOFade(0, 1);
		
		yield return oneWait;
		yield return oneWait;
		// Together these wait 2.2 seconds, which covers the 1 second curtain fade.
		yield return halfWait;
	}
	
	IEnumerator Phase2 () {
		win.Init();
		win.WindowOpenAnimation();
		Curtain.DOFade(0.75f, 1);
		
		yield return oneWait;
		
		while(true){
			// GetMouseButton is true for as long as the button is held, so this loop passes on any
			// held press, not only a new click.
			if(Input.GetMouseButton(0)){
				break;
			}
			yield return null;
		}
		chibi.ChangeText(serifs[1]);
		// The one-second gap keeps a single short press from satisfying both tap loops.
		yield return oneWait;
		
		while(true){
			if(Input.GetMouseButton(0)){
				GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap);
				break;
			}
			yield return null;
		}

		win.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
		Curtain.DOFade(0, 0.5f);
		
		yield return halfWait;
	}
	
	IEnumerator Phase3 () {
		phase3Win.gameObject.SetActive(true);
		Finger_phase3.sprite = BundleSprite[0];
		
		// Each SetAsFirstSibling moves the part to the front of the child list. The party
		// therefore ends first and the arrow second, both drawn behind phase3Win's own children
		// such as the finger.
		RootOfArrow.SetParent(phase3Win, false);
		RootOfArrow.SetAsFirstSibling();
		RootOfParty.SetParent(phase3Win, false);
		RootOfParty.SetAsFirstSibling();
		
		float h = Finger_phase3.rectTransform.anchoredPosition.y;
		// Bobs the finger 3 units up and back once a second, looping with no end.
		Finger_phase3.rectTransform.DOAnchorPosY(
			(h + 3),
			1).SetLoops(-1, LoopType.Yoyo);
		Finger_phase3.DOFade(1, 0.5f);
		
		yield return halfWait;
		
		Curtain.DOFade(0.75f, 0.5f);
		yield return oneWait;
		
		chibi.ChangeText(serifs[2]);
		yield return oneWait;
		yield return halfWait;
		Curtain.DOFade(0, 0.5f);
		yield return halfWait;
		
		// Passing false keeps the local layout values when the parts return to their normal
		// parent.
		RootOfParty.SetParent(TrueRootOfParty, false);
		RootOfArrow.SetParent(TrueRootOfParty, false);
		Finger_phase3.DOFade(0, 0.5f);
		yield return oneWait;
	}
	
	IEnumerator Phase4 () {
		win.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
		Curtain.DOFade(0.75f, 0.5f);
		yield return oneWait;
		
		while(true){
			if(Input.GetMouseButton(0)){
				break;
			}
			yield return null;
		}
		phase3Win.gameObject.SetActive(false);
	}
	
	IEnumerator Phase5 () {
		phase5Win.gameObject.SetActive(true);
		chibi.ChangeText(serifs[3]);
		Finger_phase5.sprite = BundleSprite[0];
		
		// The home character starts at 0.6 alpha and fades to fully opaque over 0.5 seconds once
		// it is moved into the highlight window.
		RootOfHomeChara.GetComponent<Image>().color = new Color(1,1,1,0.6f);
		RootOfHomeChara.SetParent(phase5Win, false);
		RootOfHomeChara.SetAsFirstSibling();
		
		RootOfHomeChara.GetComponent<Image>().DOFade(1, 0.5f);
		yield return halfWait;
		
		float h = Finger_phase5.rectTransform.anchoredPosition.y;
		Finger_phase5.rectTransform.DOAnchorPosY(
			(h + 3),
			1).SetLoops(-1, LoopType.Yoyo);
		Finger_phase5.DOFade(1, 0.5f);
		
		yield return oneWait;
		yield return halfWait;
		// Pulses the prompt between its current alpha and 1 every second, with no end to the loop.
		TapToNext.DOFade(1,1).SetLoops(-1, LoopType.Yoyo);
		yield return halfWait;
		
		while(true){
			if(Input.GetMouseButton(0)){
				GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.tap);
				break;
			}
			yield return null;
		}
	}
	
	IEnumerator LoadTutorialResourceCo()
	{
		yield return StartCoroutine (setTutorialImg (charaName));
		yield return StartCoroutine (setTapToNext ("tap_to_next_tutorial"));
		yield return StartCoroutine (GetSprite ("finger_tutorial", 0));
	}
	
	IEnumerator setTutorialImg(string filename)
	{
		using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename)){
			yield return www;
			var bundle = www.assetBundle;
			if (bundle != null){
				chibi.ChibiCharaSprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", filename));
				bundle.Unload (false);
			} else {
				Debug.LogError("TutorialManager:");
				print ("Fail to Load: " + filename);
			}
		}
	}
	
	IEnumerator setTapToNext(string filename)
	{
		using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename)){
			yield return www;
			var bundle = www.assetBundle;
			if (bundle != null){
				TapToNext.sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", filename));
				// Resizes the image to the sprite's pixel size.
				TapToNext.SetNativeSize();
				bundle.Unload (false);
			} else {
				Debug.LogError("TutorialManager:");
				print ("Fail to Load: " + filename);
			}
		}
	}
	
	IEnumerator GetSprite(string file, int num)
	{
		using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file)){
			yield return www;
			var bundle = www.assetBundle;
			if (bundle != null){
				// BundleSprite has one slot, so num can only be 0.
				BundleSprite[num] = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", file));
				bundle.Unload (false);
			} else {
				Debug.LogError("Tutorial: ");
				print ("Fail to Load: " );
			}
		}
	}
}
