/*
 * Edits the player's real name and nickname. OptWinNameOnDisplay fills three input fields from
 * PlayerData, OpenNameConfirmWindow validates them and fills a confirmation view, and SetNewName
 * posts them to the name API. Only when the response passes the error check does OnFinish copy the
 * values into PlayerData, save them and close the popup. InputFieldOnChange and InputFieldOnEnd
 * make the other two fields read-only while one is being edited.
 */
using UnityEngine;
using torretroLib;
using UnityEngine.UI;
using LitJson;
using multi;
using SimpleJSON;
using System;
using UnityEngine.Events;
using System.IO;

public class HomeOptionName : MonoBehaviour
{
    public GameObject Warning;
    public GameObject Warning_NG;
    public InputField LastName;
    public InputField FirstName;
    public InputField NickName;

    [Header("確認画面関連")]
    public Text ConfirmTrueName;
    public Text ConfirmNickName;
    public Text BirthDay;

    // Use this for initialization
    void Start()
    {

    }

    //name設定用ウインドウ表示
    public void OptWinNameOnDisplay()
    {
        Warning.SetActive(false);
        Warning_NG.SetActive(false);

        string name = SceneDataManager.Instance.PlayerData.NickName;
        string last = SceneDataManager.Instance.PlayerData.LastName;
        string first = SceneDataManager.Instance.PlayerData.FirstName;
        // Null values become a single space, which also passes the empty-field check in
        // OpenNameConfirmWindow.
        if (name == null) name = " ";
        if (last == null) last = " ";
        if (first == null) first = " ";

        NickName.text = name;
        // Each InputFieldOnEnd call clears the read-only state that editing may have left on the
        // other fields. Id 2 is the nickname, 1 the last name and 0 the first name.
        InputFieldOnEnd(2);
        LastName.text = last;
        InputFieldOnEnd(1);
        FirstName.text = first;
        InputFieldOnEnd(0);
    }

    // 確認ウインドウを開く
    public void OpenNameConfirmWindow()
    {
        // Missing fields are checked before NG words, and each branch hides the other warning, so
        // at most one warning shows.
        if (NickName.text.Length == 0 || LastName.text.Length == 0 || FirstName.text.Length == 0)
        {
            Warning_NG.SetActive(false);
            Warning.SetActive(true);
            return;
        }
        else if (Check_NG_Words())
        {
            Warning.SetActive(false);
            Warning_NG.SetActive(true);
            return;
        }
        else
        {
            Warning.SetActive(false);
            Warning_NG.SetActive(false);

            ConfirmTrueName.text = LastName.text + " " + FirstName.text;
            ConfirmNickName.text = NickName.text;
            BirthDay.text = SceneDataManager.Instance.PlayerData.BirthDay;

            HomeOptionWindows thisWin = GetComponentInParent<HomeOptionWindows>();
            // Window 6 of the parent option window shows the confirmation fields filled above.
            if (thisWin) thisWin.OpenWindow(6);
        }
    }

    //API:setNickName
    public void SetNewName()
    {
        WWWForm form = new WWWForm();
        JsonData param = new JsonData();

        form.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);

        // The nickname is sent as playerName, and the two real-name fields as lastName and
        // firstName.
        param["playerName"] = NickName.text;
        param["lastName"] = LastName.text;
        param["firstName"] = FirstName.text;

        form.AddField("params", param.ToJson());

        StartCoroutine(NetworkManager.Post(OnFinish, form, "playerNameAPI"));
    }

    //データベースに所持しているnickName情報を流す
    public void CancelSetName()
    {
        //設定キャンセルを押す場合，今データベースにいるネームを流す
        OptWinNameOnDisplay();
    }

    private void OnFinish(JSONNode data)
    {
        // On an error response nothing is stored and the popup stays open.
        if (multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home) == false)
        {
            return;
        }

        SceneDataManager.Instance.PlayerData.NickName = NickName.text;
        SceneDataManager.Instance.PlayerData.LastName = LastName.text;
        SceneDataManager.Instance.PlayerData.FirstName = FirstName.text;

        // SaveData receives the first name before the last name, the reverse of the confirmation
        // screen's order.
        SceneDataManager.Instance.SaveData(SceneDataManager.Instance.PlayerData.Uid
                                        , FirstName.text
                                        , LastName.text
                                        , NickName.text);

        HomeOptionWindows HomeOptBase = GetComponentInParent<HomeOptionWindows>();

        if (HomeOptBase)
        {
            HomeOptBase.ClosePopWindow();
        }

        Debug.Log("Home:Option  Change Name Setting: NickName: " + NickName.text + "\nLastName: " + LastName.text + "\nFirstName: " + FirstName.text);
    }

    /*ーーーーーーーーーーーーーーーーーーーー　プレイヤーネームチェック用之処理　ーーーーーーーーーーーーーーーーーーーー*/

    public void InputFieldOnChange(int id)
    {
        // Id 0 means the first-name field is being edited, so last name and nickname become
        // read-only. Id 1 locks first name and nickname, and id 2 locks first and last name. Any
        // other id does nothing.
        switch (id)
        {
            case 0:
                LastName.readOnly = true;
                NickName.readOnly = true;
                break;

            case 1:
                FirstName.readOnly = true;
                NickName.readOnly = true;
                break;

            case 2:
                FirstName.readOnly = true;
                LastName.readOnly = true;
                break;
        }
    }

    public void InputFieldOnEnd(int id)
    {
        switch (id)
        {
            case 0:
                LastName.readOnly = false;
                NickName.readOnly = false;
                break;

            case 1:
                FirstName.readOnly = false;
                NickName.readOnly = false;
                break;

            case 2:
                FirstName.readOnly = false;
                LastName.readOnly = false;
                break;
        }
    }

    /// <summary>
    /// Returns true when the lowercased nickname contains any line of the NGwords_list/ngword_name
    /// text resource with its commas removed, e.g. a line "abc," matches nickname "xAbCx". Only the
    /// nickname is checked, and the list is loaded from Resources on every call.
    /// </summary>
    private bool Check_NG_Words()
    {

        TextAsset data = Resources.Load("NGwords_list/ngword_name") as TextAsset;

        StringReader ngnoun = new StringReader(data.text);
        while (ngnoun.Peek() > -1)
        {
            string line = ngnoun.ReadLine();
            string hoge = line.Replace(",", string.Empty);
            string input = NickName.text.ToLower();

            if (input.Contains(hoge)) return true;
        }

        return false;
    }
}
