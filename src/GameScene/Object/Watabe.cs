/*
 * Controls a boss piece whose hp display and animations live on the child bossChild. Each hit
 * removes one hp (SkillDamage(num) removes num) and reports the new value to the child. Reaching
 * certain hp values plays a child animation and then spawns a chimney, bell or sloth gimmick on a
 * random piece cell. At the end of each turn the boss wanders up to two cells into free
 * neighbouring spaces, unless a skill wait is counting down in BeginOfTurn. At zero hp it calls
 * Delete with the id from the data, once only.
 */
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Object
{
    public class Watabe : MoveGimmick
    {

        /// <summary>
        /// Set when the turn's move starts, so EndOfTurn launches WatabeMove at most once per turn.
        /// </summary>
        bool watabe;
        private int randomY;
        private int randomX;
        /// <summary>
        /// Rounds left under a skill wait. While it is above zero the boss does not move, and hits
        /// do not trigger spawns.
        /// </summary>
        int waitRound;
        private Vector3 nextPos = new Vector3(0,0);
        [SerializeField]
        private BossJump bossChild;
        private int IDs;
        private bool dead;

        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
        {
            boss = true;
            position = pos;
            hp = data["hp"].AsInt;
            IDs = data["id"].AsInt;
            bossChild.SetHp(hp);

            spriteRenderer = bossChild.GetComponent<SpriteRenderer>();
            IsAnimationFinish = false;

            PieceManager.action.LoadParticle(9);
            PieceManager.action.LoadParticle(56);
        }

        public override void SkillWait(int round)
        {
            waitRound = round + 1;
            Debug.Log("スキルWait");
            bossChild.SkillWait();
        }

        public override void PowerDamage()
        {
            Damage();
        }

        public override void SkillDamage()
        {
            Damage();
        }

        public override void SkillDamage(int num)
        {
            // Removes num - 1 here and the last point in Damage, so for num 3, hp 20 becomes 17.
            // Only the final value is checked, so a jump can skip a threshold: 22 goes to 19 and
            // misses 20.
            hp -= (num - 1);
            Damage();
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            Damage();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            Damage();
        }

        public override void BeginOfTurn()
        {
            watabe = false;
            randomY = 0;
            // When the wait reaches zero this turn, the child receives Damage(hp, false) through
            // DamageIdleReturn.
            if (waitRound == 0)
            {
                return;
            }
            waitRound--;

            if (waitRound < 0)
            {
                waitRound = 0;
            }
            if (waitRound == 0)
            {
                DamageIdleReturn();
            }
        }

        public override void EndOfTurn()
        {
            // 待機しているなら
            if (waitRound > 0)
            {
                // 何もしない
                return;
            }

            if (!watabe)
            {
                watabe = true;
                StartCoroutine(WatabeMove());
            }
        }

        private void Damage()
        {
            hp -= 1;
            Debug.Log("Watabe Hp" + hp.ToString());
            bossChild.Damage(hp, true);
            if (hp <= 0)
            {
                // Keeps Delete(IDs) to a single call when more hits land at or below zero.
                if(dead)
                {
                    return;
                }
                dead = true;
                bossChild.SetHp(hp);
                Delete(IDs);
            }

            AudioManager.PlaySoundEffect(AudioManager.GameSe.boss_hit);

            // スキルが待機状態だったら
            if (waitRound > 0)
            {
                // 何もしない
                return;
            }
            // While a skill wait is active the method has already returned, so hits taken then
            // start no threshold animation or spawn.
            DamageIdleReturn();

            // The thresholds pick the spawn: 25, 20, 13 and 10 give a chimney, 15 a bell, and 18,
            // 8 and 4 a sloth. Each spawns one gimmick 0.3 s later.
            if (hp == 25 || hp == 20 || hp == 13 || hp == 10)
            {
                StartCoroutine(BossAnimation(0, 1,0.3f));
            }
            if (hp == 15)
            {
                StartCoroutine(BossAnimation(1, 1, 0.3f));
            }
            if (hp == 4||hp==8||hp==18)
            {
                StartCoroutine(BossAnimation(2, 1, 0.3f));
            }
            
        }

        void BuildChimney(int x=1)
        {
            Debug.Log("Watabe Chimney");
            int counter = 0;
            while(x>0)
            {
                // Random.Range with ints excludes the upper bound, so x covers every column while
                // y covers only rows 0 to 6.
                randomX = UnityEngine.Random.Range(0, Grid.Width);
                randomY = UnityEngine.Random.Range(0, 7);

                if (GimmickManager.isPiece(randomX, randomY))
                {
                    GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.chimney, true);
                    PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5.0f);

                    x -= 1;
                }
                // Stops after 161 tries even if fewer gimmicks were placed than asked, so a board
                // with no piece cells cannot loop forever.
                counter++;
                if (counter > 160)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Same search as BuildChimney, but spawns a bell.
        /// </summary>
        void BuildBell(int x=1)
        {
            Debug.Log("Watabe Bell");
            int counter = 0;
            while(x>0)
            {
                randomX = UnityEngine.Random.Range(0, Grid.Width);
                randomY = UnityEngine.Random.Range(0, 7);
            
                if (GimmickManager.isPiece(randomX, randomY))
                {
                    GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.bell, true);
                    PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5.0f);

                    x -= 1;
                }
                counter++;
                if (counter > 160)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Same search as BuildChimney, but spawns a sloth.
        /// </summary>
        void BuildSloth(int x=1)
        {
            Debug.Log("Watabe Sloth");
            int counter = 0;
            while (x > 0)
            {
                randomX = UnityEngine.Random.Range(0, Grid.Width);
                randomY = UnityEngine.Random.Range(0, 7);

                if (GimmickManager.isPiece(randomX, randomY))
                {
                    GimmickManager.RegenerationGimmick(new Vector2(randomX, randomY), GimmickManager.CreateGimmickType.sloth, true);
                    PieceManager.action.InstantiateParticleTest(new Vector2(randomX, randomY), 9, -5.0f);

                    x -= 1;
                }
                counter++;
                if (counter > 160)
                {
                    break;
                }
            }
        }

        IEnumerator WatabeMove() {
            IsAnimationFinish = true;
            int p = 0;
            while (p < 2) {
                // Each step picks a random free neighbour. nilVector3 means none is free, and the
                // walk ends early.
                nextPos = GimmickManager.getAroundNoGimmickSpaceRandomly(position);
                if (nextPos != GimmickManager.nilVector3) {
                    GimmickManager.gimSwapTime = 0.1f;
                    yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                    GimmickManager.SwapGimmickPiece(this , position, nextPos, 0.4f, 0f);
					p += 1;

                    // Waits just past the 0.4 s swap, so the first swap has finished before the
                    // second step is chosen.
                    yield return new WaitForSeconds(0.42f);
                } else break;   // 空きがなければ動かない
            }
            IsAnimationFinish = false;
        }

        private void DamageIdleReturn()
        {
            bossChild.Damage(hp, false);
        }
        private IEnumerator BossAnimation(int skill=0,int num=0,float wait=0.0f)
        {
            // IsAnimationFinish2 stays raised from the start delay through the spawn and a short
            // 0.15 s tail.
            IsAnimationFinish2 = true;
            yield return new WaitForSeconds(wait);
            bossChild.ChildTrigger(position, "watabe_puzzle");
            yield return new WaitForSeconds(0.9f);
            if(skill==0)
            {
                BuildChimney(num);

            }
            if(skill==1)
            {
                BuildBell(num);

            }
            if(skill==2)
            {
                BuildSloth(num);
            }
            yield return new WaitForSeconds(0.15f);
            IsAnimationFinish2 = false;
        }
    }
}
