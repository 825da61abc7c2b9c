/*
 * Lets the player pick cells, then clears every eligible piece in each pick's full row and column
 * as a sequence of waves. AfterChoose gives each crossed cell a wave number, keeping the smallest
 * when lines overlap, and groups the pieces by wave in xs. There are m waves, where m is the
 * larger of Grid.width and Grid.height. The particle manager calls AfterEachAnimation per wave,
 * and AfterAnimation destroys the pieces, drops the board and finishes. Cells are indexed as
 * column * Grid.height + row.
 */
using GameScene.Manager;
using GameScene.Object;
using UnityEngine;

namespace GameScene.Skill
{
    public class DesignationDeleteCross : SubSkillNeedInput
    {
        /// <summary>
        /// xs[k] lists the cells of wave k; m is the wave count, which AfterAnimation reuses to
        /// walk xs.
        /// </summary>
        private int[][] xs;
        private int m;
        public DesignationDeleteCross() 
        {
        }

        /// <summary>
        /// Accepts only a cell with a piece in one of the seven states; picks on the same row or
        /// column are allowed.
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
        /// Counts cells passing the same seven-state test as Chosen and checktype.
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
        /// Lowers each cell of pick i's row to its column number, and each cell of its column to
        /// Grid.height - row - 1. With Grid.height 9, width 7 and i = 20 (column 2, row 2), row
        /// cells 2, 11, ..., 56 get 0..6 and column cells 18..26 get 8..0. Cell 20 keeps min(2, 6)
        /// = 2.
        /// </summary>
        private int[] Delete(int[] del, int i)
        {
            int[] f = del;
            int num = i % Grid.height;
            for (int j = 0; j < Grid.width; j++)
            {
                // Keeping the minimum lets overlapping rows and columns from several picks merge,
                // with the earliest wave winning.
                if (f[num + j * Grid.height] > j)
                {
                    f[num + j * Grid.height] = j;
                }
            }
            num = i / Grid.height;
            for (int j = 0; j < Grid.height; j++)
            {
                if (f[num * Grid.height + j] > Grid.height - j - 1)
                {
                    f[num * Grid.height + j] = Grid.height - j - 1;
                }
            }
            return f;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            int[] a = new int[Grid.width * Grid.height];
            // Row values reach Grid.width - 1 and column values reach Grid.height - 1, so the
            // larger dimension gives enough waves, and it also serves as the marker for untouched
            // cells.
            if (Grid.width > Grid.height)
            {
                m = Grid.width;
            }
            else
            {
                m = Grid.height;
            }
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                a[i] = m;
            }
            for (int j = 0; j < num; j++)
            {
                a = Delete(a, chosen[j]);
            }
            xs = new int[m][];
            // Counts, then fills, each wave in ascending index order; a wave with no eligible
            // piece is an empty array.
            for (int k = 0; k < m; k++)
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
            // Passes m waves and this object, so each index i given to AfterEachAnimation lies in
            // 0..m - 1.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, m, this);
        }

        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // The bool conversion skips cells whose piece is already gone; the drop and
            // FinishSkill follow the destruction.
            for (int j = 0; j < m; j++)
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

        /// <summary>
        /// Removes particles, returns to Playing and hides the mask.
        /// </summary>
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }
        /// <summary>
        /// Same seven-state test used when filling the waves.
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
