/*
 * Plays the cut-in that comes before a sub skill, then starts the skill. SubSkillPerformanceStart
 * switches the game to the Skill state. It loads the voice clip and the cut-in sprite from cached
 * asset bundles, then runs the timed cut-in. Only after that does it show the screen mask and call
 * the skill's Action with the entry's efValue. Each step is awaited in order, so the skill starts
 * while the curtain is still fading out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameScene.Manager;

public class SubSkillPerformance : MonoBehaviour {

	public static AudioClip[] skillvoice = new AudioClip[4];

	/*入力認識用カーテン*/
	[SerializeField] private GameObject CutinObj;
	public Image CurtainObj;
	private GameScene.Skill.SubSkill _sb;

	// Use this for initialization
	void Awake () {
		// The curtain starts hidden and fully transparent, so the first DOFade in ExecuteSubSkill
		// begins from alpha 0.
		CurtainObj.gameObject.SetActive(false);
		CurtainObj.color = new Color(1,1,1,0);
	}
	
	public IEnumerator SubSkillPerformanceStart (GameScene.Skill.SubSkill sb,int id)
	{
		_sb = sb;

		/*ゲームステートをスキルに移行*/
		GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Skill);
		// id indexes StageManager.SubSkill, and that one entry gives the character name, voice
		// file, skill name and effect value.
		string memberName = StageManager.SubSkill[id].charaname;
		AdSource.clip = Resources.Load("Audio/se/skill_start", typeof(AudioClip)) as AudioClip;
		
		yield return StartCoroutine(setSkillVoiceClip(StageManager.SubSkill[id].waveFile));
		yield return StartCoroutine(setSkillSprite(memberName)); 
		yield return StartCoroutine(ExecuteSubSkill(StageManager.SubSkill[id].subSkillName, id));

		Debug.Log(sb);
		sb.SkillAnimationmanager.GetComponent<GameScene.Skill.ScreenMaskManager>().appear();
		sb.Action(StageManager.SubSkill[id].efValue);
	}

	public AudioSource AdSource;
	public AudioSource VoiceSource;
	public GameObject SkillEffectPrefab;
	
	/// <summary>
	/// The curtain fades to 0.7 alpha over 1 second and the cut-in stays for 2 seconds. The curtain
	/// then fades back to 0 while the cut-in is hidden at once. The coroutine returns without
	/// waiting for that fade, so cleanup is left to fadeFinish.
	/// </summary>
	private IEnumerator ExecuteSubSkill (string name, int id) {
		AdSource.Play();
		VoiceSource.Play();
		CutinObj.transform.FindChild("SkillName/name").GetComponent<Text>().text = name;
		CutinObj.SetActive(true);
		if(SkillEffectPrefab){
			skillEffect = Instantiate(SkillEffectPrefab) as GameObject;
			skillEffect.transform.SetParent(this.transform, false);
			// Making the effect the first sibling draws it behind this object's other UI children.
			skillEffect.transform.SetAsFirstSibling();
			skillEffect.transform.localScale = Vector3.one;
			skillEffect.transform.localPosition = new Vector3(-88, 0, -36);
		}
		
		CurtainObj.gameObject.SetActive (true);
		CurtainObj.DOFade (0.7f, 1.0f);
		
		yield return new WaitForSeconds(2.0f);
		
		CurtainObj.DOFade (0.0f, 1.0f).OnComplete (fadeFinish);
		CutinObj.SetActive(false);
	}
	
	/*フェードアウト終了時*/
	private void fadeFinish ()
	{
		// This runs from the fade-out's OnComplete, so the effect and curtain last about one
		// second past the coroutine.
		DestroyImmediate(skillEffect);
		CurtainObj.gameObject.SetActive (false);
	}
	
	private IEnumerator setSkillCutInClip (string name)
	{
		using (WWW www = new WWW ("file://" + torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + name)) {
			yield return www;
			AssetBundle bundle = www.assetBundle;
			if (bundle != null) {
				AudioClip clip = bundle.LoadAsset <AudioClip> (name + ".mp3");
				bundle.Unload (false);
				AdSource.clip = clip;
			} else {
				Debug.LogError ("SubSkillPerformance: ");
				print ("Fail to Load: " + name);
			}
		}
	}
	
	/// <summary>
	/// Loads the bundle called name from the cache path and takes the clip name + ".mp3" from it.
	/// Unload(false) frees the bundle but keeps the loaded clip. On failure VoiceSource keeps its
	/// earlier clip.
	/// </summary>
	private IEnumerator setSkillVoiceClip (string name)
	{
		using (WWW www = new WWW ("file://" + torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + name)) {
			yield return www;
			AssetBundle bundle = www.assetBundle;
			if (bundle != null) {
				AudioClip clip = bundle.LoadAsset <AudioClip> (name + ".mp3");
				bundle.Unload (false);
				VoiceSource.clip = clip;
			} else {
				Debug.LogError ("SubSkillPerformance: ");
				print ("Fail to Load: " + name);
			}
		}
	}

	private AudioClip voice;
	public static AudioClip skillStartSe;
	private GameScene.Skill.Skill s;
	private Sprite cutinSprite;
	private GameObject skillEffect;

	private IEnumerator setSkillSprite (string memberName)
	{
		// The bundle is memberName + "_cutin" and holds memberName + "_cutin.png". SetNativeSize
		// then resizes the image to the sprite.
		using (WWW www = new WWW ("file://" + torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + memberName + "_cutin")) {
			yield return www;
			AssetBundle bundle = www.assetBundle;
			if (bundle != null) {
				cutinSprite = bundle.LoadAsset <Sprite> (memberName + "_cutin.png");
				bundle.Unload (false);
				CutinObj.transform.FindChild("CutInChara").GetComponent<Image>().sprite = cutinSprite;
				CutinObj.transform.FindChild("CutInChara").GetComponent<Image>().SetNativeSize();
			} else {
				Debug.LogError ("SubSkillPerformance: ");
				print ("Fail to Load: " + memberName);
			}
		}
	}
}
