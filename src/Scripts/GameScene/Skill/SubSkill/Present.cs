/*
 * Upgrades randomly chosen normal pieces into special pieces. Action picks up to num distinct
 * normal cells into xs and stores the count in x. It raises those cells on the screen mask and
 * starts the particle hit. AfterAnimation then lowers the mask and gives each picked piece a
 * random special state with the matching powerType. Last it clears particles, returns to Playing
 * and hides the mask.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	public class Present : SubSkill {
		int x;
		int[] xs = new int[Grid.width*Grid.height];
		//initialise
		public Present() {

		}
		
		public override void Action(int num) {
			int pN;
			// Sized from num before the clamp below, which still covers every pick because num
			// only shrinks.
			int[] k = new int[num];
			//ピース数が確率より少ない場合
			int index;
			int[] pieceLis = new int[Grid.width * Grid.height];
			int maxNum = 0;
			for(int i = 0; i < Grid.width * Grid.height; i++) {
				if(PieceManager.PieceMap[i] != null&&PieceManager.PieceMap[i].State==PieceManager.PieceState.normal) {
					pieceLis[maxNum] = i;
					maxNum++;
				}
			}
			// Clamping to the number of normal pieces lets the distinct-pick loop finish; with
			// none, nothing is picked.
			if(maxNum <= num) {
				num = maxNum;
			}
			pN = 0;
			while(pN < num) {
				index = Random.Range(0, maxNum);
				if(!check(k, index, pN)) continue;
				xs[pN] = pieceLis[index];
				k[pN] = index;
				pN++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs, num);
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, num, this);
		}
		bool check(int[] array, int num, int i) {
			for(int j = 0; j < i; j++) {
				if(num == array[j]) {
					return false;
				}

			}
			return true;
		}
		public override void AfterAnimation() {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int j = 0; j < x; j++) {
				// The int overload of Random.Range excludes 20, so k runs 0 to 19: 0-6 horizontal
				// arrow (7 in 20), 7-13 vertical arrow (7 in 20), 14-17 bomb (4 in 20), 18-19
				// rainbow (2 in 20).
				int k = Random.Range(0, 20);
				if(k < 7) {
						PieceManager.PieceMap[xs[j]].ChangeState(PieceManager.PieceState.arrowHorizontal, 0);
						PieceManager.PieceMap[xs[j]].powerType = PieceManager.PowerType.arrowHorizontal;
					} 
				else if(k < 14) {
						PieceManager.PieceMap[xs[j]].ChangeState(PieceManager.PieceState.arrowVertical, 0);
					PieceManager.PieceMap[xs[j]].powerType = PieceManager.PowerType.arrowVertical;
					}
					else if(k<18) {
						PieceManager.PieceMap[xs[j]].ChangeState(PieceManager.PieceState.bomb, 0);
					PieceManager.PieceMap[xs[j]].powerType = PieceManager.PowerType.initiatingBomb;
					}
					else {
						// Rainbow uses the overload that also passes PieceType.none.
						PieceManager.PieceMap[xs[j]].ChangeState(PieceManager.PieceState.rainbow, PieceManager.PieceType.none, 0);
					PieceManager.PieceMap[xs[j]].powerType = PieceManager.PowerType.rainbow;

				}
			}
			
			FinishSkill();
		}
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
	}
}
