/*
 * Runs the gacha tutorial overlay. Start checks the saved tutorial step: at step 3 or below it
 * shows the curtain, plays a scripted dialogue, then loads two tutorial sprites and shows the
 * speech bubble and tap prompt. Otherwise it hides the curtain. After the dialogue, the first
 * mouse release frees cached gacha data, fades the BGM and returns Home.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using torretroLib;

public class Gacha2Tutorial : MonoBehaviour {
	public GameObject BlackCurtain;
	public GameObject Sprite;
	public GameObject Gacha2TutorialObject;

	public UnityEngine.UI.Image TutorialImage;

	public GameObject FukidashiObject;
	public UnityEngine.UI.Image FukidashiImage;

	public GameObject TextObject;
	public GameObject TapToNextObject;
	public UnityEngine.UI.Image TapToNextImage;

	/// <summary>
	/// ダイアログ
	/// </summary>
	[Header("ダイアログ！")]
	public UnityEngine.UI.Image curtain;
	public GameObject dialogueSet;
	public GameObject dialogueParent;
	public string dialogueFileName;

	/// <summary>
	/// チュートリアル画像を入れました
	/// </summary>
	public Sprite[] BundleSprite = new Sprite[4];

	private IEnumerator GetSprite(string file,int num){
		using (var www = new WWW ("file://" + SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + file)) {
			yield return www;
			var bundle = www.assetBundle;
			if (bundle != null) {
				BundleSprite [num] = bundle.LoadAsset (string.Format ("{0}.png", file), typeof(Sprite)) as Sprite;
				bundle.Unload (false);
			} else {
				Debug.LogError("Gacha2Tutorial: ");
				print ("Fail to Load: ");
			}
		}
	}

	IEnumerator Start () {
		// GetInt returns 0 for a missing key, so a fresh install takes the tutorial path.
		if (PlayerPrefs.GetInt ("istutorial") <= 3) {
			curtain.enabled = true;
			yield return StartCoroutine (DialogueExecute ());
			// This is set before tutorialStart, so a tap can exit while the sprites are still
			// loading. On the other branch it stays false, and Update never exits.
			dialogueFinished = true;
			yield return StartCoroutine (tutorialStart ());
		} else {
			curtain.enabled = false;
		}
	}

	IEnumerator DialogueExecute(){
		GameObject DialogueObj = UnityEngine.Object.Instantiate (this.dialogueSet);
		DialogueObj.transform.SetParent (this.dialogueParent.transform);
		// Moving the dialogue to the end of the sibling list makes it draw above its siblings.
		DialogueObj.transform.SetAsLastSibling ();
		yield return StartCoroutine (DialogueObj.GetComponent<Dialogue.mDialogueManager> ().StartDialogue (this.dialogueFileName, false, false));
		DestroyImmediate (DialogueObj);
	}

	public IEnumerator tutorialStart(){
		// A second check, on PlayerData.isTutorial, can still hide the tutorial object after the
		// dialogue has played.
		if (SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.isTutorial >=4){
			Gacha2TutorialObject.SetActive (false);
			yield break;
		}
		yield return StartCoroutine(GetSprite("seki_fukidashi_tutorial",0));
		FukidashiImage.sprite = BundleSprite [0];
		yield return StartCoroutine(GetSprite("tap_to_next_tutorial",1));
		TapToNextImage.sprite = BundleSprite [1];

		BlackCurtain.SetActive (true);
		FukidashiObject.SetActive (true);
		TextObject.SetActive (true);
		TapToNextObject.SetActive (true);
	}

	bool clicked;

	bool dialogueFinished;

	void Update () {
		if (Input.GetMouseButtonUp (0) && !this.clicked && this.dialogueFinished) {
			// clicked makes the exit run once, even if later releases arrive.
			this.clicked = true;
			Gacha.Gacha2Manager.CacheMemRelease ();
			StartCoroutine (this.backing ());

		}
	}

	// Coroutineでバックする(BGMを時間経過でバック
	IEnumerator backing () {
		yield return StartCoroutine (Gacha.Gacha2PartyManager.fadeoutBGMAndDestroy ());
		SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.Home);
	}
}
