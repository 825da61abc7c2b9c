/*
 * Runs gimmick tutorials and the stage's two-part story dialogue from buttons on the StageWindow
 * beside it. Each entry point disables the stage window's curtain button, window interaction, and
 * gimmick and dialogue buttons, awaits a coroutine, and re-enables them at its end. Tutorial file
 * names come from StageWindow.TutorialList, looked up by the IDs in m_stageInfo. Both must already
 * be set, through StageWindow's Awake and StageWindowSetting. isFileExist decides whether the
 * gimmick button is shown at all.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartMapTutorial : MonoBehaviour
{

	//チュートリアルの制御権
	[Header("Dialogueとチュートリアルが書いてあるよ！")]
	public TutorialManager MapTutorialManager;
	public GameObject DialogueSet;

	public Image Curtain;

	/// <summary>
	/// Fetched in Start, and re-fetched on use wherever it is still null.
	/// </summary>
	private StageWindow stagewindow;


	// Use this for initialization
	private void Start ()
	{
		stagewindow = GetComponent<StageWindow> ();
	}

	//チュートリアルを受け入れ可能かどうかを見る (GimmickButton.SetActive();)
	public bool isFileExist ()
	{
		// Returns true as soon as any gimmick ID of the current stage has an entry in
		// TutorialList; an empty ID list gives false.
		if (stagewindow == null)
			{
				stagewindow = GetComponent<StageWindow> ();
			}
		string[] fileIDs = stagewindow.m_stageInfo.StageGimmick;
		if (fileIDs.Length == 0) return false;

		foreach (string s in fileIDs)
		{
			string[] _;
			if (stagewindow.TutorialList.TryGetValue (s, out _))
				return true;
		}
		return false;
	}

	//ギミックボタンを押した時に発動する。
	//受け入れ可能なギミックが１つでも存在していると、ボタンは表示状態にあるため。
	public void StartGimmickTutorial ()
	{
		//ボタンの無効化
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = false;
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = false;
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = false;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = false;


		// The buttons disabled above are re-enabled at the end of ExecuteTargetTutorial, after the
		// tutorial has run.
		StartCoroutine (ExecuteTargetTutorial ());
	}

	// ギミックボタンを押し読み込み、ターゲットOBJのアニメーション終了時にチュートリアルを実行する。
	//コルーチンにしてアニメーションの終了待ちをできるようにしておく

	public IEnumerator ExecuteTargetTutorial ()
	{
		if (stagewindow == null)
		{
			stagewindow = GetComponent<StageWindow> ();
		}

		//idでリスト格納
		//全角のチュートリアルファイル読み込み
		string[] fileIDs = stagewindow.m_stageInfo.StageGimmick;
		if (fileIDs.Length == 0)
			yield break;

		string[] tutorialFilename;		//一時保管
		List<string> fileList = new List<string> ();
		// Concatenates the file lists of every gimmick ID in ID order, skipping IDs without an
		// entry. For example, IDs {"3","7"} mapped to {a,b} and {c} give [a,b,c].
		for (int i = 0; i < fileIDs.Length; i++)
		{
			if (stagewindow.TutorialList.TryGetValue (fileIDs [i], out tutorialFilename))
			{
				for (int j = 0; j < tutorialFilename.Length; j++)
				{
					fileList.Add (tutorialFilename [j]);
					Debug.Log ("MapTutorial: filename: " + tutorialFilename [j]);
				}
			}
		}
		if(fileList.Count == 0)
			yield break;
		// The tutorial starts only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame ();
		yield return StartCoroutine (MapTutorialManager.StartTutorial (fileList));

		//ボタンの有効化
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = true;
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = true;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = true;
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = true;

	}

	/// <summary>
	/// Runs one target's tutorial files, as wired to the target buttons in
	/// StageWindow.setTargetObj. It disables and later re-enables the same buttons as the gimmick
	/// path.
	/// </summary>
	public IEnumerator ExecuteTargetTutorial (string[] file)
	{
		//ボタンの無効化
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = false;
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = false;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = false;
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = false;

		//全角のチュートリアルファイル読み込み
		List<string> fileList = new List<string> ();
		// The array is copied into a list because StartTutorial takes a List.
		for (int i = 0; i < file.Length; i++)
			fileList.Add (file [i]);

		yield return new WaitForEndOfFrame ();
		yield return StartCoroutine (MapTutorialManager.StartTutorial (fileList));


		//ボタンの有効化
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = true;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = true;
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = true;
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = true;

	}

	//ダイアログ
	public void StartDialogue ()
	{
		//DialogueBtnにアタッチ

		//ボタンの無効化
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = false;
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = false;
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = false;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = false;

		//イニシャル
		StartCoroutine (DialogueExecute ());

	}

	private IEnumerator DialogueExecute ()
	{
		if (stagewindow == null)
		{
			stagewindow = GetComponent<StageWindow> ();
		}

		int stagePhase = MapSceneManager.manager.mapCreator.Map.GetMapPhase (stagewindow.m_stageInfo.No);
		// The formula removes ten IDs for each earlier phase. Phase 2 with ID 15 gives 15 - 10 =
		// 5, so the files are main2_5a and main2_5b.
		int stageNo = stagewindow.m_stageInfo.ID - (stagePhase - 1)*10;
		string fileNameA = "main" + stagePhase + "_" + stageNo + "a";
		string fileNameB = "main" + stagePhase + "_" + stageNo + "b";

		//チュートリアルウインドウ開始
		MapSceneManager.manager.FadeBGM (0f);

		Curtain.gameObject.SetActive (true);
		Curtain.DOFade (1f, 0.5f);
		yield return new WaitForEndOfFrame ();

		//表示
		GameObject objA = Instantiate (DialogueSet);
		yield return StartCoroutine (objA.GetComponent<Dialogue.mDialogueManager> ().StartDialogue (fileNameA, false, false));
		// Each dialogue object is destroyed as soon as it finishes, before the B part is created.
		DestroyImmediate (objA);

		GameObject objB = Instantiate (DialogueSet);
		yield return StartCoroutine (objB.GetComponent<Dialogue.mDialogueManager> ().StartDialogue (fileNameB, false, false));
		DestroyImmediate (objB);

		//チュートリアルウインドウ終了
		Curtain.DOFade (0f, 0.2f).OnComplete (() =>
		                                      {
			                                      Curtain.gameObject.SetActive (false);
		                                      });

		MapSceneManager.manager.FadeBGM (1f);

		//ボタンの有効化
		GetComponent<StageWindow> ().win.GetComponent<CanvasGroup> ().interactable = true;
		stagewindow.DialogueButton.GetComponent<ButtonAnimation> ().enabled = true;
		stagewindow.GimmickButton.GetComponent<ButtonAnimation> ().enabled = true;
		stagewindow.Curtainobj.GetComponent<Button> ().enabled = true;
	}

	/// <summary>
	/// Hides the curtain at once, without the fade used in DialogueExecute.
	/// </summary>
	private void CurtainDestory ()
	{
		Curtain.gameObject.SetActive (false);
	}
}
