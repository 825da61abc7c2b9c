/*
 * Drives a switch gimmick that can be pressed only after GimmickManager names its cell. On its
 * first BeginOfTurn each instance calls GimmickManager.FindSwitch. Update then compares
 * GimmickManager.GETSWITCH() with the cell index x * Grid.Width + y each frame until they match,
 * marks the switch active and plays its fade animation. Damage or a skill action on an active
 * switch plays its sounds and shows the pressed sprite. It then calls GimmickManager.Increment,
 * lowers the matching target score and deactivates the switch.
 */
using SimpleJSON;
using UnityEngine;
using GameScene.Manager;
using UnityEngine.UI;
using System;

namespace GameScene
{
	namespace Object
	{
		public class OrderSwitch : MoveGimmick
		{
			const int MAX_HP = 1;

			public Material myMaterial;

			int count;
			int NumberOfSwitch;
			bool StateActive;
			bool AlreadyActivate;
			bool search;
			int [] Switch = new int [20];
			int IDs = 115;

			public string[] audioClipFiles = new string[] { "switch_on", "switch_push" };

			static AudioClip[] se = new AudioClip[2];
			static bool SELoad = false;

			private void SELoadFinish(int idx)
			{
				if (se == null)
				{
					se = new AudioClip[gimmickSE.Length];
				}
				se[idx] = gimmickSE[idx];
			}

			public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false){
				IsAnimationFinish = false;
				this.position = pos;
				this.hp = data ["hp"].AsInt;
				anim = GetComponent<Animation>();
				spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
				// Overwrites the 115 default; IncreaseTarget matches this id against TargetScores.
				IDs = data ["id"].AsInt;
				if(this.spriteRenderer && this.myMaterial){
				this.spriteRenderer.sharedMaterial = myMaterial;
				}

				audioSource = GetComponent<AudioSource>();

				if (!SELoad)
				{
					SELoad = true;
					StartCoroutine(LoadSECo("OrderSwitch", audioClipFiles, SELoadFinish));
				}

				SetAudioSourceMixer();

			}
				
			/// <summary>
			/// ギミック破壊時処理.
			/// </summary>
			public override void SkillAction()
			{
				damageProcess ();
			}

			/// <summary>
			/// ギミック破壊時処理.
			/// </summary>
			/// <param name="gim"></param>
			public
			override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
			{
				damageProcess ();
			}

			void Update(){
				// With a width of 9, cell (2,3) matches when GETSWITCH returns 21; AlreadyActivate
				// limits this to one activation per instance.
				if ( !AlreadyActivate && ( GimmickManager.GETSWITCH() == position.x * Grid.Width + position.y ) )
				{
					this.StateActive = true;
					this.AlreadyActivate = true;
					this.SetSwitchActive();
				}
			}

			public void SetSwitchActive()
			{
				//オーダースイッチ
				anim.Play("SwitchFade");
			}

			public void RenderSprite(){
				spriteRenderer.sprite = mySprites [count];
			}

			public override void BeginOfTurn(){
				if (!search) {
					search = true;
					GimmickManager.FindSwitch ();
				}
			}

			public override void PowerDamage(){
				damageProcess ();
			}

			public override void Damage(int matchX, int matchY, PieceManager.PieceType type){
				damageProcess ();
			}
				
			void damageProcess(){
				// Damage before activation, or after the first press, is ignored, so each switch
				// counts once.
				if (!StateActive) {
					return;
				}

				audioSource.clip = se[0];
				audioSource.Play();
				audioSource.clip = se[1];
				audioSource.Play();

				count = 1;
				this.spriteRenderer.sprite = this.mySprites[count];
				GimmickManager.Increment ();
				IncreaseTarget ();
				StateActive = false;
			}

			void IncreaseTarget()
			{
				// Only for piece clear goals: the first entry whose targetID equals IDs is
				// lowered, and the search stops there.
				if ( GameManager.action._clearType == GameManager.ClearType.PIECE )
				{
					for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
					{
						if (IDs == GameManager.action.TargetScores[i].targetID)
						{
							GameManager.action.TargetScores[i].SubstructVal();
							return;
						}
					}
				}
			}
		}
	}
}
