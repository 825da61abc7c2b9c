/*
 * Donut gimmick, parallel to Clock. Init caches its components, sets the material, picks a sprite
 * and stores num as its value. Each damage entry point funnels into a one-shot DamageProcess. That
 * call assigns the value to GameManager.action.MoveCount, spawns via GenerateMarco with 0 and the
 * value, plays the donutGet sound and destroys the piece at its grid position.
 */
using DG.Tweening;
using GameScene.Manager;
using GameScene.Utility;
using UnityEngine;

namespace GameScene.Object
{
    public class Donut : GimmickPieceState
    {
        public Material myMaterial;
        [SerializeField]
        private GameObject Donuts;
        private bool dead;
        private int donut = 1;

        /// <summary>
        /// Components are fetched here rather than in Awake, so render, anim and audioSource are
        /// only available after Init has run.
        /// </summary>
        public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
        {
            render = GetComponent<SpriteRenderer>();
            render.sharedMaterial = myMaterial;
            anim = GetComponent<Animation>();
            audioSource = GetComponent<AudioSource>();
            transform.SetParent(parent, false);

            render.sprite = sprites[GetSprite(num)];
            donut = num;

            return this;
        }

        public override void SkillDelete()
        {
            DamageProcess();
            Debug.Log("Donut Damage");
        }

        public override void GimmickDamage()
        {
            DamageProcess();
            Debug.Log("Donut Damage");
        }
        /// <summary>
        /// Frenzyボタンのフィーバーで使われる
        /// </summary>
        public override void PowerDamage()
        {
            DamageProcess();
            Debug.Log("Donut PowerDamage");
        }

		/// <summary>
		/// 連鎖の時に呼ばれる
		/// </summary>
		/// <param name="x">はいってきたマッチピースが契約</param>
		/// <param name="y">はいってきたマッチピースが前提</param>
		public override void MatchDamage(int x,int y)
        {
            Debug.Log("Donut MAtchDamage");
            DamageProcess();
        }

        /// <summary>
        /// 周りが壊れるときにギミックの周りのピースをコール擦る。
        /// </summary>
        /// <param name="matchX">Match x.</param>
        /// <param name="matchY">Match y.</param>
        public override void Damage(int matchX,int matchY)
        {
            Debug.Log("Donut Damage");
            DamageProcess();
        }

        private void DamageProcess()
        {
            if (dead) return;

            dead = true;

            // MoveCount is assigned before GenerateDonuts runs, the reverse of Clock's order.
            GameManager.action.MoveCount = donut;
            GenerateDonuts();
        }

        /// <summary>
        /// Same mapping as Clock: 1, 3 and 5 give sprites 0, 1 and 2, and anything else gives 0.
        /// </summary>
        private int GetSprite(int donuts)
        {
            if (donuts == 1) return 0;
            if (donuts == 3) return 1;
            if (donuts == 5) return 2;
            return 0;
        }

        private void GenerateDonuts()
        {
            // Destruction comes last, after the spawn and sound have used this piece's transform
            // and Position.
            PieceManager.action.GenerateMarco(transform.position, transform.rotation, 0, donut);
            AudioManager.PlaySoundEffect(AudioManager.GameSe.donutGet, 1f);

            PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y,false);
        }
    }
}
