/*
 * Pays for a mini story and starts it: it checks the balance, sends the start-reading request to
 * the server, and after a fade hands the story to the Utage starter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using torretroLib;
using multi;

namespace SubStorySelectScene {
public class MiniStoryButton : MonoBehaviour {
	[SerializeField]
	MiniStoryWindowCtrl mParent;
	[SerializeField]
	UtageStarterCtrl utageStarter;
	[SerializeField]
	SubStoryAudioManager BGM;
	PlayerDataManager playerData;

	void Awake() {
		playerData = SceneDataManager.Instance.PlayerData;
	}

	public void Evi_Check() {
		// Cost type 2 is paid from event points and any other type from Evi. Evi_need_num is set
		// by MiniStoryWindowCtrl.Open and is 0 for a story already read. For example, needing 3
		// while holding 2 opens shortage window 2.
		int have = mParent.m_storyInfo.CostType == 2 ? playerData.CurEventPoint : playerData.CurEvi; // イベントストーリーはイベントポイントで払う
		if (have >= MiniStoryWindowCtrl.Evi_need_num) {
			OnTap();
		}
		else if (have < MiniStoryWindowCtrl.Evi_need_num) {
			PurchaseController.purchaseController.createShortageWindow(2);
			Debug.Log("エビの不足、こちら");
		}
	}

    public void OnTap () {
        // The button stays disabled unless the request fails, so a second tap cannot send a second
        // request.
        gameObject.GetComponent<Button>().interactable = false;
        WWWForm form = new WWWForm();
        JsonData paramData = new JsonData();
        paramData["scenarioId"] = SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Id;
        paramData["storyId"] = SelectedObjectManager.Instance.MStoryButton.GetComponent<StoryButton>().mStoryInfo.Id;
        form.AddField ("uid", SceneDataManager.Instance.PlayerData.Uid);
        form.AddField ("params", paramData.ToJson());
        Debug.Log("StartReading..");
        StartCoroutine(NetworkManager.Post(OnFinish, form, "storyStartReadingAPI"));
	}

    IEnumerator Fadeout (StoryInfo storyInfo) {
        // Waits for the parent's curtain to become opaque before fading the music and opening the
        // Utage starter.
        yield return StartCoroutine(mParent.Fadeout());
        BGM.FadeOut(0.005f);
        Debug.Log("UTAGE_START Open");
		utageStarter.Open(SelectedObjectManager.Instance.MStoryButton.GetComponent<StoryButton>().mStoryInfo);
		mParent.GetComponent<CanvasGroup>().alpha = 0;
	}

	void OnFinish(SimpleJSON.JSONNode data){
		// On an API error the confirm window closes and its buttons are re-enabled. Otherwise the
		// balances returned under "player" are stored before the fade starts.
		if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty)) {
			mParent.OnTapBack();
			gameObject.GetComponent<Button>().interactable = true;
            mParent.setInteractable(true);
			return;
		}
        mParent.setInteractable(false);
        StoryInfo storyInfo = SelectedObjectManager.Instance.MStoryButton.GetComponent<StoryButton> ().mStoryInfo;
        mParent.setInteractable(false);
        SceneDataManager.Instance.PlayerData.CurEvi = data["player"]["evi"].AsInt;
        SceneDataManager.Instance.PlayerData.CurEventPoint = data["player"]["eventPoint"].AsInt;
		StartCoroutine( Fadeout(storyInfo) );
	}
}
}
