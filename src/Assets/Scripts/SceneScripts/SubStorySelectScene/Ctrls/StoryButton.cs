/*
 * Tapping records this object as the selected story button and opens window 3 with its StoryInfo;
 * destroying any story button clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace SubStorySelectScene {
	public class StoryButton : MonoBehaviour {
		public StoryInfo mStoryInfo = new StoryInfo ();
		void Start () {
		}

		public void OnDestroy () {
			SelectedObjectManager.Instance.MStoryButton = null;
		}

		public void OnTap () {
			SelectedObjectManager.Instance.MStoryButton = gameObject;
			((MiniStoryWindowCtrl)WindowsManager.Instance.CtrlDic [3]).Open (mStoryInfo);
		}
	}
}
