/*
 * Swaps two board pieces that the player selects. Chosen accepts a cell only if it holds a piece
 * in one of the seven listed states, and MaxGettable counts such cells. AfterChoose stores the two
 * picks and starts the hit particles. AfterAnimation then exchanges state, type and power type
 * between the two pieces, rechecks the board and ends the skill.
 */
using UnityEngine;

namespace GameScene.Skill{
	/*味方・敵ピース1つずつをレーザーを出して交換する*/
	public class SwapPiece : SubSkillNeedInput
    {
		private int[] xs;

		public override bool Chosen(int num,int i,int[] chosen){
			if(GameScene.Manager.PieceManager.PieceMap[num] == null)	{return false;}
			GameScene.Manager.PieceManager.PieceState state = GameScene.Manager.PieceManager.PieceMap[num].State;
			if(state == GameScene.Manager.PieceManager.PieceState.normal
			   || state == GameScene.Manager.PieceManager.PieceState.arrowHorizontal
			   || state == GameScene.Manager.PieceManager.PieceState.arrowVertical
			   || state == GameScene.Manager.PieceManager.PieceState.bomb
			   || state == GameScene.Manager.PieceManager.PieceState.rainbow
			   || state == GameScene.Manager.PieceManager.PieceState.eviPiece
			   || state == GameScene.Manager.PieceManager.PieceState.dyna
			) {return true;}
			return false;
		}

		public override int MaxGettable(){
			int count = 0;
			for(int i = 0;i < GameScene.Object.Grid.width * GameScene.Object.Grid.height;i++){
				if(GameScene.Manager.PieceManager.PieceMap[i] == null)	{continue;}
				GameScene.Manager.PieceManager.PieceState state = GameScene.Manager.PieceManager.PieceMap[i].State;
				if(state == GameScene.Manager.PieceManager.PieceState.normal
				   || state == GameScene.Manager.PieceManager.PieceState.arrowHorizontal
				   || state == GameScene.Manager.PieceManager.PieceState.arrowVertical
				   || state == GameScene.Manager.PieceManager.PieceState.bomb
				   || state == GameScene.Manager.PieceManager.PieceState.rainbow
				   || state == GameScene.Manager.PieceManager.PieceState.eviPiece
				   || state == GameScene.Manager.PieceManager.PieceState.dyna
				) {count++;}
			}
			// A swap needs two pieces, so a single eligible piece counts as none: a count of 1
			// returns 0, and a count of 5 returns 5.
			if(count < 2){
				count = 0;
			}
			return count;
		}

		public override void AfterChoose(int[] chosen,int num){
			// The picks are kept for AfterAnimation, which reads only xs[0] and xs[1], so
			// AfterChoose has to run first.
			xs = chosen;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(chosen,2,this);
		}

		/* ピース交換 */
		public override void AfterAnimation()
		{			
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			// The first piece's values are saved before they are overwritten with the second
			// piece's, then written into the second. For example, normal/A and bomb/B become
			// bomb/B and normal/A.
			GameScene.Manager.PieceManager.PieceState tmp = GameScene.Manager.PieceManager.PieceMap[xs[0]].State;
			GameScene.Manager.PieceManager.PieceType tmp2 = GameScene.Manager.PieceManager.PieceMap[xs[0]].Type;
			GameScene.Manager.PieceManager.PowerType tmp3 = GameScene.Manager.PieceManager.PieceMap[xs[0]].powerType;
			GameScene.Manager.PieceManager.PieceMap[xs[0]].ChangeState(GameScene.Manager.PieceManager.PieceMap[xs[1]].State,GameScene.Manager.PieceManager.PieceMap[xs[1]].Type);
			GameScene.Manager.PieceManager.PieceMap[xs[0]].powerType = GameScene.Manager.PieceManager.PieceMap[xs[1]].powerType;
			GameScene.Manager.PieceManager.PieceMap[xs[1]].ChangeState(tmp,tmp2);
			GameScene.Manager.PieceManager.PieceMap[xs[1]].powerType = tmp3;
			// RuleCheck runs on every occupied cell from 0 to 80, not only on the two swapped
			// cells.
			for(int i = 0;i < 81;i++){
				if(GameScene.Manager.PieceManager.PieceMap[i] != null){
					GameScene.Manager.PieceManager.PieceMap[i].RuleCheck();
				}
			}
			FinishSkill();
		}
		
		/// <summary>
		/// Clears all particles, puts the game back into Playing and hides the screen mask.
		/// </summary>
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
	}
}
