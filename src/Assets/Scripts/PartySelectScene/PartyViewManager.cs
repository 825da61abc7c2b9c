/*
 * Shows the three parties as a ring of panels that slide left and right, keeping the current
 * choice in Manager.SelectedParty. Positioninit fills PartyObj from CardSpritesManager and must
 * run before any move or swipe, because every move indexes PartyObj. Buttons go through
 * SelectPartyForButton and MoveViewPort. Drags go through SwipeStart, which records the tap x,
 * then OnDrug, which moves the panels with the pointer, then SwipeFinish, which commits or snaps
 * back. LeftAdjust and RightAdjust tween the panels, change the selection at once, and clear the
 * canswipe, OnSwipe and Locked flags through FinishMoving when the tween ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace PartySelectScene
{
	public class PartyViewManager : MonoBehaviour {
		public PartySelectSceneManager Manager;

		//Viewに映せるパーティの数
		//Constで決めると６人で遊ぶ時とか、やりにくい
		private int NumberOfParties = 3;

		[SerializeField]
		public HomeCharacterInfo homecharacter;
		public CardListViewManager CardList;
		public PartyCardSpriteManager[] CardSpritesManager;
		public ButtonsSpriteManager ButtonsSprite;
		public UnityEngine.UI.Image[] PartySelectButtonsImage;

		//左右の移動の方向
		private int direction = 0;

		public float movement;
		private float distanceperframe;
		public float extradistanceperframe;
		public int distancecount;

		// 左右フリックがされて移動を開始するときのマウス座標
		private float MarkedPlace;

		public bool Locked;

		public SoundManager Sound;

		public GameObject ToCardListButton;

		/// <summary>
		/// Indexed by party number and filled by Positioninit; the rest slots sit objWidth apart at
		/// x -800, 0 and 800.
		/// </summary>
		private RectTransform[] PartyObj = new RectTransform[3];
		private float objWidth = 800.0f;
		private Vector2 centerPos = new Vector2(0.0f, -170.0f);
		private Vector2 rightPos= new Vector2(800.0f, -170.0f);
		private Vector2 leftPos = new Vector2(-800.0f, -170.0f);
		private bool canswipe = true;

		/// <summary>
		/// -50000 marks that no tap is recorded, so OnDrug ignores drags until SwipeStart stores a
		/// real x.
		/// </summary>
		private float tapPoint = -50000.0f;

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update () {
		}

		public void init(PartyDataManager party)
		{
			homecharacter.SetSprite ();
			Positioninit ();
			direction = 0;
			SetPartySprite (party);
		}

		public void SetPartySprite(PartyDataManager party)
		{
			for (var index = 0; index < NumberOfParties; index++) {
				CardSpritesManager [index].init (party.PartyInfo [index], Manager);
			}
		}

		private void SelectParty(int i) {
			Manager.SelectedParty = i;
		}

		public void SelectPartyForButton(int i) {
			if (i != Manager.SelectedParty) {
				Locked = true;
			}
			Sound.effectsound (0);
			MoveViewPort (i);
		}

		private void MoveViewPort(int i) {
			if (Manager.SelectedParty == i) {
				return;
			}
			canswipe = false;

			// With three parties the target is one neighbour of the selection. If the selection is
			// left of i, then i is its right neighbour and LeftAdjust brings it in; for example,
			// selected 0 and i 1 runs LeftAdjust and selects 1.
			var leftPartyNum = get_leftPartyNum(i);
			if (leftPartyNum == Manager.SelectedParty) {
				LeftAdjust ();
			} else {
				RightAdjust ();
			}
		}

		private void FinishMoving() {
			canswipe = true;
			OnSwipe = false;
			Locked = false;
		}

		private void LeftAdjust() {
			// Neighbours are read from SelectedParty before SelectParty changes it. The left
			// neighbour jumps to the right slot so the three panels stay a ring, and FinishMoving
			// runs only when the old centre's tween completes.
			PartyObj [get_leftPartyNum(Manager.SelectedParty)].anchoredPosition = rightPos;
			PartyObj [get_rightPartyNum(Manager.SelectedParty)].DOAnchorPos (centerPos, 0.5f);
			PartyObj [Manager.SelectedParty].DOAnchorPos (leftPos, 0.5f).OnComplete(FinishMoving);
			Sound.effectsound2 (2);
			SelectParty(get_rightPartyNum (Manager.SelectedParty));
			ButtonsSprite.SetButtonSprite (Manager.SelectedParty);
		}

		private void RightAdjust() {
			PartyObj [get_rightPartyNum(Manager.SelectedParty)].anchoredPosition = leftPos;
			PartyObj [get_leftPartyNum(Manager.SelectedParty)].DOAnchorPos (centerPos, 0.5f);
			PartyObj [Manager.SelectedParty].DOAnchorPos (rightPos, 0.5f).OnComplete(FinishMoving);
			Sound.effectsound2 (2);
			SelectParty (get_leftPartyNum(Manager.SelectedParty));
			ButtonsSprite.SetButtonSprite (Manager.SelectedParty);
		}

		// Viewの表示オブジェクトを最初の位置に配置する
		public void Positioninit()
		{
			for (var index = 0; index < NumberOfParties; index++) {
				PartyObj [index] = CardSpritesManager [index].gameObject.GetComponent<RectTransform> ();
			}

			var centerIndex = Manager.SelectedParty;
			PartyObj [centerIndex].anchoredPosition = centerPos;
			PartyObj [get_leftPartyNum(centerIndex)].anchoredPosition = leftPos;
			PartyObj [get_rightPartyNum(centerIndex)].anchoredPosition = rightPos;
		}

		//他シーンからこのシーンに帰ってきたときのアニメーションをスキップするメソッド
		public void disappear()
		{
			FinishMoving();
			Locked = false;
			direction = 0;
		}

		public void ToCardList()
		{
			if (!Locked) {
				Sound.effectsound (0);
				CardList.OpenList ();
			}
		}

		public void ToCardListState()
		{
			ToCardListButton.GetComponent<PartySelectSceneButtonAnimationManager> ().locked = Locked;
		}

		private bool IsPointerOverUIObject()
		{
			PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}

		public void SwipeStart()
		{
			// マウス位置をワールド座標に変換
			Vector3 now_point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			tapPoint = now_point.x;
		}

		public bool OnSwipe;
		private float differ;
		public void SwipeFinish()
		{
			//マウスを離してからのスワイプ操作禁止
			canswipe = false;

			// A release beyond a quarter of the width (200 units) commits the move; a drag to the
			// right (positive differ) brings in the left neighbour through RightAdjust.
			if (Mathf.Abs (differ) > objWidth / 4.0f) {
				if (differ > 0.0f) {
					RightAdjust ();
				} else {
					LeftAdjust ();
				}
			} else {
				// Shorter drags slide all three panels back to their rest slots.
				var pIndex = Manager.SelectedParty;
				PartyObj [get_leftPartyNum(pIndex)].DOAnchorPos (leftPos, 0.5f);
				PartyObj [get_rightPartyNum(pIndex)].DOAnchorPos (rightPos, 0.5f);
				PartyObj [pIndex].DOAnchorPos (centerPos, 0.5f).OnComplete(FinishMoving);
			}

			tapPoint = -50000.0f;
			differ = 0.0f;
		}

		//ドラッグしている間、パーティ画像を動かす
		public void OnDrug()
		{
			// canswipe stays false from release until FinishMoving runs, so drags during a tween
			// are ignored.
			if (!canswipe)
				return;
			if (tapPoint == -50000.0f) {
				return;
			}

			float now_point = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			float differ = now_point - tapPoint;

			// Drags farther than one panel width are ignored, and the panels stay where they last
			// were.
			if (Mathf.Abs(differ) > objWidth){
				return;
			}

			var pIndex = Manager.SelectedParty;
			PartyObj [pIndex].transform.localPosition = new Vector3 (differ, -170, 0);

			// The neighbours follow the centre panel's anchored x, one width to each side.
			float baseX = PartyObj [pIndex].anchoredPosition.x;
			PartyObj [get_leftPartyNum(pIndex)].anchoredPosition = new Vector2 (baseX - objWidth, -170.0f);
			PartyObj [get_rightPartyNum(pIndex)].anchoredPosition = new Vector2 (baseX + objWidth, -170.0f);

			this.differ = differ;

			// Movement of more than 3 units marks a swipe in OnSwipe, which FinishMoving clears.
			if (Mathf.Abs (differ) > 3) {
				OnSwipe = true;
			}
		}

		// 右隣のpartyNumberを返す
		private int get_rightPartyNum(int num) {
			if (num + 1 >= NumberOfParties) {
				return 0;
			}
			return num + 1;
		}
		
		// 左隣のpartyNumberを返す
		private int get_leftPartyNum(int num) {
			if (num - 1 < 0) {
				return NumberOfParties - 1;
			}
			return num - 1;
		}
	}
}
