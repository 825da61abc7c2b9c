/*
 * Runs a per-cell animation over a list of board cells, starting one cell every few frames, and
 * reports to the SubSkill that asked for it. Each public entry point stores the cells, their count
 * and the skill, sets the mode and arms the counter. Update then starts the cells in turn through
 * Play, which attaches a JumpAnimation or ShakeAnimation to the cell's object. Only the last cell
 * is flagged, so only its animation calls AfterAnimation. All modes share one set of fields, so a
 * new call replaces a running sequence.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;


namespace GameScene.Skill{
	public class AnimationManager : Grid {
		
		private SubSkill skill;
		
		public enum SkillAnimation{
			PieceJump = 1,
			PieceShakeSkill = 2,
			GimmickShakeSkill = 3,
		}
		
		private SkillAnimation state;
		private int interval = 5;//アニメーションの間隔
		private int[] piece;//動かすピース（ここではスプライト）の位置
		private int num;//piecesの長さ
		private int count;//実行するフレームを数える
		private int intervalcount;
		
		void Update () {
			// Arming count at 1 starts the first cell on the next frame, then one more every
			// interval frames: three cells start at frames 1, 6 and 11, and the third is passed
			// true as the last.
			if(count>0){
				count--;
				if(count==0){
					intervalcount++;
					if(intervalcount == num){
						Play(piece[intervalcount-1],true);
					}else{
						Play(piece[intervalcount-1],false);
						count = interval;
					}
					
				}
			}
		}
		
		
		public void PieceJump(int[] p, int n, SubSkill s){
			if(n!=0){
				state = SkillAnimation.PieceJump;
				piece = p;
				num = n;
				
				skill = s;
				
				intervalcount = 0;
				count = 1;
			}else{
				// With no cells the skill's AfterAnimation runs at once, because no animation
				// would ever call it.
				s.AfterAnimation();
			}
		}
		
		public void PieceShakeSkill(int[] p, int n, SubSkill s){
			if(n!=0){
				state = SkillAnimation.PieceShakeSkill;
				piece = p;
				num = n;
				
				skill = s;
				
				intervalcount = 0;
				count = 1;
			}else{
				s.AfterAnimation();
			}
		}
		
		public void GimmickShakeSkill(int[] p, int n, SubSkill s){
			if(n!=0){
				state = SkillAnimation.GimmickShakeSkill;
				piece = p;
				num = n;
				
				skill = s;
				
				intervalcount = 0;
				count = 1;
			}else{
				s.AfterAnimation();
			}
		}
		
		
		
		private void Play(int i, bool b){
			//Animatorよりプログラムでアニメーションを動かすほうが自在に操れそうだったので
			switch(state){
				
				case SkillAnimation.PieceJump :
					PieceManager.PieceMap[i].gameObject.AddComponent<JumpAnimation>();
					PieceManager.PieceMap[i].gameObject.GetComponent<JumpAnimation>().Jump(i,b,skill);
					break;
				
				case SkillAnimation.PieceShakeSkill :
					// Shake modes report the board index before shaking; the shake itself later
					// reports -1 when it ends.
					skill.AfterEachAnimation(i);
					PieceManager.PieceMap[i].gameObject.AddComponent<ShakeAnimation>();
					PieceManager.PieceMap[i].gameObject.GetComponent<ShakeAnimation>().ShakePieces(-1,b,skill);
					break;
					
				case SkillAnimation.GimmickShakeSkill :
					skill.AfterEachAnimation(i);
					GimmickManager.moveGimmicks[i].gameObject.AddComponent<ShakeAnimation>();
					GimmickManager.moveGimmicks[i].gameObject.GetComponent<ShakeAnimation>().ShakePieces(-1,b,skill);
					break;
					
				default:
					break;
			}
		}
	}
}
