/*
 * Opens the scenario sort window when tapped, ignoring the tap while that window's animator is in
 * a transition and making the scenario window non-interactive before the sort window opens.
 */
using UnityEngine;
using UnityEngine.UI;
using multi;

/// <summary>
/// シナリオソートウィンドウボタン
/// </summary>
namespace SubStorySelectScene
{
    public class ScenarioSortWindowButton : MonoBehaviour
    {
        [SerializeField]
        private RawImage mSortWindowCurtain; //詳細シナリオ画面表示時の暗幕
        public void OnTap()
        {
            ScenarioSortWindowCtrl window = WindowsManager.Instance.CtrlDic[(int)WindowsManager.ID.SORT] as ScenarioSortWindowCtrl;
            // Layer 0 transition check keeps repeated taps from restarting the open animation
            // mid-way.
            if (window.mAnimator.IsInTransition(0))
                return;
            Debug.Log("ScenarioSortWindowButton Open");
            ScenarioWindowCtrl windowCtrl = WindowsManager.Instance.CtrlDic[(int)WindowsManager.ID.SCENARIO] as ScenarioWindowCtrl;
            // The scenario window is locked before opening so it takes no input while the sort
            // window is shown.
            windowCtrl.setInteractive(false);
            window.Open();
        }
    }
}
