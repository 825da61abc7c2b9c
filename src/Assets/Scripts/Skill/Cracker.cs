/*
 * Turns randomly chosen pieces whose state value is 0 into bombs and then calls Destory on them.
 * Action picks up to num distinct cells and passes them to AnimationManager.PieceShakeSkill.
 * Before each cell shakes, AfterEachAnimation converts it and raises it. The last shake's
 * AfterAnimation lowers all pieces, calls Destory on the picked ones and DropPiece, then returns
 * to Playing. xs and x hold the picks between these calls.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class Cracker : SubSkill {
				
		private int[] xs;//生成した場所を記録、また実行した後の処理に使う
		private int x;//xの個数を記録
		
		public override void Action (int num) {//ここが使用したら実行される部分
			int[] none = new int[Grid.width * Grid.height];
			int j = 0;
			for(int i=0; i<Grid.width*Grid.height; i++){
				if(PieceManager.PieceMap[i]!=null && (int)PieceManager.PieceMap[i].State==0){
					none[j] = i;
					j++;
				}
			}
			
			if(j<=num){
				num=j;
			}
			
			int[] intarray = new int[num];
			xs = new int[num];
			
			int l = 0;
			while(l<num){
				int rand = Random.Range(0, j);
				if(!check(intarray,rand,l)) continue;
				
				xs[l] = none[rand];
				intarray[l] = rand;
				l++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<AnimationManager>().PieceShakeSkill(xs,x,this);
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
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			
			for(int i=0; i<x; i++){
				PieceManager.PieceMap[xs[i]].Destory(false, false,false,false);
			}
			
			PieceManager.action.DropPiece(.42f);
			FinishSkill();
		}
		
		public override void FinishSkill(){
			
			GameManager.SetState(GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
		
		public override void AfterEachAnimation(int i){
			// ShakeAnimation reports -1 when a shake ends, so only the board index that
			// AnimationManager sends before the shake changes a piece.
			if(i!=-1){//スキル終了合図
				PieceManager.PieceMap[i].ChangeState(PieceManager.PieceState.bomb,0);
				PieceManager.PieceMap[i].powerType = PieceManager.PowerType.initiatingBomb;
				
				SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(i);
			}
		}
	}
}
