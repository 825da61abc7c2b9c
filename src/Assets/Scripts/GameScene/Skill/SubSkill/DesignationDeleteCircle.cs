/*
 * Lets the player pick board cells, then clears every eligible piece within Manhattan distance 2
 * of any pick, in three waves ordered by distance. Chosen and MaxGettable judge cells by piece
 * state. AfterChoose labels each cell with its distance to the nearest pick and stores the pieces
 * of each distance in xs. It then hands xs and this object to the particle manager.
 * AfterEachAnimation sends one wave to the screen mask, and AfterAnimation destroys every listed
 * piece, drops the board and calls FinishSkill to return to Playing. Cells are indexed as column *
 * Grid.height + row.
 */
using GameScene.Manager;
using GameScene.Object;
using UnityEngine;

namespace GameScene.Skill
{
    public class DesignationDeleteCircle : SubSkillNeedInput
    {
        /// <summary>
        /// Waves built by AfterChoose: xs[0] holds the picked cells, xs[1] the cells at distance 1
        /// and xs[2] those at distance 2, each in ascending index order; AfterEachAnimation and
        /// AfterAnimation read it, so they need AfterChoose to have run first.
        /// </summary>
        private int[][] xs;

        public DesignationDeleteCircle()
        {
        }

        /// <summary>
        /// Accepts a cell only if it holds a piece in one of the seven listed states; i and chosen
        /// are ignored, so the same cell or overlapping areas may be picked more than once.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null)
            {
                return false;
            }

            PieceManager.PieceState state = PieceManager.PieceMap[num].State;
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

        /// <summary>
        /// Counts the cells whose piece passes the same seven-state test as Chosen and checktype;
        /// empty cells are skipped before State is read.
        /// </summary>
        public override int MaxGettable()
        {
            int d = 0;
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] == null)
                {
                    continue;
                }

                PieceManager.PieceState pieceState = PieceManager.PieceMap[i].State;
                if (pieceState == PieceManager.PieceState.normal 
                    || pieceState == PieceManager.PieceState.arrowHorizontal 
                    || pieceState == PieceManager.PieceState.arrowVertical 
                    || pieceState == PieceManager.PieceState.bomb 
                    || pieceState == PieceManager.PieceState.rainbow
                    || pieceState == PieceManager.PieceState.eviPiece
                    || pieceState == PieceManager.PieceState.dyna)
                {
                    d++;
                }
            }
            return d;
        }

        private bool[] Delete(bool[] del, int i)
        {
            bool[] f = del;
            if (i - Grid.height >= 0)
            {
                if (i % Grid.height != 0)
                {
                    f[i - Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    f[i - Grid.height + 1] = true;
                }
                f[i - Grid.height] = true;
                if (i - 2 * Grid.height >= 0)
                {
                    f[i - 2 * Grid.height] = true;
                }
            }
            if (i < (Grid.width - 1) * Grid.height)
            {
                if (i % Grid.height != 0)
                {
                    f[i + Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    f[i + Grid.height + 1] = true;
                }
                f[i + Grid.height] = true;
                if (i < (Grid.width - 2) * Grid.height)
                {
                    f[i + 2 * Grid.height] = true;
                }
            }
            if (i % Grid.height != 0)
            {
                f[i - 1] = true;
                if (i % Grid.height != 1)
                {
                    f[i - 2] = true;
                }
            }
            if (i % Grid.height != Grid.height - 1)
            {
                f[i + 1] = true;
                if (i % Grid.height != Grid.height - 2)
                {
                    f[i + 2] = true;
                }
            }
            f[i] = true;
            return f;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            // Each entry ends as the distance from the cell to its nearest pick, and 3 marks a
            // cell outside every diamond, so a later pick can only lower a value through the "> 1"
            // and "> 2" guards.
            int[] a = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                a[i] = 3;
            }
            // With Grid.height 8 and pick 20 (column 2, row 4), cells 12, 28, 19 and 21 get 1,
            // cells 11, 13, 27, 29, 4, 36, 18 and 22 get 2, and 20 itself gets 0.
            for (int j = 0; j < num; j++)
            {
                // Neighbours in the previous column exist only when the pick is not in column 0;
                // the two-column step is nested because it also needs column 1 or higher.
                if (chosen[j] - Grid.height >= 0)
                {
                    // The row checks keep a diagonal step from wrapping into the last row of a
                    // neighbouring column, since index arithmetic alone would not stop at the
                    // column edge.
                    if (chosen[j] % Grid.height != 0 && a[chosen[j] - Grid.height - 1] > 2)
                    {
                        a[chosen[j] - Grid.height - 1] = 2;
                    }
                    if (chosen[j] % Grid.height != Grid.height - 1 && a[chosen[j] - Grid.height + 1] > 2)
                    {
                        a[chosen[j] - Grid.height + 1] = 2;
                    }
                    if (a[chosen[j] - Grid.height] > 1)
                    {
                        a[chosen[j] - Grid.height] = 1;
                    }
                    if (chosen[j] - 2 * Grid.height >= 0 && a[chosen[j] - 2 * Grid.height] > 2)
                    {
                        a[chosen[j] - 2 * Grid.height] = 2;
                    }
                }
                if (chosen[j] < (Grid.width - 1) * Grid.height)
                {
                    if (chosen[j] % Grid.height != 0 && a[chosen[j] + Grid.height - 1] > 2)
                    {
                        a[chosen[j] + Grid.height - 1] = 2;
                    }
                    if (chosen[j] % Grid.height != Grid.height - 1 && a[chosen[j] + Grid.height + 1] > 2)
                    {
                        a[chosen[j] + Grid.height + 1] = 2;
                    }
                    if (a[chosen[j] + Grid.height] > 1)
                    {
                        a[chosen[j] + Grid.height] = 1;
                    }
                    if (chosen[j] < (Grid.width - 2) * Grid.height && a[chosen[j] + 2 * Grid.height] > 2)
                    {
                        a[chosen[j] + 2 * Grid.height] = 2;
                    }
                }
                if (chosen[j] % Grid.height != 0)
                {
                    if (a[chosen[j] - 1] > 1)
                    {
                        a[chosen[j] - 1] = 1;
                    }
                    // Row 1 blocks the two-row step down, which would otherwise land on the last
                    // row of the previous column; row 0 is already excluded by the enclosing
                    // check.
                    if (chosen[j] % Grid.height != 1 && a[chosen[j] - 2] > 2)
                    {
                        a[chosen[j] - 2] = 2;
                    }
                }
                if (chosen[j] % Grid.height != Grid.height - 1)
                {
                    if (a[chosen[j] + 1] > 1)
                    {
                        a[chosen[j] + 1] = 1;
                    }
                    // Row Grid.height - 2 is excluded for the same wrap reason at the far edge.
                    if (chosen[j] % Grid.height != Grid.height - 2 && a[chosen[j] + 2] > 2)
                    {
                        a[chosen[j] + 2] = 2;
                    }
                }
                // The pick is set to 0 without a guard because no value is lower.
                a[chosen[j]] = 0;
            }

            xs = new int[3][];
            for (int k = 0; k < 3; k++)
            {
                // Counts first so each wave array can be sized exactly, then fills it in a second
                // pass with the same test; a wave with no eligible piece becomes an empty array,
                // not null.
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
            // Three waves are passed with this object, so the particle manager can call back into
            // AfterEachAnimation and AfterAnimation.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, 3, this);
        }

        public override void AfterAnimation()
        {
            // Destroys every piece from all three waves once the animation ends, then refills the
            // board.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < xs[j].Length; i++)
                {
                    Piece r = PieceManager.PieceMap[xs[j][i]];
                    // The bool conversion skips a cell whose piece is no longer present when the
                    // animation ends.
                    if ((bool)r)
                    {
                        r.Destory(false, false, false, false);
                    }
                }
            }
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }

        /// <summary>
        /// Clears the particles, puts the game back into Playing and hides the screen mask;
        /// AfterAnimation calls it after the drop has been started.
        /// </summary>
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        /// <summary>
        /// Passes wave i to the mask's PieceUp; i must be 0, 1 or 2 because xs has three entries.
        /// </summary>
        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        /// <summary>
        /// Same seven-state test as Chosen and MaxGettable, used to keep empty or other-state cells
        /// out of the waves.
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
