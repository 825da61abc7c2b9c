/*
 * Shows a fading loading overlay with a spinning icon and with text that changes once per second.
 * The text only cycles between the end of the fade-in and the call to StopLoading. After the
 * fade-out finishes, the GameObject deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NowLoadingCtrl : MonoBehaviour {
    public CanvasGroup canvasgroup;
    public Text NowLoadingText;
    public RectTransform kurukuru;
    public string[] nowLoadingContent = new string[] { "Connecting." ,"Connecting..","Connecting..." };
    private bool loadStart;
    private float timer;
    private int textindex;
    
    void OnEnable () {
        loadStart = false;
        timer = 0;
        textindex = 0;
        canvasgroup.alpha = 0f;
        // The rotation loops forever and is only killed in finishLoading, once the fade-out
        // completes.
        kurukuru.DORotate(new Vector3(0f, 0f, 359f), 4, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        canvasgroup.DOFade(1f,0.3f).OnComplete(loadStartFlag);

    }
	
	void Update () {
        if (loadStart)
        {
            timer += Time.deltaTime;

            if(timer > 1)
            {
                NowLoadingText.text = nowLoadingContent[textindex];
                // Wraps after index 2, so with three entries the text steps through 0, 1, 2, 0
                // each second.
                textindex = (textindex == 2) ? 0 : textindex + 1;
                timer = 0;
            }
        }

    }

    public void StopLoading()
    {
        loadStart = false;
        canvasgroup.DOFade(0f, 0.3f).OnComplete(finishLoading);
    }

    void loadStartFlag()
    {
        loadStart = true;
    }

    void finishLoading()
    {
        DG.Tweening.DOTween.Kill(kurukuru);
        gameObject.SetActive(false);
    }


}
