/*
 * Slides three child panels named partyBackground0 to partyBackground2 by translating them
 * directly in Update. Update acts by direction. At 0 it waits for a press above x 160 that hits no
 * 2D collider. At 3 the panels follow the drag, and on release it picks a target mark. At 1 and 2
 * it eases the panels left or right until NowPlace reaches MarkedPlace. LeftAdjust and RightAdjust
 * wrap one panel to the far side of the row so the three keep cycling. GetSelectedParty returns 0,
 * so the wrap and move logic reads party 0 as selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PartySelectScene
{
	public class PartyViewScrollViewManager : MonoBehaviour {
		// Viewに映せるパーティの数
		// Constで決めると６人で遊ぶ時とか、やりにくい
		private const int NumberOfParties = 3;

		// 左右の移動の方向
		private int direction = 0;

		public float movement;
		private float distanceperframe;
		public float extradistanceperframe;
		public int distancecount;

		// 左右フリックがされて移動を開始するときのマウス座標
		private float MarkedPlace;
		// ドラッグしている現在のマウス座標
		private float NowPlace;

		public bool Locked;

		// Use this for initialization
		void Start ()
		{
			NowPlace = 0;
		}
		
		// Update is called once per frame
		void Update () {

			switch (direction)
			{
				// 何もない時
			case 0:
				
				if(Input.GetMouseButtonDown(0) && !Locked)
				{
					Vector3 tapPoint = Input.mousePosition;
					tapPoint.z = 0.0f;
					Collider2D hit = Physics2D.OverlapPoint((Vector2)Camera.main.ScreenToWorldPoint(tapPoint));

					if (!hit) {
						Vector3 tmpObj = Input.mousePosition;
						if (tmpObj.x > 160) {
							Locked = true;

							MarkedPlace = Input.mousePosition.x;
							NowPlace = MarkedPlace;
							direction = 3;
						}
					}
				}

				break;
				
				// 左にスワイプ
			case 1:

				// Speed shrinks with the remaining distance, plus a fixed extra. For example,
				// NowPlace 130, MarkedPlace 100, distancecount 10 and extradistanceperframe 1 give
				// 4 units per frame.
				distanceperframe = ((NowPlace - MarkedPlace) / distancecount) + extradistanceperframe;
				Left ();
				if (NowPlace <= MarkedPlace) {
					// FinishMoving translates by the overshoot MarkedPlace - NowPlace, so the
					// panels land exactly on the mark.
					FinishMoving ();
					Locked = false;
					direction = 0;
				}

				break;
				
				// 右にスワイプ
			case 2:
				
				distanceperframe = ((MarkedPlace - NowPlace) / distancecount) + extradistanceperframe;
				Right ();
				if (NowPlace >= MarkedPlace) {
					FinishMoving ();
					Locked = false;
					direction = 0;
				}

				break;

			case 3:
				if (Input.GetMouseButtonUp (0)) {
					// On release, a drag past a quarter of movement wraps a panel and moves the
					// mark a full step on; a shorter drag animates back to the old mark.
					if (NowPlace > MarkedPlace) {
						if (NowPlace - MarkedPlace > movement / 4) {
							RightAdjust ();
							direction = 2;
							MarkedPlace += movement;
						} else {
							direction = 1;
						}
					} else {
						if (MarkedPlace - NowPlace > movement / 4) {
							LeftAdjust ();
							direction = 1;
							MarkedPlace -= movement;
						} else {
							direction = 2;
						}
					}
				} else {
					// While the button is held, the panels follow the mouse delta since the last
					// frame; each full step of movement wraps a panel and moves the mark with it.
					for (var i = 0; i < NumberOfParties; i++) {
						gameObject.transform.FindChild ("partyBackground" + i).gameObject.transform.Translate (transform.right * (Input.mousePosition.x - NowPlace));
					}

					NowPlace = Input.mousePosition.x;
					if (NowPlace - MarkedPlace > movement) {
						RightAdjust ();
						MarkedPlace += movement;
					}
					if (MarkedPlace - NowPlace > movement) {
						LeftAdjust ();
						MarkedPlace -= movement;
					}
				}

				break;
			}
		}

		public void init()
		{
			Positioninit (GetSelectedParty());
			direction = 0;
		}

		private int GetSelectedParty()
		{
			// Returns 0, so the adjust and move methods treat party 0 as selected.
			return 0;
		}

		private void MoveViewPort(int i) {
			var SelectedParty = GetSelectedParty ();
			// An index one step left of the selection, with 2 counting as left of 0, slides the
			// panels right.
			if (i == SelectedParty - 1 || (i == NumberOfParties - 1 && SelectedParty == 0)) {
				MoveRight();
			} else if (i == SelectedParty + 1 || (i == 0 && SelectedParty == NumberOfParties - 1)) {
				MoveLeft();
			}
		}

		private void MoveRight() {
			MarkedPlace = NowPlace + movement;
			RightAdjust();
			direction = 2;
		}

		private void MoveLeft() {
			MarkedPlace = NowPlace - movement;
			LeftAdjust();
			direction = 1;
		}

		private void Left(){
			NowPlace -= distanceperframe;
			for (var i = 0; i < NumberOfParties; i++)
			{
				gameObject.transform.FindChild ("partyBackground" + i).gameObject.transform.Translate (transform.right * -distanceperframe);
			}
		}

		private void FinishMoving(){
			for (var i = 0; i < NumberOfParties; i++)
			{
				gameObject.transform.FindChild ("partyBackground" + i).gameObject.transform.Translate (transform.right * (MarkedPlace - NowPlace));
			}
		}

		private void LeftAdjust(){
			int next = GetSelectedParty() - 1;
			int previous = GetSelectedParty() + 1;
			if (previous == NumberOfParties)
			{
				previous = 0;
			}
			if (next == -1)
			{
				next = NumberOfParties - 1;
			}
			// The wrapped left neighbour, party 2 when 0 is selected, moves three panel widths
			// right, to the far end of the row.
			gameObject.transform.FindChild ("partyBackground" + next).gameObject.transform.Translate (transform.right * NumberOfParties * movement);

		}
		
		private void Right() {
			NowPlace += distanceperframe;
			for (var i = 0; i < NumberOfParties; i++)
			{
				gameObject.transform.FindChild ("partyBackground" + i).gameObject.transform.Translate (transform.right * distanceperframe);
			}
			
		}
		
		private void RightAdjust() {
			int next = GetSelectedParty() + 1;
			int previous = GetSelectedParty() - 1;
			if (previous == -1)
			{
				previous = NumberOfParties - 1;
			}
			if (next == NumberOfParties)
			{
				next = 0;
			}
			gameObject.transform.FindChild ("partyBackground" + next).gameObject.transform.Translate (transform.right * -NumberOfParties * movement);
			
		}

		// Viewの表示オブジェクトを最初の位置に配置する
		public void Positioninit(int SelectedParty){
			var posCards = new int[NumberOfParties];
			for (var i = 0; i < NumberOfParties; i++) {
				// Each panel's target slot is i + 1 - SelectedParty wrapped into 0..2, and the
				// panel moves by movement times slot minus index. For example, SelectedParty 0
				// gives slots 1, 2, 0, so the panels move 1, 1 and -2 steps.
				var pos = i + 1 - SelectedParty;
				if (pos > NumberOfParties - 1) {
					pos -= NumberOfParties;
				}
				if (pos < 0) {
					pos += NumberOfParties;
				}
				posCards [i] = pos;
			}

			for (var i = 0; i < NumberOfParties; i++) {
				gameObject.transform.FindChild ("partyBackground" + i).gameObject.transform.Translate (transform.right * movement * (posCards [i] - i));
			}
		}

		//他シーンからこのシーンに帰ってきたときのアニメーションをスキップするメソッド
		public void disappear()
		{
			FinishMoving();
			Locked = false;
			direction = 0;
		}
	}
}
