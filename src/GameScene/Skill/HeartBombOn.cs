/*
 * Damages up to num random heart-bomb pieces. Action calls ReturnHp on every heart-bomb piece and
 * keeps only those after which the piece manager's HeartbBombHp reads 2. It then draws distinct
 * cells from them at random into the field xs and passes them to the particle hit effect.
 * AfterEachAnimation raises each hit piece above the screen mask, and AfterAnimation lowers them
 * and calls SkillDamage on each. FinishSkill clears particles, returns to Playing, hides the mask
 * and clears the skill-launch flag.
 */
using System;
using UnityEngine;

namespace GameScene.Skill
{
    public class HeartBombOn : SubSkill
    {
        int x;
        int[] xs = new int[Object.Grid.width * Object.Grid.height];
        public override void Action(int num)
        {
            int[] xs = new int[num];
            int j;

            int[] cs = new int[Object.Grid.width* Object.Grid.height];
            int c = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.PieceManager.PieceMap[i] != null)
                {
                    if (Manager.PieceManager.PieceMap[i].State == Manager.PieceManager.PieceState.heartBomb)
                    {
                        Manager.PieceManager.PieceMap[i].ReturnHp();
                        // HeartbBombHp lives on the piece manager, not on the piece; it is read
                        // right after ReturnHp and set back to 1 whenever a piece is taken.
                        if(Manager.PieceManager.HeartbBombHp==2)
                        {
                            cs[c] = i;
                            c++;
                            Manager.PieceManager.HeartbBombHp = 1;
                        }
                    }
                }
            }

            // If no piece qualifies, num becomes 0, the draw loop is skipped and the hit effect
            // gets a count of zero.
            if (c <= num)
            {
                num = c;
            }

            int index = 0;
            while (index < num)
            {
                // UnityEngine.Random is written in full because System is also imported and has
                // its own Random class.
                j = UnityEngine.Random.Range(0, c);

                if (!check(xs, j, index))
                {
                    continue;
                }

                this.xs[index] = cs[j];
                xs[index] = j;
                index++;
            }

            this.x = num;
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, num, this);
        }

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < x; i++)
            {
                Manager.PieceManager.PieceMap[xs[i]].SkillDamage();
            }
            FinishSkill();
        }

        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }

        bool check(int[] array, int num, int i)
        {
            for (int j = 0; j < i; j++)
            {
                if (num == array[j])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
