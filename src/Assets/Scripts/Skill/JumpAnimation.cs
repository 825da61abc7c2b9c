/*
 * Bounces one object straight up and back, then reports to its SubSkill and removes itself. Jump
 * records the start position and arms the counter, and Update moves the object each frame at a
 * speed that drops by accel.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill{
	public class JumpAnimation : Grid {
		
		private SubSkill skill;
		
		private int top = 9;//跳ねる高さ
		private float speed = 4.5f;
		private float accel = 0.5f;
		private int piecenumber;
		private bool last;
		
		private int count;
		private float contemporaryspeed;
		private Vector3 originalposition;
		
		/// <summary>
		/// Rising takes 9 frames at 4.5, 4.0 … 0.5, for 22.5 units. The extra step at zero makes
		/// the speed -0.5, so falling mirrors the climb over 9 frames down to count -10, and then
		/// the start position is restored anyway.
		/// </summary>
		void Update () {
			if(count<0){
				gameObject.transform.Translate(Vector3.up * contemporaryspeed);
				contemporaryspeed -= accel;
				count--;
				if(count == -top-1){
					count = 0;
					skill.AfterEachAnimation(piecenumber);
					if(last){
						skill.AfterAnimation();
					}
					gameObject.transform.localPosition = originalposition;
					Destroy(this);
				}
			}else if(count>0){
				gameObject.transform.Translate(Vector3.up * contemporaryspeed);
				contemporaryspeed -= accel;
				count--;
				if(count == 0){
					count--;
					contemporaryspeed -= accel;
				}
			}
		}
		
		public void Jump(int i, bool b, SubSkill s){
			originalposition = gameObject.transform.localPosition;
			contemporaryspeed = speed;
			piecenumber = i;
			
			count = top;
			last = b;
			skill = s;
			AudioManager.PlaySoundEffect(AudioManager.GameSe.jump, 1f);
		}
	}
}
