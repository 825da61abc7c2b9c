/*
 * Removes up to the requested number of randomly chosen cube gimmicks, whatever their hit points.
 * Action lists every cube, starCube or donutCube in moveGimmicks, draws distinct ones into xs with
 * the count in x, and plays the powerful-hit particle animation with this object as the callback
 * target. Each per-cell callback raises that gimmick above the screen mask. After the animation,
 * AfterAnimation lowers the chosen cells and calls SkillDelete on each. FinishSkill then clears
 * particles, sets the game to Playing and hides the mask.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// advanced Delete cub
    /// </summary>
    public class CubeDelete : SubSkill
    {
        private int[] xs = new int[Grid.width * Grid.height];
        private int x;
        public CubeDelete()
        { }
        public override void Action(int num)
        {
            int[] n = new int[num];
            int a;
            int[] p = new int[Grid.width * Grid.height];
            int c = 0;
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (GimmickManager.moveGimmicks[i] != null)
                {
                    // Unlike the damaging variant, there is no hit-point condition: any cube-type
                    // gimmick qualifies.
                    if (GimmickManager.moveGimmicks[i].state == GimmickManager.MoveGimmickState.cube||
                    GimmickManager.moveGimmicks[i].state == GimmickManager.MoveGimmickState.starCube||
                    GimmickManager.moveGimmicks[i].state == GimmickManager.MoveGimmickState.donutCube)
                    {
                        p[c] = i;
                        c++;
                    }
                }
            }
            // Clamps the request to the number of cubes found, which keeps the distinct-draw loop
            // finite and makes it a no-op when none exist.
            if(c<=num)
            {
                num = c;
            }
            for (int i = 0; i < num;)
            {
                // A repeated position is rejected by check and redrawn, so xs never lists the same
                // cube twice.
                a = Random.Range(0, c);
                if (!check(n, a, i))
                    continue;
                xs[i] = p[a];
                n[i] = a;
                i++;
            }
            x = num;
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesPowerfulHit(xs, num,this);
        }

        public override void AfterAnimation()
        {
            // Lowers the cells first, then deletes each of the x chosen gimmicks through
            // SkillDelete.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, x);
            for (int i = 0; i < x; i++)
            {
                GimmickManager.moveGimmicks[xs[i]].SkillDelete();
            }
            FinishSkill();
        }
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();

        }

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i]);
        }

        /// <summary>
        /// Returns false if num occurs among the first i entries of array, so only unused positions
        /// are accepted.
        /// </summary>
        private bool check(int[] array,int num, int i)
        {
            for (int n = 0; n < i; n++)
            {
                if (num == array[n])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
