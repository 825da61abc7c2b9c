/*
 * Deletes up to num random move gimmicks whose state equals State. Action collects the matching
 * cells, caps num at their count, draws distinct ones into the field xs and plays the powerful or
 * the normal hit effect depending on powerfulHit. AfterEachAnimation raises the gimmick at
 * position i of xs above the mask. AfterAnimation lowers them, calls SkillDelete on each and ends
 * via FinishSkill, which clears particles, returns to Playing and hides the mask.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class MoveGimicDelete : SubSkill
    {
        public GameScene.Manager.GimmickManager.MoveGimmickState State;
        public bool powerfulHit = false;
        int x;
        int[] xs = new int[Object.Grid.width * Object.Grid.height];


        public override void Action(int num)
        {
            // The local xs records positions drawn from ds so check can refuse repeats; this.xs
            // gets the board indices.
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

            // Capping num at d lets the draw loop finish, since it needs num different positions
            // in 0..d-1; e.g. num 3 with 1 match picks just that one.
            if (d <= num)
            {
                num = d;
            }

            int index = 0;
            while (index < num)
            {
                j = Random.Range(0, d);

                if (!check(xs, j, index))
                {
                    continue;
                }

                this.xs[index] = ds[j];
                xs[index] = j;
                index++;
            }

            this.x = num;
            // powerfulHit only chooses the effect; the gimmicks are deleted the same way
            // afterward.
            if (powerfulHit)
            {
                SkillAnimationmanager.GetComponent<ParticleManager>().PiecesPowerfulHit(this.xs, num, this);
            }
            else
            {
                SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, num, this);
            }
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, x);
            for (int i = 0; i < x; i++)
            {
                Manager.GimmickManager.moveGimmicks[xs[i]].SkillDelete();
            }
            FinishSkill();
        }
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i]);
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
