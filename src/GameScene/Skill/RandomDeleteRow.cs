/*
 * Clears whole rows (cells sharing i % Grid.height) chosen at random, with each row split into
 * waves by column. Action finds every row holding at least one eligible piece, picks up to num of
 * them and gives each cell of a chosen row its column number as its wave. It then groups the
 * still-eligible pieces per wave into xs and starts the particle hit over Grid.width waves.
 * AfterEachAnimation raises one wave, and AfterAnimation destroys all grouped pieces, drops the
 * rest and finishes, both reading the xs built by Action.
 */
using GameScene.Object;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class RandomDeleteRow : SubSkill
    {
        /// <summary>
        /// xs[w] holds the grid indices of the eligible pieces in column w of the chosen rows, for
        /// w from 0 to Grid.width - 1.
        /// </summary>
        private int[][] xs;

        public RandomDeleteRow()
            : base()
        {
        }

        public override void Action(int num)
        {
            int[] randomNums = new int[num];
            int ran;
            int[] ii = new int[Grid.width * Grid.height];
            int count = 0;
            int[] del = new int[Grid.width * Grid.height];

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                // Grid.width means no wave, because Delete writes only 0..Grid.width-1.
                del[i] = Grid.width;
            }
            // ii collects row numbers. The inner loop walks one row across the columns, and the
            // break lists each row once at its first eligible piece.
            for (int i = 0; i < Grid.height; i++)
            {
                for (int j = 0; j < Grid.width; j++)
                {
                    if (PieceManager.PieceMap[j * Grid.height + i] != null && checktype(PieceManager.PieceMap[j * Grid.height + i].State))
                    {
                        ii[count] = i;
                        count++;
                        break;
                    }
                }

            }
            if (count == 0 || num == 0)
            {
                FinishSkill();
                return;
            }

            // count is a number of rows here; if no more rows qualify than num, all of them are
            // cleared.
            if (count <= num)
            {
                for (int i = 0; i < count; i++)
                {
                    del = Delete(del, ii[i]);
                }
            }
            else
            {
                for (int j = 0; j < num; )
                {
                    // ran is a position 0..count-1 in ii; repeats are redrawn, and count > num
                    // guarantees enough distinct rows.
                    ran = Random.Range(0, count);

                    if (!check(randomNums, ran, j))
                        continue;
                    del = Delete(del, ii[ran]);
                    randomNums[j] = ran;
                    j++;

                }
            }

            // Two passes per wave with the same test, one to size xs[i] and one to fill it.
            xs = new int[Grid.width][];
            for (int i = 0; i < Grid.width; i++)
            {
                int j = 0;
                for (int k = 0; k < Grid.width * Grid.height; k++)
                {
                    if (del[k] == i && PieceManager.PieceMap[k] != null && checktype(PieceManager.PieceMap[k].State))
                    {
                        j++;
                    }
                }
                xs[i] = new int[j];
                j = 0;
                for (int k = 0; k < Grid.width * Grid.height; k++)
                {
                    if (del[k] == i && PieceManager.PieceMap[k] != null && checktype(PieceManager.PieceMap[k].State))
                    {
                        xs[i][j] = k;
                        j++;
                    }
                }

            }

            // Grid.width is the number of wave arrays in xs.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, Grid.width, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // Raises only wave i's pieces; xs[i] is empty when column i has no eligible piece in
            // any chosen row.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            // All waves are destroyed together here, and cells already emptied are skipped.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < Grid.width; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Piece p = PieceManager.PieceMap[xs[i][j]];
                    if (p)
                    {
                        PieceManager.PieceMap[xs[i][j]].Destory(false, false, false, false);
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
        /// Writes, in place, wave j to the cell of row i in column j, at index i + j*Grid.height.
        /// With Grid.height 9 and i = 3, cells 3, 12, 21 and so on get waves 0, 1, 2 and so on.
        /// Rows never overlap, so plain assignment is enough.
        /// </summary>
        private int[] Delete(int[] del, int i)
        {
            int[] d = del;

            for (int j = 0; j < Grid.width; j++)
            {

                d[i + j * Grid.height] = (j);
            }
            return d;
        }

        /// <summary>
        /// Returns false when num already appears among the first i picks in array.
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
        /// Only pieces in these seven states count toward choosing a row or get cleared.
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
