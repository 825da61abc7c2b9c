/*
 * Shows modal error popups (general, API, network, maintenance, serious and timeout), each driven
 * by its own WindowAnimation. The general, API and network variants store the scene to return to
 * and attach a one-shot handler to their back button. On press, that handler loads the scene,
 * plays the close animation and removes itself. The API and network retry handlers instead close
 * the window and resend every backed-up request held by NetworkManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using multi;

public class ErrorWindow : MonoBehaviour
{
    /// <summary>
    /// Scene loaded by whichever back handler fires; each Execute overwrites it, so the most
    /// recently opened window decides.
    /// </summary>
    private SceneState nextScene;

    [Header("通常エラー")]
    public WindowAnimation win;

    public Text errorText;

    public ButtonAnimation OKButton;

    [Header("APIエラー")]
    public WindowAnimation apiWin;

    public Text apiText;

    public ButtonAnimation apiBackButton;

    [Header("ネットワークエラー")]
    public WindowAnimation netWin;

    public Text netErrorText;

    public ButtonAnimation NetBackButton;

    [Header("メンテ")]
    public WindowAnimation mainteWin;

    [Header("その他")]
    public WindowAnimation seriousWin;

    public WindowAnimation timeoutWin;

    public void ErrorWindowExecute(SceneState _next,string _errorText)
    {
        nextScene = _next;
        errorText.text = _errorText;
        gameObject.SetActive(true);
        win.Init();
        win.WindowOpenAnimation();
        // Added on every open and removed in ErrorBackButton; without that removal a second error
        // would run the handler twice.
        OKButton.Event.AddListener(ErrorBackButton);
    }

    private void ErrorBackButton()
    {
        SceneLoadManager.Instance.LoadNextScene(nextScene);
        win.WindowCloseAnimation();
        OKButton.Event.RemoveAllListeners();
    }

    public void APIErrorWindowExecute(SceneState _next, string _errorText)
    {
       nextScene = _next;
       apiText.text = _errorText;
       apiBackButton.Event.AddListener(APIBackButton);
       apiWin.Init();
       gameObject.SetActive(true);
       apiWin.WindowOpenAnimation();
    }
    public void APIErrorRetryButton()
    {
        apiWin.WindowCloseAnimation();
        // Removing the back handler here keeps a later open from stacking a second listener on the
        // same button.
        apiBackButton.Event.RemoveAllListeners();
        StartCoroutine(RetryAPI());
    }
    public void APIBackButton()
    {
        SceneLoadManager.Instance.LoadNextScene(nextScene);
        apiWin.WindowCloseAnimation();
        apiBackButton.Event.RemoveAllListeners();
    }

    public void NetWorkErroWindowExecute(SceneState _next, string _errorText)
    {
        nextScene = _next;
        netErrorText.text = _errorText;
        NetBackButton.Event.AddListener(NetRetButton);
        netWin.Init();
        gameObject.SetActive(true);
        netWin.WindowOpenAnimation();
    }
    public void NetWorkRetryButton()
    {
        netWin.WindowCloseAnimation();
        NetBackButton.Event.RemoveAllListeners();
        StartCoroutine(RetryAPI());
    }

    private void NetRetButton()
    {
        SceneLoadManager.Instance.LoadNextScene(nextScene);
        netWin.WindowCloseAnimation();
        NetBackButton.Event.RemoveAllListeners();
    }

    public void MainteWindowExecute()
    {
        mainteWin.Init();
        gameObject.SetActive(true);
        mainteWin.WindowOpenAnimation();
    }

    public void SeriousWindowExecute()
    {
        seriousWin.Init();
        gameObject.SetActive(true);
        seriousWin.WindowOpenAnimation();
    }

    public void TimeOutErrorWindow()
    {
        timeoutWin.Init();
        gameObject.SetActive(true);
        timeoutWin.WindowOpenAnimation();
    }

    IEnumerator RetryAPI()
    {

        // Waits one second before resending, then posts each stored request one frame apart, using
        // the callback and form kept in the backup entry under its API name.
        yield return new WaitForSeconds(1);
        Debug.Log("Retry");;
        foreach (KeyValuePair<string,NetworkManager.APIBackupClass> pair in NetworkManager.APIBackUp)
        {
            Debug.Log(pair.Key);
            StartCoroutine(NetworkManager.Post(pair.Value.callback, pair.Value.form, pair.Key, 1));
            yield return new WaitForEndOfFrame();
        }

    }

    public void QuitAction()
    {
        UnityEngine.Application.Quit();
    }

    public void SetErrorWindowFalse()
    {
        // Hides the popup root, undoing the SetActive(true) that each Execute method performs.
        gameObject.SetActive(false);
    }
}
