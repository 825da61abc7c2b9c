/*
 * Handles the buttons on the gacha result screen. single and juren record a 1- or 10-pull request
 * in Gacha2DataManager and open the confirm dialog with the matching price and balance. OnTapOK
 * then posts that request, and OnFinish either closes the dialog on an API error or stores the
 * response and reloads the Gacha scene. back releases cached data, fades the BGM and returns Home.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using torretroLib;
using LitJson;
using SimpleJSON;
using DataManager;

namespace Gacha{
	public class Gacha2PartyButton : MonoBehaviour {
		[SerializeField]
		private GachaConfirm gachaConfirm;

		void Start () {
		}

		void Update () {
		}

		public void back () {
			Gacha2Manager.CacheMemRelease ();
			StartCoroutine (this.backing ());
		}
		// Coroutineでバックする(BGMを時間経過でバック
		IEnumerator backing () {
			yield return StartCoroutine (Gacha2PartyManager.fadeoutBGMAndDestroy ());
			SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.Home);
		}

		//一人用の処理に向かう
		public void single(){
			Gacha2DataManager.frequency = 1;
			Gacha2DataManager.repeated = true;
			int avaPoint = 0;

			// gachaType 2 is paid with CurCrystal and type 1 with CurEvi; any other type leaves
			// the balance at 0.
			if (Gacha2DataManager.gachaType == 2) {
				avaPoint = SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.CurCrystal;
			} else if (Gacha2DataManager.gachaType == 1) {
				avaPoint = SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.CurEvi;
			}

			gachaConfirm.OnDisplay (
				Gacha2DataManager.gachaType,
				Gacha2DataManager.frequency,
				avaPoint,
				Gacha2DataManager.price_1
			);
		}

		//多人数人用の処理に向かう
		public void juren(){
			Gacha2DataManager.frequency = 10;
			Gacha2DataManager.repeated = true;
			int avaPoint = 0;

			if (Gacha2DataManager.gachaType == 2) {
				avaPoint = SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.CurCrystal;
			} else if (Gacha2DataManager.gachaType == 1) {
				avaPoint = SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.CurEvi;
			}

			gachaConfirm.OnDisplay (
				Gacha2DataManager.gachaType,
				Gacha2DataManager.frequency,
				avaPoint,
				Gacha2DataManager.price_10
			);
		}

		public void OnTapOK(){
			WWWForm form = new WWWForm ();
			JsonData param = new JsonData ();
			// Reads the frequency left by single or juren, so one of them must run first.
			param ["gachaId"] = Gacha2DataManager.Id;
			param ["type"] = Gacha2DataManager.gachaType;
			param ["frequency"] = Gacha2DataManager.frequency;

			form.AddField ("uid", SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.Uid);
			form.AddField ("params", param.ToJson ());

			StartCoroutine (NetworkManager.Post (this.OnFinish, form, "gachaStartAPI", 0));
		}

		private void OnFinish (JSONNode data) {
			
			// A false result from APIErrorCheck stops here with the dialog closed and no response
			// stored.
			if (!SingletonMonoBehaviour<multi.SceneDataManager>.Instance.checkError.APIErrorCheck(data, SceneState.Gacha, string.Empty, string.Empty)) {
				gachaConfirm.Close();
				return;
			}

			// The response is kept statically for the Gacha scene loaded next.
			Gacha2DataManager.response = data;

			SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.Gacha);
		}
	}
}
