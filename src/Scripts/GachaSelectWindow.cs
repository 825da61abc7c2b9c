/*
 * Runs the gacha selection window and the request that starts a pull. GachaSelectWindowInit stores
 * the gacha list, and SetWindow_Active opens the window and passes that list to GachaSelecter. A
 * GachaButton click reaches ConfirmWinDisplay, which remembers the choice and opens GachaConfirm.
 * GOGachaScene then sends that choice to the server, and OnFinish either closes both windows on an
 * error or stores the response and loads the Gacha scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using LitJson;
using torretroLib;
using multi;

public class GachaSelectWindow : MonoBehaviour {
	public GameObject GachaSelectWinParent;
	public GachaSelecter selecter;
	public GachaConfirm confirmwin;
	public WindowAnimation win;
    public GameObject[] HomeTutorialObjects;
    public GameObject[] Arrows;
    public GameObject[] Curtains;
    public GameObject GachaButton;
    
    public PlayerDataManager player;


	[SerializeField] JSONNode gachaJson;
	/// <summary>
	/// gachaData holds the last choice given to ConfirmWinDisplay and is what GOGachaScene sends,
	/// so ConfirmWinDisplay must run before GOGachaScene.
	/// </summary>
	GachaData gachaData;


    [SerializeField] EvidenceWindow evidenceWindow;
    [SerializeField] CristalWindow cristalWindow;
    

	// Use this for initialization
	void Awake () {
		confirmwin.gameObject.SetActive (false);
	}

    
    public void GachaSelectWindowInit(JSONNode data)
    {
        if(!SingletonMonoBehaviour<SceneDataManager>.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            return;
        }
        gachaJson = data["gacha"];
    }
    

	public void SetWindow_Active(  ){
        HomeTutorialObjects[0].SetActive(false);
        HomeTutorialObjects[1].SetActive(false);
        HomeTutorialObjects[2].SetActive(false);
        HomeTutorialObjects[3].SetActive(false);

        // A tutorial step of 3 or above shows both arrows. At exactly step 2, the first curtain is
        // shown, the second is hidden, and GachaButton becomes the first sibling, which Unity UI
        // draws beneath the others.
        if (SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial >= 3)
        {
            Arrows[0].SetActive(true);
            Arrows[1].SetActive(true);
        }
        if(SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial == 2)
        {
            Curtains[0].SetActive(true);
            Curtains[1].SetActive(false);
            GachaButton.transform.SetAsFirstSibling();
        }
        this.gameObject.SetActive (true);
		win.Init ();
		win.WindowOpenAnimation ();
		// This overload preselects the gacha whose id is 2; the other overload takes the id from
		// its caller.
		selecter.Init (gachaJson, 2);
	}
	public void SetWindow_Active( int id ){
		this.gameObject.SetActive (true);
        Debug.Log(gachaJson);
		win.Init ();
		win.WindowOpenAnimation ();
		selecter.Init (gachaJson, id);
	}
	public void SetWindow_InActive(){
		GetComponent<AudioPlayer> ().AudioPlay (AudioPlayer.SoundType.close);
		selecter.ClearCache ();
		win.WindowCloseAnimation ();
	}
	public void ConfirmWinDisplay( GachaData data ){
		gachaData = data;
        // Only types 1 and 2 open the dialog, with the Evi or Crystal balance; any other type only
        // stores the choice.
        if( data.gachaType == 1 ){
            confirmwin.OnDisplay (data.gachaType, data.frequency, player.CurEvi, data.price);
		}else if( data.gachaType == 2 ){
            confirmwin.OnDisplay (data.gachaType, data.frequency, player.CurCrystal, data.price);
		}
	}
	public void GOGachaScene(){
		Debug.Log("GoGacha");
		// Disables OK and Cancel so they can't be pressed again while the request is pending.
		confirmwin.setInteractive (false);

        if(player.isTutorial <= 2)
        {
            PlayerPrefs.SetInt("istutorial", 3);
            player.isTutorial = 3;
            PlayerPrefs.Save();
        }
        Debug.Log("player.isTutorial = " + player.isTutorial);

        Gacha2DataManager.Id = gachaData.gachaId;
		Gacha2DataManager.gachaType = gachaData.gachaType;
		Gacha2DataManager.frequency = gachaData.frequency;
		Debug.Log(Gacha2DataManager.Id +" "+ Gacha2DataManager.gachaType +" "+ Gacha2DataManager.frequency);
        JsonData data = new JsonData();
        // Any tutorial step other than 5 also overwrites Gacha2DataManager.Id, which was just set
        // above.
        if(player.isTutorial != 5)
        {
            data["gachaId"] = Gacha2DataManager.Id = 2;//チュートリアル時はIDを固定
        }
        else
        {
            data["gachaId"] = gachaData.gachaId;
        }
        data["type"] = gachaData.gachaType;
        data["frequency"] = gachaData.frequency;

        // For a ten-pull crystal gacha during the tutorial, the params field would be
        // {"gachaId":2,"type":2,"frequency":10}, sent together with the uid.
        WWWForm wwwData = new WWWForm();
        wwwData.AddField("uid", SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.Uid);
        wwwData.AddField("params", data.ToJson());
        StartCoroutine(NetworkManager.Post(OnFinish, wwwData, "gachaStartAPI", 0));
        
    }
	public void OnFinish( JSONNode data ){
        // On an API error, the confirm dialog and this window are closed and nothing else is
        // changed.
        if (!SingletonMonoBehaviour<SceneDataManager>.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            confirmwin.Close();
            this.SetWindow_InActive();
            return;
        }

        // The response is kept for the Gacha scene, and the event point, crystal and Evi balances
        // are copied from its "player" node before the scene loads.
        Gacha2DataManager.response = data;
        Gacha2DataManager.repeated = false;

        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurEventPoint = data["player"]["eventPoint"].AsInt;
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurCrystal = data["player"]["crystal"].AsInt;
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.CurEvi = data["player"]["evi"].AsInt;

        selecter.ClearCache ();
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene (SceneState.Gacha);
	}
}
