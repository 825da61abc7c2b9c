/*
 * Lets the player pick whole board columns, one cell per column, and clears every eligible piece
 * in them as a wave that runs row by row. Chosen rejects a cell whose column was already picked,
 * and MaxGettable counts the columns that can still be picked. AfterChoose gives each cell in a
 * picked column a wave number from its row and groups the pieces by wave in xs. The particle
 * manager calls back per wave and at the end, and AfterAnimation destroys the pieces, drops the
 * board and finishes. Cells are indexed as column * Grid.height + row.
 */
using GameScene.Manager;
using GameScene.Object;
using UnityEngine;

namespace GameScene.Skill
{
    public class DesignationDeleteColumn : SubSkillNeedInput
    {
        /// <summary>
        /// xs[k] lists the cells of wave k across all picked columns, so equal rows animate
        /// together.
        /// </summary>
        private int[][] xs;
        
        public DesignationDeleteColumn()
        {
        }

        /// <summary>
        /// Needs an eligible piece at the cell and, through check, a column not among the first i
        /// picks.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null)
            {
                return false;
            }

            PieceManager.PieceState state = PieceManager.PieceMap[num].State;
            return (state == PieceManager.PieceState.normal 
                || state == PieceManager.PieceState.arrowHorizontal 
                || state == PieceManager.PieceState.arrowVertical 
                || state == PieceManager.PieceState.bomb 
                || state == PieceManager.PieceState.rainbow
                || state == PieceManager.PieceState.eviPiece
                || state == PieceManager.PieceState.dyna)
                && check(chosen, i, num);
        }

        /// <summary>
        /// Counts columns holding at least one eligible piece; the break stops scanning a column
        /// after its first hit so each column adds at most 1.
        /// </summary>
        public override int MaxGettable()
        {
            int num = 0;
            for (int w = 0; w < Grid.width; w++)
            {
                for (int h = 0; h < Grid.height; h++)
                {
                    if (PieceManager.PieceMap[w * Grid.height + h] == null)
                    {
                        continue;
                    }

                    PieceManager.PieceState state = PieceManager.PieceMap[w * Grid.height + h].State;
                    if (state == PieceManager.PieceState.normal 
                        || state == PieceManager.PieceState.arrowHorizontal 
                        || state == PieceManager.PieceState.arrowVertical 
                        || state == PieceManager.PieceState.bomb 
                        || state == PieceManager.PieceState.rainbow
                        || state == PieceManager.PieceState.eviPiece
                        || state == PieceManager.PieceState.dyna)
                    {
                        num++;
                        break;
                    }
                }
            }

            return num++;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            int[] a = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                // Grid.height marks a cell outside every picked column, a value no wave index
                // reaches, so such cells never join a group.
                a[i] = Grid.height;
            }
            for (int j = 0; j < num; j++)
            {
                a = Delete(a, chosen[j]);
            }
            xs = new int[Grid.height][];
            // Builds one wave per row: it counts first to size xs[k], then fills it; a wave with
            // no eligible piece is an empty array.
            for (int k = 0; k < Grid.height; k++)
            {
                int l = 0;
                for (int i = 0; i < Grid.width * Grid.height; i++)
                {
                    if (a[i] == k && PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                    {
                        l++;
                    }
                }
                xs[k] = new int[l];
                l = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (a[j] == k && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                    {
                        xs[k][l] = j;
                        l++;
                    }
                }
            }
            // Passes Grid.height waves, matching the number of rows, with this object for the
            // per-wave and final callbacks.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, Grid.height, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // Wave i must lie in 0..Grid.height - 1, the range AfterChoose created.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Walks every wave and destroys what is still present, then starts the drop and
            // restores Playing through FinishSkill.
            for (int j = 0; j < Grid.height; j++)
            {
                for (int i = 0; i < xs[j].Length; i++)
                {
                    Piece r = PieceManager.PieceMap[xs[j][i]];
                    if ((bool)r)
                    {
                        r.Destory(false, false, false, false);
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
        /// Overwrites every cell of pick i's column with Grid.height - row - 1. With Grid.height 8
        /// and i = 20, column 2 covers 16..23, so 23 gets 0 and 16 gets 7, and the wave starts at
        /// the highest row index. A repeat pick of the same column writes the same values.
        /// </summary>
        private int[] Delete(int[] del, int i)
        {
            int[] a = del;
            for (int j = 0; j < Grid.height; j++)
            {
                // Integer division drops the row, giving the first index of the column.
                a[i / Grid.height * Grid.height + j] = Grid.height - j - 1;
            }
            return a;
        }

        /// <summary>
        /// Returns false if any of the first i entries of array lies in the same column as num,
        /// comparing column numbers obtained by integer division.
        /// </summary>
        private bool check(int[] array, int i, int num)
        {
            for (int j = 0; j < i; j++)
            {
                if (num / Grid.height == array[j] / Grid.height)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same seven-state test as Chosen, applied when sorting cells into waves.
        /// </summary>
        private bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal 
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
