/*********
 * 
 * 【StageWindow】
 * 
 * ・ギミック1つの判定
 * 
      */


using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;



public class StageWindow : MonoBehaviour
{
	public static StageWindow stageWindow;

	[System.NonSerialized]
	public StageInfo m_stageInfo;

	//初期化
	public MapPartySelect mapPartySelect;


	public WindowAnimation win;

	[Header ("tutorial")]
	public TextAsset TutorialFileList;		//１つ目からのIDとファイル名リストの文章ファイル格納

	public GameObject GimmickButton;
	public GameObject DialogueButton;


	[Header ("StageWindow Obj")]
	public GameObject Target1obj;		//targetの枠選択
	public GameObject Target2obj;
	public GameObject Target3obj;
	public GameObject Curtainobj;
	public GameObject StageTypePrefab;	//制限が手数か時間になってるか
	public GameObject ScorePrefab;		//★情報

	[Header ("StageWindow Img")]
	public Sprite[] StageTypeImg;		//制限が手数か時間になってるかの画像⇒ギミックボタンのIcon知らせ用
	public Image LongTapImg;

	[Header ("Font")]
	public Text StageNumText;			//ステージ番号
	public Text GameTypeText;			//制限カウント
	public Text HighScoreText;			//ハイスコア（★何使用達成said）
	public Text ConstHertText;			//ステージ開始時消費ハート数

	[Header ("TargetImage")]
	public int[] targetID;			//使用ターゲット画像を辞書登録（ID同士で）
	public Sprite[] targetImg;

	[Header ("SecondAnimation")]
	public CanvasGroup second;

	[Header ("Check Gimmicks")]
	public SkillWarningWin warningWin;

	/// <summary>
	/// Built in Awake from the parallel targetID and targetImg arrays; setTargetObj looks up target
	/// sprites here by target ID.
	/// </summary>
	private Dictionary<int, Sprite> targetBox;		//ロード画像登録

	private PlayerDataManager playerData;	//プレイヤーデータ格納
	/// <summary>
	/// Copied from the stage's heart cost in StageWindowSetting.
	/// </summary>
	private int need_heart;					//プレイに必要なハート数（これもらってデータに１ずつ足したり引いたりする）

	/// <summary>
	/// Maps target or gimmick ID text to tutorial file names. It is parsed from TutorialFileList in
	/// Awake and read by both setTargetObj and StartMapTutorial.
	/// </summary>
	public Dictionary<string, string[]> TutorialList;		//ターゲットIDとチュートリアルファイル名

	private List<string> TutorialFileNames = new List<string> ();		//リスト一時使用

	private readonly WaitForSeconds threeWait = new WaitForSeconds (3f);

	/// <summary>
	/// Building the lookup tables here means they exist before StageWindowSetting or
	/// StartMapTutorial.isFileExist read them.
	/// </summary>
	void Awake ()
	{
		tyingTargetID2Img ();
		warningWin.gameObject.SetActive (false);

		//直読み
		playerData = multi.SceneDataManager.Instance.PlayerData;
		
	}

	void tyingTargetID2Img ()
	{
		//初期化
		targetBox = new Dictionary<int, Sprite> ();

		//ターゲットIDに対応するスプライトを記憶
		for (int i = 0; i < targetImg.Length; i++)
		{
			// Entries are paired by index, so targetID needs at least as many entries as
			// targetImg. A repeated ID throws on Add.
			targetBox.Add (this.targetID [i], targetImg [i]);
		}

		//チュートリアルファイルリスト
		TutorialList = new Dictionary<string, string[]> ();

		if (TutorialFileList != null)
		{
			//行ごとに区切る
			string[] CSVlines = TutorialFileList.text.Split ("\n" [0]);					//改行
			// The last element after the split is skipped. A trailing newline therefore adds no
			// empty row, but without one the final line is dropped.
			for (int i = 0; i < CSVlines.Length - 1; i++)
			{
				string[] CSVline = CSVlines [i].Split ("," [0]);						//分割（id, 1~5のリスト決め）
				// The first field is the key, and the fields between it and the last become the
				// file names. For example, "5,a,b,x" gives key "5" and {"a","b"}; the last field
				// is not used.
				string[] stringfiles = new string[CSVline.Length - 2];
				int count = 0;
				for (int j = 1; j < CSVline.Length - 1; j++)
				{
					if (CSVline [j] != null)
					{
						stringfiles [count] = CSVline [j];
						count++;
					}
				}
				// Keys must be unique, because Add throws on a repeated ID.
				TutorialList.Add (CSVline [0], stringfiles);									//keyがターゲットIDで、ファイル名
			}
		}
		else
		{
			Debug.LogWarning ("StageWindow: TutorialFileList is null");
		}
	}

	//Mapから読み込む
	public void StageWindowSetting (StageInfo stageinfo)
	{
		// Stored first because isFileExist, reached below through StartMapTutorial, reads the
		// gimmick IDs from it.
		m_stageInfo = stageinfo;
		//1. ステージウインドウ表示
		StageWindow_Active ();

		//2. 表示に必要なコンポーネントのデータ読み込み	
		setStageWindowNum (stageinfo.No);
		setGameTypeObj (stageinfo.StageType, stageinfo.Limit);
		setTargetObj (stageinfo.ClearTarget);
		setHighScoreObj (stageinfo.Star, stageinfo.HightScore);
		ConstHertText.text = stageinfo.ConstHeart.ToString ();
		need_heart = stageinfo.ConstHeart;
		// The gimmick button is shown only when at least one of the stage's gimmicks has tutorial
		// files.
		GimmickButton.SetActive (GetComponent<StartMapTutorial> ().isFileExist ());
		// The dialogue button appears only when IsCelar is non-zero.
		DialogueButton.SetActive (stageinfo.IsCelar != 0);
	}

	public void StageWindow_Active ()
	{
		// Resets the long-tap hint to invisible so it reappears only after LongTapWait's three
		// seconds.
		LongTapImg.color = new Color (1f, 1f, 1f, 0);

		second.gameObject.SetActive (false);

		// Looks up the window animation lazily and initializes it only on that first lookup.
		if (win == null)
		{
			win = GetComponent<WindowAnimation> ();
			win.Init ();
		}
		gameObject.SetActive (true);
		win.WindowOpenAnimation ();
		StartCoroutine (LongTapWait ());
	}

	public void StageWindow_Inactive ()
	{
		win.WindowCloseAnimation ();
		// Stops the endless pulse started by LongTapWait.
		LongTapImg.DOKill ();
	}

	public void GoPuzzleButton ()
	{
		// With no missing cards, goes straight to the puzzle; otherwise opens the warning window,
		// whose OK button leads to the same call.
		if (warningWin.IsNoWarning ())
		{
			//AddClearedCardsはMapSceneManager.GoPuzzleSceneButton()で行う
			//全て地図に載っているので、通常通り進む
			MapSceneManager.manager.GoPuzzleSceneButton ();
		}
		else
		{
			//載っていないカードがあったら、アラートを出してマップに戻る
			warningWin.SetWindow_Active ();
		}
	}

	private void setStageWindowNum (int stage)
	{
		StageNumText.text = stage.ToString ();
	}

	private void setGameTypeObj (int type, int limit)
	{
		string text = limit.ToString ();

		// Type 1 uses StageTypeImg[0]; every other value uses StageTypeImg[1].
		if (type == 1)
		{
			StageTypePrefab.GetComponent<Image> ().sprite = StageTypeImg [0];
		}
		else
		{
			StageTypePrefab.GetComponent<Image> ().sprite = StageTypeImg [1];
		}

		GameTypeText.text = text;

	}

	private void setHighScoreObj (int score, int highscore)
	{
		//文字記入
		string text = highscore.ToString ();

		//★設定
		for (int i = 1; i <= 3; i++)
		{
			// Each star is switched on, then off again when its number exceeds the star count. For
			// score 2, star1 and star2 stay on and star3 is hidden; a score of 0 hides all three.
			ScorePrefab.transform.FindChild ("star" + i).gameObject.SetActive (true);

			if (i > score)
			{
				ScorePrefab.transform.FindChild ("star" + i).gameObject.SetActive (false);
			}
		}

		HighScoreText.text = text;
	}

	private void setTargetObj (List<Target> targetinfo)
	{
		//初期化
		TutorialFileNames.Clear ();

		//枠組み表示設定
		int num = targetinfo.Count;
		GameObject Targetobj = null;
		// Only target counts of 1 to 3 have a frame. Any other count returns below and leaves the
		// frames as they were.
		switch (num)
		{
			case 1:
				Targetobj = Target1obj;
				Target1obj.SetActive (true);
				Target2obj.SetActive (false);
				Target3obj.SetActive (false);
				break;

			case 2:
				Targetobj = Target2obj;
				Target2obj.SetActive (true);
				Target1obj.SetActive (false);
				Target3obj.SetActive (false);
				break;

			case 3:
				Targetobj = Target3obj;
				Target3obj.SetActive (true);
				Target2obj.SetActive (false);
				Target1obj.SetActive (false);
				break;

			default:
				break;
		}
		if(Targetobj == null)
			return;

		//１つのターゲット情報
		int count = 0;
		// Children of the chosen frame are matched to targets by position, so the frame must have
		// no more children than there are targets.
		foreach (Transform t in Targetobj.transform)
		{
			string[] tutorialFileName;

			Transform target = t;
			//画像の挿入
			Sprite img;
			if (targetBox.TryGetValue (targetinfo [count].ID, out img))
				target.FindChild ("target").GetComponent<Image> ().sprite = img;
			else
			{
				Debug.LogWarning ("Map: StageWindow: ID invalid.");
			}

			//チュートリアルボタン挿入確認
			target.GetComponent<ButtonAnimation> ().Event.RemoveAllListeners ();
			if (TutorialList.TryGetValue (targetinfo [count].ID.ToString (), out tutorialFileName))
			{
				// tutorialFileName is declared inside the loop, so each listener captures its own
				// target's file list.
				target.GetComponent<ButtonAnimation> ().Event.AddListener (() =>
				                                                          {
					StartCoroutine (GetComponent<StartMapTutorial> ().ExecuteTargetTutorial ( tutorialFileName));
				                                                          });
				target.GetComponent<ButtonAnimation> ().enabled = true;
			}
			else
			{
				Debug.Log ("TargetList None");
				target.GetComponent<ButtonAnimation> ().enabled = false;
			}


			//ターゲット数値挿入
			if (targetinfo.Count == 1)
			{
				// A lone target with ID 0 shows its value in the score box; any other lone target
				// uses the count box.
				if (targetinfo [count].ID == 0)
				{
					target.FindChild ("targetNum").gameObject.SetActive (false);
					target.FindChild ("scoreNum").gameObject.SetActive (true);
					//表記変更（Limit、目標スコアのチェック）
					target.FindChild ("scoreNum/Text").GetComponent<Text> ().text = targetinfo [count].Value.ToString ();
				}
				else
				{
					target.FindChild ("scoreNum").gameObject.SetActive (false);
					target.FindChild ("targetNum").gameObject.SetActive (true);
					//表記変更（Limit、目標スコアのチェック）
					target.FindChild ("targetNum/Text").GetComponent<Text> ().text = targetinfo [count].Value.ToString ();
				}
			}
			else
			{
				// With two or three targets, the value always goes into the targetNum box.
				target.FindChild ("targetNum/Text").GetComponent<Text> ().text = targetinfo [count].Value.ToString ();
			}

			count++;
		}


	}

	//表示
	public void FadeInSecond ()
	{
		second.alpha = 0;
		second.gameObject.SetActive (true);
		second.DOFade (1f, 0.2f);
	}

	/// <summary>
	/// Three seconds after opening, shows the hint at 0.6 alpha and pulses it to full and back
	/// endlessly, until StageWindow_Inactive kills the tween.
	/// </summary>
	IEnumerator LongTapWait ()
	{
		yield return threeWait;

		LongTapImg.color = new Color (1f, 1f, 1f, 0.6f);

		LongTapImg.DOFade (1, 1f).SetLoops (-1, LoopType.Yoyo);
	}
}
