/*
 * Makes each Boss move gimmick wait turn turns. Action records the boss cells in xs and starts the
 * shake animation. Each callback with a cell lifts that boss and calls SkillWait. FinishSkill
 * lowers all the recorded bosses, restores Playing and clears isSkillLaunch.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill{
	public class boss_delay : SubSkill
    {
		private int turn;
		private int x;
		private int[] xs = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];

		public override void Action(int num)
		{
			turn = num;
			x = 0;
			for(int i = 0;i < GameScene.Object.Grid.width * GameScene.Object.Grid.height;i++){
				if(GimmickManager.moveGimmicks[i] == null)	{continue;}
				if(GimmickManager.moveGimmicks[i].Boss){
					xs[x] = i;
					x++;
				}
			}
			SkillAnimationmanager.GetComponent<AnimationManager>().GimmickShakeSkill(xs,x,this);
		}

		public override void AfterEachAnimation(int i){
			// Here i is a board cell rather than a hit number, and -1 is skipped.
			if(i != -1){
				Debug.Log(i);
				SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(i);
				GimmickManager.moveGimmicks[i].SkillWait(turn);
			}
		}

		public override void AfterAnimation() {
			FinishSkill();
		}
		
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs,x);
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
			SkillManager.skillMana.isSkillLaunch = false;
		}
	}
}
