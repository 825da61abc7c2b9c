/*
 * A fixed board gimmick broken by power hits: MatchDamage does nothing, while each PowerDamage
 * plays the glass effect and costs one hp. At zero Delete shrinks it away, counts it toward
 * matching piece targets and sets the puzzle score, and Die, run when the shrink ends, tells
 * GimmickManager to drop it.
 */
using UnityEngine;
using SimpleJSON;
using mpp;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameScene.Manager;
using GameScene.Gimmick;

namespace GameScene.Object
{
    public class Board : FixGimmick
    {

        [SerializeField]
        ParticleSystem particle;

        public Material myMaterial;

        private SpriteRenderer sp;
        private int IDs;
        public string[] audioClipFiles = new string[] { "glass_break" };
        static private AudioClip[] se = new AudioClip[1];
        static private bool SELoad = false;

        void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }

        public override void Init(Vector3 pos, JSONNode data)
        {
            position = pos;
            hp = data["hp"].AsInt;
            type = data["type"].AsInt;
            IDs = data["id"].AsInt;
            sp = GetComponent<SpriteRenderer>();
            spriteRenderer = sp;
            // type from the level data selects the sprite, so it must be a valid index into
            // mySprites.
            sp.sprite = mySprites[type];
            sp.sharedMaterial = myMaterial;
            audioSource = GetComponent<AudioSource>();

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Board", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void MatchDamage()
        {

        }

        public override void PowerDamage()
        {
            // Once hp reaches 0 further hits are ignored, so Delete starts only once.
            if (hp == 0) return;
            getDamage();
        }

        private void getDamage()
        {
            particle.Play();
            audioSource.clip = se[0];
            audioSource.Play();
            hp -= 1;
            if (hp <= 0)
            {
                StartCoroutine(Delete());
                return;
            }
        }

        private IEnumerator Delete()
        {
            // The 1.1 s shrink outlasts the 1.0 s wait below, so the target and score update runs
            // just before Die fires.
            transform.DOScale(Vector3.zero, 1.1f).SetEase(Ease.OutCubic).OnComplete(Die);
            yield return new WaitForSeconds(1.0f);
            if (GameManager.action._clearType == GameManager.ClearType.PIECE)
            {
                for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
                {
                    // Every target entry whose targetID equals this board's id is reduced, so
                    // duplicate entries are each reduced once.
                    if (IDs == GameManager.action.TargetScores[i].targetID)
                    {
                        GameManager.action.TargetScores[i].SubstructVal();
                    }
                }
            }

            GameManager.action.PuzzleScore = 300;
        }

        private void Die()
        {
            GimmickManager.RegenerationFixGimmick(position,false);
        }
    }
}
