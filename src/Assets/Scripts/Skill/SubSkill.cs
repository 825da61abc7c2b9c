/*
 * Base for skills that affect the board. Action starts the effect, the animation managers call
 * AfterEachAnimation per target and AfterAnimation at the end, and FinishSkill by default hides
 * the mask and returns the game to Playing.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Skill;
using GameScene.Object;

namespace GameScene.Skill
{
	//ボードに影響を与えるスキル
	public abstract class SubSkill : Skill {
		
		public GameObject SkillAnimationmanager;
		
		
		
		//効果用メソッド
		public abstract void Action (int num);
		
		public virtual void AfterAnimation(){
			
		}
		
		public virtual void AfterEachAnimation(int i){
			
		}
		
		public virtual void FinishSkill(){//各SubSkillごとにオーバーライドされる
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
			GameManager.SetState(GameState.Playing);
		}
		
	}
}
