/*
 * A single window instance registered in a static field on Awake. GetInstance either initialises
 * it with a caller object and data or, given null, re-activates its window object.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HeartWindow : Window
{
    public static HeartWindow heartWindow;

    private void Awake()
    {
        heartWindow = this;
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public static HeartWindow GetInstance(GameObject obj, SimpleJSON.JSONNode data)
    {
        if (obj != null)
        {
            heartWindow.init(heartWindow, obj, data);
        }
        else if (obj == null)
        {
            // An already active window is switched off first, so activation always starts from an
            // inactive state.
            if (heartWindow.window.activeSelf)
            {
                heartWindow.window.SetActive(false);
            }
            heartWindow.window.SetActive(true);
        }
        return heartWindow;
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    /// <returns>バック遷移の可否</returns>
    public override bool IsFinished()
    {
        // Always returns false. The close trigger is set only when the animator is active, and the
        // purchase curtain is hidden either way.
        if (heartWindow.animator.isActiveAndEnabled)
        {
            heartWindow.animator.SetTrigger(CLOSE_WINDOW);
        }

        PurchaseController.purchaseController.Curtain.SetActive(false);

        return false;
    }

    public override void Move()
    {

    }
}
