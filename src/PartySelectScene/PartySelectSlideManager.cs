/*
 * Slides an object along x for time frames, moving distanceperframe each frame. SlideRight sets a
 * positive count and moves toward +x, and SlideLeft sets a negative count and moves toward −x. A
 * new call replaces any count still remaining.
 */
using UnityEngine;

namespace PartySelectScene{
	public class PartySelectSlideManager: MonoBehaviour {
		
		public int time;
		public float distanceperframe;
		private Transform trans;
		private int count;
		
		void Start() {
			trans = gameObject.transform;
        }
		void Update () {
			if(count > 0){
				
				Vector3 pos = trans.position;
				pos.x += distanceperframe;
				trans.position = pos;
				count--;
			}
			else if(count < 0){
				Vector3 pos = trans.position;
				pos.x -= distanceperframe;
				trans.position = pos;
				count++;
			}
		}
		
		public void SlideLeft(){
			count = -time;
		}
			
		public void SlideRight(){
			count = time;
		}
	}
}
