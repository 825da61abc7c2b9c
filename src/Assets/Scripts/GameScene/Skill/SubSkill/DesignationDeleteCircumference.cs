/*
 * Lets the player pick cells, then clears in one simultaneous hit every eligible piece on a ring
 * around each pick. The ring is the border of the 5×5 square centred on the pick, minus its four
 * corners, so the pick itself and its inner ring are spared unless another pick's ring covers
 * them. AfterChoose merges the rings into a flag array and lists the hit cells in xs, with the
 * count in x. It shows them through the screen mask and particle manager, and AfterAnimation
 * destroys them, drops the board and finishes the skill. Cells are indexed as column * Grid.height
 * + row.
 */
using GameScene.Manager;
using GameScene.Object;
using UnityEngine;

namespace GameScene.Skill
{
    public class DesignationDeleteCircumference : SubSkillNeedInput
    {
        /// <summary>
        /// Number of valid entries at the front of xs; entries past x may hold indices from an
        /// earlier activation.
        /// </summary>
        private int x;
        /// <summary>
        /// Sized to the whole board because each cell is listed at most once.
        /// </summary>
        private int[] xs = new int[Grid.width * Grid.height];

        public DesignationDeleteCircumference()
        {
        }

        /// <summary>
        /// Accepts only a cell holding a piece in one of the seven listed states; repeat picks are
        /// not rejected.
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
        /// Counts cells whose piece passes the same seven-state test used by Chosen and checktype.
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
        /// <summary>
        /// Flags the 12 ring cells of pick i, with rows and columns measured from the pick. With
        /// Grid.height 8 and i = 20 (column 2, row 4), it flags 3, 4, 5 and 35, 36, 37 two columns
        /// away, and 10, 18, 26 and 14, 22, 30 two rows away.
        /// </summary>
        private bool[] Delete(bool[] del, int i)
        {
            bool[] f = del;
            // A column two back exists only from column 2 onward; the row checks inside stop the
            // ±1 row steps wrapping into another column.
            if (i - 2 * Grid.height >= 0)
            {
                if (i % Grid.height != 0)
                {
                    f[i - 2 * Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    f[i - 2 * Grid.height + 1] = true;
                }
                f[i - 2 * Grid.height] = true;
            }
            if (i < (Grid.width - 2) * Grid.height)
            {
                if (i % Grid.height != 0)
                {
                    f[i + 2 * Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    f[i + 2 * Grid.height + 1] = true;
                }
                f[i + 2 * Grid.height] = true;
            }
            // Moving two rows needs row ≥ 2 (or < Grid.height - 2 below) so the index stays in the
            // same column; the inner checks keep the ±1 column steps on the board.
            if (i % Grid.height >= 2)
            {
                if (i - Grid.height >= 0)
                {
                    f[i - Grid.height - 2] = true;
                }
                if (i < (Grid.width - 1) * Grid.height)
                {
                    f[i + Grid.height - 2] = true;
                }
                f[i - 2] = true;
            }
            if (i % Grid.height < Grid.height - 2)
            {
                if (i - Grid.height >= 0)
                {
                    f[i - Grid.height + 2] = true;
                }
                if (i < (Grid.width - 1) * Grid.height)
                {
                    f[i + Grid.height + 2] = true;
                }
                f[i + 2] = true;
            }
            return f;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            bool[] a = new bool[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                a[i] = false;
            }
            for (int j = 0; j < num; j++)
            {
                // Flags only ever turn true, so overlapping rings simply merge and the order of
                // picks does not matter.
                a = Delete(a, chosen[j]);
            }
            x = 0;
            // Collects flagged cells that still hold an eligible piece, in ascending index order.
            for (int j = 0; j < Grid.width * Grid.height; j++)
            {
                if (a[j] && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                {
                    xs[x] = j;
                    x++;
                }
            }
            // All hit cells go to the mask and the particle manager in one call, unlike the
            // wave-based variants.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs, x);
            SkillAnimationmanager.GetComponent<ParticleManager>().simultaneousPiecesHit(xs, x, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Only the first x entries belong to this activation; the bool conversion skips a
            // piece that is gone.
            for (int i = 0; i < x; i++)
            {
                Piece a = PieceManager.PieceMap[xs[i]];
                if ((bool)a)
                {
                    a.Destory(false, false, false, false);
                }
            }
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }

        /// <summary>
        /// Clears particles, restores Playing and hides the mask; called at the end of
        /// AfterAnimation.
        /// </summary>
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        /// <summary>
        /// Same seven-state test as Chosen, applied to each flagged cell.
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
