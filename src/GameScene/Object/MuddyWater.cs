/*
 * A spreading mud gimmick. At the end of each turn in which no mud was hit and none has spread
 * yet, an instance asks GimmickManager for a cell and regenerates mud there. isDamaged and
 * dicision_random are static, so a hit on any instance blocks spreading for all of them that turn,
 * and after one spread later instances skip it. water_count tracks live instances so the last
 * removal plays a different sound. A skill wait pauses spreading and swaps the sprite until it
 * runs out.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using GameScene.Manager;
using System.Collections.Generic;
using System;

namespace GameScene.Object
{
    public class MuddyWater : MoveGimmick
    {
        const int MAX_HP = 2;
        private static bool isDamaged = false;
        private static bool dicision_random = false;
        Animator water_anima;
        Vector3 posi_new;
        int waitRound;
        bool wait;
        public Material myMaterial;
        [SerializeField] private ParticleSystem Particle_Del;
        bool end;
        private static int water_count = 0;
        private System.Random rnd = new System.Random();
        public string[] audioClipFiles = { "water", "water_delete", "water_damage", "water_all_delete"};
		private static AudioClip[] se = new AudioClip[4];
		private static bool SELoad = false;

        private void SELoadFinish(int idx){
			if(se == null){
				se = new AudioClip[gimmickSE.Length];
			}
			se[idx] = gimmickSE[idx];
		}

        //初期化
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            #region 初期化

            // Counts live instances; the Delete coroutine decrements it.
            water_count++;
            IsAnimationFinish = true;
            // Started by name, it keeps IsAnimationFinish set for about 0.45 s while the fade-in
            // plays.
            StartCoroutine("init_coroutine");
            position = pos;
            audioSource = GetComponent<AudioSource>();
            water_anima = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sharedMaterial = myMaterial;
            water_anima.SetTrigger("FeedIn");
            hp = data["hp"].AsInt;
            Debug.Log("muddy hp" + hp);


            GimmickManager.DoroAru = true;
            #endregion

            PieceManager.action.LoadParticle(29);

            if(!SELoad)
			{
                SELoad = true;
				StartCoroutine(LoadSECo("MuddyWater", audioClipFiles, SELoadFinish));
			}

            SetAudioSourceMixer();



            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 29, -5);
        }

        //スキル時に消去する
        public override void SkillDelete()
        {
            Debug.Log("Skill Damage ,be Deleted");
            // Unlike the Delete coroutine, this removes the mud at once, with no particle, no
            // sound and no change to water_count.
            hp = 0;
            spriteRenderer.enabled = false;
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }
        //スキルチャージの効果
        public override void SkillWait(int num)
        {
            // Decremented in BeginOfTurn; EndOfTurn does nothing while it is above zero.
            waitRound = num + 1;
            wait = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.water_lock);
            spriteRenderer.sprite = mySprites[1];
        }

        //攻撃を受ける時のアクション
        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            Damage();
        }

        //真の害悪を倒した時のリアクション
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner,MoveGimmick gim = null)
        {
            Damage();
        }
        public override void PowerDamage()
        {
            Damage();
        }

        void Damage()
        {
            // Static, so this hit stops every instance from spreading until the next BeginOfTurn.
            isDamaged = true;
            hp -= 1;
            audioSource.clip = se[3];
            audioSource.Play();
            // Each hit regenerates a water gimmick at this cell, whatever hp remains.
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.water);
        }

        //ステージの処理
        public override void BeginOfTurn()
        {
            end = false;
            isDamaged = false;
            dicision_random = false;

            // The locked sprite comes back one turn after waitRound reaches zero. From 1, this
            // call makes it 0, EndOfTurn can spread again, and the next BeginOfTurn swaps the
            // sprite back.
            if (waitRound > 0)
            {
                waitRound--;
            }
            else
            {
                if (wait)
                {
                    wait = false;
                    spriteRenderer.sprite = mySprites[0];
                }
            }
        }

        public override void EndOfTurn()
        {
            if (end) { return; } 
            end = true;

            // With WaterOrDoro false, no mud spreads this turn.
            if(!GimmickManager.WaterOrDoro)
            {
                end = true;
                return;
            }
            if (waitRound > 0) {
                return;
            }
            IsAnimationFinish = true;

            

            

            if (!isDamaged && !dicision_random)
            {
                posi_new = GimmickManager.CheckGimmicks(state);
                // A -1 in either coordinate is treated as no cell found.
                if (posi_new.x != -1 && posi_new.y != -1)
                {

                    GimmickManager.RegenerationGimmick(posi_new, GimmickManager.CreateGimmickType.muddyWater);
                    // Shared flag: the other instances skip spreading for the rest of this turn.
                    dicision_random = true;
                    
                }
                
                
            }
            IsAnimationFinish = false;
        }

        IEnumerator init_coroutine(){
            yield return new WaitForSeconds(0.15f);
            GetComponent<SpriteRenderer>().sprite = mySprites[0];
            yield return new WaitForSeconds(0.3f);
            IsAnimationFinish = false;
            // Skips the sound when PuzzleScore is 0.
            if(GameManager.action.PuzzleScore == 0){
                yield break;
            }
            audioSource.clip = se[1];
            audioSource.Play();


        }
        //Deleteの置き換え
        IEnumerator Delete(){
            Particle_Del.Play();
            water_count--;
            // Only the last remaining instance plays se[3] and waits an extra 0.3 s.
            if (water_count == 0)
            {
                audioSource.clip = se[3];
                audioSource.Play();
                yield return new WaitForSeconds(.3f);
            }
            else
            {
                audioSource.clip = se[2];
                audioSource.Play();
            }
            yield return new WaitForSeconds(.5f);
            hp = 0;
            spriteRenderer.enabled = false;
            IsAnimationFinish = false;
            // The cell gimmick is regenerated only after the particle and sound have had their
            // time.
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);


        }
    }
}
