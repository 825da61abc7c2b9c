/*
 * Removes a number of randomly chosen pieces, scaled by how much of the stage limit is left.
 * Action sizes and picks the targets and hands them to ParticleManager.PiecesHit, which hits them
 * one by one. Each hit calls AfterEachAnimation to raise that piece. The end of the sequence calls
 * AfterAnimation, which lowers all pieces, calls Destory on the targets, calls DropPiece and
 * finishes the skill. The picked board indices stay in xs, and their count in x, between these
 * calls.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill{
	public class Counter : SubSkill {
		
		private int x;
		private int[] xs = new int[Grid.width * Grid.height];
		
		public override void Action (int num) {
			int stagelimit;
			if(StageManager.CurStageType == StageManager.StageType.move){
				stagelimit = StageManager.MoveCount;
			}else{
				stagelimit = StageManager.TimeCount;
			}
			// Integer scaling: num 20, a limit of 30 and 5 moves made give 20*(30-15)/100 = 3; any
			// result below 1, negative ones included, becomes 1.
			num = num*(stagelimit-3*GameManager.action.MoveCount)/100;
			
			if(num<1){
				num = 1;
			}
			
			int[] intarray = new int[num];
			int i;
			int[] xrand = new int[Grid.width * Grid.height];
			int k = 0;
			for(int j=0; j<Grid.width*Grid.height; j++){
				if(PieceManager.PieceMap[j]!=null && checktype(PieceManager.PieceMap[j].State)){
					xrand[k] = j;
					k++;
				}
			}
			if(k<=num){
				num=k;
			}
			// Rejection sampling over candidate slots: check refuses a slot already picked, and
			// capping num at k lets the loop always finish.
			for(int j=0; j<num; ){
				i = Random.Range(0, k);
				if(!check(intarray,i,j)) continue;
				
				xs[j] = xrand[i];
				intarray[j] = i;
				j++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, num, this);
		}
		
		public override void AfterEachAnimation(int i){
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
		}
		
		public override void AfterAnimation(){
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			
			for(int i=0; i<x; i++){
				Piece _p = PieceManager.PieceMap[xs[i]];
				if(_p){
					_p.Destory(false, false,false,false);
				}
			}
			
			PieceManager.action.DropPiece(.42f);
			FinishSkill();
		}
		
		public override void FinishSkill(){
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameManager.SetState(GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
		
		private bool check(int[] array, int num, int i){
			for(int j=0; j<i; j++){
				if(num == array[j]){
					return false;
				}
			}
			return true;
		}
		
		private bool checktype(PieceManager.PieceState state){
			if ((int)state == 0 ||
			    state == PieceManager.PieceState.arrowHorizontal ||
			    state == PieceManager.PieceState.arrowVertical ||
			    state == PieceManager.PieceState.bomb ||
			    state == PieceManager.PieceState.rainbow ||
			    state == PieceManager.PieceState.eviPiece ||
			    state == PieceManager.PieceState.dyna 
			){
				return true;
			}
			return false;
		}
		
	}
}
