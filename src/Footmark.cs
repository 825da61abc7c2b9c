/*
 * Hides a collectable behind another gimmick. Each footmark creates a mimic gimmick outside the
 * board, forwards turn, move and damage calls to it, and then checks through deleteProcess whether
 * the mimic's hp has reached zero. Footmarks share static state: FootmarkPlaces collects each
 * one's cell index in Init, and the first BeginOfTurn picks TargetNum of those cells as
 * TargetPlaces. A footmark cleared in a target cell reveals itself, then flies in ExitAnim to its
 * target score display and lowers that score; a footmark cleared elsewhere becomes a cell.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;
using GameScene.Manager;
using DG.Tweening;
using System;
using System.Collections.Generic;

namespace GameScene.Object
{
    public class Footmark : MoveGimmick
    {
        /// <summary>
        /// Number of footmark cells chosen as targets; setTargetDirection overwrites it from
        /// StageManager.Target when a score matches this id.
        /// </summary>
        static int TargetNum = 3;
        /// <summary>
        /// Reset by each Init, so the targets are picked by the first BeginOfTurn after the latest
        /// Init.
        /// </summary>
        static bool IsFirstCall = true;
        /// <summary>
        /// Cell indexes that hold a hidden item; only the presence of a key is checked.
        /// </summary>
        static Dictionary<int, bool> TargetPlaces = new Dictionary<int, bool>();
        /// <summary>
        /// Cell index of every footmark created since moveTargetPiece last replaced the list.
        /// </summary>
        internal static List<int> FootmarkPlaces = new List<int>();
        public Material myMaterial;
        MoveGimmick mimicGimmick;
        System.Random rnd = new System.Random();
        /// <summary>
        /// Index of the matched entry in TargetScores, used by moveTargetPiece.
        /// </summary>
        int z;
        bool dead;
        /// <summary>
        /// The gimmick this footmark stands in for; gameplay calls are forwarded to it.
        /// </summary>
        MoveGimmick mimic;
        /// <summary>
        /// Score entry this footmark counts toward; it is null when the clear type is not PIECE or
        /// no entry matches id.
        /// </summary>
        GameManager.TargetScore targetScore;
        [SerializeField] ParticleSystem LightEffect;

        /// <summary>効果音のオーディオクリップ名の配列</summary>
        public string[] audioClipFiles = { "find_glass",
                                           "get_glass"
                                         };

        /// <summary>効果音のオーディオクリップの配列</summary>
        private static AudioClip[] se = new AudioClip[2];

        /// <summary>効果音のロードが終わったかどうかのフラグ</summary>
        private static bool SELoad = false;

        /// <summary>
        /// Stores each loaded clip in the static se array in audioClipFiles order; the static
        /// SELoad flag lets only the first instance start the load.
        /// </summary>
        private void SELoadFinish(int idx)
        {
            if(se == null){ se = new AudioClip[gimmickSE.Length]; }
            se[idx] = gimmickSE[idx];
        }

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            // Resets the shared target selection so it is redone on the next BeginOfTurn.
            IsFirstCall = true;
            TargetPlaces = new Dictionary<int, bool>();
            position = pos;
            type = data["type"].AsInt;
            target = data["target"].AsInt;
            id = data["id"].AsInt;
            dead = false;
            audioSource = GetComponent<AudioSource>();
            animator = GetComponent<Animator>();
            anim = GetComponent<Animation>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            if(spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            // The footmark stays invisible until deleteProcess reveals it in a target cell.
            spriteRenderer.enabled = false;
            // Registers this cell for setTargetPlaces.
            FootmarkPlaces.Add(GimmickManager.reverseVector3toNum(pos));
            // The mimic must exist before any forwarded call, and setTargetDirection needs the id
            // read above.
            setOwnMimic();
            setTargetDirection();
            IsAnimationFinish = false;
            if(!SELoad)
            {
                SELoad = true;
                StartCoroutine(
                    LoadSECo("FootMark", 
                             audioClipFiles, 
                             new UnityEngine.Events.UnityAction<int>(SELoadFinish)));
            }
            SetAudioSourceMixer();
        }

        public override void Move()
        {
            mimic.Move();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            mimic.Damage(matchX, matchY, type);
            deleteProcess();
        }

        public override void SkillDamage()
        {
            mimic.SkillDamage();
            deleteProcess();
            // deleteProcess runs now and again 0.3 seconds later through WaitCheck, in case the
            // mimic's hp reaches zero after this call.
            StartCoroutine(WaitCheck());
        }

        public override void SkillDamage( int num )
        {
            mimic.SkillDamage( num );
            deleteProcess();
            StartCoroutine(WaitCheck());
        }
      
        public override void PowerDamage()
        {
            mimic.PowerDamage();
            deleteProcess();
        }

        public override void SkillDelete()
        {
            mimic.SkillDelete();
            deleteProcess();
        }

        IEnumerator WaitCheck()
        {
            yield return new WaitForSeconds(0.3f);
            deleteProcess();
        }

        public override void SkillAction()
        {
            mimic.SkillAction();
            deleteProcess();
        }

        public override void SkillWait(int num)
        {
            mimic.SkillWait(num);
            deleteProcess();
        }


        public override void BeginOfTurn()
        {
            // Only the first footmark to start a turn picks the targets, drawing from every
            // footmark registered so far.
            if(IsFirstCall)
            {
                setTargetPlaces();
                IsFirstCall = false;
            }
            mimic.BeginOfTurn();
            deleteProcess();
        }

        public override void EndOfTurn()
        {
            mimic.EndOfTurn();
            deleteProcess();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
        }

        void deleteProcess()
        {
            // Nothing happens until the mimic's hp is zero or less.
            if(mimic.hp <= 0)
            {
                // A target cell reveals the footmark and starts the exit sequence; any other cell
                // is replaced by a cell gimmick.
                if(TargetPlaces.ContainsKey(GimmickManager.reverseVector3toNum(position)))
                {
                    spriteRenderer.enabled = true;
                    StartCoroutine(delete());
                }
                else
                {
                    IsAnimationFinish = false;
                    GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);
                }
            }
        }

        IEnumerator delete()
        {
            audioSource.clip = se[0];
            audioSource.Play();
            // Keeps IsAnimationFinish true through the 1.2 second reveal before the Exit trigger.
            IsAnimationFinish = true;
            yield return new WaitForSeconds(1.2f);
            animator.SetTrigger("Exit");
        }

        /// <summary>
        /// Plays the light effect, then flies to the score display if a target score was found;
        /// otherwise it ends the animation wait and calls BeCell.
        /// </summary>
        public void ExitAnim()
        {
            LightEffect.Play();
            if(targetScore != null)
            {
                moveTargetPiece();
            }
            else
            {
                Debug.Log("targetScoreがnull");
                IsAnimationFinish = false;
                BeCell();
            }
        }
        void setOwnMimic()
        {
            int percent = rnd.Next(10);
            percent = 2;
            // Each case creates the mimic off the board and sets this footmark's state to the
            // mimic's kind, so the footmark reports that state as its own.
            switch (percent)
            {
                case 0:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.water);
                    state = GimmickManager.MoveGimmickState.water;
                    break;
                case 1:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.muddyWater);
                    state = GimmickManager.MoveGimmickState.muddyWater;
                    break;
                case 2:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.cloud_1);
                    state = GimmickManager.MoveGimmickState.cloud;
                    break;
                case 3:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.cloud_2);
                    state = GimmickManager.MoveGimmickState.cloud;
                    break;
                case 4:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.cloud_3);
                    state = GimmickManager.MoveGimmickState.cloud;
                    break;
                case 5:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.cube);
                    state = GimmickManager.MoveGimmickState.cube;
                    break;
                case 6:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.cube_1);
                    state = GimmickManager.MoveGimmickState.cube;
                    break;
                case 7:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.weed);
                    state = GimmickManager.MoveGimmickState.weed;
                    break;
                case 8:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.weed_2);
                    state = GimmickManager.MoveGimmickState.weed;
                    break;
                case 9:
                    mimic = GimmickManager.CreateGimmickAtOutOfRange(position, GimmickManager.CreateGimmickType.weed_1);
                    state = GimmickManager.MoveGimmickState.weed;
                    break;
            }
        }


        void setTargetPlaces()
        {
            // When there are no more footmarks than TargetNum, every footmark cell becomes a
            // target.
            if (TargetNum >= FootmarkPlaces.Count)
            {
                foreach (int place in FootmarkPlaces)
                {
                    TargetPlaces.Add(place, true);
                }
            }
            else
            {
                int count = TargetNum;
                // Otherwise random cells are drawn until TargetNum distinct ones are added, with
                // duplicates skipped. Since TargetNum is below the count, the loop can finish; for
                // example, 5 footmarks with TargetNum 3 give 3 distinct targets.
                while(true)
                {
                    int rand = rnd.Next(FootmarkPlaces.Count);
                    if(!TargetPlaces.ContainsKey(FootmarkPlaces[rand]))
                    {
                        TargetPlaces.Add(FootmarkPlaces[rand], true);
                        count--;
                    }
                    if(count <= 0)
                    {
                        break;
                    }
                }
            }
        }
        void setTargetDirection()
        {
            // Only the PIECE clear type has per-id target scores, and the last entry with a
            // matching targetID wins.
            if(GameManager.action._clearType == GameManager.ClearType.PIECE)
            {
                for(int i = 0; i < GameManager.action.TargetScores.Length; ++i)
                {
                    if(id == GameManager.action.TargetScores[i].targetID)
                    {
                        targetScore = GameManager.action.TargetScores[i];
                        TargetNum = StageManager.Target[i].count;
                        z = i;
                    }
                }
            }
            
        }

        void moveTargetPiece()
        {
            // Replaces the shared list so later footmarks register into a fresh one.
            FootmarkPlaces = new List<int>();
            EndSwapAnimation(0.9f);
            // Shifts z by -2 before the tween.
            this.gameObject.transform.position += new Vector3(0, 0, -2);
            // X and Y tween separately over 1 second toward the score display, and killMyself runs
            // when the Y tween completes; the footmark also shrinks to 0.7 scale.
            transform.DOMoveX( targetScore.TargetPos().x, 1.0f ).SetEase(Ease.InOutCubic);
            transform.DOMoveY( targetScore.TargetPos().y, 1.0f ).SetEase(Ease.InOutCubic).OnComplete(killMyself);
            transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 1.0f);
            // The score is lowered as the flight starts, not when it ends.
            GameManager.action.TargetScores[z].SubstructVal();
        }
        void killMyself()
        {
            // Plays the get sound, then ends the animation wait and calls BeCell.
            audioSource.clip = se[1];
            audioSource.Play();
            IsAnimationFinish = false;
            BeCell();
        }
       
    }
}
