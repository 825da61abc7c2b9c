/*
 * A move gimmick whose hp drops by one on each hit and grows back by one at the end of any turn it
 * was not hit, capped at 3. Each change fires the exit trigger. exitAnim then plays the damage
 * sound and either shows the sprite for the new hp or, at zero or below, fades the weed and asks
 * GimmickManager to regenerate a cell gimmick there. The damage sound is loaded once for all weeds
 * into a static array.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;
using System.Collections;
using SimpleJSON;
using UnityEngine.Events;
using multi;

namespace GameScene.Object
{
    public class Weed : MoveGimmick
    {
        public Material myMaterial;
        private bool isDamege;
        private Sprite mySprite;
        public string[] audioClipFiles = new string[1] { "weed_damage"};
        /// <summary>
        /// Shared by every Weed; only the first Init starts loading, and SELoadFinish copies each
        /// clip in as it arrives.
        /// </summary>
        private static AudioClip[] se = new AudioClip[1];
        private static bool SELoad = false;
        private void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }
            se[idx] = gimmickSE[idx];
        }
        /// <summary>
        /// Reads hp and target from the gimmick's JSON data, applies the shared material and the
        /// sprite for that hp, and preloads the particle that damageProcess spawns.
        /// </summary>
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            IsAnimationFinish = false;
            position = pos;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }
            animator = GetComponent<Animator>();
            setSprite();
            audioSource = GetComponent<AudioSource>();
            PieceManager.action.LoadParticle(67);

            // 効果音ロード
            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Weed", audioClipFiles, SELoadFinish));
            }
            SetAudioSourceMixer();
        }
        /// <summary>
        /// Unlike the other damage paths, skill damage spawns no particle and leaves
        /// IsAnimationFinish unchanged.
        /// </summary>
        public override void SkillDamage()
        {
            isDamege = true;
            hp = hp - 1;
            animator.SetTrigger("exit");
        }
        public override void PowerDamage()
        {
            damageProcess();
        }
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner,MoveGimmick gim = null)
        {
            damageProcess();
        }

        /// <summary>
        /// Clearing both flags at the start of a turn lets EndOfTurn regrow once more.
        /// </summary>
        public override void BeginOfTurn()
        {
            isDamege = false;
            end1 = false;
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            damageProcess();
        }
        private void damageProcess()
        {
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 67);
            isDamege = true;
            hp = hp - 1;
            Debug.Log("雑草hp " + hp);
            animator.SetTrigger("exit");
            IsAnimationFinish = true;
        }

        /// <summary>
        /// end1 limits regrowth to once per turn. An undamaged weed at hp 1 goes to 2, while one
        /// created with hp 5 is cut to 3 without regrowing.
        /// </summary>
        public override void EndOfTurn()
        {
            if(end1 == true)
            {
                return;
            }
            end1 = true;
            if (!isDamege && hp < 3)
            {
                hp = hp + 1;
                animator.SetTrigger("exit");
            }
            if(hp > 3)
            {
                hp = 3;
            }
        }
        public void exitAnim()
        {
            changeState();
        }
        /// <summary>
        /// hp 1 to 3 selects mySprites[hp - 1], so hp 2 shows mySprites[1]; any other hp leaves the
        /// sprite unchanged.
        /// </summary>
        private void setSprite()
        {
            if (hp > 0 && hp <= 3)
            {
                spriteRenderer.sprite = mySprites[hp - 1];
                animator.SetTrigger("appear");
            }
        }
        private void changeState()
        {
            audioSource.clip = se[0];
            audioSource.Play();
            if (hp <= 0)
            {
                StartCoroutine(Delete());
            }
            else
            {
                setSprite();
                IsAnimationFinish = false;
            }
        }
        /// <summary>
        /// Sets the alpha of this renderer's own material instance to zero, waits 0.2 seconds,
        /// hides the sprite and replaces the cell with a regenerated cell gimmick.
        /// </summary>
        IEnumerator Delete() {
            Color color = GetComponent<Renderer>().material.color;
            color.a = 0.0f;
            GetComponent<Renderer>().material.SetColor("_Color",color);
            yield return new WaitForSeconds(0.2f);
            IsAnimationFinish = false;
            hp = 0;  
            spriteRenderer.enabled = false;
            GimmickManager.RegenerationGimmick (position, GimmickManager.CreateGimmickType.cell, true);
        }
    }
}
