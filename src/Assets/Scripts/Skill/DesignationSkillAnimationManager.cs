/*
 * Drives the visuals for choosing target pieces. It fades the screen mask, highlights or releases
 * single pieces with backlight and hit particles, and pulses two images. Start caches the mask and
 * particle components, so every other call must come after it. Update loops the pulse once
 * imageappear sets count to 50. choosefinish switches the game to the Skill state, clears
 * particles and hides the images.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill{
	public class DesignationSkillAnimationManager : Grid {
		
		private ScreenMaskManager Mask;
		private ParticleManager Particle;
		
		public GameObject image1;
		public GameObject image2;
		private Vector3 originalscale;
		
		private int count;
		
		private void Start () {
			Mask = GetComponent<ScreenMaskManager>();
			Particle = GetComponent<ParticleManager>();
			originalscale = image1.transform.localScale;
			image2.transform.localEulerAngles = new Vector3(0f,0f,0f);
		}
		
		/// <summary>
		/// count 50 down to 1 shrinks image1 from full size to 501/550 of it, then -50 up to -1
		/// grows it back to 550/550, while image2 turns one degree per frame. The second check is
		/// not an else, so the first growing step runs in the same frame as the last shrinking one.
		/// </summary>
		private void Update () {
			if(count>0){
				Vector3 v1;
				v1.x = originalscale.x*(count+500)/550f;
				v1.y = originalscale.y*(count+500)/550f;
				v1.z = originalscale.z;
				image1.transform.localScale = v1;
				
				Vector3 v2;
				v2.x = image2.transform.localEulerAngles.x;
				v2.y = image2.transform.localEulerAngles.y;
				v2.z = image2.transform.localEulerAngles.z+1f;
				image2.transform.localEulerAngles = v2;

				count--;
				if(count == 0){
					count = -50;
				}
			}
			if(count<0){
				Vector3 v1;
				v1.x = originalscale.x*(count+551)/550f;
				v1.y = originalscale.y*(count+551)/550f;
				v1.z = originalscale.z;
				image1.transform.localScale = v1;
				
				Vector3 v2;
				v2.x = image2.transform.localEulerAngles.x;
				v2.y = image2.transform.localEulerAngles.y;
				v2.z = image2.transform.localEulerAngles.z+1f;
				image2.transform.localEulerAngles = v2;

				count++;
				if(count == 0){
					count = 50;
				}
			}
		}
		
		/// <summary>
		/// Ten frames at +0.1 raise the mask alpha by 1.0; finish runs the same fade downward.
		/// </summary>
		public void init(){
			Mask.Fade(10,0.1f);
		}
		
		public void choose(int piece){
			Mask.PieceUp(piece);
			Particle.PlayBackLight(piece);
		}
		
		public void choosewithhit(int piece){
			Particle.PlayHit(piece);
			Mask.PieceUp(piece);
			Particle.PlayBackLight(piece);
		}
		
		public void unchoose(int piece){
			Particle.BackLightParticleDestroy(piece);
			Mask.PieceDown(piece);
		}
		
		public void unchoosewithhit(int piece){
			Particle.HitParticleDestroy(piece);
			Particle.BackLightParticleDestroy(piece);
			Mask.PieceDown(piece);
		}
		
		public void finish(){
			Particle.AllParticleDelete();
			Mask.Fade(10,-0.1f);
		}
		
		
		public void choosefinish(){
			GameManager.curState = GameState.Skill;
			
			Particle.AllParticleDelete();
			
			image1.SetActive(false);
			image2.SetActive(false);
		}
		
		public void imageappear(){//これを呼んでから1フレーム後に実行する必要がある
			image1.SetActive(true);
			image2.SetActive(true);
			count = 50;
		}
		
	}
}
