/*
 * On tap, applies this button's inspector-set order to the scenario window (key 1): updates its
 * sort-button sprite, stores the order, re-sorts, rebuilds the list, then closes the sort window
 * (key 8).
 */
using UnityEngine;

namespace SubStorySelectScene{
	public class ScenarioSortButton : MonoBehaviour{
		[SerializeField]
		ScenarioWindowCtrl.Order mOrder;

		public void OnTap(){
			(WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl).setSortWindowButtonSprite(mOrder);
			(WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl).mOrder = mOrder;
			(WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl).Sort();
			(WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl).ReplaceContents();
			(WindowsManager.Instance.CtrlDic[8] as ScenarioSortWindowCtrl).Close();
		}
	}
}
