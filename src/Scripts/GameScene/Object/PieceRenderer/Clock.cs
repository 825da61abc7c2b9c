/*
 * Clock gimmick. Init stores num as both its value and hp, picks one of three sprites and parents
 * itself. Every damage entry point funnels into DamageProcess, which fires once. That call spawns
 * via GenerateMarco with 1 and the clock value, assigns the value to GameManager.action.MoveCount
 * and destroys the piece at its grid position.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Object
{
    /// <summary>
    /// These attributes make sure the components that Awake fetches exist on the object.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(Animation))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class Clock : GimmickPieceState
    {
        [SerializeField]
        private GameObject Clock1;

        private void Awake()
        {      
            render = GetComponent<SpriteRenderer>();
            anim = GetComponent<Animation>();
            audioSource = GetComponent<AudioSource>();
        }

        public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
        {
            hp = num;
            transform.SetParent(parent, false);

            render.sprite = sprites[GetSprite(num)];
            clock = num;
            return this;
        }

        public override void SkillDelete()
        {
            DamageProcess();
            Debug.Log("Clock Damage");
        }
        
        public override void GimmickDamage()
        {
            DamageProcess();
            Debug.Log("Clock Damage");
        }
        /// <summary>
        /// Frenzyボタンのフィーバーで使われる
        /// </summary>
        public override void PowerDamage()
        {
			DamageProcess();
			Debug.Log("Clock Damage");
        }

		/// <summary>
		/// 連鎖の時に呼ばれる
		/// </summary>
		/// <param name="x">はいってきたマッチピースが契約</param>
		/// <param name="y">はいってきたマッチピースが前提</param>
		public override void MatchDamage(int x,int y)
        {
			Debug.Log("Clock Damage");
			DamageProcess();
        }

        /// <summary>
        /// 周りが壊れるときにギミックの周りのピースをコール擦る
        /// </summary>
        /// <param name="matchX">Match x.</param>
        /// <param name="matchY">Match y.</param>
        public override void Damage(int matchX,int matchY)
        {
           
            DamageProcess();
        }

        private bool dead;
        private int clock = 1;
		private void DamageProcess()
		{
			// dead makes the effect one-shot, so a clock reached through several damage entry
			// points still grants its value only once.
			if (dead) return;

			dead = true;

			GenerateTime();
		}

		/// <summary>
		/// Maps values 1, 3 and 5 to sprites 0, 1 and 2; any other value, such as 4, falls back to
		/// sprite 0.
		/// </summary>
		private int GetSprite(int time)
		{
			if(time == 1) return 0;
			if (time == 3) return 1;
			if (time == 5) return 2;
				return 0;
		}


		private void GenerateTime()
		{
			PieceManager.action.GenerateMarco(transform.position,transform.rotation,1,clock);
            GameManager.action.MoveCount = clock;
			PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y,false);
		}
	}
}
