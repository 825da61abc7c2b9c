/*
 * Opens the summary window on tap and leaves this button disabled until
 * StoryWindowCtrl.setInteractive(true) re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene
{
    public class SummaryButton : MonoBehaviour
    {
        public void OnTap()
        {
            // NOTE: 二重起動防止
            GetComponent<Button>().interactable = false;
            WindowsManager.Instance.CtrlDic[(int)Win_ID.Summary].Open();
        }
    }
}
