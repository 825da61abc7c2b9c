/*
 * Window subclass kept as one static instance registered in Awake; GetInstance draws it on top and
 * runs init for a given object, or re-shows the window when passed null.
 */
using torretroLib;
using UnityEngine;

public class PermissionNoneWindow : Window
{

    public static PermissionNoneWindow noneWindow;

    // Use this for initialization
    void Awake()
    {
        noneWindow = this;
    }

    public static PermissionNoneWindow GetInstance(GameObject obj)
    {
        noneWindow.transform.SetAsLastSibling();
        if (obj != null)
        {
            noneWindow.init(noneWindow, obj, false);
            Debug.Log("PermissionNoneWindow生成");
        }
        else if (obj == null)
        {
            noneWindow.window.SetActive(true);
        }
        return noneWindow;
    }


    //離れる前に行う処理(焦点を離すイベントに割り当て)
    public override bool IsFinished()
    {
        window.SetActive(false);
        // Hides this window and also finishes the crystal window.
        CristalWindow.cristalWindow.IsFinished();
        return false;
    }

    public override void Move()
    {

    }
}
