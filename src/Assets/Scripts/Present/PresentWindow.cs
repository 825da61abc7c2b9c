/*
 * Shows a scrolling list of gifts and messages fetched from the server, lets the player receive
 * one item or all of them, and keeps a notice badge counting unreceived items. waitAPIs posts two
 * list requests whose handlers, presentAPI and messageAPI, append into the shared presentinfo
 * list. setPresentWindow then rebuilds the rows from that list, and setNoticeButtonFromAPI
 * recounts the badge. Receiving goes through ReceiveIndividualAPIs or ReceiveALLAPIs, whose
 * handlers copy the player's crystal and evi totals from the response. The isTap flag blocks
 * another receive until the running coroutine finishes, and _nowInfo holds the row opened in the
 * detail view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using torretroLib;
using LitJson;
using multi;

public class PresentWindow : MonoBehaviour {
    public GameObject Curtain;
    public GameObject PresentWin;
    public GameObject PresentElementObj;
    public Transform ContentTransform;
    public GameObject ReceivedWindow;
    public Image DetailWindow_Image;
    public Text DetailWindow_Text;
    public Text DetailWindow_Title;
    public ButtonAnimation DetailReceiveButton;
    public GameObject NoticeButton;
    public Text NoticeNumText;
    public WindowAnimation winAnim;
    public ButtonAnimation ReceiveButton;

    /// <summary>
    /// Not serialized, so it must be assigned in code before any request; every form sends it as
    /// the uid field.
    /// </summary>
    [NonSerializedAttribute]
    public string uid;
    /// <summary>
    /// presentAPI and messageAPI only append to this list, so callers clear it before a fresh
    /// fetch; the rows and the badge are both built from it.
    /// </summary>
    public List<PresentInfo> presentinfo = new List<PresentInfo>();
    /// <summary>
    /// Row currently shown in the detail view; while it is null, PresentReceive does nothing.
    /// </summary>
    presentDetailInfo _nowInfo = null;
    /// <summary>
    /// Mid-grey tint for the button of rows whose isPresent is 1.
    /// </summary>
    Color isPresentCol = new Color(0.5f, 0.5f ,0.5f , 1.0f);
    /// <summary>
    /// Set while a receive request runs; ALLPresentReceive and PresentReceive return early while it
    /// is true, and the receive coroutines clear it when they finish.
    /// </summary>
    bool isTap = false;
    void Awake()
    {
        winAnim.Init();
    }
    public void SetWindow_Active()
    {
        
        // Cleared before waitAPIs starts because the response handlers append; passing 0 leaves
        // this object active afterwards.
        presentinfo.Clear();
        winAnim.gameObject.SetActive(false);
        Curtain.SetActive(true);
        ReceivedWindow.SetActive(false);
        StartCoroutine(waitAPIs(0));
        winAnim.WindowOpenAnimation();
    }
    public void SetWindow_InActive()
    {
        // Clearing _nowInfo stops a later PresentReceive from acting on a row destroyed with the
        // list.
        deleteAllElement();
        _nowInfo = null;
        winAnim.WindowCloseAnimation();
    }
    public void SetDetailWindow_Active(presentDetailInfo detailInfo)
    {
        DetailWindow_Title.text = detailInfo.info.Title;
        DetailWindow_Text.text = detailInfo.info.Desc;
        _nowInfo = detailInfo;

        // Already received items (isPresent 1) get a disabled receive button; any other value
        // enables it.
        if(detailInfo.info.isPresent == 1)
        {
            DetailReceiveButton.ButtonDisable();
        }
        else{
            DetailReceiveButton.ButtonEnabled();
        }

    }

    public void ALLPresentReceive()
    {
        if(isTap){
            return;
        }
        isTap = true;
        // Emptied up front; ReceiveALLAPIs refills it through waitAPIs after both receive-all
        // requests return, and rebuilds the rows.
        presentinfo.Clear();
        StartCoroutine(ReceiveALLAPIs());
        _nowInfo = null;
    }

    public void PresentReceive()
    {
        if(_nowInfo == null){
            return;
        }

        if(isTap){
            return;
        }
        isTap = true;
        // InfoType 0 rows stay in the list, greyed and marked isPresent 1, and go to the message
        // endpoint. Other types are removed and their row destroyed at once, then sent to the
        // present endpoint. The local change comes first, so the badge recount in
        // ReceiveIndividualAPIs reflects it.
        if(_nowInfo.info.InfoType == 0)
        {
            _nowInfo.transform.FindChild("Button").GetComponent<Image>().color = isPresentCol;
            int num = presentinfo.IndexOf(_nowInfo.info);
            presentinfo[num].isPresent = 1;
            StartCoroutine(ReceiveIndividualAPIs(0,_nowInfo.info.UUID));
        }else
        {
            presentinfo.Remove(_nowInfo.info);
            StartCoroutine(ReceiveIndividualAPIs(1,_nowInfo.info.UUID));
            DestroyImmediate(_nowInfo.gameObject);
        }
        // Cleared so the same row cannot be received twice from the detail view.
        _nowInfo = null;
    }
    public void SetNoticeNum_Begin()
    {
        // Passes first = 1, so once the badge is counted, setNoticeButtonFromAPI deactivates this
        // object.
        StartCoroutine(waitAPIs(1));
    }
    
    
    
    void setPresentWindow()
    {
        // Removes old rows and sorts, then makes one row per entry from PresentElementObj, copying
        // Title and S_Time into the child texts and greying received entries.
        deleteAllElement();
        sortPresent();
        for(int i = 0 ; i < presentinfo.Count ; i++)
        {
            GameObject elem = Instantiate(PresentElementObj);
            elem.SetActive(true);
            // Passing false keeps the template's local layout under the scroll content.
            elem.transform.SetParent(ContentTransform,false);

            elem.GetComponent<presentDetailInfo>().info = presentinfo[i];
            elem.transform.FindChild("Button/Title").GetComponent<Text>().text = presentinfo[i].Title;
            elem.transform.FindChild("Button/Date").GetComponent<Text>().text = presentinfo[i].S_Time;
            
            if(presentinfo[i].isPresent == 1){
                
                elem.transform.FindChild("Button").GetComponent<Image>().color = isPresentCol;
            }
        }
        PresentWin.SetActive(true);
      
    }
    
    void sortPresent(){
        // Descending by UUID: UUIDs 3, 7, 5 become 7, 5, 3.
        presentinfo.Sort((a,b)=>
        {
            return b.UUID - a.UUID;
        });
    }
    void deleteAllElement()
    {
        foreach(Transform elem in ContentTransform){
            // The child named Element is left in place; every other child is destroyed.
            if(elem.name != "Element"){
                Destroy(elem.gameObject);
            }
        }
    }

    void setNoticeButtonFromAPI(int first){
        int isNotPresentNum =0;
        foreach(PresentInfo elem in presentinfo)
        {
            // Both 0 and -1 count as unreceived; 1 and any other value are not counted. For
            // example, values 0, 1, -1 give a badge of 2, and a count of 0 hides the badge and
            // disables receive-all.
            if(elem.isPresent == 0 || elem.isPresent == -1){
                isNotPresentNum++;
            }
        }
        if(isNotPresentNum == 0)
        {
            NoticeButton.SetActive(false);
            ReceiveButton.ButtonDisable();
        }else{
            NoticeButton.SetActive(true);
            NoticeNumText.text = isNotPresentNum.ToString();
            ReceiveButton.ButtonEnabled();
        }

        // SetNoticeNum_Begin passes 1, so that path ends with this object deactivated.
        if(first == 1)
        {
            this.gameObject.SetActive(false);
        }
    }



    IEnumerator waitAPIs(int first)
    {

        WWWForm form = new WWWForm();
        form.AddField("uid",this.uid);

        JsonData jsonParams = new JsonData();
        jsonParams[""] = "";
		form.AddField("params", jsonParams.ToJson ());

        // The second post starts only after the first coroutine finishes, and the rows and badge
        // are built after both.
        yield return StartCoroutine(NetworkManager.Post(presentAPI, form, "presentListAPI", 0));
        yield return StartCoroutine(NetworkManager.Post(messageAPI, form, "manageListAPI", 0));
        setPresentWindow();
        setNoticeButtonFromAPI(first);
    }

    void presentAPI(SimpleJSON.JSONNode data)
    {
        // If APIErrorCheck reports an error, the list is left unchanged.
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            return;
        }
        for(int i = 0; i < data["presentList"].Count; i++)
        {
            // Entries from presentList are built with 1; messageAPI builds manageList entries with
            // 0.
            presentinfo.Add(new PresentInfo(data["presentList"][i],1));
        }
        Debug.Log("Home: PresentAPI: List:" + data.ToString());
    }

    void messageAPI(SimpleJSON.JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            return;
        }

        for(int i = 0; i < data["manageList"].Count ; i++)
        {
            presentinfo.Add(new PresentInfo(data["manageList"][i],0));
        }
        Debug.Log("Home: MessageAPI: List:" +  data.ToString());
    }

    IEnumerator ReceiveIndividualAPIs(int infotype, int _uuid)
    {
        // A UUID of -1 sends no request and only releases the tap lock.
        if(_uuid == -1)
        {
            isTap = false;
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("uid",this.uid);
        
        // Message receives send uuid as a single number; present receives serialize sendobj, so
        // uuid goes out as a one-element array.
        if(infotype == 0)
        {
            JsonData jsonParams = new JsonData();
            jsonParams["uuid"] = _uuid;
            jsonParams["isAll"] = 0;
            form.AddField("params", jsonParams.ToJson ());
            yield return StartCoroutine(NetworkManager.Post(messageReceiveAPI, form, "manageGetAPI", 0));
        }
        else
        {
            sendobj tmpobj = new sendobj();
            tmpobj.uuid[0] = _uuid;
            tmpobj.isAll = 0;
            form.AddField("params", JsonMapper.ToJson(tmpobj));
            yield return StartCoroutine(NetworkManager.Post(presentReceiveAPI, form, "presentGetAPI", 0));

        }
        // Recounts the badge from the locally updated list, then releases the tap lock.
        setNoticeButtonFromAPI(0);
        isTap = false;
    }

    IEnumerator ReceiveALLAPIs()
    {
        WWWForm form = new WWWForm();
        form.AddField("uid",this.uid);
        JsonData jsonParams = new JsonData();
        // uuid 0 with isAll 1 is sent to the message endpoint to receive everything.
        jsonParams["uuid"] = 0;
        jsonParams["isAll"] = 1;
        form.AddField("params", jsonParams.ToJson ());
        yield return StartCoroutine(NetworkManager.Post(messageReceiveAPI, form, "manageGetAPI", 0));
        // A one-second pause separates the message and present receive-all requests.
        yield return new WaitForSeconds(1.0f);
        
        WWWForm form2 = new WWWForm();
        form2.AddField("uid",this.uid);
        // Only isAll is set; uuid stays the default one-element array holding 0.
        sendobj tmpobj2 = new sendobj();
        tmpobj2.isAll = 1;
        form2.AddField("params", JsonMapper.ToJson(tmpobj2));
        yield return StartCoroutine(NetworkManager.Post(presentReceiveAPI, form2 ,"presentGetAPI", 0));

        yield return StartCoroutine(waitAPIs(0));   // 受け取り後の一覧を取り直す
        // The lock is released only after the refreshed list and badge are in place.
        isTap = false;
    }
    /// <summary>
    /// Serialized by JsonMapper into the params field of present receive requests.
    /// </summary>
    class sendobj
    {
        public int[] uuid = new int[1];
        public int isAll;
    }

    void messageReceiveAPI(SimpleJSON.JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            return;
        }
        Debug.Log("Home : MessageAPI: Receive:" +  data.ToString());
        // Overwrites the player's crystal and evi totals with the values returned after a receive.
        SceneDataManager.Instance.PlayerData.CurCrystal =  data["player"]["crystal"].AsInt;
        SceneDataManager.Instance.PlayerData.CurEvi =  data["player"]["evi"].AsInt;

    }
    void presentReceiveAPI(SimpleJSON.JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty))
        {
            return;
        }
        Debug.Log("Home : PresentAPI: Receive:" +  data.ToString());
        // Same player total update as messageReceiveAPI, for the present endpoint.
        SceneDataManager.Instance.PlayerData.CurCrystal =  data["player"]["crystal"].AsInt;
        SceneDataManager.Instance.PlayerData.CurEvi =  data["player"]["evi"].AsInt;
    }
}
