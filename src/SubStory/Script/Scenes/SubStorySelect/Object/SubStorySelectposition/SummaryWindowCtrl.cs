/*
 * Shows the selected scenario's summary over a curtain image. Open turns the curtain on and fills
 * the text from the selected ScenarioButton before running the base open. Close turns the curtain
 * off and restores input on the story window, which SummaryButton disabled when it opened this
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene
{
    public class SummaryWindowCtrl : WindowCtrl
    {
        [SerializeField]
        private Text mText;
        [SerializeField]
        private RawImage mCurtainImage;
        public override int id { get { return (int)Win_ID.Summary; } }
        public override void Start()
        {
            base.Start();
        }

        public override void Open()
        {
            setActiveCurtain(true);
            Debug.Log(SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Summary);
            mText.text = SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Summary;
            base.Open();
        }

        public override void Close()
        {
            setActiveCurtain(false);

            // The story window is looked up by id on each close rather than held as a field.
            StoryWindowCtrl storyWindowCtrl = WindowsManager.Instance.CtrlDic[(int)Win_ID.Story] as StoryWindowCtrl;
            storyWindowCtrl.setInteractive(true);

            base.Close();
        }

        public void OnTapBack()
        {
            Close();
        }

        private void setActiveCurtain(bool isOn)
        {
            mCurtainImage.enabled = isOn;
        }
    }
}
