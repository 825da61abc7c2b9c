/*
 * Lets the player set a transfer ID and password. CheckforTransferIDs validates the two input
 * fields and posts them with the player's uid to the transfer-setting API. OnFinish then shows the
 * success or failure window. Enabling the object clears both inputs and hides the warning and both
 * result windows.
 */
using torretroLib;
using LitJson;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class HomeOptionBackUp : MonoBehaviour
{
    public InputField IDinput;
    public InputField Pswdinput;
    public GameObject Warning;

    [Header("ウインドウオブジェクト")]
    public GameObject SccessWin;
    public GameObject FailedWin;
    public GameObject BackUpButton;
    public GameObject OptOKButton;

    private void OnEnable()
    {
        ResetTexts();

        Warning.SetActive(false);
        SccessWin.SetActive(false);
        FailedWin.SetActive(false);
    }

    public void ResetTexts()
    {
        IDinput.text = string.Empty;
        Pswdinput.text = string.Empty;
    }

    public void CheckforTransferIDs()
    {
        // Empty fields are reported before the length check, so a blank field never shows the
        // six-character message.
        if (IDinput.text.Length == 0 || Pswdinput.text.Length == 0)
        {
            Warning.GetComponent<Text>().text = "記入漏れがあります！";
            Warning.SetActive(true);
            return;
        }
        else if (IDinput.text.Length < 6 || Pswdinput.text.Length < 6) //念のために6文字以上はじきとく
        {
            Warning.GetComponent<Text>().text = "設定できる文字数は６文字以上です！";
            Warning.SetActive(true);
            return;
        }
        WWWForm form = new WWWForm();
        JsonData param = new JsonData();
        param["transferId"] = IDinput.text;
        param["password"] = Pswdinput.text;

        form.AddField("uid", multi.SceneDataManager.Instance.PlayerData.Uid);
        form.AddField("params", param.ToJson());

        // The JSON built from both fields is sent in the "params" form field, and the response
        // arrives in OnFinish.
        StartCoroutine(NetworkManager.Post(OnFinish, form, "transferSettingAPI"));

    }

    private void OnFinish(JSONNode data)
    {
        HomeOptionWindows thisWin = GetComponentInParent<HomeOptionWindows>();
        // Window 7 of the parent option window opens on both outcomes. Only success also hides the
        // backup and OK buttons and makes both inputs non-interactable.
        if(multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home) == false)
        {
            if (thisWin) thisWin.OpenWindow(7);
            FailedWin.SetActive(true);
            Debug.Log("Home:Option  Failed setting TransferID");
            return;
        }

        if (thisWin) thisWin.OpenWindow(7);
        SccessWin.SetActive(true);
        BackUpButton.SetActive(false);
        OptOKButton.SetActive(false);
        IDinput.interactable = false;
        Pswdinput.interactable = false;

        Debug.Log("Home:Option  BackUp Sccess:ID" + IDinput.text);
    }

    /// <summary>
    /// Hides both result windows and empties the inputs, so a new attempt starts blank.
    /// </summary>
    public void BackUpFailed()
    {
        SccessWin.SetActive(false);
        FailedWin.SetActive(false);

        ResetTexts();
    }
}
