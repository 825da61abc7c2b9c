/*
 * Plays a scripted dialogue on a Unity canvas from a mainStory asset. StartDialogue loads the
 * script from an asset bundle in the cache folder, or from local resources for tutorials, fades
 * the canvas in and runs DialogueCoroutine. That coroutine first scans every row to collect the
 * sprite, sound and BGM bundle names it needs and loads them into mDialogueResourceManager's
 * caches. It then replays the rows in order, waiting for a click whenever the order number
 * changes. Each row type goes to a helper that instantiates prefabs for backgrounds, characters,
 * balloons, cut-ins, info panels, poems or audio, sharing the pre_* fields that track what is on
 * screen; skipDialogueProcess puts the last BGM source and background sprite in the static
 * PuzzleBGM and PuzzleBackGround fields.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using LitJson;
using torretroLib;
using multi;
using DG.Tweening;

namespace Dialogue
{
	public class mDialogueManager : MonoBehaviour
	{
		public bool isDebug;

		/// <summary>
		/// mainSt holds the loaded script; each param row carries order, type, templateName, text,
		/// talker, position, animation and wait, and both passes in DialogueCoroutine read it.
		/// </summary>
		[Header("DialogueData")]
		mainStory mainSt;
		public string sheetName;

		/// <summary>
		/// Static so the values outlive this object, which destroys itself after the dialogue;
		/// skipDialogueProcess sets them and StartDialogue clears them only on the non-puzzle path.
		/// </summary>
		[Header("BGM")]
		public static AudioSource PuzzleBGM;
		public static Sprite PuzzleBackGround;

		[Header("Set Template Obj")]
		public GameObject BGObj;
		public GameObject BalloonObj;
		public GameObject CutInObj;
		public GameObject CharacterObj;
		public GameObject InfoObj;
		public GameObject InfoObj2;
		public GameObject BGMObj;
		public AudioSource SE;
		public AudioSource Voice;
		public AudioSource TapSE;
		public Text Poemobj;

		[Header("Set Root Transforms")]
		public Transform BGTransform;
		public Transform BalloonTransform;
		public Transform CutInTransform;
		public Transform CharacterTransform;
		public Transform InfoTransform;
		public Transform PoemTransform;

		public Image Skip;

		[Header("BalloonImg")]
		public Sprite[] balloonimg;

		AudioClip[] BGMs;
		private mDialogueBGMList AudioList;
		PlayerDataManager playerData;


		CanvasGroup canvas;
		/// <summary>
		/// True for tutorial dialogues; passed to every mDialogueResourceManager lookup, and while
		/// it is true the asset bundles are not loaded from the cache.
		/// </summary>
		private bool isLocalLoad;
		/// <summary>
		/// Set by SkipDialogue and polled by the playback loop, its click wait and PoemExecute, so
		/// a skip takes effect at the next check rather than immediately.
		/// </summary>
		private bool isSkipped;

		public UnityEvent PuzzleMask;

        Regex regex;

		/// <summary>
		/// Current left and right character roots and their script names; the next character row on
		/// the same side compares against the name to choose a crossfade or a slide.
		/// </summary>
		private GameObject pre_Chara_L;
		private GameObject pre_Chara_R;
		private string pre_LCharaName;
		private string pre_RCharaName;
		/// <summary>
		/// Flips once per balloon in allClearBalloon and keeps its value between calls, so the
		/// clear animation alternates between the two pos values.
		/// </summary>
		private bool alter;
		/// <summary>
		/// Latest background object and its file name, kept so the next background row can destroy
		/// it and skipDialogueProcess can publish its sprite.
		/// </summary>
		private GameObject pre_BG0bj;
		private string pre_BGFileName;
		private GameObject preBGM;

		/// <summary>
		/// Matches opening color tags such as &lt;color="#ff0000"&gt; or &lt;color=red&gt;
		/// (case-insensitive via Awake's regex) so moveBalloon can recolor older text.
		/// </summary>
		string pattern = "<color=\"*#*[a-z0-9]+\"*>";

		/// <summary>
		/// Extra delay added in the playback loop to short nonzero waits of visual rows, e.g. wait
		/// 0.1 becomes 0.3 s.
		/// </summary>
		private float waittimePlus = 0.2f;

		/// <summary>
		/// Character offsets for the left side; right-side code multiplies by -1, so hidden becomes
		/// (75, 0, 0) measured from the right anchor.
		/// </summary>
		private Vector3 trans_ShowL = new Vector3(-15f, 0f, 0f);
		private Vector3 trans_HideL = new Vector3(-75f, 0f, 0f);
		/// <summary>
		/// Balloons on screen, oldest first; createBalloon keeps at most three.
		/// </summary>
		private List<GameObject> balloons = new List<GameObject>();
		/// <summary>
		/// Start positions indexed by the balloon position number: 0 left, 1 right, 2 for any other
		/// position.
		/// </summary>
		private Vector3[] balFirstpos = new Vector3[] { new Vector3(-20f, 0f, 0f), new Vector3(26f, 0f, 0f), new Vector3(3f, -10f, 0f) };

		private void Awake()
		{
			// The cache path must be set before any bundle load, since loadDialogue, CoCreateBg
			// and setResource all build file URLs from it.
			SceneDataManager.Instance.GameData.CachePath = Application.temporaryCachePath + "/cache/";

			CheckDialogue();
			AudioList = GetComponent<mDialogueBGMList>();

			playerData = SceneDataManager.Instance.PlayerData;

			// The canvas starts invisible and non-interactive but still blocks raycasts;
			// StartDialogue fades it in and enables interaction.
			canvas = GetComponent<CanvasGroup>();
			canvas.alpha = 0f;
			canvas.interactable = false;
			canvas.blocksRaycasts = true;


			// In debug mode the dialogue starts from the inspector's sheetName; StartDialogue
			// reaches its first yield inside loadDialogue's bundle request, so the cache clear
			// below still runs before any sprite is added.
			if (isDebug)
			{
				SceneLoadManager.Instance.FinishLoadScene();
				StartCoroutine(StartDialogue(sheetName, false));
			}

			mDialogueResourceManager.CharaSprite.Clear();

			regex = new Regex(pattern, RegexOptions.IgnoreCase);
		}

		void CheckDialogue()
		{
			isSkipped = false;
		}

		IEnumerator loadDialogue(string file )
		{
			using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
			{
				yield return www;
				
				AssetBundle bundle = www.assetBundle;
				
				if( bundle != null )
				{
					mainSt = bundle.LoadAsset<mainStory>(string.Format("{0}.asset", file));
					bundle.Unload(false);
				}
				else
				{
					Debug.LogError("mDialogueManager");
					print( "Fail To Load: " + file );
				}
			}
		}
		
		/// <summary>
		/// Entry point for callers. A missing script makes the object destroy itself after 2 s.
		/// isLocalLoad is set after loading so DialogueCoroutine sees it. With isPuzzle the
		/// PuzzleMask event fires 5 s in, the closing fade is not awaited and the static puzzle
		/// fields are kept; otherwise the fade is awaited and those fields are cleared.
		/// </summary>
		public IEnumerator StartDialogue(string _sheetName, bool isPuzzle = false, bool isTutorial = false)
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();

			if( isTutorial ){
				mainSt = mDialogueResourceManager.LoadMainStoryText(_sheetName);
			}
			else{
				yield return StartCoroutine(loadDialogue(_sheetName));
			}
			
			if( mainSt == null )
			{
				Debug.LogError( "mDialogue: ファイルが見つかりません。" + " > " + _sheetName );
				StartCoroutine(destroyObjs(this.gameObject, 2.0F));
				yield break;
			}

			Debug.Log( "mDialogue: Dialogueを開始します: >" + _sheetName);
			
			canvas.DOFade(1f, 1f);
			yield return new WaitForSeconds(0.2f);
			canvas.interactable = true;
			isLocalLoad = isTutorial;

			if( isPuzzle ) { StartCoroutine( PuzzleFadeOutWait()); }

			yield return StartCoroutine(DialogueCoroutine());
			
			Debug.Log("mDialogue: finish Dialogue");
			mDialogueResourceManager.DeleteResource();

			if( isPuzzle ) { StartCoroutine(FinishDialogueProcess()); }
			else 
			{
				yield return FinishDialogueProcess();
				PuzzleBackGround = null;
				PuzzleBGM = null;
			}
			StartCoroutine(destroyObjs(this.gameObject, 2.0F));
		}

		/// <summary>
		/// Fades the canvas out over 0.5 s after a 0.2 s pause, about 0.7 s in total when awaited.
		/// </summary>
		IEnumerator FinishDialogueProcess()
		{
			yield return new WaitForSeconds(0.2f);
			canvas.DOFade(0f, 0.5f);
			yield return new WaitForSeconds(0.5f);		
		}

		public void SkipDialogue()
		{
			isSkipped = true;
		}

		private IEnumerator PuzzleFadeOutWait()
		{
			yield return new WaitForSeconds(5f);
			PuzzleMaskInvoke();
		}

		private void PuzzleMaskInvoke()
		{
			PuzzleMask.Invoke();
		}

		/// <summary>
		/// Two passes over the same rows. The first pass only gathers asset names: order-0 rows
		/// declare BGMs, with their type used as the BGMList key (except "BGMNum"), and other rows
		/// add the sprite or clip names their type will need. The second pass plays the rows.
		/// </summary>
		IEnumerator DialogueCoroutine()
		{
			mainStory loadScript = mainSt;
			
			AudioList.BGMListInit();

			// The three sources are registered with GameAudioManager under their audio types
			// before any clip is played.
			GameAudioManager.SetAudioSource(ref SE, GameAudioType.SE);
			GameAudioManager.SetAudioSource(ref Voice, GameAudioType.Voice);
			GameAudioManager.SetAudioSource(ref TapSE, GameAudioType.SE);
			
			if( mainSt == null)
			{
				Debug.LogError("mDialogue: 予期せぬエラーです");
				yield break;
			}
			
			List<string> AssetAudioList = new List<string>();
			List<string> AssetBGMList = new List<string>();
			List<string> AssetList = new List<string>();

			foreach (var param in loadScript.param)
			{
				if (param.order != 0)
				{
					switch (param.type)
					{
						case "背景":
							AssetList.Add(param.templateName);
							break;
						case "キャラクター":
							if( param.text != string.Empty ){
								// Character sprite names are "<text>_<templateName>" in lower
								// case, the same key loadCharacter looks up.
								string filename = param.text.ToLower() + "_" +param.templateName.ToLower();
								AssetList.Add(filename);
							}
							break;
						case "カットイン":
							// Cut-ins need three sprites, "<talker>_about", "<talker>_cutin" and
							// "<text>_<templateName or main>", matching the three kinds loaded in
							// loadCutInImG.
							if( param.talker != string.Empty ){
								string aboutfile = param.talker.ToLower() + "_about";
								AssetList.Add(aboutfile);

								string charaBGFile = param.talker.ToLower() + "_cutin";
								AssetList.Add(charaBGFile);

								string type = ( param.templateName != string.Empty )? param.templateName.ToLower(): "main";
								string charaImgFile = param.text.ToLower() + "_" + type;
								AssetList.Add(charaImgFile);
							}
							break;
						case "SE":
							string SEname;
							if( AudioList.SEList.TryGetValue(param.templateName, out SEname) )
							{
								AssetAudioList.Add(SEname);
							}
							else
							{
								Debug.LogError( "mDialogue: SE: 登録されてないSEです" + "　>" + param.templateName);
							}
							break;

						case "ボイス":
							string Voicename;
							if( AudioList.SEList.TryGetValue(param.templateName, out Voicename) )
							{
								AssetAudioList.Add(Voicename);
							}
							else
							{
								Debug.LogError( "mDialogue: Voice: 登録されてないVoiceです" + "　>" + param.templateName);
							}
							break;
					            default:
					        	   Debug.Log("Param_Type = " + param.type);
						      break;
					}
				}
				else
				{
					if( param.type != "BGMNum" ){
						string BGMname;
						if( AudioList.BGMList.TryGetValue(param.type, out BGMname) )
						{
							AssetBGMList.Add(BGMname);
						}
						else
						{
							Debug.LogError( "mDialogue: 登録されていないBGMです > " + param.type);
						}
					}
				}
			}
			
			// "impact" is always loaded because createCutIn plays it when the cut-in ends.
			AssetAudioList.Add("impact");
			
			if ( isLocalLoad == false )
			{
				yield return StartCoroutine( LoadAssets( AssetList, AssetAudioList, AssetBGMList ) );
			}

			int i = 0;

			// BGMs is indexed in the order the order-0 rows appear, which is the numbering playBGM
			// uses.
			BGMs = new AudioClip[AssetBGMList.Count];

			foreach (var filename in AssetBGMList)
			{
				BGMs[i] = mDialogueResourceManager.GetAudioClip(filename, isLocalLoad);
				
				Debug.Log( "mDialogue: BGM" + i + ": >" + filename );
				i++;
			}

			Skip.DOFade(1f, 1.5f);

			// beforeorder starts at 1, so rows with order 1 run without a click; each later change
			// of order waits for a new click. For orders 1, 1, 2 the first two rows run back to
			// back and the third waits.
			int beforeorder = 1;
			foreach (var currentInfor in mainSt.param)
			{
				if( currentInfor.order == 0 ) continue;
				// Order -1 marks the end of the script: cleanup starts and the coroutine stops
				// without waiting for it.
				if( currentInfor.order == -1 ) { StartCoroutine(skipDialogueProcess()); yield break; }
				if ( isSkipped ){
					yield return StartCoroutine(skipDialogueProcess());
					yield break;
				}

				if( beforeorder != currentInfor.order )
				{
					beforeorder = currentInfor.order;

					while (true)
					{
						yield return null;   

						if( isSkipped ){ yield return StartCoroutine(skipDialogueProcess()); yield break; }

						// GetMouseButtonDown needs a fresh press, so holding the button does not
						// race through the rows.
						if( Input.GetMouseButtonDown(0) ){ break; }
					}
				}
				
				switch (currentInfor.type)
				{
					case "背景":
						// The old background is destroyed 2 s later while the new one fades in
						// over 1 s, so the two overlap.
						GameObject preobj = pre_BG0bj;
						if (preobj)
						{
							StartCoroutine(destroyObjs(preobj, 2.0f));
						}
						yield return StartCoroutine(CoCreateBg(currentInfor.templateName));
						break;
					case "キャラクター":
						if ( currentInfor.animation.ToLower() == "clear" )
						{
							charAllClear();
							break;
						}

						// Any position other than "左" is treated as the right side.
						bool left = (currentInfor.position == "左")? true: false;
						GameObject pre_Chara = (left == true)? pre_Chara_L : pre_Chara_R;
						Transform pre_CharaChild = (pre_Chara != null)? pre_Chara.transform.Find("CharacterObj"): null;
						
						// Slideout plays the old character's exit and forgets that side; nothing
						// happens if the side is empty.
						if ( currentInfor.animation.ToLower() == "slideout" )
						{
							if ( pre_Chara )
							{
								pre_CharaChild.GetComponent<Animator>().SetTrigger("next");
								StartCoroutine(destroyObjs(pre_Chara, 2.0f));
								
								if ( left ){ setLeftChara( null, string.Empty ); }
								else{ setRightChara( null, string.Empty ); }
							}
							break;
						}

						GameObject now_Chara = loadCharacter(left, currentInfor.text.ToLower(), currentInfor.templateName);
						Transform now_CharaChild = now_Chara.transform.Find("CharacterObj");
						int regulation = (left == true)? 1: -1;

						var nowCharaAnim = now_CharaChild.GetComponent<Animator>();

						// Three entries: into an empty side the new character slides in from the
						// hidden offset; the same name as before crossfades in place at the shown
						// offset; a different name slides the old one out and the new one in. The
						// old object is destroyed 2 s later in both replacement cases.
						if ( pre_Chara == null )
						{
							now_CharaChild.GetComponent<RectTransform>().anchoredPosition = trans_HideL * regulation;
							now_Chara.SetActive(true);
							if ( nowCharaAnim ){ nowCharaAnim.SetBool("left", left); nowCharaAnim.SetTrigger("next"); }
						}
						else
						{
							if ( currentInfor.text == ((left)? pre_LCharaName: pre_RCharaName) )
							{
								pre_CharaChild.GetComponent<Animator>().SetTrigger("fade");
								now_CharaChild.GetComponent<RectTransform>().anchoredPosition = trans_ShowL * regulation;
								now_Chara.SetActive(true);
								if ( nowCharaAnim ){ nowCharaAnim.SetBool("left", left); nowCharaAnim.SetBool("fadein", true); }
							}
							else
							{
								pre_CharaChild.GetComponent<Animator>().SetTrigger("next");
								now_CharaChild.GetComponent<RectTransform>().anchoredPosition = trans_HideL * regulation;
								now_Chara.SetActive(true);
								if ( nowCharaAnim ){ nowCharaAnim.SetBool("left", left); nowCharaAnim.SetTrigger("next"); }
							}
							StartCoroutine(destroyObjs(pre_Chara, 2.0f));
						}
						if ( nowCharaAnim ){ nowCharaAnim.SetBool("talk", true); }
						if ( left ){ setLeftChara( now_Chara, currentInfor.text ); }
						else{ setRightChara( now_Chara, currentInfor.text ); }
						break;
					case "吹き出し":
						if ( currentInfor.animation.ToLower() == "clear" )
						{
							allClearBalloon();
							break;
						}
						
						// Each balloon row plays the tap sound, even when the balloon is only
						// cleared by a later row.
						TapSE.Play();

						// For position "その他" the sprite index is computed as if the balloon were
						// on the left (pos 0), and only its placement is then forced to slot 2.
						// Example: templateName "loud" with no talker gives sprite 11; at "中央" it
						// gives 1 + 5 = 6.
						int posNum = retBalloonNum(currentInfor.position);
						int balName = retBalloonName(currentInfor.templateName, ( currentInfor.position != "その他" )? posNum: 0, currentInfor.talker);
						
						if ( currentInfor.position == "その他" ){ posNum = 2; }
						GameObject balobj = createBalloon(posNum, balName);
						balobj.transform.Find("Serif").GetComponent<Text>().text = checkHeroineName(currentInfor.text);
						// The name plate is shown only with a talker and outside the center; on
						// the right it is flipped back because createBalloon mirrors the whole
						// Back object there.
						if ( currentInfor.talker != string.Empty && currentInfor.position != "中央" )
						{
							if ( posNum == 1 ){ balobj.transform.Find("Back/Name").localScale = new Vector3(-1, 1, 1); }
							balobj.transform.Find("Back/Name").gameObject.SetActive(true);
							balobj.transform.Find("Back/Name").GetComponent<Text>().text = currentInfor.talker;
						}
						balobj.SetActive(true);
						balobj.GetComponent<Animator>().SetInteger("pos", posNum);
						// Must follow adding the new balloon, since moveBalloon recolors the
						// second-newest entry.
						moveBalloon();
						
						if ( currentInfor.animation != string.Empty ){ balobj.GetComponent<Animator>().SetTrigger(currentInfor.animation.ToLower());}

						StartCoroutine(talkChanger(posNum));

						break;
					case "情報":
						// "info2" panels block until a click; other info panels run in the
						// background.
						if( currentInfor.templateName.ToLower() == "info2" )
						{
							yield return StartCoroutine(createInfo2(currentInfor.text));
							break;
						}

						StartCoroutine(createInfo(currentInfor.text));
						
						break;
					case "カットイン":
						bool left_cut = (currentInfor.position == "左")? true: false;
						GameObject pre_Charaobj = ((left_cut)? pre_Chara_L : pre_Chara_R);

						yield return StartCoroutine(createCutIn(currentInfor.text.ToLower(), currentInfor.templateName.ToLower(), left_cut, pre_Charaobj, currentInfor.talker.ToLower()));
						break;
					
					//sound function--------------------------------------------------------
					case "BGM":
						// The wait column holds the BGM number for BGM rows; the "stop" animation
						// turns it into -1.
						int sound = (int)currentInfor.wait;

						if( currentInfor.animation.ToLower() == "stop")
						{sound = -1;}

						StartCoroutine(playBGM(sound));
						break;
					
					case "SE":
						playSE(currentInfor.templateName);
						break;

					case "ボイス":
						PlayVoice(currentInfor.templateName);
						break;
					case "ポエム":
						if( currentInfor.animation.ToLower() == "clear" )
						{
							yield return StartCoroutine(ClearPoem());
							break;
						}
						yield return StartCoroutine(PoemExecute(currentInfor.text));
						break;
				}
				// Cut-in, info, BGM and poem rows get no trailing wait. Other rows wait their wait
				// value, plus waittimePlus when it is below 0.2 and nonzero and the row is not a
				// voice or SE. Example: a balloon with wait 0.1 waits 0.3 s, and wait 0 waits
				// nothing.
				float waittime;
				if( currentInfor.type == "カットイン" || currentInfor.type == "情報" || currentInfor.type == "BGM" || currentInfor.type == "ポエム") 
				{ 
					waittime = 0f; 
				}
				else
				{
					waittime = (float) currentInfor.wait + ((currentInfor.wait < 0.2f && currentInfor.type != "ボイス" && currentInfor.type != "SE" && currentInfor.wait != 0)? waittimePlus: 0);
				}
				yield return new WaitForSeconds( waittime );	
			}
			Debug.Log("DialogueSkipped");
			// Reached when the rows run out without an order -1 row, so the same cleanup runs at
			// the natural end.
			StartCoroutine(skipDialogueProcess());
		}

		/// <summary>
		/// Builds a character root from the CharacterObj prefab with the cached sprite
		/// "&lt;name&gt;_&lt;type&gt;", or Resources "dummy" if it is missing. It is returned
		/// inactive for the caller to place and animate.
		/// </summary>
		private GameObject loadCharacter( bool left, string CharacterName, string typename)
		{		
			string path = "Dialogue/t_Character/" + CharacterName + "_Dialogue/";
			Sprite img = mDialogueResourceManager.GetSprite( CharacterName + "_" + typename, isLocalLoad);
			
			if( img == null ){ Debug.Log( "Failed loading character Img: "+ CharacterName.ToLower() + "_" + typename); img =  Resources.Load<Sprite>("dummy"); }
			
			GameObject obj = Instantiate( CharacterObj );
			obj.transform.SetParent( CharacterTransform, false );
			obj.transform.Find("CharacterObj").GetComponent<Image>().sprite = img;

			// Right-side characters get a top-right anchor and pivot so the mirrored offsets
			// measure from the right edge.
			if ( left == false )
			{
				obj.transform.Find("CharacterObj").GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 1.0f);
				obj.transform.Find("CharacterObj").GetComponent<RectTransform>().anchorMin = new Vector2(1.0f, 1.0f);
				obj.transform.Find("CharacterObj").GetComponent<RectTransform>().pivot = new Vector2(1.0f, 1.0f);
			}
			
			checkCharacterPos(CharacterName.ToLower(), ref obj);

			return obj;
		}

		/// <summary>
		/// Applies an optional per-character x offset from AudioList.CharPosList to the root
		/// object; the child's offsets stay relative to it.
		/// </summary>
		private void checkCharacterPos(string name, ref GameObject obj)
		{
			if( AudioList.CharPosList == null) return;
			int pos = 0;
			if( AudioList.CharPosList.TryGetValue( name, out pos))
			{
				obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(pos, 0, 0);
			}
		}

		private void setLeftChara( GameObject obj, string name)
		{
			pre_Chara_L = obj;
			pre_LCharaName = name;
		}

		private void setRightChara( GameObject obj, string name)
		{
			pre_Chara_R = obj;
			pre_RCharaName = name;
		}
		/// <summary>
		/// Sends both characters out with "next", schedules their destruction and empties both
		/// sides.
		/// </summary>
		private void charAllClear()
		{
	        if( pre_Chara_L )
			{
				pre_Chara_L.transform.Find("CharacterObj").GetComponent<Animator>().SetTrigger("next");
				StartCoroutine(destroyObjs(pre_Chara_L, 2.0f));
				setLeftChara( null, string.Empty );
			}
	        if( pre_Chara_R )
			{
				pre_Chara_R.transform.Find("CharacterObj").GetComponent<Animator>().SetTrigger("next");
				StartCoroutine(destroyObjs(pre_Chara_R, 2.0f));
				setRightChara( null, string.Empty );
			}
		}

		/// <summary>
		/// ballonname indexes balloonimg directly, so it must be below the array length. At three
		/// balloons the oldest is scheduled for destruction before the new one is added. The image
		/// starts transparent, and a right-side balloon is mirrored on x.
		/// </summary>
		private GameObject createBalloon(int pos, int ballonname)
		{
			GameObject balobj = Instantiate(BalloonObj);
			Sprite balImg = balloonimg[ballonname];
			
			if ( balloons.Count > 2)
			{
				StartCoroutine(destroyObjs( balloons[0], 2.0f ));
				balloons.RemoveAt(0);
			}
			
			balobj.transform.SetParent( BalloonTransform, false );
			balobj.GetComponent<RectTransform>().anchoredPosition = balFirstpos[pos];

			var balImgCtrl = balobj.transform.Find("Back").GetComponent<Image>();
			if ( balImgCtrl )
			{
				balImgCtrl.sprite = balImg;
				balImgCtrl.color = new Color(1.0f, 1.0f, 1.0f, 0f);
			}
			
			balobj.transform.Find("Back").localScale = new Vector3(1 * ((pos == 1)? -1: 1), 1, 1);
			
			balloons.Add(balobj);
			
			return balobj;
		}

		/// <summary>
		/// Advances every balloon's animation one step and replaces the color tags in the previous
		/// balloon's text with one fixed color.
		/// </summary>
		void moveBalloon()
		{
			for (int i = 0; i < balloons.Count; i++)
			{
				balloons[i].GetComponent<Animator>().SetTrigger("next");
				
				if( i == balloons.Count - 2 )
				{
					string changeText = balloons[i].transform.Find("Serif").GetComponent<Text>().text;

					string afterColor = "<color=\"#1E3A2B\">";
					changeText = regex.Replace(changeText, afterColor);
					balloons[i].transform.Find("Serif").GetComponent<Text>().text = changeText;
				}
			}
		}

		/// <summary>
		/// Plays the clear animation on every balloon, alternating pos per balloon, and starts a
		/// fresh list so createBalloon never sees the departing ones.
		/// </summary>
		void allClearBalloon()
		{
			foreach (var balloon in balloons)
			{
				var balAnim = balloon.GetComponent<Animator>();
				balAnim.SetInteger("pos", (alter)? 0: 1);
				balloon.GetComponent<Animator>().SetTrigger("clear");
				
				StartCoroutine( destroyObjs(balloon, 2.0f) );

				alter = !alter;
			}
			
			balloons = new List<GameObject>();
		}

		/// <summary>
		/// Waits a frame, then marks the speaking side by balloon position; position 2 sets both
		/// characters to not talking.
		/// </summary>
		IEnumerator talkChanger(int pos)
		{
			yield return null;
			if (pre_Chara_L)
			{
				pre_Chara_L.transform.Find("CharacterObj").GetComponent<Animator>().SetBool("talk", (pos == 0)? true: false);
			}
			if (pre_Chara_R)
			{
				pre_Chara_R.transform.Find("CharacterObj").GetComponent<Animator>().SetBool("talk", (pos == 1)? true: false);
			}
		}

		/// <summary>
		/// Replaces the placeholders "＊名前＊" and "＊苗字＊". A name stored empty in PlayerPrefs falls
		/// back to playerData, and if that is empty too, to the default strings. A missing key
		/// returns the default directly.
		/// </summary>
		string checkHeroineName(string original)
		{
			string returnText;

			string fname = PlayerPrefs.GetString("first", "名前");
			if ( string.IsNullOrEmpty (fname) ) { fname = playerData.FirstName; }

			string lname = PlayerPrefs.GetString("last", "苗字");
			if ( string.IsNullOrEmpty (lname) ) { lname = playerData.LastName; }

			if ( string.IsNullOrEmpty (fname) ) { fname = "名前"; }
			if ( string.IsNullOrEmpty (lname) ) { lname = "苗字"; }

			string afterFname = original.Replace("＊名前＊", fname);
			returnText = afterFname.Replace("＊苗字＊", lname);

			return returnText;
		}

		public void Colorchanger()
		{
		}

		 /// <summary>
		 /// Loads "&lt;bgfile&gt;.jpg", or else "&lt;bgfile&gt;.png", from the bundle. The
		 /// background object is created even when loading fails, with a null sprite, and fades
		 /// from alpha 0 to 1 over 1 s.
		 /// </summary>
		 IEnumerator CoCreateBg(string bgfile)
		{
			Sprite img = null;
			using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + bgfile))
			{
				yield return www;
				
				AssetBundle bundle = www.assetBundle;
			
				if ( bundle == null )
				{
					Debug.Log("File Load Field : " + bgfile);
				}
				else
				{
					img = bundle.LoadAsset<Sprite>(string.Format("{0}.jpg", bgfile));
					
					if ( img == null )
					{
						img = bundle.LoadAsset<Sprite>(string.Format("{0}.png", bgfile));
					}
					bundle.Unload(false);
				}
			}
			
			GameObject obj = Instantiate(BGObj);
			
			if(img == null) Debug.Log("mDialogue: BackGround: 背景読み込みに失敗しました：　" + bgfile);
			
			pre_BGFileName = bgfile;

			Image objImg = obj.GetComponent<Image>();
			if( objImg )
			{
				objImg.sprite = img;
				obj.transform.SetParent( BGTransform, false );
				objImg.color = new Color(1f, 1f, 1f, 0f);
			}
			
			obj.SetActive(true);
			fadeInOutImg(false, objImg);
			pre_BG0bj = obj;
		}

		/// <summary>
		/// The target spin starts before the side check, and the cut-in object is only parented
		/// after it. The character on that side fades while the cut-in plays; after 2 s it is
		/// hidden. Once the button is held, the impact sound plays and the character slides back in
		/// from the hidden offset as the cut-in exits. About 3 s later the cut-in is hidden and
		/// destroyed after 2 s more.
		/// </summary>
		IEnumerator createCutIn(string Charname, string typename, bool left, GameObject Chara, string cutinBack )
		{
			GameObject obj = Instantiate(CutInObj);
			GameObject charobj = Chara;
			Transform targetobj = obj.transform.Find("target");
			Coroutine rotateT = StartCoroutine(rotateTarget( targetobj ));
			
			if ( !charobj ){ Debug.LogWarning("カットイン：　キャラクター位置が不正です"); yield break; }
			
			string type = ( typename == string.Empty )? "main": typename;
			charobj.transform.Find("CharacterObj").GetComponent<Animator>().SetTrigger("fade");
			
			obj.transform.SetParent( CutInTransform, false );
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.Find("Chara").GetComponent<Image>().sprite = loadCutInImG(left, 0, Charname, type);
			obj.transform.Find("CharaShadow").GetComponent<Image>().sprite = loadCutInImG(left, 0, Charname, type);
			obj.transform.Find("BGChara").GetComponent<Image>().sprite = loadCutInImG(left, 1, cutinBack, null);
			obj.transform.Find("realText").GetComponent<Image>().sprite = loadCutInImG(left, 2, cutinBack, null);
			
			obj.SetActive(true);
			
			var Anim = obj.GetComponent<Animator>();
			if ( Anim ){ Anim.SetBool("left", left); Anim.SetTrigger("next"); }
			
			yield return new WaitForSeconds(2.0f);

			charobj.SetActive(false);

			while ( true )
			{
				if(Input.GetMouseButton(0)){ break; }
				yield return null;
			}

			SE.clip = mDialogueResourceManager.GetAudioClip("impact", false);
			SE.Play();

			charobj.transform.Find("CharacterObj").GetComponent<RectTransform>().anchoredPosition = trans_HideL * ((left)? 1: -1);
			charobj.SetActive(true);

			var charAnim = charobj.transform.Find("CharacterObj").GetComponent<Animator>();
			
			if ( charAnim ){ charAnim.SetBool("left", left); charAnim.SetBool("talk", true); charAnim.SetTrigger("next"); }
			
			StopCoroutine(rotateT);
			
			if ( Anim ){ Anim.SetTrigger("next"); }
			
			yield return new WaitForSeconds(2.0f);
			yield return new WaitForSeconds(1.0f);
			obj.SetActive(false);
			
			StartCoroutine(destroyObjs(obj, 2.0f));
		}

		/// <summary>
		/// Endless spin; the angle grows 10 degrees per second and Slerp with t = deltaTime makes
		/// the rotation trail it. It runs until stopped with StopCoroutine.
		/// </summary>
		IEnumerator rotateTarget( Transform target )
		{
			float angle = 0f;

			while( true )
			{
				angle += Time.deltaTime * 10;
				
				target.rotation = Quaternion.Slerp(target.rotation, Quaternion.AngleAxis(angle, new Vector3(0, 0, 1)), Time.deltaTime);
				yield return null;
			}
		}

		/// <summary>
		/// type 0 is the character image "&lt;name&gt;_&lt;typename&gt;", 1 the cut-in background
		/// "&lt;name&gt;_cutin", 2 the text image "&lt;name&gt;_about". Any miss falls back to
		/// Resources "dummy", and other type values return null.
		/// </summary>
		private Sprite loadCutInImG(bool left, int type, string charaname, string typename)
		{
			string path = "Dialogue/CutIn/";
			Sprite returnImg = null;

			if( charaname == string.Empty ) {Debug.LogWarning("mDialogue: CutIn: キャラ名が設定されていません");}

			switch (type)
			{
				case 0:
					returnImg = mDialogueResourceManager.GetSprite( charaname + "_" + typename, isLocalLoad);
					if( returnImg == null ){ Debug.LogWarning( "Failed loading character Img: "+ charaname +"_"+ typename); returnImg = Resources.Load<Sprite>("dummy"); }
					break;
				
				case 2:
					returnImg = mDialogueResourceManager.GetSprite( charaname + "_about", isLocalLoad);
					if ( returnImg == null ){ Debug.LogWarning( "Failed loading Text Img: " + path ); returnImg = Resources.Load<Sprite>("dummy"); }
					break;

				case 1:
					returnImg = mDialogueResourceManager.GetSprite( charaname + "_cutin", isLocalLoad);
					if ( returnImg == null ){ Debug.LogWarning( "Failed loading CutIn Img: " + path ); returnImg = Resources.Load<Sprite>("dummy"); }
					break;
			}
			
			return returnImg;
		}

		/// <summary>
		/// Reuses the single InfoObj2 panel; it stays up at least 1 s, then until the button is
		/// held, then gets 1 s for its exit animation.
		/// </summary>
		IEnumerator createInfo2(string Text)
		{

			InfoObj2.transform.Find("Text").GetComponent<Text>().text = Text;
			InfoObj2.SetActive(true);

			InfoObj2.GetComponent<Animator>().SetBool("info2", true);
			InfoObj2.GetComponent<Animator>().SetTrigger("next");

			yield return new WaitForSeconds(1.0f);
			while(true)
			{
				if( Input.GetMouseButton(0) ) { break; }
				yield return null;
			}
			
			InfoObj2.GetComponent<Animator>().SetTrigger("next");

			yield return new WaitForSeconds(1.0f);
			
			InfoObj2.SetActive(false);
		}

		/// <summary>
		/// Each call makes its own panel, destroyed about 4 s after it appears; the playback loop
		/// does not wait for it.
		/// </summary>
		IEnumerator createInfo(string Text)
		{
			GameObject obj = Instantiate(InfoObj);
			
			obj.transform.SetParent(InfoTransform, false);

			obj.transform.Find("Text").GetComponent<Text>().text = Text;
			obj.SetActive(true);

			obj.GetComponent<Animator>().SetTrigger("next");

			yield return new WaitForSeconds(2.0f);
			StartCoroutine(destroyObjs(obj, 2.0f));
		}

		/// <summary>
		/// sound -1 fades out and removes the current BGM. Otherwise a new source starts at volume
		/// 0 and fades in over 1 s while the previous one fades out and is destroyed 2 s later.
		/// Sounds 0 and 1 both pick BGMs[0], and a number past the list logs a warning and plays
		/// with no clip.
		/// </summary>
		IEnumerator playBGM(int sound)
		{
			GameObject obj = preBGM;

			if ( sound == -1 )
			{
				if ( obj )
				{
					fadeInOutAudio(true, obj.GetComponent<AudioSource>());
					StartCoroutine(destroyObjs(obj, 2.0f));
					preBGM = null;
				}
				yield break;
			}

			GameObject bgm = Instantiate(BGMObj);
			bgm.transform.SetParent( this.transform, false );

			var audio = bgm.GetComponent<AudioSource>();
			GameAudioManager.SetAudioSource(ref audio, GameAudioType.BGM);

			if ( audio )
			{
				if ( sound - 1 < BGMs.Length )
				{
					audio.clip = BGMs[sound == 0 ? sound : sound - 1];
				}
				else
				{
					Debug.LogWarning( "mDialogue: BGM: BGM設定に不備があります");
				}

				audio.volume = 0.0f;
				bgm.SetActive(true);
				audio.Play();
			}
			
			if( obj )
			{				
				fadeInOutAudio(true, obj.GetComponent<AudioSource>());
				StartCoroutine(destroyObjs(obj, 2.0f));
			}

			fadeInOutAudio(false, audio);

			preBGM = bgm;
		}

		/// <summary>
		/// The script key is mapped through AudioList.SEList to a file name, which is also the
		/// clip's key in the cache setResource filled.
		/// </summary>
		private void playSE(string sound)
		{
			string SEname;

			if( AudioList.SEList.TryGetValue(sound, out SEname) )
			{
				AudioClip clip = mDialogueResourceManager.GetAudioClip(SEname, isLocalLoad);
				
				if( clip )
				{
					SE.clip = clip;
					SE.Play();
				}
				else
				{
					Debug.LogWarning("mDialogue: SE: ファイルの読み込みに失敗しました: " + SEname);
				}
			}
			else
			{
            	Debug.LogError( "mDialogue: SE: 登録されてないSEです" + "　>" + sound);
			}
		}

		/// <summary>
		/// Looks the key up in AudioList.SEList, the same table the collection pass used for voice
		/// rows, and plays the result on the Voice source.
		/// </summary>
		private void PlayVoice(string sound)
		{
			string SEname;

			if( AudioList.SEList.TryGetValue(sound, out SEname) )
			{
				AudioClip clip = mDialogueResourceManager.GetAudioClip(SEname, isLocalLoad);
				
				if( clip )
				{
					Voice.clip = clip;
					Voice.Play();
				}
				else
				{
					Debug.LogWarning("mDialogue: SE: ファイルの読み込みに失敗しました: " + SEname);
				}
			}
			else
			{
            	Debug.LogError( "mDialogue: SE: 登録されてないSEです" + "　>" + sound);
			}
		}

		/// <summary>
		/// Splits on newlines and sizes the container at 160 wide by 7 per line, e.g. 4 lines gives
		/// 28. Each line appears, then after 0.2 s the held button advances it, so holding moves on
		/// about one line every 0.2 s.
		/// </summary>
		private IEnumerator PoemExecute(string poemTexts)
        {
			string[] poems = poemTexts.Split('\n');
			int poemNum = poems.Length;
			Debug.Log("mDialogue: PoemNum: " + poems.Length);
			PoemTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(160, poemNum * 7);
            int progressIdx = 0;

            while(progressIdx < poemNum)
            {
				if( isSkipped ) {yield break;}
				CreatePoem(poems[progressIdx]);
				yield return new WaitForSeconds(0.2f);
				while(true)
				{
					if( Input.GetMouseButton(0) )
					{
						progressIdx++;
						break;
					}
					yield return null;
				}
            }
        }

		private void CreatePoem(string poem)
        {
			Text loadcell = Instantiate(Poemobj) as Text;
			loadcell.gameObject.transform.SetParent(PoemTransform, false);
			loadcell.text = poem;

			CanvasGroup canvas = loadcell.GetComponent<CanvasGroup>();

			canvas.alpha = 0f;
			loadcell.gameObject.SetActive(true);
			FadePoem(false, canvas);
        }

		/// <summary>
		/// Fades out and destroys every child except the one named "Poem", then waits the 1 s the
		/// fade takes.
		/// </summary>
		private IEnumerator ClearPoem()
		{
			foreach (Transform child in PoemTransform)
			{
				if( child.name != "Poem" ) {FadePoem(true,child.GetComponent<CanvasGroup>()); StartCoroutine(destroyObjs(child.gameObject, 1.0f));}	
			}

			yield return new WaitForSeconds(1f);
		}

		private void FadePoem(bool FadeOut, CanvasGroup text)
		{
			if(FadeOut)
			{
				text.DOFade(0f, 1f);
			}
			else
			{
				text.DOFade(1f, 2f);
			}
		}

		/// <summary>
		/// Every delayed destroy also forces a garbage collection and an unload of unused assets.
		/// </summary>
		IEnumerator destroyObjs(GameObject obj, float destroyTime = 2.0f)
		{
			yield return new WaitForSeconds(destroyTime);
			Destroy(obj);

			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Publishes the current BGM source and, unless isBackGroundOK rejects it, the background
		/// sprite to the static puzzle fields before clearing characters and balloons.
		/// </summary>
		IEnumerator skipDialogueProcess()
		{ 
			Skip.DOFade(0f, 1.5f);

			if(preBGM) { PuzzleBGM = preBGM.GetComponent<AudioSource>(); }

			PuzzleMaskInvoke();
			charAllClear();
			allClearBalloon();
			if ( pre_BG0bj && isBackGroundOK( pre_BGFileName )){ PuzzleBackGround = pre_BG0bj.GetComponent<Image>().sprite; }

			yield return new WaitForSeconds(1.0f);
			if ( pre_Chara_L ){ pre_Chara_L.GetComponent<Image>().sprite = null; } 
			if ( pre_Chara_R ){ pre_Chara_R.GetComponent<Image>().sprite = null; } 

			System.GC.Collect();
		}

		/// <summary>
		/// Image and AudioSource compare to false through Unity's object conversion, so a null or
		/// destroyed target is skipped.
		/// </summary>
		void fadeInOutImg(bool fadeout, Image img)
		{
			if ( img == false ) return;
			float alpha = (fadeout)? 0f: 1f;
			img.DOFade(alpha, 1f);
		}

		void fadeInOutAudio(bool fadeout, AudioSource audio)
		{
			if ( audio == false ) return;
			float alpha = (fadeout)? 0f: 1f;
			audio.DOFade(alpha, 1f);
		}

		int retBalloonNum(string pos)
		{
			if ( pos == "左" ){ return 0; }
			else if ( pos == "右" ){ return 1; }
			else { return 2; }
		}

		/// <summary>
		/// Base sprite by kind (normal 0, loud 1, furue 2, kikai 3, kokoro 4, unknown 0). A center
		/// position adds 5; otherwise no talker adds 10. "other" always maps to 15.
		/// </summary>
		int retBalloonName(string name, int pos, string talker)
		{
			string povName = name.ToLower();
			int ballonNum = 0;

			if ( povName == "normal" ){ ballonNum = 0; }
			else if ( povName == "loud"){ ballonNum = 1; }
			else if ( povName == "furue"){ ballonNum = 2; }
			else if ( povName == "kikai") { ballonNum = 3; }
			else if ( povName == "kokoro") { ballonNum = 4; }
			else if ( povName == "other"){ return 15; }
			else { ballonNum = 0; }

			if ( pos == 2 ){ return ballonNum + 5; }

			return ballonNum + ( ( talker == string.Empty )? 10: 0 );
		}

		private enum SpriteType
		{
			bgSprite,
			charaSprite,
			audioes
		}

		/// <summary>
		/// Sprites load one at a time, sound effects start all at once without waiting, and BGMs
		/// load one at a time, so the finish log only waits for the sprite and BGM loads.
		/// </summary>
		public IEnumerator LoadAssets( List<string> sprites, List<string> audios, List<string> bgms )
		{
			Debug.Log( "mDialogue : Begin to Load Asset" );

			for (int i = 0; i < sprites.Count; i++)
			{
				yield return StartCoroutine( setResource( sprites[i], SpriteType.charaSprite ) );
			}

			for (int i = 0; i < audios.Count; i++)
			{
				StartCoroutine( setResource( audios[i], SpriteType.audioes )  );
			}

			for (int i = 0; i < bgms.Count; i++)
			{
				yield return StartCoroutine( setResource( bgms[i], SpriteType.audioes )  );
			}
			
			Debug.Log( "mDialogue : Finish Loading" );
		}

		/// <summary>
		/// Loads one bundle named file and caches its asset under the same name. Names already
		/// cached are skipped, sprites try .png and then .jpg, and audio reads .mp3. A missing
		/// bundle is logged and leaves the cache unchanged.
		/// </summary>
		IEnumerator setResource( string file, SpriteType type )
		{
			using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
			{
				yield return www;
				AssetBundle bundle = www.assetBundle;

				if ( bundle == null )
				{
					Debug.Log( "mDialogueManager: " );
					print("File to Load: " + file);
					yield break;
				}

				switch (type)
				{
					case SpriteType.charaSprite:
						if ( mDialogueResourceManager.CharaSprite.ContainsKey( file ) == true)
						{
							bundle.Unload(false);
							yield break;
						}
						Sprite pngFile = bundle.LoadAsset<Sprite>(string.Format("{0}.png", file));
						if ( pngFile ){ mDialogueResourceManager.CharaSprite.Add(file, pngFile); }
						else { mDialogueResourceManager.CharaSprite.Add(file, bundle.LoadAsset<Sprite>(string.Format("{0}.jpg", file))); }
						break;
						
					case SpriteType.audioes:
						if ( mDialogueResourceManager.Audioes.ContainsKey( file ) == true)
						{
							bundle.Unload(false);
							yield break;
						}
						mDialogueResourceManager.Audioes.Add(file, bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", file)));
						break;
				}
				bundle.Unload(false);
			}
		}

		/// <summary>
		/// The "black" background and any name containing "dialogue_act" are never published as the
		/// puzzle background.
		/// </summary>
		bool isBackGroundOK( string filename)
		{
			if ( filename.Equals("black") ) { Debug.Log("mDialogueManager: black BG is not Puzzle BG"); return false; }
			if ( filename.Contains("dialogue_act") ) { Debug.Log("mDialogueManager: title BG is not Puzzle BG"); return false; }

			return true;
		}
	}
}
