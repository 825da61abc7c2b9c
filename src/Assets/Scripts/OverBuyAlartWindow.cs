/*
 * Window subclass whose static instance is set in Awake. GetInstance moves it to the front, then
 * either initialises it with the given object or just shows it again.
 */
using torretroLib;
using UnityEngine;

public class OverBuyAlartWindow : Window
{

    public static OverBuyAlartWindow overWindow;

    // Use this for initialization
    void Awake()
    {
        overWindow = this;
    }

    public static OverBuyAlartWindow GetInstance(GameObject obj)
    {
        overWindow.transform.SetAsLastSibling();
        if (obj != null)
        {
            overWindow.init(overWindow, obj, false);
            Debug.Log("OverBuyAlartWindow生成");
        }
        else if (obj == null)
        {
            overWindow.window.SetActive(true);
        }
        return overWindow;
    }


    //離れる前に行う処理(焦点を離すイベントに割り当て)
    public override bool IsFinished()
    {
        window.SetActive(false);
        // Closing this window also finishes the crystal window through its static instance.
        CristalWindow.cristalWindow.IsFinished();
        return false;
    }

    public override void Move()
    {
        
    }
}
