/*
 * Removes a percentage of the board-state fix gimmicks, chosen at random. Action puts distinct
 * cells into xs and their count into x, then starts the particle hit. The AfterEachAnimation and
 * AfterAnimation overrides read those fields. They raise each gimmick on the mask, then lower them
 * all, call SkillDelete on each and return the game to Playing.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	public class PlateDelete : SubSkill {
		
		int x;
		int[] xs = new int[Grid.width*Grid.height];
		//initialise
		public PlateDelete() {

		}
		
		public override void Action(int num) {
			
			int pN;
			int[] plateList = new int[Grid.width * Grid.height];
			int maxNum = 0;
			for(int i=0;i<Grid.width * Grid.height;i++) {
				if(GimmickManager.fixGimmicks[i] != null && GimmickManager.fixGimmicks[i].state == GimmickManager.FixGimmickState.board) {
					plateList[maxNum] = i;
					maxNum++;
				}
			}

			// num acts as a percent of maxNum, rounded down: num 30 with 7 plates gives 2.1, so 2.
			// While num is at most 100, pN stays within maxNum, which the pick loop needs in order
			// to end.
			pN = (int)System.Math.Floor((float)(num * maxNum/100f));

			// A positive num on a board with plates removes at least one, e.g. num 10 with 5
			// plates.
			if(pN == 0 && maxNum > 0 && num != 0) {
				pN = 1;
			}

			int[] k = new int[pN];
			int j = 0;
			while(j < pN) {
				int l = Random.Range(0, maxNum);
				// k holds plateList positions already taken, so a repeated draw is retried.
				if(!check(k, l, j)) continue;
				xs[j] = plateList[l];
				k[j] = l;
				j++;
			}

			x = pN;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,pN,this);

		}
		bool check(int[] array, int num, int i) {
			for(int j = 0; j < i; j++) {
				if(num == array[j]) {
					return false;
				}
			}
			return true;
		}
		public override void AfterEachAnimation(int i) {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickUp(xs[i]);
		}

		public override void AfterAnimation() {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickDown(xs, x);
			for(int j = 0; j < x; j++) {
				GimmickManager.fixGimmicks[xs[j]].SkillDelete();
				
			}
			FinishSkill();
		}
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
			GameManager.SetState(GameScene.Manager.GameState.Playing);

		}
	}
}
