/*
 * A SubSkill whose Action and AfterAnimation overrides are empty, so using it changes nothing on
 * the board.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class AnimationTest : SubSkill {
		
		private int x;
		private int[] xs = new int[Grid.width*Grid.height];
		
		public override void Action (int num) {
		}
		
		public override void AfterAnimation(){
			
		}
		
	}
			
}
