/*
 * Button handler that closes the enclosing option window, if a parent has one, and then opens the
 * info window.
 */
using UnityEngine;

public class HomeOptionInfo : MonoBehaviour
{
    public InfoWindow infowin;

    // Use this for initialization
    void Start()
    {

    }

    public void OpenInfo()
    {
        HomeOptionWindows HomeOptBase = GetComponentInParent<HomeOptionWindows>();

        if (HomeOptBase)
        {
            HomeOptBase.CloseOptionWindow();
        }

        infowin.SetWindow_Active();
    }
}
