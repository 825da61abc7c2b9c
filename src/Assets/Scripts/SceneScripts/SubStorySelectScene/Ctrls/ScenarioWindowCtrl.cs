/*
 * Scenario list window for the selected character, registered under key 1. Open(data) picks the
 * tab from the request or the character flags, resets the order to Recommend, waits briefly for
 * banners, loads the lists through ScenarioListManager and then calls Open(), whose coroutine
 * sorts and builds one button per entry. Tab taps and sort buttons change mState or mOrder, call
 * Sort to reorder the shared list in place and ReplaceContents to destroy and rebuild the buttons.
 * Start must have cached the list manager before these run, and Close clears the lists and
 * destroys the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SubStorySelectScene {

	public class ScenarioWindowCtrl : WindowCtrl {

		/// <summary>
		/// Which list is shown: Main uses mList, Bonds uses bList, Event uses eList.
		/// </summary>
		public enum State{
			Main,
			Bonds,
			Event
		}

		/// <summary>
		/// Sort key: New and Old compare DeliveryTime, Recommend compares Popular.
		/// </summary>
		public enum Order{
			New,
			Old,
			Recommend
		}
		public State mState;

		/// <summary>
		/// Public so ScenarioSortButton can set it; reset to Recommend on every Open(data).
		/// </summary>
		public Order mOrder = Order.Recommend;

		[SerializeField]
		Image mWinImage;

		[SerializeField]
		Image mComingSoonImage;

		[SerializeField]
		Image mSortWindowButtonImage;

		// シナリオリストマネージャー

		ScenarioListManager mScenarioListManager;

		[SerializeField]
		GameObject mContentsParent;

		[SerializeField]
		GameObject prefab;

		[SerializeField]
		Sprite mMainWindow;

		[SerializeField]
		Sprite mBondWindow;

		[SerializeField]
		Sprite mEventWindow;

		[SerializeField]
		Sprite mDefaultSort;

		[SerializeField]
		Sprite mNewSort;

		[SerializeField]
		Sprite mOldSort;

		[SerializeField]
		Sprite mRecommendSort;

		/// <summary>
		/// Every instantiated banner button; DestroyContents destroys them but keeps the
		/// references, which then compare equal to null under Unity's overloaded ==.
		/// </summary>
		List<GameObject> mContents = new List<GameObject>();

		/// <summary>
		/// Registry key; other scripts reach this window through CtrlDic[1].
		/// </summary>
		public override int id {
			get {
				return 1;
			}
		}

		[Header ("ボタン類")]
		[SerializeField]
		Button backButton;

		[SerializeField]
		GameObject parentOfScenarioButton;

		[SerializeField]
		GameObject selectedCharaLayer;

		/// <summary>
		/// Caches the list manager; Sort, the Set methods and Close all use this field, so they
		/// depend on Start having run.
		/// </summary>
		public override void Start () {
			base.Start ();
			mScenarioListManager = ScenarioListManager.Instance;
			Debug.Log (mScenarioListManager.mList.Count);
		}

		/// <summary>
		/// Runs the base opening, shows the selected character button, then builds the list in the
		/// loadResource coroutine.
		/// </summary>
		public override void Open () {
			base.Open ();
			SelectedObjectManager.Instance.MCharacter.GetComponent<CharacterButton>().Hide(false);
			StartCoroutine (loadResource ());
		}

		/// <summary>
		/// Must be started as a coroutine; the window stays non-interactive from here until
		/// loadResource turns input back on.
		/// </summary>
		public IEnumerator Open (SimpleJSON.JSONNode data) {
			Debug.Log (data.ToString ());
			setInteractive (false);

			//特殊シナリオから直接来ていない場合の処理
			if (!SubstoryDataSender.characterIsSpecified) {
				//キャラシーンシナリオ開始時
				Debug.Log (data ["main"].Count);
				//シナリオ未解放の場合ウィンドウは開かない！！
				if (data ["main"].Count == 0) {
					// An empty main list falls back to the bonds tab; the type is also written to
					// SubstoryDataSender because loadResource chooses what to build from
					// scenarioType, not mState.
					SubstoryDataSender.scenarioType = SubstoryDataSender.ScenarioType.Kizuna;
					mState = State.Bonds;
				} else {
					SubstoryDataSender.scenarioType = SubstoryDataSender.ScenarioType.Normal;
					mState = State.Main;
				}
			}
			//特殊シナリオから呼ばれた場合の処理
			else {
				// The caller already chose scenarioType; any value outside the three cases falls
				// back to Main.
				switch (SubstoryDataSender.scenarioType) {
				case SubstoryDataSender.ScenarioType.Normal:
					mState = State.Main;
					break;
				case SubstoryDataSender.ScenarioType.Kizuna:
					mState = State.Bonds;
					break;
				case SubstoryDataSender.ScenarioType.Event:
					mState = State.Event;
					break;
				default:
					mState = State.Main;
					break;
				}
			}
			// Every fresh open starts in recommended order with the neutral sort-button sprite.
			mOrder = Order.Recommend;
			mSortWindowButtonImage.sprite = mDefaultSort;
			// Polls once per frame until all existing banners have sprites or 0.5 s of deltaTime
			// has accumulated, about 30 frames at 60 fps.
			float timeoutTime = 0.5f;
			float elapsed = 0f;
			// 画像が読み込まれていない時は最大で0.5秒待つ
			while (elapsed < timeoutTime && !BannerIsLoaded()) {
				elapsed += Time.deltaTime;
				yield return null;
			}
			// Waits for the list manager to finish taking in the data before any buttons are built
			// from it.
			yield return StartCoroutine (ScenarioListManager.Instance.Set (data));
			Open ();
		}

		// 画像が読み込まれているのかどうか
		bool BannerIsLoaded() {
			// True when every live content button has a sprite; null entries from destroyed
			// buttons are skipped, and an empty list counts as loaded.
			foreach (var content in mContents ) {
				if (content == null) continue;
				if (content.GetComponent<Image>().sprite == null) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sort uses mState while the build step below uses SubstoryDataSender.scenarioType;
		/// Open(data) sets both to matching values.
		/// </summary>
		IEnumerator loadResource() {
			Sort ();
			yield return null;//Canvasの座標取得その３、では標準設定でキレイに動く
			switch (SubstoryDataSender.scenarioType) {
			case SubstoryDataSender.ScenarioType.Normal:
				SetMain ();
				break;
			case SubstoryDataSender.ScenarioType.Kizuna:
				SetBonds ();
				break;
			case SubstoryDataSender.ScenarioType.Event:
				SetEvent ();
				break;
			default:
				SetMain ();
				Debug.LogError ("シナリオタイプがおかしい");
				break;
			}
			// Input on the window and on the character button comes back only after the buttons
			// exist.
			setInteractive (true);
			SelectedObjectManager.Instance.MCharacter.GetComponent<Button>().interactable = true;
		}


		/// <summary>
		/// Clears the list manager's data and destroys every banner button, then hides window 0 and
		/// makes the character objects tappable again.
		/// </summary>
		public override void Close () {
			base.Close ();
			CharacterScrollCtrl.Instance.IsSelectingScenario = false;
			CharacterScrollCtrl.Instance.OnBackFromScenarioSelect ();
			mScenarioListManager.Clear ();
			DestroyContents ();
			WindowsManager.Instance.CtrlDic [0].Hide (true);
			CharacterObjListManager.Instance.SetInteractable (true);
		}

		/// <summary>
		/// Mirrors the hidden state onto the selected character's button after the base hide.
		/// </summary>
		public override void Hide (bool isOn) {
			const bool HIDE = true, NO_HIDE = false;
			base.Hide (isOn);
			if(isOn == NO_HIDE){
				SelectedObjectManager.Instance.MCharacter.GetComponent<CharacterButton>().Hide(false);
			}else if(isOn == HIDE){
				SelectedObjectManager.Instance.MCharacter.GetComponent<CharacterButton>().Hide(true);
			}	
		}

		/// <summary>
		/// Replaces every click listener on the selected character with its own
		/// CharacterButton.OnTap before closing; Close hides window 0, so the line after it shows
		/// it again, and window 4 is closed and reopened with 0.
		/// </summary>
		public void OnTapBack () {
			SelectedObjectManager.Instance.MCharacter.GetComponent<Button>()
				.onClick.RemoveAllListeners();
			SelectedObjectManager.Instance.MCharacter.GetComponent<Button>()
				.onClick.AddListener(SelectedObjectManager.Instance.MCharacter.GetComponent<CharacterButton>().OnTap);
			Close ();
			WindowsManager.Instance.CtrlDic [0].Hide (false);
			WindowsManager.Instance.CtrlDic [4].Close ();
			int relationValue = 0;
			WindowsManager.Instance.CtrlDic [4].Open (relationValue);
		}

		/// <summary>
		/// Builds one banner button per mList entry in the list's current order, so Sort must run
		/// first; an empty list shows only the coming-soon image.
		/// </summary>
		public void SetMain () {
			Debug.Log ("WindowCtrl.SetMain()");
			mWinImage.sprite = mMainWindow;
			if (mScenarioListManager.mList.Count <= 0) {
				mComingSoonImage.enabled = true;
				return;
			}
			mComingSoonImage.enabled = false;
			for (int i = 0; i < mScenarioListManager.mList.Count; i++) {
				GameObject clone = Instantiate (prefab);
				mContents.Add (clone);
				clone.GetComponent<Transform> ().SetParent (mContentsParent.transform);
				// Loads the banner by file name, and SetNativeSize sizes the button to that
				// sprite.
				clone.GetComponent<Image> ().sprite = ResourceManager.Banner (mScenarioListManager.mList [i].FileName);
				clone.GetComponent<Image> ().SetNativeSize ();
				clone.transform.localScale = Vector3.one;//ScrollView内だと何故か狂う

				// IsNew equal to 1 turns the new badge on; any other value leaves it as the prefab
				// set it.
				if (mScenarioListManager.mList [i].IsNew == 1) {
					clone.GetComponent<ScenarioButton> ().MIsNewImage.enabled = true;
				}
				// The button receives the list entry, ValueCopy then copies that entry into
				// whatever MScenarioInfo refers to, and the scenario type is set to Main.
				clone.GetComponent<ScenarioButton>().MScenarioInfo = mScenarioListManager.mList[i];
				ScenarioInfo tmp = clone.GetComponent<ScenarioButton>().MScenarioInfo;
				ScenarioInfoUtil.ValueCopy(tmp, mScenarioListManager.mList[i]);
				tmp.scenarioType = (int)ScenarioType.Main;
			}
		}

		/// <summary>
		/// Works like SetMain over bList, except that closed entries get a disabled button and
		/// never show the new badge.
		/// </summary>
		public void SetBonds () {
			Debug.Log ("WindowCtrl.SetBonds()");
			mWinImage.sprite = mBondWindow;
			if (mScenarioListManager.bList.Count <= 0) {
				mComingSoonImage.enabled = true;
				return;
			}
			mComingSoonImage.enabled = false;
			for (int i = 0; i < mScenarioListManager.bList.Count; i++) {
				GameObject clone = Instantiate (prefab);
				mContents.Add (clone);
				clone.GetComponent<Transform>().SetParent (mContentsParent.transform);
				clone.GetComponent<Image>().sprite = ResourceManager.Banner (mScenarioListManager.bList [i].FileName);
				clone.GetComponent<Image>().SetNativeSize ();
				clone.transform.localScale = Vector3.one;//ScrollView内だと何故か狂う
				if (mScenarioListManager.bList [i].IsOpen == (int)OpenState.Close) {
					clone.GetComponent<Button>().interactable = false;
				} else {
					clone.GetComponent<Button>().interactable = true;
					// Only open entries can get the new badge, and only when IsNew equals
					// IsNewState.New.
					if (mScenarioListManager.bList [i].IsNew == (int)IsNewState.New) {
						clone.GetComponent<ScenarioButton> ().MIsNewImage.enabled = true;
					}
				}
				clone.GetComponent<ScenarioButton>().MScenarioInfo = mScenarioListManager.bList[i];
				ScenarioInfo tmp = clone.GetComponent<ScenarioButton>().MScenarioInfo;
				ScenarioInfoUtil.ValueCopy(tmp, mScenarioListManager.bList[i]);
				tmp.scenarioType = (int)ScenarioType.Bonds;
			}
		}

		/// <summary>
		/// Works like SetMain over eList and sets Event as the scenario type.
		/// </summary>
		public void SetEvent () {
			Debug.Log ("WindowCtrl.SetEvent()");
			mWinImage.sprite = mEventWindow;
			if (mScenarioListManager.eList.Count <= 0) {
				mComingSoonImage.enabled = true;
				return;
			}
			mComingSoonImage.enabled = false;
			for (int i = 0; i < mScenarioListManager.eList.Count; i++) {
				GameObject clone = Instantiate (prefab);
				mContents.Add (clone);
				clone.GetComponent<Transform> ().SetParent (mContentsParent.transform);
				clone.GetComponent<Image> ().sprite = ResourceManager.Banner (mScenarioListManager.eList [i].FileName);
				clone.GetComponent<Image> ().SetNativeSize ();
				clone.transform.localScale = Vector3.one;//ScrollView内だと何故か狂う

				if (mScenarioListManager.eList [i].IsNew == 1) {
					clone.GetComponent<ScenarioButton> ().MIsNewImage.enabled = true;
				}
				clone.GetComponent<ScenarioButton>().MScenarioInfo = mScenarioListManager.eList[i];
				ScenarioInfo tmp = clone.GetComponent<ScenarioButton>().MScenarioInfo;
				ScenarioInfoUtil.ValueCopy(tmp, mScenarioListManager.eList[i]);
				tmp.scenarioType = (int)ScenarioType.Event;
			}
		}

		/// <summary>
		/// Destroys every tracked button without clearing mContents; Unity finishes destroying at
		/// the end of the frame, so the buttons stay until then.
		/// </summary>
		public void DestroyContents () {
			foreach (var content in mContents) {
				Destroy (content);
			}
		}

		/// <summary>
		/// Rebuilds for mState without sorting; callers run Sort first when the tab or order
		/// changed.
		/// </summary>
		public void ReplaceContents () {
			DestroyContents ();
			switch (mState) {
			case State.Main:
				SetMain ();
				break;
			case State.Bonds:
				SetBonds ();
				break;
			case State.Event:
				SetEvent ();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Switching tabs keeps the current mOrder and sorts the newly shown list before
		/// rebuilding.
		/// </summary>
		public void OnTapMain () {
			Debug.Log ("WindowCtrl.OnTapMain()");
			mState = State.Main;
			Sort ();
			ReplaceContents ();
		}

		public void OnTapBonds () {
			Debug.Log ("WindowCtrl.OnTapBonds()");
			mState = State.Bonds;
			Sort ();
			ReplaceContents ();
		}

		public void OnTapEvent () {
			Debug.Log ("WindowCtrl.OnTapEvent()");
			mState = State.Event;
			Sort ();
			ReplaceContents ();
		}

		/// <summary>
		/// Sorts the list for mState in place by mOrder; only the bonds list passes isBonds, which
		/// keeps open entries ahead of closed ones.
		/// </summary>
		public void Sort () {
			switch (mState) {
			case State.Main:
				switch (mOrder) {
				case Order.New:
					sortByReverseTime (mScenarioListManager.mList);
					break;
				case Order.Old:
					sortByTime (mScenarioListManager.mList);
					break;
				case Order.Recommend:
					sortByReccomend (mScenarioListManager.mList);
					break;
				}
				break;

			case State.Bonds:
				switch (mOrder) {
				case Order.New:
					sortByReverseTime (mScenarioListManager.bList, true);
					break;
				case Order.Old:
					sortByTime (mScenarioListManager.bList, true);
					break;
				case Order.Recommend:
					sortByReccomend (mScenarioListManager.bList, true);
					break;
				}
				break;
			case State.Event:
				switch (mOrder) {
				case Order.New:
					sortByReverseTime (mScenarioListManager.eList);
					break;
				case Order.Old:
					sortByTime (mScenarioListManager.eList);
					break;
				case Order.Recommend:
					sortByReccomend (mScenarioListManager.eList);
					break;
				}
				break;
			}
		}
		/// <summary>
		/// IsOpen value that counts as unlocked when the bonds list is split.
		/// </summary>
		const int OPEN = 1;

		/// <summary>
		/// Oldest first: ascending DeliveryTime, ties broken by ascending Id. For bonds, IsOpen
		/// [0,1,0,1] gives openCount 2; the two open entries come first and are sorted, then the
		/// two closed ones are sorted after them.
		/// </summary>
		void sortByTime (List<ScenarioInfo> scenarioList, bool isBonds = false) {
			if (isBonds) {
				List<ScenarioInfo> filterdList = new List<ScenarioInfo>(scenarioList);
				int openCount = filterdList.Where(content => content.IsOpen == OPEN).Count();
				// 解放されている順
				filterdList.Sort ((a, b) => b.IsOpen.CompareTo (a.IsOpen));
				List<ScenarioInfo> tmpList1 = filterdList.GetRange(0,openCount);
				List<ScenarioInfo> tmpList2 = filterdList.GetRange(openCount, filterdList.Count - openCount);
				
				tmpList1.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return a.DeliveryTime.CompareTo (b.DeliveryTime);
					}
					// 日付が同じなのでIdで比較する
					else {
						return a.Id - b.Id;
					}
				});
				tmpList2.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return a.DeliveryTime.CompareTo (b.DeliveryTime);
					}
					// 日付が同じなのでIdで比較する
					else {
						return a.Id - b.Id;
					}
				});

				// Refills the caller's list in place, so the list manager sees the new order.
				scenarioList.Clear ();
				scenarioList.AddRange (tmpList1);
				scenarioList.AddRange (tmpList2);
			} else {
				scenarioList.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return a.DeliveryTime.CompareTo (b.DeliveryTime);
					}
					// 日付が同じなのでIdで比較する
					else {
						return a.Id - b.Id;
					}
				});
			}
		}

		/// <summary>
		/// Mirror of sortByTime: newest DeliveryTime first, ties by descending Id, with the same
		/// open-first split for bonds.
		/// </summary>
		void sortByReverseTime (List<ScenarioInfo> scenarioList, bool isBonds = false) {
			if (isBonds) {
				List<ScenarioInfo> filterdList = new List<ScenarioInfo>(scenarioList);
				int openCount = filterdList.Where(content => content.IsOpen == OPEN).Count();
				// 解放されている順 
				filterdList.Sort ((a, b) => b.IsOpen.CompareTo (a.IsOpen));
				List<ScenarioInfo> tmpList1 = filterdList.GetRange(0,openCount);
				List<ScenarioInfo> tmpList2 = filterdList.GetRange(openCount, filterdList.Count - openCount);

				tmpList1.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return b.DeliveryTime.CompareTo (a.DeliveryTime);
					}
					// 日付が同じならばIdで比較する
					else {
						return b.Id - a.Id;
					}
				});
				tmpList2.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return b.DeliveryTime.CompareTo (a.DeliveryTime);
					}
					// 日付が同じならばIdで比較する
					else {
						return b.Id - a.Id;
					}
				});

				scenarioList.Clear ();
				scenarioList.AddRange (tmpList1);
				scenarioList.AddRange (tmpList2);
			} else {
				scenarioList.Sort ((a, b) => {
					// 日付が違うならば、日付で比較する
					if (a.DeliveryTime != b.DeliveryTime) {
						return b.DeliveryTime.CompareTo (a.DeliveryTime);
					}
					// 日付が同じならばIdで比較する
					else {
						return b.Id - a.Id;
					}
				});
			}
		}

		/// <summary>
		/// Higher Popular first, ties by ascending Id; for Popular 5 against 3 the comparer returns
		/// 3 - 5 = -2, so the 5 comes first. Bonds keep the open-first split.
		/// </summary>
		void sortByReccomend (List<ScenarioInfo> scenarioList, bool isBonds = false) {
			if (isBonds) {
				List<ScenarioInfo> filterdList = new List<ScenarioInfo>(scenarioList);
				int openCount = filterdList.Where(content => content.IsOpen == OPEN).Count();
				// 解放されている順
				filterdList.Sort ((a, b) => b.IsOpen.CompareTo (a.IsOpen));
				List<ScenarioInfo> tmpList1 = filterdList.GetRange(0,openCount);
				List<ScenarioInfo> tmpList2 = filterdList.GetRange(openCount, filterdList.Count - openCount);
				
				tmpList1.Sort ((a, b) => {
					// どちらかの推薦度が高いならば、推薦度で比較する
					if (a.Popular.CompareTo (b.Popular) != 0) {
						return b.Popular - a.Popular;
					}
					// 推薦度が同じならばIdで比較する
					else {
						return a.Id - b.Id;
					}
				});
				tmpList2.Sort ((a, b) => {
					// どちらかの推薦度が高いならば、推薦度で比較する
					if (a.Popular.CompareTo (b.Popular) != 0) {
						return b.Popular - a.Popular;
					}
					// 推薦度が同じならばIdで比較する
					else {
						return a.Id - b.Id;
					}
				});

				scenarioList.Clear ();
				scenarioList.AddRange (tmpList1);
				scenarioList.AddRange (tmpList2);
			} else {
				scenarioList.Sort ((a, b) => {
					// どちらかの推薦度が高いならば、推薦度で比較する
					if (a.Popular.CompareTo (b.Popular) != 0) {
						return b.Popular - a.Popular;
					}
					// 推薦度が同じならばIdで比較する
					else {
						return a.Id - b.Id;
					}
				});
			}
		}

		/// <summary>
		/// Shows the chosen order on the sort window button; mDefaultSort is used only by
		/// Open(data), before any order is chosen.
		/// </summary>
		public void setSortWindowButtonSprite(Order order){
			switch (order) {
			case Order.New:
				mSortWindowButtonImage.sprite = mNewSort;
				break;
			case Order.Old:
				mSortWindowButtonImage.sprite = mOldSort;
				break;
			case Order.Recommend:
				mSortWindowButtonImage.sprite = mRecommendSort;
				break;
			}
		}

		/// <summary>
		/// Toggles input for the whole window through a CanvasGroup, which must be on this
		/// GameObject or GetComponent returns null.
		/// </summary>
		public void setInteractive(bool b){
			this.GetComponent<CanvasGroup>().interactable = b;
		}

	}
}
