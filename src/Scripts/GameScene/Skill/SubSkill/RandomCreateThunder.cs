/*
 * Turns random normal or eviPiece cells in rows 6 and above into thunder gimmicks. Action picks up
 * to num distinct such cells and starts the gimmick-making particles. AfterEachAnimation
 * regenerates a thunder gimmick at each cell and raises it on the mask. FinishSkill lowers those
 * cells, clears particles, returns to Playing and clears SkillManager's isSkillLaunch flag.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	public class RandomCreateThunder : SubSkill {

		int x;
		int[] xs = new int[Grid.width * Grid.height];
		//initialise
		public RandomCreateThunder() {

		}

		public override void Action(int num) {

			int[] k = new int[num];
			//ピース数が確率より少ない場合
			int index;//配列参照
			int[] pieceLis = new int[Grid.width * Grid.height];
			int maxNum = 0;
			for(int i = 0; i < Grid.width * Grid.height; i++) {
				if(PieceManager.PieceMap[i] != null) {
					if(PieceManager.PieceMap[i].State == PieceManager.PieceState.normal || PieceManager.PieceMap[i].State == PieceManager.PieceState.eviPiece) {
						// A cell index is column*Grid.height+row, as AfterEachAnimation decodes
						// it, so this keeps row 6 and up; with height 9, index 24 is column 2, row
						// 6.
						if(i % Grid.height >= 6) {
							pieceLis[maxNum] = i;
							maxNum++;
						}
					}
				}
			}
			// Clamped so the rejection loop can always find enough distinct cells.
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
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesGimmickMake(xs, num,this);
		}

		public override void AfterEachAnimation(int i) {
			// Splits the cell index back into (column, row) to place the gimmick.
			GimmickManager.RegenerationGimmick(new Vector2(xs[i] / Grid.height, xs[i] % Grid.height), GimmickManager.CreateGimmickType.thunder, false);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i]);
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
			FinishSkill();
		}
		public override void FinishSkill() {

			SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, x);
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
			SkillManager.skillMana.isSkillLaunch = false;

		}
	}
}
