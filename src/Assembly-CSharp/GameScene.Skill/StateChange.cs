/*
 * Turns up to a requested number of randomly chosen pieces in state From into state To. Action
 * picks distinct matching cells into xs and their count into x, then starts the raise and hit
 * animations. AfterAnimation applies the change to those cells, and FinishSkill clears effects and
 * returns the game to Playing.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class StateChange : SubSkill
    {
        public PieceManager.PieceState From;
        public PieceManager.PieceState To;
        private int x;
        private int[] xs = new int[Grid.width * Grid.height];

        public override void Action(int num)
        {
            int[] random = new int[num];
            int j;

            int[] can = new int[Grid.width * Grid.height];
            int n = 0;
            int i;
            for (i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null && PieceManager.PieceMap[i].State == From)
                {
                    can[n] = i;
                    n++;
                }
            }
            // Caps the pick count at the number of matches so the draw loop can always find
            // distinct values; e.g. 3 matches with num 5 gives num 3, and 0 matches skips the
            // loop.
            if (n <= num)
            {
                num = n;
            }

            int k = 0;
            while (k < num)
            {
                // Draws an index into can; a repeat of an earlier draw is rejected and redrawn
                // without advancing k.
                j = Random.Range(0, n);
                if (!this.check(random, j, k))
                {
                    continue;
                }
                xs[k] = can[j];
                random[k] = j;
                k++;
            }
            x = num;
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs, num);
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, num, this);
        }
        /// <summary>
        /// Returns false if num appears among the first i entries of array.
        /// </summary>
        private bool check(int[] array, int num, int i)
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
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Uses the cells and count stored by the last Action.
            for (int i = 0; i < x; i++)
            {
                PieceManager.PieceMap[xs[i]].ChangeState(To, 0);
            }
            FinishSkill();
        }

        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
