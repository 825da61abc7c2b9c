/*
 * A boss gimmick whose visuals live on a BossJump child: each hit lowers hp by one, plays the hit
 * sound and updates the child's crack display, and reaching zero hp removes the boss by its id. At
 * each turn end, unless a skill has frozen it, it moves to a random free neighbouring cell and
 * plays an attack that turns one random piece into a yui piece. After a hit leaves hp at a
 * multiple of ten, a second attack also runs, putting yui pieces into the sle state. SkillWait
 * freezes it for turns counted down in BeginOfTurn.
 */
using UnityEngine;
using GameScene.Manager;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;
using DG.Tweening;

namespace GameScene.Object
{
    public class Kirishima : MoveGimmick
    {
		
		/// <summary>
		/// Set when the turn-end move starts and cleared in BeginOfTurn, so EndOfTurn acts at most
		/// once per turn.
		/// </summary>
		bool Kiri = false;
		bool change = false;
		/// <summary>
		/// Raised by a hit that leaves hp at a multiple of ten; consumed by the next turn end to
		/// run the sleep attack.
		/// </summary>
		bool Sleep = false;
		int randomY;
		int randomX;
		int random;

		[SerializeField] BossJump bossChild;

		int waitRound = 0;
        int IDs = 0;
        bool dead = false;
        int NumberSleep = 0;
        Vector3 nextPos = new Vector3 (0f, 0f);
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false){

            boss = true;
            IsAnimationFinish = false;
			position = pos;
			hp = data["hp"].AsInt;
			IDs = data["id"].AsInt;
            bossChild.SetHp(hp);

            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();

            // パーティクルの再生
            PieceManager.action.LoadParticle(56);
        }

        public override void SkillWait(int round)
        {
            // One is added because BeginOfTurn decrements before checking: round 2 gives 3, which
            // counts down to 2, 1, 0 over three turns, and at 0 the crack display is restored.
            waitRound = round + 1;
            Debug.Log("スキルWait");
            bossChild.SkillWait();
        }

        public override void SkillDamage()
        {
            Damage();
        }

        public override void SkillDamage(int num)
        {
            // Adds one back because Damage subtracts one: num 3 at hp 20 gives 18, then 17, a net
            // loss of num.
            hp = hp - num + 1;
            Damage();
        }

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type){
			Damage ();
		}

        public override void PowerDamage()
        {
            Damage();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            Damage();
        }

        // 行動回数が減る前に呼ばれ、演算関係を終わらせる
        public override void BeginOfTurn()
        {
            Kiri = false;
            // ここがスキルの終了を知らせる
            if (waitRound == 0) return;

            waitRound--;
            if (waitRound < 0) waitRound = 0;

            if (waitRound != 0) return;
            
            DamageIdleReturn();
        }

		// 行動回数が減った後に呼ばれ、演出ごと終わらせる
		public override void EndOfTurn(){
            if (waitRound > 0) return;
            if (Kiri == false)
            {
                Kiri = true;
                StartCoroutine (KiriMove());
                // Runs alongside the move; the attack waits 1 s before starting.
                StartCoroutine(BossAnimation(0, 0, 1f));
                if (Sleep == true)
                {
                    Sleep = false;
                    // Starts 0.5 s in, alongside the change attack started above.
                    StartCoroutine(BossAnimation(1, 0, 0.5f));
                    Debug.Log("Kirishima Sleep");
                }
            }

		}

		private void Damage(){
            hp -= 1;
            GameScene.Manager.AudioManager.PlaySoundEffect(GameScene.Manager.AudioManager.GameSe.boss_hit, 1f);
            bossChild.Damage(hp, true);
            Debug.Log("Kirishima Hp" + hp);

			if (hp <= 0)
			{
                // Only the first drop to zero removes the boss; later hits return here, while the
                // first call continues into the steps below.
                if (dead) return;
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
            }

            // While frozen, the call that passes false to the child is skipped, as is the sleep
            // check.
            if (waitRound > 0) return;
            
            DamageIdleReturn();
			// e.g. a hit taking hp from 21 to 20 arms the sleep attack for the next turn end.
			if(hp % 10 == 0)
			{
				Sleep = true;
            }

        }

        IEnumerator KiriMove()
        {
            IsAnimationFinish = true;

            Vector3 nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position, false);

            // nilVector3 signals no free neighbouring cell, in which case the boss stays put.
            if (nextPos != GimmickManager.nilVector3)
            {
                // Waits the shared swap time, runs a 0.4 s swap, then waits 0.42 s so the swap has
                // ended before IsAnimationFinish is cleared.
                GimmickManager.gimSwapTime = 0.1f;
                yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.4f, 0f);
                yield return new WaitForSeconds(0.42f);
            }
            IsAnimationFinish = false;
        }

        void KirishimaChange()
		{
			change = false;
			int x = 0;
            int y = 0;
            int Wit = Grid.Width;
            int Hig = Grid.Height;
            // 指定したPiece配列の要素ナンバー
            int i = 0;

            // Draws random cells until one is converted, giving up once i exceeds 160, so after
            // 161 attempts the attack can end with no change.
            while (change == false)
			{
				random = UnityEngine.Random.Range(0, 80);
				x = UnityEngine.Random.Range(0, Wit);	
				// y is drawn from 0 to 6 only, whatever Grid.Height is.
				y = UnityEngine.Random.Range(0, 7);

				if (GimmickManager.isPiece(x,y))
				{
					Piece piece = PieceManager.PieceMap[(x * Wit) + y];
					if (piece.Type != PieceManager.PieceType.yui)
					{
						// Each of the four orthogonal neighbours must be off the board, empty, or
						// not yui, so the new yui piece is not placed next to an existing one.
						if ((x + 1 >= Wit || !PieceManager.PieceMap[(x + 1) * Wit + y] ||
							PieceManager.PieceMap[(x + 1) * Wit + y] && x + 1 < Wit && 
							PieceManager.PieceMap[(x + 1) * Wit + y].Type != PieceManager.PieceType.yui) &&
							(x - 1 < 0 || !PieceManager.PieceMap[(x - 1) * Wit + y] ||
							 PieceManager.PieceMap[(x - 1) * Wit + y] && x - 1 >= 0 && PieceManager.PieceMap[(x - 1) * Wit + y].Type != PieceManager.PieceType.yui) &&
							(y + 1 >= Hig || !PieceManager.PieceMap[x * Wit + y + 1] ||
							 PieceManager.PieceMap[x * Wit + y + 1] && y + 1 < Hig && PieceManager.PieceMap[x * Wit + y + 1].Type != PieceManager.PieceType.yui) &&
							(y - 1 < 0 || !PieceManager.PieceMap[x * Wit + y - 1] ||
							 PieceManager.PieceMap[x * Wit + y - 1] && y - 1 >= 0 && PieceManager.PieceMap[x * Wit + y - 1].Type != PieceManager.PieceType.yui))
						{
                            piece.powerType = PieceManager.PowerType.none;
                            // Clears any power type and turns the piece into a normal yui piece.
                            piece.ChangeState(PieceManager.PieceState.normal, PieceManager.PieceType.yui, 0);
                            PieceManager.action.InstantiateParticle(new Vector2(x,y));
							change = true;
						} 
					}
				}
				i++;
				if (i > 160) break;
			}
		}

		void KirishimaSleep()
		{
            
            // Walks 81 indices with 9 as the stride; skipping i % 9 of 7 and 8 keeps it to the
            // same 0..6 range that KirishimaChange draws y from.
            for (int i = 0; i < 9 * 9; ++i)
            {
                // 自身の場所にいるとき
                if (i % 9 >= 7) continue;

                // 実行
                Piece piece = PieceManager.PieceMap[i];
                if (piece != null)
                {
                    if (piece.Type == PieceManager.PieceType.yui)
                    {
                        piece.powerType = PieceManager.PowerType.none;
                        piece.ChangeState(PieceManager.PieceState.sle, 0);
                    }
                }
                
            }
            
        }

        /*
         * ひび割れを直す
         */
        void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }

        /*
         * キリシマさんのアニメーションを実行するコルーチン
         */
        IEnumerator BossAnimation(int skill = 0, int num = 0, float wait = 0f)
        {
            // IsAnimationFinish2 stays true for wait + 1.05 s, covering the child animation, the
            // skill and a short tail.
            IsAnimationFinish2 = true;
            SupportManager.support.WaitForContinue();
            yield return new WaitForSeconds(wait);
            bossChild.ChildTrigger(position, "kirishima");
            yield return new WaitForSeconds(0.9f);
            if (skill == 0)
            {
                KirishimaChange();
            }
            if (skill == 1)
            {
                KirishimaSleep();
            }
            yield return new WaitForSeconds(0.15f);

            IsAnimationFinish2 = false;
        }
    }
}
