/*
 * Handles a tap on the summary curtain: it re-enables the story window's buttons, then closes the
 * summary window, whose Close re-enables them again.
 */
using UnityEngine;
namespace SubStorySelectScene
{
    public class SummaryCurtainButton : MonoBehaviour
    {
        public void OnTapBack()
        {
            StoryWindowCtrl storyWindowCtrl = WindowsManager.Instance.CtrlDic[(int)Win_ID.Story] as StoryWindowCtrl;
            storyWindowCtrl.setInteractive(true);
            (WindowsManager.Instance.CtrlDic[(int)Win_ID.Summary] as SummaryWindowCtrl).Close();
        }
    }
}
