/****
 * 
 * 
 * 【Tutorial_Map】
 * 
 * 
      */

using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using DataDefines;
using UnityEngine.UI;

using Tutorial;

public class Tutorial_Map : MonoBehaviour
{
	/// <summary>
	/// Set from MapSceneManager.manager in Init.
	/// </summary>
	private MapSceneManager mapMana;
	public GameObject DialogueSet;
	public TutorialManager TutorialSet;

	public Image Curtain;
	public WindowAnimation win;

	//チビキャラ情報
	[Header ("チビキャラ情報")]
	public Transform ChibiCharaTrans;
	public string charaName = "seki_fukidashi_tutorial";
	public string[] serifs;

	//スライドリスト
	[Header ("スライド情報")]
	public string[] slideFiles;
	private List<string> slides = new List<string> ();

	/// <summary>
	/// Built in Init from ChibiCharaTrans. Its sprite is replaced once setTutorialImg loads the
	/// asset bundle, and its text moves from serifs[0] to serifs[1] in Phase2.
	/// </summary>
	private ChibiCharaClass chibi;
	/// <summary>
	/// One cached one-second wait, yielded wherever the sequence pauses.
	/// </summary>
	private WaitForSeconds oneWait = new WaitForSeconds (1f);

	void Start ()
	{
		Init ();
		StartCoroutine (MapTutorialProcessCo ());
	}

	void Init ()
	{
		mapMana = MapSceneManager.manager;

		chibi = new ChibiCharaClass (ChibiCharaTrans);
		chibi.ChangeText (serifs [0]);

		// Starts fully black so the Phase1 dialogue plays over a covered map; Phase1 then fades it
		// out.
		Curtain.color = Color.black;
		win.gameObject.SetActive (false);

		//スライド格納
		for (int i = 0; i < slideFiles.Length; i++)
		{
			slides.Add (slideFiles [i]);
		}
	}

	/// <summary>
	/// Runs once from Start. It loads the sprite bundle, then runs Phase1 to Phase3 in order,
	/// waiting for each to finish. Only after the slide tutorial ends does it mark the tutorial
	/// done in both PlayerPrefs and the loaded player data, and then load the Home scene.
	/// </summary>
	private IEnumerator MapTutorialProcessCo ()
	{
		//Assetbundleのロード
		yield return StartCoroutine (LoadTutorialResourceCo ());

		//フェイズ１
		yield return StartCoroutine (Phase1 ());

		//フェイズ２
		yield return StartCoroutine (Phase2 ());

		//フェイズ３
		yield return StartCoroutine (Phase3 ());

		//ネクストシーン
		PlayerPrefs.SetInt ("istutorial", 1);
		multi.SceneDataManager.Instance.PlayerData.isTutorial = 1;
		PlayerPrefs.Save ();
		multi.SceneLoadManager.Instance.LoadNextScene (SceneState.Home);
	}


	//ダイアログ
	IEnumerator Phase1 ()
	{
		GameObject obj = Instantiate (DialogueSet);
		yield return StartCoroutine (obj.GetComponent<Dialogue.mDialogueManager> ().StartDialogue ("tutorial3", false, false));

		Curtain.DOFade (0f, 1f);
		yield return oneWait;
		yield return oneWait;
	}

	IEnumerator Phase2 ()
	{
		win.Init ();
		win.WindowOpenAnimation ();
		Curtain.DOFade (0.75f, 1f);
		// Taps are ignored until the window has had one second to open and dim the curtain.
		yield return oneWait;

		// Polls once per frame until the left mouse button is held down.
		while (true)
		{
			if (Input.GetMouseButton (0))
			{
				break;
			}
			yield return null;
		}
		//表示の原理はデフォがココ
		chibi.ChangeText (serifs [1]);

		// GetMouseButton stays true for as long as the button is held. Without this pause, the
		// press that ended the previous loop would also end the next one.
		yield return oneWait;

		while (true)
		{
			if (Input.GetMouseButton (0))
			{
				GetComponent<AudioPlayer> ().AudioPlay (AudioPlayer.SoundType.tap);
				break;
			}
			yield return null;
		}
	}

	//スライド
	IEnumerator Phase3 ()
	{
		win.GetComponent<CanvasGroup>().DOFade(0f, 1f);
		Curtain.DOFade (0f, 1f);

		// The slides are passed in the same order as slideFiles.
		yield return StartCoroutine (TutorialSet.StartGimmickTutorial (slides));
	}

	//リソースのロード
	private IEnumerator LoadTutorialResourceCo ()
	{
		//チビキャラ
		yield return StartCoroutine (setTutorialImg (charaName));
	}

	private IEnumerator setTutorialImg (string filename)
	{
		using (WWW www = new WWW ("file://" + multi.SceneDataManager.Instance.GameData.CachePath + filename))
		{
			yield return www;
			AssetBundle bundle = www.assetBundle;
			if (bundle != null)
			{
				chibi.ChibiCharaSprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", filename));
				// Unload(false) releases the bundle but keeps the sprite already loaded from it.
				// If loading fails, the chibi keeps whatever sprite it already had.
				bundle.Unload (false);
			}
			else
			{
				Debug.LogError ("TutorialManager:");
				print ("Fail to Load: " + filename);
			}
		}
	}
}
