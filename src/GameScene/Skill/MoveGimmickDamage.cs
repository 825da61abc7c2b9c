/*
 * Damages up to num random move gimmicks whose state equals State, with no animation. Action
 * collects the matching cells. If there are no more than num, it damages them all; otherwise it
 * draws num distinct positions at random and damages each. The skill then finishes at once.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class MoveGimmickDamage : SubSkill
    {
        public GameScene.Manager.GimmickManager.MoveGimmickState State;
        public override void Action(int num)
        {
            int[] xs = new int[num];
            int j;

            int[] ds = new int[Object.Grid.width* Object.Grid.height];
            int d = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.GimmickManager.moveGimmicks[i] != null)
                {
                    if (Manager.GimmickManager.moveGimmicks[i].state == State)
                    {
                        ds[d] = i;
                        d++;
                    }
                }
            }

            // Taking every match here avoids the draw loop, which could never find num distinct
            // positions among fewer than num cells.
            if (d <= num)
            {
                for (int k = 0; k < d; k++)
                {
                    Manager.GimmickManager.moveGimmicks[ds[k]].SkillDamage();
                }
            }
            else
            {
                int index = 0;
                while (index < num)
                {
                    j = Random.Range(0, d);

                    // xs holds positions in ds already used, so each gimmick is damaged at most
                    // once; e.g. with d 6 and num 2, a second draw equal to the first is
                    // discarded.
                    if (!check(xs, j, index))
                    {
                        continue;
                    }

                    Manager.GimmickManager.moveGimmicks[ds[j]].SkillDamage();
                    xs[index] = j;
                    index++;
                }
            }


            FinishSkill();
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
        public override void AfterAnimation()
        {
        }
    }
}
