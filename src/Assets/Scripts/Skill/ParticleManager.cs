/*
 * Plays skill particles on board cells, either all at once or one target group every few frames,
 * and calls back the SubSkill that started them. The list entry points store the skill and a
 * jagged array of target groups, and PiecesHitStart arms the counter. Update then plays each group
 * with the current Type, calls AfterEachAnimation and, after a short tail, AfterAnimation.
 * Backlight particles are named by cell index under ParticleParent so that single ones can be
 * found and destroyed.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill{
	public class ParticleManager : Grid {
		
		public enum SkillParticle{
			hit = 1,
			backlight = 2,
			heart = 3,
			powerfulhit = 4,
			gimmickmake = 5,
		}
		
		/// <summary>
		/// Reset to hit after every sequence, so a Type chosen through SetType lasts for one
		/// sequence only.
		/// </summary>
		private SkillParticle Type = SkillParticle.hit;
		private SubSkill skill;
		
		private int interval = 5;
		private int intervalcount;
		private int numberofinterval;
		private int[][] targets;
		
		private int count;
		private int particleframe = 5;
		
		[SerializeField]
		private Transform ParticleParent;
		
		/// <summary>
		/// With three groups, count 11 plays group 0 on the 11th frame, the others on frames 16 and
		/// 21, and count -5 then calls AfterAnimation on frame 26.
		/// </summary>
		void Update(){
			
			if(count>0){
				count--;
				
				if(count==0){
					Play(targets[intervalcount]);
					// Passes the position in the list, not the board index, so the skill looks the
					// cell up in its own array.
					skill.AfterEachAnimation(intervalcount);
					intervalcount++;
					if(intervalcount==numberofinterval){
						count = -particleframe;
					}else{
						count = interval;
					}
				}
				
			}else if(count<0){
				count++;
				if(count==0){
					skill.AfterAnimation();
					Type = SkillParticle.hit;
				}
			}
		}
		
		/// <summary>
		/// Values outside 1 to 5 leave Type unchanged.
		/// </summary>
		public void SetType(int i){
			switch (i){
				case 1:
					Type = SkillParticle.hit;
					break;
				case 2:
					Type = SkillParticle.backlight;
					break;
				case 3:
					Type = SkillParticle.heart;
					break;
				case 4:
					Type = SkillParticle.powerfulhit;
					break;
				case 5:
					Type = SkillParticle.gimmickmake;
					break;
			}
		}
		
		public void simultaneousPiecesHit(int[] pieces, int num, SubSkill s){
			skill = s;
			for(int i=0; i<num; i++){
				PlayHit(pieces[i]);
			}
			// No per-target callbacks here; AfterAnimation still follows particleframe frames
			// later.
			count = -particleframe;
		}
		
		public void PiecesHit(int[] pieces, int num, SubSkill s){
			skill = s;
			numberofinterval = num;
			targets = new int[num][];
			for(int i=0; i<num; i++){
				targets[i] = new int[1];
				targets[i][0] = pieces[i];
			}
			PiecesHitStart();
		}
		
		public void PiecesPowerfulHit(int[] pieces, int num, SubSkill s){
			SetType(4);
			skill = s;
			numberofinterval = num;
			
			targets = new int[num][];
			for(int i=0; i<num; i++){
				targets[i] = new int[1];
				targets[i][0] = pieces[i];
			}
			PiecesHitStart();
		}
		
		public void PiecesGimmickMake(int[] pieces, int num, SubSkill s){
			SetType(5);
			skill = s;
			numberofinterval = num;
			
			targets = new int[num][];
			for(int i=0; i<num; i++){
				targets[i] = new int[1];
				targets[i][0] = pieces[i];
			}
			PiecesHitStart();
		}
		
		/// <summary>
		/// Each inner array is one group, played together in the same frame.
		/// </summary>
		public void PiecesHit(int[][] pieces, int num, SubSkill s){
			skill = s;
			numberofinterval = num;
			
			targets = pieces;
			PiecesHitStart();
		}
		
		private void PiecesHitStart(){
			// With no targets the skill finishes at once, since Update would never reach
			// AfterAnimation.
			if(numberofinterval!=0){
				AudioManager.PlaySoundEffect(AudioManager.GameSe.piece_select, 1f);
				count = 11;
				intervalcount = 0;
			}else{
				skill.AfterAnimation();
			}
		}
		
		public void PlayHit(int i){
			// Cell index i becomes (i/height, i%height); with a height of 8, cell 19 gives (2, 3).
			PieceManager.action.InstantiateParticleTest(new Vector2(i/height, i%height), 24, -5f, null);
			AudioManager.PlaySoundEffect(AudioManager.GameSe.hit5, 1f);
		}
		
		private void Play(int[] xs){
			switch (Type){
				
				case SkillParticle.hit :
					for(int i=0; i<xs.Length; i++){
						PlayHit(xs[i]);
					}
					break;
					
				case SkillParticle.backlight :
					for(int i=0; i<xs.Length; i++){
						PlayBackLight(xs[i]);
					}
					break;
				
				case SkillParticle.heart :
					for(int i=0; i<xs.Length; i++){
						PlayHeart(xs[i]);
					}
					break;
					
				case SkillParticle.powerfulhit :
					for(int i=0; i<xs.Length; i++){
						PlayPowerfulHit(xs[i]);
					}
					break;
					
				case SkillParticle.gimmickmake :
					for(int i=0; i<xs.Length; i++){
						PlayGimmickMake(xs[i]);
					}
					break;
					
				default:
					break;
			}
		}
		
		public void PlayChange(int i){
			PieceManager.action.InstantiateParticleTest(new Vector2(i/height, i%height), 12, -5f, null);
		}
		
		public void PlayGimmickMake(int i){
			PieceManager.action.InstantiateParticleTest(new Vector2(i/height, i%height), 7, -5f, null);
		}
		
		public void PlayBackLight(int i){
			GameObject g = Instantiate(Resources.Load("Prefabs/Particles/prefabs/skill_stanby_par")) as GameObject;
			g.transform.SetParent(ParticleParent,false);
			// BackLightParticleDestroy looks up this name, so the two must match.
			g.name = "BackLightParticle"+i;
			g.transform.localPosition = new Vector2(i/height, i%height);
			ParticleSystem p = g.GetComponent<ParticleSystem>();
			p.Play();
		}
		
		public void PlayHeart(int i){
			PieceManager.action.InstantiateParticleTest(new Vector2(i/height, i%height), 33, -5f, null);
		}
		
		public void PlayPowerfulHit(int i){
			PieceManager.action.InstantiateParticleTest(new Vector2(i/height, i%height), 40, -5f, null);
			AudioManager.PlaySoundEffect(AudioManager.GameSe.hit4, 1f);
		}
		
		public void HitParticleDestroy(int i){
			if(ParticleParent.transform.FindChild("HitParticle"+i)!=null){
				Destroy(ParticleParent.transform.FindChild("HitParticle"+i).gameObject);
			}
		}
		
		public void BackLightParticleDestroy(int i){
			// Expects a child named for this index, as PlayBackLight creates one.
			Destroy(ParticleParent.transform.FindChild("BackLightParticle"+i).gameObject);
		}
		
		public void AllParticleDelete(){
			// Destroy takes effect at the end of the frame, so the children can be walked while
			// they are removed.
			foreach(Transform n in ParticleParent.transform){
				Destroy(n.gameObject);
			}
		}
	}
}
