/*
 * Runs the party-select tutorial step, or hides itself when the player's tutorial progress is
 * already 4 or more. Start launches StartDialogue, which loads the finger sprite from a cached
 * asset bundle, plays a dialogue and then starts a frame counter that Update advances. At frame
 * 100 the counter stops and StartTutorialSlide dims the curtain and activates
 * TutorialLittleCharacter. WaitFinger then polls that component's state, lifts the party scroll
 * above the curtain for two seconds, and calls FingerStart once state reaches 3. FingerStart
 * resumes counting from 200 so the finger fades in. At frame 260 WaitFinish starts; it records
 * progress 4, clears the sprites and loads the Home scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Dialogue;
using multi;
using torretroLib;

public class PartySelectTutorial : MonoBehaviour {

	public GameObject DialogueSet;

	public GameObject Finger;
	public GameObject Finger1;

	public GameObject Curtain;
	public GameObject PartyScroll;
	public GameObject PartyScrollOriginalParent;

	public GameObject HomeCharacter;

	/// <summary>
	/// Holds sprites loaded by GetSprite, indexed by its num argument; slot 0 receives the finger
	/// sprite, and WaitFinish clears every slot before leaving the scene.
	/// </summary>
	public Sprite[] BundleSprite = new Sprite[1];

	private int count = 0;
	private bool countmode = false;

	/// <summary>
	/// Frame thresholds for count in Update: the dialogue pause ends at 100, the finger fades in
	/// while count is between 101 and 219, and the finish wait starts at 260.
	/// </summary>
	private int waittime = 100;
	private int fingerappear = 220;
	private int fingertime = 260;

	private float defaultalpha = 0.5882353f;

	/// <summary>
	/// Added to the finger's alpha on each frame of the fade window, so an alpha starting at 0
	/// reaches 1 after five frames.
	/// </summary>
	private float fingeralphaperframe = 0.2f;

	// Use this for initialization
	void Start () {
		if (SceneDataManager.Instance.PlayerData.isTutorial >= 4) {
			gameObject.SetActive (false);
		} else {
			StartCoroutine (StartDialogue ());
		}
	}

	void Update () {
		if (countmode) {
			count++;

			// Stopping the counter here leaves the fade and finish checks idle until FingerStart
			// resumes counting from 200.
			if (count == waittime) {
				countmode = false;
				StartTutorialSlide ();
			}
			if (count > waittime && count < fingerappear) {
				Color alpha = Finger.GetComponent<Image> ().color;
				alpha.a = alpha.a + fingeralphaperframe;
				Finger.GetComponent<Image> ().color = alpha;
			}
			if (count == fingertime) {
				countmode = false;
				gameObject.GetComponent<TutorialLittleCharacter> ().OnOff = true;
				StartCoroutine (WaitFinish ());
			}
		}
	}

	/// <summary>
	/// Loads the asset bundle named file from the cache path and stores its sprite named file plus
	/// ".png" in BundleSprite[num]; if the bundle fails to load, that slot is left unchanged.
	/// </summary>
	IEnumerator GetSprite (string file, int num) {
		//WWW を利用してダウンロード开始
		using( WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + file)) {
			// ダウンロードが终わるまでここで待つ
			yield return www;

			//AssetBundle取得
			AssetBundle bundle = www.assetBundle;

			// ダウンロードに成功したかどうか
			if (bundle != null) {
				// テクスチャ取得
				BundleSprite [num] = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", file));

				// AssetBundleの破放。
				// falseの场合はロードしたデータは解放しない（ロード済みのアセットは残る）。
				// trueの场合はロードしたデータも解放される（ロードしたものは使えなくなる）。
				// 現在進行形で使ってる场合はfalseにしておかないと見た目真っ白になることがあるので注意が必要かも。
				bundle.Unload (false);
			} else {
				//ファイルが存在しない场合はエラーログはく
				Debug.LogError("Tutorial: ");
				print ("Fail to Load: ");
			}
		}
	}

	IEnumerator StartDialogue () {
		//チュートリアルセットを取得
		GameObject obj = GameObject.Instantiate (DialogueSet) as GameObject;

		// Waiting on the nested coroutine makes sure the load has finished before BundleSprite[0]
		// is assigned to the finger.
		yield return StartCoroutine (GetSprite ("finger_tutorial", 0));
		Finger.GetComponent<Image>().sprite = BundleSprite[0];

		//チュートリアルのダイアログをスタートする
		yield return StartCoroutine(obj.GetComponent<mDialogueManager>().StartDialogue("tutorial6", false, false));

		CountStart ();
	}

	public void CountStart () {
		countmode = true;
		count = 0;
	}

	public void StartTutorialSlide () {
		var charanim = GetComponent<TutorialLittleCharacter> ();
		Curtain.GetComponent<Image> ().DOFade (defaultalpha, 1.0f);
		charanim.enabled = true;
		charanim.Activate ();
		StartCoroutine (WaitFinger ());
	}

	public void FingerStart () {
		GetComponent<TutorialLittleCharacter> ().OnOff = false;
		countmode = true;
		// Resuming at 200 skips the dialogue pause: frames 201 to 219 fade the finger in, and
		// frame 260 starts WaitFinish.
		count = 200;
		Finger.SetActive (true);
		Color current = Finger.GetComponent<Image> ().color;
		current.a = 0.0f;
		Finger.GetComponent<Image> ().color = current;
		HomeCharacter.transform.SetParent (Curtain.transform);
	}

	IEnumerator WaitFinger () {
		// Polls every 0.01 seconds until TutorialLittleCharacter reports state 2 or later.
		while (GetComponent<TutorialLittleCharacter>().state < 2) {
			yield return new WaitForSeconds (0.01f);
		}

		Finger1.SetActive (true);
		Color current = Finger1.GetComponent<Image> ().color;
		current.a = 0.0f;
		Finger1.GetComponent<Image> ().color = current;

		Finger1.GetComponent<Image> ().DOFade (1.0f, 1.0f);
		GetComponent<TutorialLittleCharacter> ().Fukidashi.GetComponent<Image> ().DOFade (0.0f, 1.0f);
		GetComponent<TutorialLittleCharacter> ().text.gameObject.SetActive(false);

		// While PartyScroll is parented under Curtain it is drawn with the curtain for two
		// seconds; it then returns to its original parent at sibling index 1.
		PartyScroll.transform.SetParent (Curtain.transform);

		yield return new WaitForSeconds (2.0f);

		PartyScroll.transform.SetParent (PartyScrollOriginalParent.transform);
		PartyScroll.transform.SetSiblingIndex (1);

		GetComponent<TutorialLittleCharacter> ().Fukidashi.GetComponent<Image> ().DOFade (1.0f, 1.0f);
		GetComponent<TutorialLittleCharacter> ().text.gameObject.SetActive(true);
		//chara
		Color original = GetComponent<TutorialLittleCharacter> ().text.color;
		original.a = 0.0f;
		GetComponent<TutorialLittleCharacter> ().text.color = original;
		GetComponent<TutorialLittleCharacter> ().text.DOFade (1.0f, 1.0f);

		Finger1.GetComponent<Image> ().DOFade (0.0f, 1.0f);

		while (GetComponent<TutorialLittleCharacter>().state != 3) {
			yield return new WaitForSeconds (0.01f);
		}
		FingerStart ();
	}

	IEnumerator WaitFinish () {
		while (GetComponent<TutorialLittleCharacter> ().finished == false) {
			yield return new WaitForSeconds (0.01f);
		}

		// Progress is written both to PlayerPrefs and to the in-memory player data, so Start hides
		// this tutorial once isTutorial reads 4 or more.
		PlayerPrefs.SetInt ("istutorial", 4);
		SceneDataManager.Instance.PlayerData.isTutorial = 4;
		PlayerPrefs.Save ();
		Debug.Log ("PlayerPrefsのistutorial = 4");
		Finger.GetComponent<Image> ().sprite = null;
		for (int i = 0; i < BundleSprite.Length; i++) {
			BundleSprite [i] = null;
		}
		PartySelectScene.CardListViewManager.cardList.CardSpriteClear ();
		SceneLoadManager.Instance.LoadNextScene (SceneState.Home);
	}
}
