/*
 * Destroys the 3x3 blocks around randomly chosen pieces in three waves. Action picks up to num
 * distinct eligible centres. It marks each cell in aroundFlags with its ring: 0 for the centre, 1
 * for a side neighbour, 2 for a corner neighbour, 3 for untouched. It then groups the eligible
 * pieces of rings 0, 1 and 2 into xs and starts the particle hit with three groups.
 * AfterEachAnimation raises one ring, and AfterAnimation destroys every grouped piece, drops the
 * rest and finishes. With no eligible piece or num 0, it finishes at once.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	public class RandomDeleteBlock : SubSkill {
		/// <summary>
		/// One array of cell indices per ring, rebuilt by each Action and read by the animation
		/// callbacks.
		/// </summary>
		int[][] xs;
		//initialise
		public RandomDeleteBlock() {

		}

		public override void Action(int num) {

			int[] k = new int[num];
			int pN;//配列参照
			int[] pieceLis = new int[Grid.width * Grid.height];
			int maxNum = 0;
			// Ring marker per cell; 3 means the cell is near no centre.
			int[] aroundFlags = new int[Grid.width * Grid.height];
			for(int i=0;i<Grid.width * Grid.height;i++) {
				aroundFlags[i] = 3;

			}
			for(int i = 0; i < Grid.width * Grid.height; i++) {
				if(PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State)) {
					pieceLis[maxNum] = i;
					maxNum++;
				}
			}
			// Leaves through FinishSkill alone, so no hit animation starts and xs keeps its old
			// contents.
			if(maxNum == 0 || num == 0) {
				FinishSkill();
				return;
			}
			// When every eligible piece is wanted, each one becomes a centre and no random draw is
			// needed.
			if(maxNum <= num) {
				//一個目にaroundFlags=2 二個目はaroundFlags等で上書きされる可能性がある
				for(int i = 0; i < maxNum; i++) {
					// Indices are column*Grid.height+row, so subtracting Grid.height steps to the
					// previous column; this test keeps the centre off column 0.
					if(pieceLis[i] - Grid.height >= 0) {
						// Row not 0 guards the -1 step. Every write here only lowers a flag, so a
						// cell keeps the smallest ring any centre gives it, and a centre's 0 is
						// never raised.
						if(pieceLis[i] % Grid.height != 0 && aroundFlags[pieceLis[i] - Grid.height - 1] > 2) {
							aroundFlags[pieceLis[i] - Grid.height - 1] = 2;
						}
						
						if(pieceLis[i] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[i] - Grid.height + 1] > 2) {
							aroundFlags[pieceLis[i] - Grid.height + 1] = 2;
						}
						if(aroundFlags[pieceLis[i] - Grid.height] > 1) {
							aroundFlags[pieceLis[i] - Grid.height] = 1;
						}	
					}
					// Keeps the centre off the last column before stepping into the next one.
					if(pieceLis[i] < (Grid.width - 1) * Grid.height) {
						if(pieceLis[i] % Grid.height != 0 && aroundFlags[pieceLis[i] + Grid.height - 1] > 2) {
							aroundFlags[pieceLis[i] + Grid.height - 1] = 2;
						}
						if(pieceLis[i] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[i] + Grid.height + 1] > 2) {
							aroundFlags[pieceLis[i] + Grid.height + 1] = 2;
						}
						if(aroundFlags[pieceLis[i] + Grid.height] > 1) {
							aroundFlags[pieceLis[i] + Grid.height] = 1;
						}
						
					}
					if(pieceLis[i] % Grid.height != 0 && aroundFlags[pieceLis[i] - 1] > 1) {
						aroundFlags[pieceLis[i] - 1] = 1;
					}
					if(pieceLis[i] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[i] + 1] > 1) {
						aroundFlags[pieceLis[i] + 1] = 1;
					}
					// With Grid.height 9, centre 20 (column 2, row 2) gets ring 1 at 11, 29, 19
					// and 21, and ring 2 at 10, 12, 28 and 30.
					aroundFlags[pieceLis[i]] = 0;
				}
				
			} else {
				int j = 0;
				while(j < num) {
					//ピース位置決め
					pN = Random.Range(0, maxNum);
					//以前の物と被ったら決め直し
					if(!check(k, pN, j)) continue;
					// Same block marking as above, applied to the drawn centre.
					if(pieceLis[pN] - Grid.height >= 0) {
						if(pieceLis[pN] % Grid.height != 0 && aroundFlags[pieceLis[pN] - Grid.height - 1] > 2) {
							aroundFlags[pieceLis[pN] - Grid.height - 1] = 2;
						}
						if(pieceLis[pN] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[pN] - Grid.height + 1] > 2) {
							aroundFlags[pieceLis[pN] - Grid.height + 1] = 2;
						}
						
						if(aroundFlags[pieceLis[pN] - Grid.height] > 1) {
							aroundFlags[pieceLis[pN] - Grid.height] = 1;
						}
					}
					if(pieceLis[pN] < (Grid.width - 1) * Grid.height) {
						if(pieceLis[pN] % Grid.height != 0 && aroundFlags[pieceLis[pN] + Grid.height - 1] > 2) {
							aroundFlags[pieceLis[pN] + Grid.height - 1] = 2;
						}
						if(pieceLis[pN] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[pN] + Grid.height + 1] > 2) {
							aroundFlags[pieceLis[pN] + Grid.height + 1] = 2;
						}
						if(aroundFlags[pieceLis[pN] + Grid.height] > 1) {
							aroundFlags[pieceLis[pN] + Grid.height] = 1;
						}
						
					}
					if(pieceLis[pN] % Grid.height != 0 && aroundFlags[pieceLis[pN] - 1] > 1) {
						aroundFlags[pieceLis[pN] - 1] = 1;
					}
					if(pieceLis[pN] % Grid.height != Grid.height - 1 && aroundFlags[pieceLis[pN] + 1] > 1) {
						aroundFlags[pieceLis[pN] + 1] = 1;
					}

					aroundFlags[pieceLis[pN]] = 0;


					// Records the drawn pieceLis position so check rejects it on later draws.
					k[j] = pN;
					j++;
				}
			}
			// Each ring is scanned twice, first to size its array and then to fill it. Only cells
			// whose piece exists and passes checktype are kept, in index order.
			xs = new int[3][];
			for(int i = 0; i < 3; i++) {
				int j = 0;
				for(int k3 = 0; k3 < Grid.width * Grid.height; k3++) {
					if(aroundFlags[k3] == i && PieceManager.PieceMap[k3] != null && checktype(PieceManager.PieceMap[k3].State)) {
						j++;
					}
				}
				xs[i] = new int[j];
				j = 0;
				for(int k4 = 0; k4 < Grid.width * Grid.height; k4++) {
					if(aroundFlags[k4] == i && PieceManager.PieceMap[k4] != null && checktype(PieceManager.PieceMap[k4].State)) {
						xs[i][j] = k4;
						j++;
					}
				}
			}

			// Hands over the jagged groups with a count of 3, one wave per ring.
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,3,this);
		}
		public override void AfterAnimation() {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int i = 0; i < 3; i++) {
				for(int j = 0; j < xs[i].Length; j++) {
					Piece p = PieceManager.PieceMap[xs[i][j]];
					if(p) {
						p.Destory(false, false, false,false);
					}
				}
			}
			
			PieceManager.action.DropPiece(0.42f);
			FinishSkill();

		}
		/// <summary>
		/// Raises the whole group of ring i at once.
		/// </summary>
		public override void AfterEachAnimation(int i) {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
		}
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();

		}
		bool check(int[] array, int num, int i) {
			for(int j = 0; j < i; j++) {
				if(num == array[j]) {
					return false;
				}

			}
			return true;
		}
		/// <summary>
		/// The same states decide both the centres and which ring members get grouped; pieces in
		/// other states are left alone.
		/// </summary>
		bool checktype(PieceManager.PieceState state) {
			if(state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna) {
				return true;
			}
			return false;
		}
	}
}
