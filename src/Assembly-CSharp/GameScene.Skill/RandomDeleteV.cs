/*
 * Removes pieces in V-shaped patterns around randomly picked board cells, in three animated waves.
 * Action scans PieceMap, indexed as column * Grid.height + row, for pieces whose state passes
 * checktype. It picks up to num distinct ones and lets Delete stamp each pick's pattern into a
 * per-cell distance array. It then groups the matching cells by distance 0, 1 and 2 into xs and
 * hands xs to the particle manager, which drives AfterEachAnimation per wave and AfterAnimation at
 * the end. Both callbacks read xs, so Action must run first; AfterAnimation destroys the pieces,
 * drops the board and restores play state.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class RandomDeleteV : GameScene.Skill.SubSkill
    {
        /// <summary>
        /// Board indexes to remove, grouped by distance from a pick: xs[0] holds the picks, xs[1]
        /// the cells one step out and xs[2] the cells two steps out. AfterEachAnimation(i) lifts
        /// group i.
        /// </summary>
        private int[][] xs;
        private int x;

        public override void Action(int num)
        {
            int[] random = new int[num];
            int j;


            // Indexes of pieces that may be picked; only the first n entries are filled.
            int[] can = new int[Grid.width * Grid.height];
            int n = 0;
            // Per-cell distance to the nearest pick. A value of 3 means the cell lies outside
            // every pattern, so only the values 0 to 2 are collected below.
            int[] del = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                del[i] = 3;
                if (PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                {
                    can[n] = i;
                    n++;
                }
            }

            // With nothing eligible or nothing requested, the skill ends without any animation.
            if (n == 0 || num == 0)
            {
                this.FinishSkill();
                return;
            }
            else if (n <= num)
            {
                // When num covers every candidate, all of them are stamped and no random draw is
                // needed.
                for (int i = 0; i < n; i++)
                {
                    del = Delete(del, can[i]);
                }
            }
            else
            {
                int k = 0;
                // Draws candidate slots until num distinct ones are taken. The loop ends because
                // this branch has more candidates than num, but repeated draws are thrown away and
                // drawn again.
                while (k < num)
                {
                    j = Random.Range(0, n);
                    if (!this.check(random, j, k))
                    {
                        continue;
                    }
                    del = Delete(del, can[j]);
                    random[k] = j;
                    k++;
                }
            }

            xs = new int[3][];
            for (int i = 0; i < 3; i++)
            {
                int k = 0;
                for (int l = 0; l < Grid.width * Grid.height; l++)
                {
                    // Only cells that still hold a piece in an eligible state are kept, so a
                    // pattern cell that is empty or holds a piece in another state is left alone.
                    if (del[l] == i && PieceManager.PieceMap[l] != null && checktype(PieceManager.PieceMap[l].State))
                    {
                        k++;
                    }
                }
                xs[i] = new int[k];
                k = 0;
                // The second pass fills the array that was sized exactly by the count above.
                for (int l = 0; l < Grid.width * Grid.height; l++)
                {
                    if (del[l] == i && PieceManager.PieceMap[l] != null && checktype(PieceManager.PieceMap[l].State))
                    {
                        xs[i][k] = l;
                        k++;
                    }
                }
            }


            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, 3, this);
        }

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Piece p = PieceManager.PieceMap[xs[i][j]];
                    // Unity's bool test on the object also skips a piece destroyed after Action
                    // ran.
                    if (p)
                    {
                        p.Destory(false, false, false, false);
                    }
                }
            }
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }


        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        /// <summary>
        /// Lowers the distance marks for pick i and its V arms in place and returns the same array.
        /// The pick becomes 0, the cells one column left and right at row + 1 become 1, and the
        /// cells two columns out at row + 2 become 2. A mark is only ever lowered, so where
        /// patterns overlap, the nearest pick wins. On a board 9 high, pick 20 (column 2, row 2)
        /// marks 12 and 30 as 1 and marks 4 and 40 as 2, given at least 5 columns.
        /// </summary>
        private int[] Delete(int[] del, int i)
        {
            int[] delete = del;

            // The row + 2 arms need two rows of room in the column. The index tests keep the
            // target column inside 0 to Grid.width - 1.
            if (i % Grid.height < Grid.height - 2)
            {
                if (i - 2 * Grid.height >= 0 && delete[i - 2 * Grid.height + 2] > 2) { delete[i - 2 * Grid.height + 2] = 2; }
                if (i < (Grid.width - 2)* Grid.height && delete[i + 2 * Grid.height + 2] > 2) { delete[i + 2 * Grid.height + 2] = 2; }
            }

            if (i % Grid.height < Grid.height - 1)
            {
                if (i - Grid.height >= 0 && delete[i - Grid.height + 1] > 1) { delete[i - Grid.height + 1] = 1; }
                if (i < (Grid.width - 1)* Grid.height && delete[i + Grid.height + 1] > 1) { delete[i + Grid.height + 1] = 1; }
            }
            // Set unconditionally, so a pick always lands in xs[0] even if another pattern marked
            // it first.
            delete[i] = 0;

            return delete;
        }

        /// <summary>
        /// Returns false when num already appears in array[0..i-1]; Action uses this to reject
        /// repeated draws.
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
        /// True for the seven listed states. A piece in any other state is never picked and never
        /// removed, even inside a pattern.
        /// </summary>
        private bool checktype(PieceManager.PieceState state)
        {
            if(state == PieceManager.PieceState.normal
                || state == PieceManager.PieceState.arrowHorizontal
                || state == PieceManager.PieceState.arrowVertical
                || state == PieceManager.PieceState.bomb
                || state == PieceManager.PieceState.rainbow
                || state == PieceManager.PieceState.eviPiece
                || state == PieceManager.PieceState.dyna)
            {
                return true;
            }
            return false;
        }

    }
}
