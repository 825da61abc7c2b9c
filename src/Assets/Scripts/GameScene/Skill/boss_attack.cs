/*
 * Hits every Boss move gimmick num times. Action lists the boss cells and passes num copies of
 * that list to the hit particles, one per hit. The first hit lifts the bosses over the mask, and
 * AfterAnimation lowers them and calls SkillDamage num times on each.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill{
	public class boss_attack : SubSkill
    {
		public bool powerfulHit;
		private int[][] xs;
		private int x;
		private int n;

		public override void Action(int num)
		{
			int[] can = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];
			int canc = 0;
			n = num;
			for(int i = 0;i < GameScene.Object.Grid.width * GameScene.Object.Grid.height;i++){
				if(GimmickManager.moveGimmicks[i] == null)	{continue;}
				if(GimmickManager.moveGimmicks[i].Boss){
					can[canc] = i;
					canc++;
				}
			}
			// For example, 2 bosses and num 3 give three arrays holding the same 2 cells, and
			// later 6 SkillDamage calls.
			xs = new int[num][];
			for(int i = 0;i < num;i++){
				xs[i] = new int[canc];
				for(int j = 0;j < canc;j++){
					xs[i][j] = can[j];
				}
			}
			x = canc;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,num,this);
		}

		//アニメーション
		public override void AfterAnimation()
		{			
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs[0],x);
			for(int i = 0;i < x;i++){
				for(int j = 0;j < n;j++){
					GimmickManager.moveGimmicks[xs[0][i]].SkillDamage();
				}
			}
			FinishSkill();
		}
		
		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}

	    public override void AfterEachAnimation(int i){
			// Only the first hit lifts the bosses, since every row of xs holds the same cells.
			if(i == 0){SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i],x);}
		}

		private bool check(int[] array,int num,int i){
			for(int j = 0;j < i;j++){
				if(num == array[j])	{return false;}
			}
			return true;
		}
	}
}
