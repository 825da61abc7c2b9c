/*
 * Base class for animator-driven windows that register themselves with WindowsManager under their
 * id while enabled. Open, Close and Hide only fire animator triggers.
 */
using torretroLib;
using UnityEngine;

public class WindowCtrl : MonoBehaviour
{
    /// <summary>
    /// Subclasses override this to pick their registry key. Every window that doesn't override it
    /// shares -1.
    /// </summary>
    public virtual int id { get { return -1; } }
    public Animator mAnimator;
    private void OnEnable()
    {
        Debug.Log("ADD WindowCtrl: id = " + id, this);
        // WindowsManager.Instance must already be set when this runs.
        WindowsManager.Instance.AddCtrl(id, this);
    }

    private void OnDisable()
    {
        // Removes whatever is stored under id, even when AddCtrl kept a different control.
        WindowsManager.Instance.RemoveCtrl(id);
    }

    public virtual void Start()
    {
        // Overwrites any inspector value; Open, Close and Hide all use this Animator.
        mAnimator = GetComponent<Animator>();
    }

    public virtual void Open()
    {
        mAnimator.SetTrigger("isOpen");
    }

    public virtual void Open(int state)
    {
        //TabCtrlのみで使われいている
    }

    public virtual void Close()
    {
        mAnimator.SetTrigger("isClose");
    }

    //ウィンドーのビジュアルを隠すのにこちらが使われる
    public virtual void Hide(bool isOn)
    {
        const bool trueValue = true;
        const bool falseValue = false;

        switch (isOn)
        {
            case trueValue:
                mAnimator.SetTrigger("isClose");
                break;
            case falseValue:
                mAnimator.SetTrigger("isVisualize");
                break;
            default:
                break;
        }
    }
}
