/*
 * Removes up to num randomly chosen fixed gimmicks whose state equals State. Action collects the
 * matching cells, caps num at their count, draws distinct cells at random into the field xs and
 * gives them to the particle hit effect. AfterEachAnimation raises the gimmick at position i of xs
 * above the screen mask. AfterAnimation lowers them all, calls SkillDelete on each and ends
 * through FinishSkill, which returns to Playing and hides the mask.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class FixGimicDelete : SubSkill
    {
        public GameScene.Manager.GimmickManager.FixGimmickState State;
        int x;
        int[] xs = new int[Object.Grid.width* Object.Grid.height];


        public override void Action(int num)
        {
            // The local xs holds positions drawn from fs to catch repeats; the field this.xs holds
            // the board indices those positions point to.
            int[] xs = new int[num];
            int j;

            int[] fs = new int[Object.Grid.width * Object.Grid.height];
            int d = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                 if (Manager.GimmickManager.fixGimmicks[i] != null)
                {
                    if (Manager.GimmickManager.fixGimmicks[i].state == State)
                    {
                        fs[d] = i;
                        d++;
                    }
                }
            }

            // With fewer matches than num, every match is taken; e.g. num 4 with 2 matches gives x
            // = 2.
            if (d <= num)
            {
                num = d;
            }

            int index = 0;
            while (index < num)
            {
                // Int Random.Range excludes d, so j indexes only filled entries of fs.
                j = Random.Range(0, d);

                if (!check(xs, j, index))
                {
                    continue;
                }

                this.xs[index] = fs[j];
                xs[index] = j;
                index++;
            }

            this.x = num;
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, num, this);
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

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickUp(xs[i]);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().FixGimmickDown(xs,x);
            for (int i = 0; i < x; i++)
            {
                Manager.GimmickManager.fixGimmicks[xs[i]].SkillDelete();
            }
            FinishSkill();
        }

        public override void FinishSkill()
        {
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }
    }
}
