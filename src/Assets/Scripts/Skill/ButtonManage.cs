/*
 * Forwards a skill button press, with its index i, to SkillManager, but only while the game is
 * Playing.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill{
	public class ButtonManage : MonoBehaviour {
		
		public int i;
		
    	public void skillact(){
			if(GameManager.curState == GameState.Playing){
				SkillManager.skillMana.IconSubSkill(i);
			}
		}
	}
}
