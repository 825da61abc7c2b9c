/*
 * Calls SkillAction on the gimmick at GETSWITCH's index and finishes at once. There is no
 * animation, so AfterAnimation is empty.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill{
	public class switch_on : SubSkill
    {
		public override void Action(int num){
			GameScene.Object.MoveGimmick temp = GimmickManager.moveGimmicks[GimmickManager.GETSWITCH()];
			temp.SkillAction();
			FinishSkill();
		}

		public override void AfterAnimation() {
		}
	}
}
