/*
 * Water piece that copies itself into one new cell per turn, unless any water was hit that turn.
 * Static flags shared by all water pieces coordinate this. isDamaged blocks spreading for the
 * turn, and dicision_random lets only the first water that finds a cell spread. water_count tracks
 * how many are alive, so the last removal plays a different sound. Skill waits freeze spreading
 * and swap the sprite; damage that brings hp to zero fades the piece out and frees its cell.
 */
using System;
using System.Collections;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Object
{
    public class Water : MoveGimmick
    {
        public string[] audioClipFiles = { "water", "water_delete", "water_damage", "water_all_delete" };
        public Material myMaterial;                              // おこのみ属性
        private const int MAX_HP = 1;

        private static bool isDamaged = false;
        private static bool dicision_random = false;

        private Animator water_anima;

        private Vector3 posi_new;
        System.Random rnd = new System.Random();

        private int waitRound;                                              // スキルで待機しているラウンド
        private bool wait;
        private bool end;
        private bool deleting;

        /// <summary>
        /// Incremented in Init and decremented in Delete. Zero after a decrement means the last
        /// water is going.
        /// </summary>
        static private int water_count = 0;

        private static AudioClip[] se = new AudioClip[4];
        private static bool SELoad = false;
        private void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }

            se[idx] = gimmickSE[idx];
        }

        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast=false)
        {
            // Stays raised until init_coroutine lowers it after 0.45 s.
            IsAnimationFinish = true;


            water_count++;

            // Started by name, so the coroutine method must keep the name init_coroutine.
            StartCoroutine("init_coroutine");

            audioSource = GetComponent<AudioSource>();

            water_anima = GetComponent<Animator>();
            water_anima.SetTrigger("FeedIn");

            position = pos;

            hp = data["hp"].AsInt;
            deleting = false;

            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }

            GimmickManager.WaterAru = true;
            
            PieceManager.action.LoadParticle(44);
            PieceManager.action.LoadParticle(47);

            if(!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Water", audioClipFiles, SELoadFinish));
            }
            SetAudioSourceMixer();

            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 44, -5.0f);
        }

        public override void SkillDelete()
        {
            Debug.Log("Skill Damage ,be Deleted");
            GimmickManager.RegenerationGimmick(position);
        }

        public override void SkillWait(int num)
        {
            // One round is added because BeginOfTurn decrements first. SkillWait(1) gives 2, then
            // 1 (sprite restored at that turn's end, still no spread), then 0, when spreading
            // resumes.
            waitRound = num + 1;
            wait = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.water_lock);
            spriteRenderer.sprite = mySprites[1];
        }

        public override void PowerDamage()
        {
            DamageProcess();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            DamageProcess();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            DamageProcess();
        }

        private void DamageProcess()
        {
            isDamaged = true;
            hp -= 1;
            if (hp <= 0)
            {
                // Makes sure FeedOut and Delete start only once when more hits arrive.
                if (deleting) { return; }
                deleting = true;
                IsAnimationFinish = true;
                water_anima.SetTrigger("FeedOut");
                StartCoroutine("Delete");
                
            }
            else
            {
                audioSource.clip = se[2];
                audioSource.Play();

            }
        }

        public override void BeginOfTurn()
        {
            // Each water resets the shared flags, so by the end of the turn they reflect only that
            // turn's damage and spreading.
            isDamaged = false;
            end = false;
            dicision_random = false;
            IsAnimationFinish = false;
            if (waitRound > 0)
            {
                waitRound--;
            }
            else if (wait)
            {
                wait = false;
                spriteRenderer.sprite = mySprites[0];
            }
        }

        public override void EndOfTurn()
        {
            if (end) { return; }
            end = true;

            // While GimmickManager.WaterOrDoro is set, no water acts this turn.
            if(GimmickManager.WaterOrDoro)
            {
                return;
            }

            // スキルで待機中なら
            if (waitRound > 0)
            {
                if (waitRound == 1)
                {
                    spriteRenderer.sprite = mySprites[0];

                }
                return;
            }
            IsAnimationFinish = true;

            // Any water hit this turn stops all spreading, and once one water has placed a copy,
            // the others skip.
            if (!isDamaged)
            {
                if (!dicision_random)
                {
                    posi_new = GimmickManager.CheckGimmicks(state);
                    // CheckGimmicks signals that no cell is free by returning -1 coordinates.
                    if (posi_new.x != -1 && posi_new.y != -1)
                    {
                        GimmickManager.RegenerationGimmick(posi_new, GimmickManager.CreateGimmickType.water, true);
                        dicision_random = true;
                    }
                }
            }
            IsAnimationFinish = false;
        }

        IEnumerator init_coroutine()
        {
            yield return new WaitForSeconds(0.15f);
            GetComponent<SpriteRenderer>().sprite = mySprites[0];
            yield return new WaitForSeconds(0.3f);
            IsAnimationFinish = false;
            // The arrival sound is skipped while PuzzleScore is still 0.
            if (GameScene.Manager.GameManager.action.PuzzleScore != 0)
            {
                audioSource.clip = se[0];
                audioSource.Play();
            }

        }

        private IEnumerator Delete()
        {
            water_count--;
            
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 47, -5.0f);
            // The last water plays the all-delete clip and waits 0.3 s more before the shared 0.5
            // s delay.
            if (water_count == 0)
            {
                audioSource.clip = se[3];
                audioSource.Play();
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                audioSource.clip = se[1];
                audioSource.Play();

            }
            yield return new WaitForSeconds(0.5f);
            hp = 0;
            spriteRenderer.enabled = false;
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position);
        }
    }
}
