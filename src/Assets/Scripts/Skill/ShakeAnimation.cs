/*
 * Shakes one object sideways about its start point, then reports to its SubSkill and removes
 * itself. ShakePieces records the start and arms the counter, and Update moves the object 3 units
 * a frame for cycle frames per half-swing.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill{
	public class ShakeAnimation : GameScene.Object.Grid {
		
	private SubSkill skill;
		
		private float moveperframe = 3f;//1フレームごとに移動する幅
		private int cycle = 3;//切り替えるのにかかるフレーム数
		private int shaketime = 4;//片道@何往復するか
		private int piecenumber;
		private bool last;
		
		private int count;
		private int cyclecount;
		private int n;
		private Vector3 originalposition;
		
		/// <summary>
		/// Half-swings run right, left, left, right, right, left, left, right. The object therefore
		/// swings between +9 and -9 units, and the eighth half-swing ends in the first branch and
		/// brings it back to the start.
		/// </summary>
		void Update () {
			if(count>0){
				moveright();
				
				count--;
				if(count == 0){
					cyclecount++;
					if(shaketime*2==cyclecount){//指定した往復回数に達したら終了
						count = 0;
						skill.AfterEachAnimation(piecenumber);
						if(last){
							skill.AfterAnimation();
						}
						gameObject.transform.localPosition = originalposition;
						Destroy(this);
					}
					if(cyclecount%2==0){
						count = cycle;
					}else{
						count = -cycle;
					}
				}
			}else if(count<0){
				moveleft();
				
				count++;
				if(count == 0){
					cyclecount++;
					if(shaketime*2==cyclecount){
						count = 0;
						skill.AfterAnimation();
					}
					if(cyclecount%2==0){
						count = -cycle;
					}else{
						count = cycle;
					}
				}
			}
		}
		
		private void moveleft(){
			transform.Translate(Vector3.right * -moveperframe);
		}
		
		private void moveright(){
			transform.Translate(Vector3.right * moveperframe);
		}
		
		public void ShakePieces(int i, bool b, SubSkill s){
			originalposition = gameObject.transform.localPosition;
			
			count = cycle;
			cyclecount = 0;
			piecenumber = i;
			last = b;
			skill = s;
		}
	}
}
