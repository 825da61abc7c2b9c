/*
 * Destroys randomly chosen pieces of the kinds checktype accepts. Action picks up to num distinct
 * eligible cells into xs, stores the count in x and starts the particle hit. AfterEachAnimation
 * raises each hit piece on the mask. AfterAnimation lowers the mask, destroys the pieces still
 * present and drops the rest with a 0.42 argument. It then finishes by clearing particles,
 * returning to Playing and hiding the mask.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	public class RandomDelete : SubSkill {
		int x;
		int[] xs=new int[Grid.width*Grid.height];
		//initialise
		public RandomDelete() {

		}

		public override void Action(int num) {

			int[] k=new int[num];
			int index;
			int[] pieceLis = new int[Grid.width * Grid.height];
			int maxNum = 0;
			for(int i = 0; i < Grid.width * Grid.height; i++) {
				if(PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State)) {
					pieceLis[maxNum] = i;
					maxNum++;
				}
			}
			// Clamping to the eligible count lets the distinct-pick loop end; asking for more than
			// exist just takes them all.
			if(maxNum <= num) {
				num = maxNum;
			}
			int j = 0;
			while(j < num) {
				index = Random.Range(0, maxNum);
				if(!check(k, index, j)) continue;
				xs[j] = pieceLis[index];
				k[j] = index;
				j++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,num,this);
		}
		public override void AfterEachAnimation(int i) {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
		}
		
		public override void AfterAnimation() {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int j = 0; j < x; j++) {
				Piece p = PieceManager.PieceMap[xs[j]];
				// Skips cells whose piece is null or already destroyed by the time the animation
				// ends.
				if(p) {
					p.Destory(false, false, false,false);
				}
			}
			PieceManager.action.DropPiece(0.42f);
			FinishSkill();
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
		/// Accepts normal, both arrows, bomb, rainbow, eviPiece and dyna; no other state is ever
		/// picked.
		/// </summary>
		bool checktype(PieceManager.PieceState state) {
			if(state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna) {
				return true;
			}
			return false;
		}
	}
}
