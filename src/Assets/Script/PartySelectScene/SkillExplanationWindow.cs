/*
 * Fills and animates a popup that shows the party's leader skill and each member's portrait and
 * sub skill. Opening plays a sound, fills the data and starts the open animation. Text is set at
 * once, while icons arrive later from cached asset bundles loaded in coroutines. Closing clears
 * the portraits.
 */
using UnityEngine;
using System.Collections;
using DataManager;
using UnityEngine.UI;
using torretroLib;
using multi;

namespace PartySelectScene
{
	public class SkillExplanationWindow : MonoBehaviour {
		
		public GameObject LeaderSkill;
		public GameObject[] SubSkills;
		public Image[] CharacterImage;
		
		
		public GameObject SkillWindow;
		
		public WindowAnimation win;
		
		[Header("音")]
		public AudioClip openSound;
		public AudioClip closeSound;
		AudioPlayer player;

		
		public int NumberOfMember = 4;
		
		void Start () {
			win.Init();
			win.gameObject.SetActive(false);
			// player is only assigned here, so opening the window before Start has run would use
			// an unset player.
			player = this.GetComponent<AudioPlayer>();
		}
		
		public void OpenWindow(int selected)
		{
			// Looks the party up by index in the global party data and uses the global card data.
			OpenSkillWindow(SceneDataManager.Instance.PartyData.PartyInfo[selected], SceneDataManager.Instance.CardData);
		}
		
		public void OpenSkillWindow(PartyInfo party, CardDataManager card)
		{
			player.clip = openSound;
			player.AudioPlay();

			SetData(party, card);
			win.WindowOpenAnimation();
		}
		
		public void CloseSkillWindow () {
			player.clip = closeSound;
			player.AudioPlay();

			win.WindowCloseAnimation();
			// Clearing the portraits means the next opening shows no earlier faces while its own
			// icons load.
			for(int i=0; i<CharacterImage.Length; i++)
			{
				CharacterImage[i].sprite = null;
			}
		}
		
		void SetDataInSkill (GameObject skill, LeaderSkill skilldata) {
			// When the leader has no skill, only the frame is switched to its empty sprite and the
			// child texts are left as they are.
			if (skilldata == null) {
				skill.transform.parent.GetComponent<LeaderSkillFrameSpriteManager>().ToNoneSprite();
				return;
			}
			skill.transform.parent.GetComponent<LeaderSkillFrameSpriteManager>().ToNormalSprite();
			
			StartCoroutine(setSkillIconResource(skill, skilldata.icon));

			skill.transform.FindChild("Name").GetComponent<Text>().text = skilldata.Name;
			skill.transform.FindChild("Explanation").gameObject.SetActive(true);
			skill.transform.FindChild("Explanation").GetComponent<Text>().text = skilldata.Desc;
			SetNumbers (skilldata.Level, skill);
		}

		IEnumerator setSkillIconResource(GameObject skill, string iconName)
		{
			using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + iconName)){
				yield return www;
				var bundle = www.assetBundle;
				if (bundle != null){
					// The Image child is activated only after a successful load.
					skill.transform.FindChild("Image").gameObject.SetActive(true);
					skill.transform.FindChild("Image").GetComponent<Image>().sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", iconName));
					bundle.Unload (false);
				} else {
					Debug.LogError("SkillExplanationWindow: ");
					print ("Fail to Load: " + iconName);
				}
			}
		}
		
		void SetDataInSkill (GameObject skill, SubSkill skilldata) {
			StartCoroutine(setSkillIconResource(skill, skilldata.icon));
			skill.transform.FindChild("Name").GetComponent<Text>().text = skilldata.Name;
			skill.transform.FindChild("Explanation").GetComponent<Text>().text = skilldata.Desc;
			SetNumbers (skilldata.Level, skill);
		}
		
		/// <summary>
		/// Writes the level as plain text into the LevelImage child's Text component.
		/// </summary>
		void SetNumbers (int i, GameObject skill) {
			skill.transform.FindChild("LevelImage").gameObject.SetActive(true);
			Transform lvT = skill.transform.FindChild("LevelImage");
			if (lvT) {
				Text lvText = lvT.GetComponent<Text>();
				if (lvText) {
					lvText.text = i.ToString();
				} else {
					Debug.Log("SkillExplanationWindow: Fail Loading LevelImage");
				}
			}
		}
		
		void SetData (PartyInfo party, CardDataManager card) {
			// The leader skill comes from the first party member only.
			SetDataInSkill(LeaderSkill, card.GetCard(party.member[0].uuid).LeaderSkill);
			StartCoroutine(setData (party, card));
		}
		
		IEnumerator setData (PartyInfo party, CardDataManager card) {
			// Members are handled one at a time: member i's sub skill is filled only after its
			// portrait load finishes. party.member, SubSkills and CharacterImage each need at
			// least NumberOfMember entries.
			for( int i = 0; i < NumberOfMember; i++) {
				yield return StartCoroutine(setCharaIcon(card.GetCard (party.member[i].uuid).SystemName, i));
				SetDataInSkill (SubSkills[i], card.GetCard (party.member[i].uuid).SubSkill);
			}
		}
		
		IEnumerator setCharaIcon(string fileName, int i)
		{
			using(WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + fileName + "_icons")){
				yield return www;
				var bundle = www.assetBundle;
				if (bundle != null){
					CharacterImage[i].sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", fileName + "_icons"));
					bundle.Unload (false);
				} else {
					Debug.LogError("SkillExplanationWindow: ");
					print ("Fail to Load: " + fileName);
				}
			}
		}
	}
}
