/*
 * Places fix gimmicks on randomly chosen cells that hold a piece with state value 0 to 7 and have
 * no fix gimmick yet. Action picks up to num distinct cells and hands them to
 * ParticleManager.PiecesGimmickMake. Each particle step calls AfterEachAnimation with its position
 * in the list, which regenerates the fix gimmick at that cell and raises it. The end of the
 * sequence finishes the skill. xs and x keep the cells so FinishSkill can lower them again.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class CreateFixGimmick : SubSkill {
				
		private int x;//xの個数
		private int[] xs = new int[Grid.width * Grid.height];//生成した場所を記録
		
		public override void Action (int num) {
			// Sized from the requested num before it is capped, so it is never shorter than the
			// picking loop needs.
			int[] intarray = new int[num];
			int i;
			int[] xrand = new int[Grid.width * Grid.height];
			int k = 0;
			for(int j=0; j<Grid.width*Grid.height; j++){
				if(PieceManager.PieceMap[j]!=null && (int)PieceManager.PieceMap[j].State>=0 && (int)PieceManager.PieceMap[j].State<=7 && GimmickManager.fixGimmicks[j].state==GimmickManager.FixGimmickState.none){
					xrand[k] = j;
					k++;
				}
			}
			if(k<=num){
				num=k;
			}
			for(int j=0; j<num; ){
				i = Random.Range(0, k);
				if(!check(intarray,i,j)) continue;
				
				xs[j] = xrand[i];//置き換えたピースの位置を記録
				intarray[j] = i;
				j++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesGimmickMake(xs,num,this);
		}
		
		
		
		public override void AfterEachAnimation(int i){
			//ピースをFix大概に変更する、条件を満たしているかつFix大概に初めて変更したなら音を鳴らす
			GimmickManager.RegenerationFixGimmick(new Vector2(xs[i]/height, xs[i]%height), true);
			//ピースに対してScreenMaskの操作
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickUp(xs[i]);
		}
		
		private bool check(int[] array, int num, int i){
			for(int j=0; j<i; j++){
				if(num == array[j]){
					return false;
				}
			}
			return true;
		}
		
		public override void AfterAnimation(){
			FinishSkill();
		}
        
		public override void FinishSkill(){
			//ピースのScreenMaskの操作
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickDown(xs, x);
			//終了
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameManager.SetState(GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
			SkillManager.skillMana.isSkillLaunch = false;
		}
	}
}
