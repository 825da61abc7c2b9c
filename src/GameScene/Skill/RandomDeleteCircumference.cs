/*
 * Picks up to num eligible pieces as centres and clears the eligible pieces on a ring around each
 * centre, handing all of them to the particle manager in a single simultaneousPiecesHit call.
 * Action scans PieceManager.PieceMap and marks ring cells in a bool mask local to the call. It
 * copies the marked cells that still hold eligible pieces into the fields xs and x, then raises
 * those pieces on the screen mask. AfterAnimation reads the same xs and x to destroy the pieces,
 * drop the rest and finish, so it must run after Action.
 */
using GameScene.Object;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class RandomDeleteCircumference : SubSkill
    {
        /// <summary>
        /// Number of valid entries at the front of xs; entries past it may be left over from an
        /// earlier call and are not read.
        /// </summary>
        private int x;
        /// <summary>
        /// Sized for the whole grid, the most cells the rings can ever mark; allocated once and
        /// refilled by each Action.
        /// </summary>
        private int[] xs = new int[Grid.width * Grid.height];

        public RandomDeleteCircumference()
            : base()
        {
        }

        public override void Action(int num)
        {
            // Holds positions in ii, not grid indices, for the picks made so far.
            int[] randomNums = new int[num];
            int ran;
            // ii lists the grid indices of eligible pieces in index order, and count is how many
            // there are.
            int[] ii = new int[Grid.width * Grid.height];
            int count = 0;
            bool[] del = new bool[Grid.width * Grid.height];


            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                del[i] = false;
                if (PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                {
                    ii[count] = i;
                    count++;

                }
            }
            // With nothing eligible or nothing asked for, the skill ends at once without any
            // animation.
            if (count == 0 || num == 0)
            {
                FinishSkill();
                return;
            }

            // When there are no more eligible pieces than requested, every one of them becomes a
            // centre, so nothing is random.
            if (count <= num)
            {
                for (int i = 0; i < count; i++)
                {
                    del = Delete(del, ii[i]);
                }
            }
            else
            {
                for (int j = 0; j < num;)
                {
                    // The int overload of Random.Range excludes the upper bound, so ran is a
                    // position 0..count-1 in ii. A repeat is rejected and redrawn, and since count
                    // > num here, enough distinct positions exist.
                    ran = Random.Range(0, count);

                    if (!check(randomNums, ran, j))
                        continue;
                    del = Delete(del, ii[ran]);
                    randomNums[j] = ran;
                    j++;

                }
            }
            // Only marked cells that still hold an eligible piece are kept. A centre is never
            // marked by its own ring, so it stays unless another ring covers it.
            x = 0;
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (del[i] && PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                {
                    xs[x] = i;
                    x++;

                }
            }


            // The pieces are raised on the mask first, then the same list and count go to the
            // particle manager along with this skill.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs, x);



            SkillAnimationmanager.GetComponent<ParticleManager>().simultaneousPiecesHit(xs, x, this);
        }
        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();

            // The bool test on p skips cells that no longer hold a piece.
            for (int i = 0; i < x; i++)
            {
                Piece p = PieceManager.PieceMap[xs[i]];
                if (p)
                {
                    PieceManager.PieceMap[xs[i]].Destory(false, false, false, false);

                }
            }
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }
        /// <summary>
        /// Clears particles, sets the game back to Playing and hides the mask. This is also the
        /// early-exit path of Action, and it reads neither xs nor x.
        /// </summary>
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        /// <summary>
        /// Marks, in place (d is the caller's array), the 12 cells of the 5 by 5 square around i
        /// that lie on its edge but not its corners, taking column i / Grid.height and row i %
        /// Grid.height. The bounds tests drop cells off the grid or cells that would wrap into a
        /// neighbouring column. Example with Grid.height 9, at least 7 columns, and i = 40 (column
        /// 4, row 4): it marks 21, 22, 23, 57, 58, 59, 29, 38, 47, 33, 42 and 51.
        /// </summary>
        private bool[] Delete(bool[] del, int i)
        {
            bool[] d = del;

            if (i - 2 * Grid.height >= 0)
            {

                if (i % Grid.height != 0)
                {
                    d[i - 2 * Grid.height - 1] = true;
                }

                if (i % Grid.height != Grid.height - 1)
                {
                    d[i - 2 * Grid.height + 1] = true;
                }
                d[i - 2 * Grid.height] = true;


            }

            if (i < (Grid.width - 2) * Grid.height)
            {
                if (i % Grid.height != 0)
                {
                    d[i + 2 * Grid.height - 1] = true;
                }

                if (i % Grid.height != Grid.height - 1)
                {
                    d[i + 2 * Grid.height + 1] = true;
                }
                d[i + 2 * Grid.height] = true;


            }

            if (i % Grid.height >= 2)
            {

                if (i - Grid.height >= 0)
                {
                    d[i - Grid.height - 2] = true;
                }

                if (i < (Grid.width - 1) * Grid.height)
                {
                    d[i + Grid.height - 2] = true;
                }
                d[i - 2] = true;

            }

            if (i % Grid.height < Grid.height - 2)
            {

                if (i - Grid.height >= 0)
                {
                    d[i - Grid.height + 2] = true;
                }

                if (i < (Grid.width - 1) * Grid.height)
                {
                    d[i + Grid.height + 2] = true;
                }
                d[i + 2] = true;

            }

            return d;
        }
        /// <summary>
        /// Returns false when num already appears among the first i entries of array, which are the
        /// picks made so far.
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

        /// <summary>
        /// Only these seven states can be chosen as centres or cleared; pieces in any other state
        /// are left alone.
        /// </summary>
        private bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal ||
                state == PieceManager.PieceState.arrowHorizontal ||
                state == PieceManager.PieceState.arrowVertical ||
                state == PieceManager.PieceState.bomb ||
                state == PieceManager.PieceState.rainbow ||
                state == PieceManager.PieceState.eviPiece ||
                state == PieceManager.PieceState.dyna
               )
            {
                return true;
            }
            return false;
        }
    }
}
