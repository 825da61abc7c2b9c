/*
 * Tapping the curtain dismisses the sort window without changing the order; its Close turns the
 * scenario window back to interactive.
 */
using UnityEngine;

namespace SubStorySelectScene{
	public class ScenarioSortCurtainButton : MonoBehaviour {
		public void OnTap(){
			ScenarioWindowCtrl scenarioWindow = WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl;
			scenarioWindow.setInteractive(false);
			(WindowsManager.Instance.CtrlDic[8] as ScenarioSortWindowCtrl).Close();
		}
	}
}
