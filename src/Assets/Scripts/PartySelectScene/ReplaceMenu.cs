/*
 * A confirmation window that shows a before card and an after card, for replacing either the home
 * character (state 0) or one party member (state 1). OpenforHomeCharacter and OpenforPartyMember
 * store the cards and target indices, then OpenWindow shows the window and SetData fills the
 * "Before" and "After" panels. The panels are filled with skills, level and name, and icons load
 * asynchronously from cached asset bundles. OKclicked applies the change to HomeCharacter or Party
 * and invokes the UnityEvent for that mode, so listeners can read the result; CancelClicked only
 * invokes the cancel event. Both close the window through its animation component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using multi;
using torretroLib;

namespace PartySelectScene
{
	public class ReplaceMenu : MonoBehaviour
	{
		public UnityEvent ForCancelClicked;
		public UnityEvent ForHomeCharacterReplace;
		public UnityEvent ForPartyReplace;

		public DataManager.Card BeforeCharacter;
		public DataManager.Card AfterCharacter;

		public int state;

		public PartyDataManager Party;
		public int HomeCharacter;
		public int PartyNumber;
		public int MemberNumber;

		/// <summary>
		/// The party size scanned by inMember; the same value is also inMember's not-found result.
		/// </summary>
		private int MemberNum = 4;

		public Sprite[] SkillLevelNumbers;
		public Sprite[] LevelNumbers;
		public Sprite[] GaugeNumbers;
		public int NumberOfGaugeNumbers;

		private void ReplaceForParty(PartyDataManager party)
		{
			// Swaps when AfterCharacter is already in the party. For example, members A, B, C, D
			// with MemberNumber 0, BeforeCharacter A and AfterCharacter C: slot 2 becomes A, then
			// slot 0 becomes C, giving C, B, A, D. If AfterCharacter already sits at MemberNumber,
			// the second write restores it.
			PartyDataManager PartyBeforeChange = party;
			if (inMember (party.PartyInfo [PartyNumber], AfterCharacter) != MemberNum) {
				PartyBeforeChange.PartyInfo [PartyNumber].member [inMember (party.PartyInfo [PartyNumber], AfterCharacter)].uuid = BeforeCharacter.Id;
			}
			// When AfterCharacter is not in the party, only this write happens and BeforeCharacter
			// leaves the party.
			PartyBeforeChange.PartyInfo [PartyNumber].member [MemberNumber].uuid = AfterCharacter.Id;
			Party = PartyBeforeChange;
		}

		/// <summary>
		/// Returns the first of the four member slots whose uuid equals the card Id, or MemberNum
		/// when none matches.
		/// </summary>
		private int inMember(PartyInfo party, DataManager.Card data) 
		{
			for (int i = 0; i < MemberNum; i++) {
				if (party.member[i].uuid == data.Id) {
					return i;
				}
			}
			return MemberNum;
		}

		private void ReplaceForHomeCharacter()
		{
			HomeCharacter = AfterCharacter.Id;
		}

		public void CancelClicked(){
			ForCancelClicked.Invoke ();
			GetComponent<PartySelectSceneWindowAnimationManager>().closePerform ();
		}

		public void OKclicked(){
			// state is set by the Open methods: 0 replaces the home character, and any other value
			// replaces a party member.
			if (state == 0) {
				ReplaceForHomeCharacter ();
				ForHomeCharacterReplace.Invoke ();
			} else {
				ReplaceForParty (Party);
				ForPartyReplace.Invoke ();
			}
			GetComponent<PartySelectSceneWindowAnimationManager>().closePerform ();
		}

		public void init(PartyDataManager party)
		{
			Party = party;
		}

		public void OpenforHomeCharacter(DataManager.Card Before, DataManager.Card After) {
			BeforeCharacter = Before;
			AfterCharacter = After;
			state = 0;
			OpenWindow ();
		}

		public void OpenforPartyMember(DataManager.Card Before, DataManager.Card After, int p, int m) {
			BeforeCharacter = Before;
			AfterCharacter = After;
			PartyNumber = p;
			MemberNumber = m;
			state = 1;
			OpenWindow ();
		}

		public void OpenWindow() {
			// SetData starts coroutines, which Unity runs only on an active object, so the parent
			// is activated first.
			transform.parent.gameObject.SetActive (true);
			GetComponent<PartySelectSceneWindowAnimationManager>().openPerform();
			SetData ();
		}

		private void SetData() {
			SetDataForCharacter (transform.FindChild ("Before").gameObject, BeforeCharacter);
			SetDataForCharacter (transform.FindChild ("After").gameObject, AfterCharacter);
		}

		private void SetDataForCharacter(GameObject character, DataManager.Card data) {
			SetDataInSkill (character.transform.FindChild ("LeaderSkillFrame").gameObject, data.LeaderSkill);
			SetDataInSkill (character.transform.FindChild ("SubSkill").gameObject, data.SubSkill);
			StartCoroutine (setCharaIcon (character, data.SystemName));
			SetNumbersForLevel (data.Level, character);
			character.transform.FindChild ("Name").GetComponent<Text> ().text = data.Name;
		}

		/// <summary>
		/// Loads the bundle named charaName plus "_icons" from the cache path and puts its sprite
		/// of the same name plus ".png" on the "Image" child; Unload(false) keeps the loaded sprite
		/// usable.
		/// </summary>
		IEnumerator setCharaIcon(GameObject character, string charaName) {
			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + charaName + "_icons" )) {
				yield return www;

				//AssetBundle取得
				AssetBundle bundle = www.assetBundle;

				if (bundle != null) {
					character.transform.FindChild ("Image").GetComponent<Image> ().sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", charaName + "_icons"));
					bundle.Unload (false);
				} else {
					//ファイルが存在しない場合はエラーログはく
					Debug.LogError ("REplaceMenu: ");
					print ("Fail to Load: " + charaName);
				}
			}
		}

		private void SetDataInSkill(GameObject skill, DataManager.LeaderSkill skilldata) {
			GameObject LeaderSkill = skill.transform.FindChild ("LeaderSkill").gameObject;
			// A null leader skill switches the frame to its empty look and leaves the skill text
			// as it was.
			if (skilldata == null) {
				skill.GetComponent<LeaderSkillFrameSpriteManager> ().ToNoneSprite ();
			} else {
				skill.GetComponent<LeaderSkillFrameSpriteManager> ().ToNormalSprite ();
				StartCoroutine (setSkillIconResource (LeaderSkill, skilldata.icon));
				LeaderSkill.transform.FindChild ("Image").gameObject.SetActive (true);
				LeaderSkill.transform.FindChild ("Name").GetComponent<Text> ().text = skilldata.Name;
				LeaderSkill.transform.FindChild ("Explanation").GetComponent<Text> ().text = skilldata.Desc;
				LeaderSkill.transform.FindChild ("Explanation").gameObject.SetActive (true);
				SetNumbersForSkillLevel (skilldata.Level, LeaderSkill);
			}
		}

		IEnumerator setSkillIconResource(GameObject child, string iconName) {
			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + iconName)) {
				yield return www;

				//AssetBundle取得
				AssetBundle bundle = www.assetBundle;

				// ダウンロードに成功したかどうか
				if (bundle != null) {
					child.transform.FindChild ("Image").GetComponent<Image> ().sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", iconName));
					bundle.Unload (false);
				} else {
					//ファイルが存在しない場合はエラーログはく
					Debug.LogError ("ReplaceMenu: ");
					print ("Fail to Load: " + iconName);
				}
			}
		}

		private void SetDataInSkill(GameObject skill, DataManager.SubSkill skilldata) {
			StartCoroutine (setSkillIconResource (skill, skilldata.icon));
			skill.transform.FindChild ("Name").GetComponent<Text> ().text = skilldata.Name;
			skill.transform.FindChild ("Explanation").GetComponent<Text> ().text = skilldata.Desc;
			SetNumbersForSkillLevel (skilldata.Level, skill);
		}

		/// <summary>
		/// Loads the bundle like setSkillIconResource and sets the sprite on the "Image" child of
		/// skill.
		/// </summary>
		IEnumerator setSubSkillIconResource(GameObject skill, string iconName) {
			using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + iconName)) {
				yield return www;

				//AssetBundle取得
				AssetBundle bundle = www.assetBundle;

				// ダウンロードに成功したかどうか
				if (bundle != null) {
					skill.transform.FindChild ("Image").GetComponent<Image> ().sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", iconName));
					bundle.Unload (false);
				} else {
					//ファイルが存在しない場合はエラーログはく
					Debug.LogError ("ReplaceMenu: ");
					print ("Fail to Load: " + iconName);
				}
			}
		}

		/// <summary>
		/// Activates the nested "LevelImage/LevelImage" object and writes the level number into its
		/// Text.
		/// </summary>
		private void SetNumbersForSkillLevel(int i, GameObject skill) {
			skill.transform.FindChild ("LevelImage/LevelImage").gameObject.SetActive (true);
			var levelImage = skill.transform.FindChild ("LevelImage/LevelImage");
			if (levelImage) {
				var levelText = levelImage.GetComponent<Text> ();
				if (levelText) {
					levelText.text = i.ToString ();
				} else {
					Debug.LogWarning ("ReplaceMenu: Fail loading LevelImage of SkillLevel");
				}
			}
		}

		private void SetNumbersForLevel(int i, GameObject level) {
			var levelImage = level.transform.FindChild ("LevelImage");
			if (levelImage) {
				var levelText = levelImage.GetComponent<Text> ();
				if (levelText) {
					levelText.text = i.ToString ();
				} else {
					Debug.LogWarning ("ReplaceMenu: Fail loading LevelImage of SkillLevel");
				}
			}
		}

		private void SetGauge(GameObject g, int left, int right)
		{
		}
	}
}
