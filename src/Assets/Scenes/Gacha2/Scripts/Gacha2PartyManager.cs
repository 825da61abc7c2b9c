/*
 * Builds the gacha result screen and then plays bond-story unlock windows. Start reads the pulls
 * from Gacha2Manager and fills one Party slot per result with its card, sprites and new-or-bond
 * badge. It then scans the level-up list for bond stories whose level threshold was crossed,
 * keeping each story title once in the parallel lists kizunaParty and kizunaScenarioName.
 * kizunaWindowProcess loads each slot's icon and shows one window per unlocked story. Static
 * helpers fade the BGM before scene changes and look cards up by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using torretroLib;
using UnityEngine.SceneManagement;
using DataManager;

namespace Gacha {
	public class Gacha2PartyManager : MonoBehaviour {

		//ガチャガチャとやることで出てくるキャラクター
		public GameObject[] Party;
		public GameObject list;
		//ガチャ演出で最後に白くなる仕組みを管理するオブジェクトを表示するのに使う
		public GameObject whiteout;
		public GameObject scrollview;
		public GameObject tutorial;
		public GameObject KizunaWindow;
		public KizunaStoryOpenWin KizunaStoryWin;
		public StoryDownloadWin storyDownloadWin;
		private List<GameObject> kizunaParty = new List<GameObject>();
		private List<string> kizunaScenarioName = new List<string>();

		/// <summary>
		/// キャラクターの画像情報
		/// </summary>
		private Sprite[] partyIcon = new Sprite[10];

		IEnumerator Start () {
			kizunaParty.Clear ();
			kizunaScenarioName.Clear ();

			// The prefab field is replaced by its instance, which later calls use.
			whiteout = (GameObject)Instantiate (this.whiteout, this.transform.position, Quaternion.identity);
			StartCoroutine (this.whiteout.GetComponentInChildren<Gacha2WhiteOut> ().Appear (0.0f));
			SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.FinishLoadScene ();

			//どれだけ出たか
			//resultには出たキャラクターのid情報と旧絆on,offが入っている
			Debug.Log ("Gacha2Manager.resultNum = " + Gacha2Manager.resultNum);
			Result[] result = Gacha2Manager.result;
			JSONNode levelUp = Gacha2Manager.levelUp;

			Debug.Log (levelUp.ToString ());

			// リザルトが1人も居なかったら以下のナンダカンダをせずに帰ってしまう
			if (result == null) {
				Gacha2BGMManager.Instance.dontDestroyEnabled = false;
				SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.Gacha);
			}

			//出た分繰り返し
			for (int i = 0; i < Gacha2Manager.resultNum; i++) {
				//キャラクターの配列番号からそのキャラクター情報（ID）を抜き出す
				Card card =Gacha2PartyManager. GetCardFromId (result [i].ID);

				var cardData = Party [i].GetComponent<Gacha2Party> ();
				cardData.card = card;
				cardData.num = i;
				Party [i].transform.SetParent (this.list.transform);
				// SetParent keeps world scale by default, so the local scale is reset to 1 after
				// reparenting.
				Party [i].transform.localScale = new Vector3 (1, 1, 1);
				//newなのか旧なのか
				cardData.ID = card.Id;
				Party [i].GetComponent<Image> ().sprite = Gacha2LoadManager.GetPartySprite (card.Id);
				cardData.nameTag.sprite = Gacha2LoadManager.GetPartyNameSprite (card.Id);
				// IsOverlap 1 shows the bond badge; any other value shows the new badge.
				bool levelup = result [i].IsOverlap == 1;
				cardData.SetKizunaNew (levelup);
			}

			for (int i = 0; i < levelUp.Count; i++) {
				var lvup = levelUp [i];
				GameObject obj = UuidToPartyObject (lvup ["uuid"].AsInt);
				if (KizunaIsReleased (lvup, obj) == false) continue;
				string scenarioName = KizunaStoryName (lvup, obj);
				// Skipping a title already listed keeps one window per story even when several
				// entries unlock it.
				if (!kizunaScenarioName.Contains (scenarioName)) {
					kizunaParty.Add (obj);
					kizunaScenarioName.Add (scenarioName);
				}
			}

			StartCoroutine (this.whiteout.GetComponentInChildren<Gacha2WhiteOut> ().Disappar (0.4f));
			yield return new WaitForSeconds (0.1f);
			StartCoroutine (kizunaWindowProcess ());
		}

		/// <summary>
		/// Returns false when the slot was not found or no story threshold was crossed.
		/// </summary>
		private bool KizunaIsReleased (JSONNode lvup, GameObject obj) {
			if (obj == null) return false;
			if (KizunaStoryName (lvup, obj) != null)
				return true;
			return false;
		}

		private string KizunaStoryName (JSONNode lvup, GameObject obj) {
			var component = obj.GetComponent<Gacha2Party> ();
			int beforeLevel = lvup ["level_before_levelup"].AsInt;
			int afterLevel = component.card.Level;
			// A story unlocks when the level moves from below its threshold to at or above it,
			// e.g. threshold 5, before 4, after 6. The card story is checked first, so when both
			// cross only its title is returned.
			if (beforeLevel < component.card.CardScenarioLevel && afterLevel >= component.card.CardScenarioLevel)
				return component.card.CardScenariolTitle;
			if (beforeLevel < component.card.VoiceScenarioLevel && afterLevel >= component.card.VoiceScenarioLevel)
				return component.card.VoiceScenarioTitle;
			return null;
		}

		private GameObject UuidToPartyObject (int uuid) {

			// Searches only the filled slots and returns the first card with that uuid, or null
			// after logging.
			for (int i = 0; i < Gacha2Manager.resultNum; i++) {
				if (Party [i].GetComponent<Gacha2Party> () == null) Debug.LogError ("component not found");
				if (Party [i].GetComponent<Gacha2Party> ().card.Uuid == uuid) {
					return Party [i];
				}
			}
			Debug.LogError ("Such a UUID Not found!");
			return null;
		}


		private IEnumerator kizunaWindowProcess () {
			for (int i = 0; i < Gacha2Manager.resultNum; i++) {
				// Icon loads are started but not awaited, so a window may show a null icon while
				// its load is still running.
				StartCoroutine (this.setcardIconl (Party [i].GetComponent<Gacha2Party> ().card.SystemName + "_icons", i));
			}
			if (kizunaParty.Count > 0) {
				for (int i = 0; i < kizunaParty.Count; i++) {
					// Each window waits 0.55 s and then blocks until the player closes it, so
					// windows come one at a time.
					yield return new WaitForSeconds (0.55f);
					yield return StartCoroutine (this.showKizunaStoryWin (i));
				}
				KizunaStoryWin.SetWindow_InActive ();
			}
		}

		private IEnumerator showKizunaStoryWin (int idx) {
			KizunaStoryWin.SetKizunaWin (partyIcon [kizunaParty [idx].GetComponent<Gacha2Party> ().num], kizunaScenarioName [idx],kizunaParty [idx].GetComponent<Gacha2Party>().card.CharacterID);
			KizunaStoryWin.SetWindow_Active ();
			Debug.Log ("showKizunaStoryWin: " + idx);
			while (true) {
				if (!KizunaStoryWin.isOpened)
					break;
				yield return null;
			}
		}

		private IEnumerator setcardIconl (string fileName, int i) {
			using (var www = new WWW ("file://" + SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + fileName)) {
				yield return www;
				var bundle = www.assetBundle;
				if (bundle != null) {
					partyIcon [i] = (Sprite)bundle.LoadAsset (string.Format ("{0}.png", fileName), typeof(Sprite));
					bundle.Unload (false);
				} else {
					Debug.LogError("Gacha2PartyManager: ");
					print ("Fail to Load: " + fileName);
				}
			}
		}

		public void GoDownload () {
			StartCoroutine (_GoDownload ());
		}

		private IEnumerator _GoDownload () {
			// The BGM fades before the cache is released and the dialogue scene loads.
			yield return StartCoroutine (fadeoutBGMAndDestroy ());
			Gacha2Manager.CacheMemRelease ();
			SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.UtageDialogue);
		}

		public void startFadeoutBGMAndDestroy () {
			StartCoroutine (fadeoutBGMAndDestroy ());
		}
		/// <summary>
		/// シーンをロードするまでにBGMもシーンもバックしないとバグる
		/// </summary>
		public static IEnumerator fadeoutBGMAndDestroy () {
			float time = 0.0f;
			// Over 0.5 s the volume goes from 1 to 0.2, e.g. 0.6 at 0.25 s. If the BGM manager or
			// its AudioSource is missing, the loop never yields and ends within one frame.
			while (time < 0.5f) {
				time += Time.deltaTime;
				if (Gacha2BGMManager.Instance == null || Gacha2BGMManager.Instance.gameObject.GetComponent<AudioSource> () == null) {
				} else {
					Gacha2BGMManager.Instance.gameObject.GetComponent<AudioSource> ().volume = Mathf.Lerp (1, 0.2f, time / 0.5f);
					yield return null;
				}
			}
			Gacha2BGMManager.Instance.dontDestroyEnabled = false;
		}

		//DataManager.CardのIDから実データを返す
		public static DataManager.Card GetCardFromId (int id) {

			// Linear search over the card list. An unknown id logs an error and falls back to the
			// first card, so the list must not be empty.
			foreach (DataManager.Card card in Gacha2Manager.cardList) {
				if (card.Id == id) {
					return card;
				}
			}
			Debug.LogError ("Card not found");
			return Gacha2Manager.cardList[0];
		}
	}
}
