/*
 * Sort-order picker shown over the scenario window, which is reached through registry key 1.
 * Opening it enables the curtain image and highlights the button that matches the scenario
 * window's current mOrder. Closing hides the curtain, re-enables the scenario window's input and
 * then runs the base close. Each sort button has a two-sprite pair set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SubStorySelectScene{
	public class ScenarioSortWindowCtrl : WindowCtrl{
		[SerializeField]
		RawImage mCurtainImage;
		[SerializeField]
		Button mSortByTimeButton;
		[SerializeField]
		Button mSortByReverseTimeButton;
		[SerializeField]
		Button mSortByRecommendButton;
		[SerializeField]
		Sprite[] mSortByTimeButtonImages = new Sprite[2];
		[SerializeField]
		Sprite[] mSortByReverseTimeButtonImages = new Sprite[2];
		[SerializeField]
		Sprite[] mSortByRecommendButtonImages = new Sprite[2];


		/// <summary>
		/// Registry key; ScenarioSortButton and ScenarioSortCurtainButton close this window through
		/// CtrlDic[8].
		/// </summary>
		public override int id {
			get {
				return 8;
			}
		}

		public override void Open(){
			base.Open ();
			const int LENGTH_OF_SORT_BUTTON = 2;
			// Each sprite array must hold exactly two entries: index 0 is the normal look and
			// index 1 the highlighted look chosen by HighLightNowSortButton.
			Debug.Assert(mSortByTimeButtonImages.Length == LENGTH_OF_SORT_BUTTON && mSortByReverseTimeButtonImages.Length == LENGTH_OF_SORT_BUTTON && mSortByRecommendButtonImages.Length == LENGTH_OF_SORT_BUTTON);
			setActiveCurtain(true);
			HighLightNowSortButton();
		}

		public override void Close(){
			setActiveCurtain(false);
			// Re-enables the scenario window's CanvasGroup so its list accepts taps again once
			// this overlay is gone.
			ScenarioWindowCtrl scenarioWindow = WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl;
			scenarioWindow.setInteractive(true);
			base.Close();
		}

		void setActiveCurtain(bool isOn){
			mCurtainImage.enabled = isOn;
		}

		/// <summary>
		/// Reads the order from the scenario window instead of keeping its own, so the highlight
		/// matches its mOrder at open time; New lights the time button and Old the reverse-time
		/// button.
		/// </summary>
		void HighLightNowSortButton(){
			switch ((WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl).mOrder) {
			case ScenarioWindowCtrl.Order.New:
				mSortByTimeButton.GetComponent<Image>().sprite = mSortByTimeButtonImages[1];
				mSortByReverseTimeButton.GetComponent<Image>().sprite = mSortByReverseTimeButtonImages[0];
				mSortByRecommendButton.GetComponent<Image>().sprite = mSortByRecommendButtonImages[0];
				break;
			case ScenarioWindowCtrl.Order.Old:
				mSortByTimeButton.GetComponent<Image>().sprite = mSortByTimeButtonImages[0];
				mSortByReverseTimeButton.GetComponent<Image>().sprite = mSortByReverseTimeButtonImages[1];
				mSortByRecommendButton.GetComponent<Image>().sprite = mSortByRecommendButtonImages[0];
				break;
			case ScenarioWindowCtrl.Order.Recommend:
				mSortByTimeButton.GetComponent<Image>().sprite = mSortByTimeButtonImages[0];
				mSortByReverseTimeButton.GetComponent<Image>().sprite = mSortByReverseTimeButtonImages[0];
				mSortByRecommendButton.GetComponent<Image>().sprite = mSortByRecommendButtonImages[1];
				break;
			}
		}
	}
}
