/*
 * Applies SkillDamage to every move gimmick in the cracker state across the board, then finishes
 * the skill at once; the num argument is not used.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class CrackerActive : SubSkill {
		
		public override void Action (int num) {
			for(int i=0; i<Grid.width*Grid.height;i++){
				MoveGimmick gmc = GimmickManager.moveGimmicks[i];
				if(gmc.state==GimmickManager.MoveGimmickState.cracker){
					gmc.SkillDamage();
				}
			}
			FinishSkill();
		}
		
		public override void AfterAnimation(){
			
		}
	}
}
