/*
 * Keeps the most recently awakened EvidenceWindow in a static field and uses it to open the window
 * and mark which of eight purchase buttons are on sale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class EvidenceWindow : Window
{
    public static EvidenceWindow evidenceWindow;

    void Awake()
    {
        evidenceWindow = this;
    }
    void Start()
    {
        this.animator = this.GetComponent<Animator>();
    }

    public static EvidenceWindow GetInstance(GameObject obj, JSONNode data)
    {
        if (obj != null)
        {
            evidenceWindow.init(evidenceWindow, obj, data, false);
        }
        else if(obj == null)
        {
            // Without an object, the window is turned off if active and then back on, so its
            // enable step runs again on every call.
            if (evidenceWindow.window.activeSelf)
            {
                evidenceWindow.window.SetActive(false);
            }
            evidenceWindow.window.SetActive(true);
        }

        // data must hold at least eight entries; sale 1 shows a button's saleFrame, 0 hides it,
        // and any other value leaves it as it was.
        for (int i = 0; i < 8; i++)
        {
            GameObject flame = evidenceWindow.transform.FindChild("PurchasePanel").FindChild("PurchaseButton(" + i + ")").FindChild("saleFrame").gameObject;

            if (data[i]["sale"].AsInt == 1)
            {
                flame.SetActive(true);
            }
            else if (data[i]["sale"].AsInt == 0)
            {
                flame.SetActive(false);
            }
        }

        return evidenceWindow;
    }

    /// <summary>
    /// Fires the close trigger only while the animator is active and enabled, hides the purchase
    /// curtain, and always returns false.
    /// </summary>
    public override bool IsFinished()
    {
        if (evidenceWindow.animator.isActiveAndEnabled)
        {
            evidenceWindow.animator.SetTrigger(CLOSE_WINDOW);
        }
        PurchaseController.purchaseController.Curtain.SetActive(false);
        return false;
    }
    public override void Move()
    {
    }
}
