/*
 * Scans each board cell's move gimmick, logs its state, removes every gimmick in the cloud state,
 * then ends the skill at once through FinishSkill; num is not used.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class CloudDelete : SubSkill {

		public override void Action (int num) {
			for(int i=0; i<Grid.width;i++){
				for(int j=0; j<Grid.height; j++){
					MoveGimmick gmc = GimmickManager.moveGimmicks[i*Grid.Width+j];
					Debug.Log(gmc.state);
					if(gmc.state==GimmickManager.MoveGimmickState.cloud){
						gmc.SkillDelete();
					}
				}
			}
			FinishSkill();
		}
		
		public override void AfterAnimation(){
			
		}
	}
}
