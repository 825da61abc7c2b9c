/*
 * Wakes up to num randomly picked pieces in the sle state. Action gathers those cells, picks
 * distinct ones and starts the hit particles. AfterEachAnimation lifts each piece over the mask as
 * its hit lands, and AfterAnimation calls WakeUpAction on each and finishes.
 */
using UnityEngine;

namespace GameScene.Skill{
	/*敵ピースを目覚めさせる*/
	public class WakeUp : SubSkill
    {
		private int x;
		private int[] xs = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];

		public override void Action(int num)
		{
			int[] tmp = new int[num];
			int rand;
			int[] cas = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];
			int casc = 0;
			for(int i = 0;i < GameScene.Object.Grid.width * GameScene.Object.Grid.height;i++){
				if(GameScene.Manager.PieceManager.PieceMap[i] == null)	{continue;}
				if(GameScene.Manager.PieceManager.PieceMap[i].State == GameScene.Manager.PieceManager.PieceState.sle){
					cas[casc] = i;
					casc++;
				}
			}
			// Fewer sle pieces than num lowers num so the loop ends, and with none there are no
			// hits.
			if(casc <= num){num = casc;}
			int j = 0;
			while(j < num){
				rand = Random.Range(0, casc);
				if(!check(tmp,rand,j))	{continue;}
				xs[j] = cas[rand];
				tmp[j] = rand;
				j++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,num,this);
		}

		/* 敵ピースを目覚めさせる */
		public override void AfterAnimation()
		{			
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int i = 0;i < x;i++){
				// The cell index is split into column and row as index / height and index %
				// height. With a height of 9, cell 20 gives (2, 2).
				GameScene.Manager.PieceManager.PieceMap[xs[i]].WakeUpAction(new Vector2(xs[i]/GameScene.Object.Grid.height, xs[i]%GameScene.Object.Grid.height));
			}
			FinishSkill();
		}

		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}

		public override void AfterEachAnimation(int i){
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
		}
		
		private bool check(int[] array,int num,int i){
			for(int j = 0;j < i;j++){
				if(num == array[j])	{return false;}
			}
			return true;
		}
	}
}
