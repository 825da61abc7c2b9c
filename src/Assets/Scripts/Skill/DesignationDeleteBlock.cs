/*
 * Destroys the pieces around each designated cell in three rings: the cell itself, its orthogonal
 * neighbours, then its diagonal neighbours. Chosen and MaxGettable accept cells holding a piece in
 * one of seven deletable states. AfterChoose grades every board cell by its closest relation to
 * any chosen cell, keeps only cells with deletable pieces, and groups them into three arrays
 * passed to the particle hit animation. Each per-ring callback raises one group above the mask,
 * and AfterAnimation destroys all three groups, drops pieces and restores Playing.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// 指定削除
    /// </summary>
    public class DesignationDeleteBlock : SubSkillNeedInput
    {
        /// <summary>
        /// Three groups of board indexes: [0] chosen cells, [1] orthogonal neighbours, [2] diagonal
        /// neighbours; each array is sized exactly to its count.
        /// </summary>
        private int[][] xs;

        public DesignationDeleteBlock() { }

        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null) return false;
            PieceManager.PieceState s = PieceManager.PieceMap[num].State;
            if (s == PieceManager.PieceState.normal || s == PieceManager.PieceState.arrowHorizontal ||
                s == PieceManager.PieceState.arrowVertical || s == PieceManager.PieceState.bomb || s == PieceManager.PieceState.rainbow ||
                s == PieceManager.PieceState.eviPiece || s == PieceManager.PieceState.dyna)
            {
                return true;
            }
            return false;
        }

        public override int MaxGettable()
        {
            int num = 0;
            for (int i = 0;i < Grid.width * Grid.height;i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                PieceManager.PieceState s = PieceManager.PieceMap[i].State;
                if (s == PieceManager.PieceState.normal || s == PieceManager.PieceState.arrowHorizontal ||
                s == PieceManager.PieceState.arrowVertical || s == PieceManager.PieceState.bomb || s == PieceManager.PieceState.rainbow ||
                s == PieceManager.PieceState.eviPiece || s == PieceManager.PieceState.dyna)
                {
                    num++;
                }
            }
            return num;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            // Distance grade per cell, starting at 3 for untouched cells; every update only lowers
            // a grade, so a cell ends with its closest relation to any chosen cell.
            int[] strong = new int[Grid.width*Grid.height];
            for (int i = 0;i < Grid.width*Grid.height;i++)
                strong[i] = 3;
            for (int i = 0;i < num;i++)
            {
                // A non-negative index one column back means a previous column exists; the row
                // checks stop diagonals wrapping into another row range.
                if((chosen[i]-Grid.height)>=0)
                {
                    // Diagonals get grade 2 only if nothing closer is already recorded.
                    if (chosen[i] % Grid.height != 0&&strong[chosen[i] - Grid.height - 1] > 2)
                        strong[chosen[i] - Grid.height - 1] = 2;
                    if (chosen[i] % Grid.height != Grid.height - 1 && strong[chosen[i] - Grid.height +1] > 2)
                        strong[chosen[i] - Grid.height + 1] = 2;
                    if (strong[chosen[i] - Grid.height] > 1)
                        strong[chosen[i] - Grid.height] = 1;
                }
                // Only cells before the last column have a next column at +Grid.height.
                if (chosen[i] < (Grid.width-1)*Grid.height)
                {
                    if (chosen[i] % Grid.height != 0 && strong[chosen[i] + Grid.height - 1] > 2)
                        strong[chosen[i] + Grid.height-1] = 2;
                    if (chosen[i] % Grid.height != Grid.height - 1 && strong[chosen[i] + Grid.height + 1] > 2)
                        strong[chosen[i] + Grid.height + 1] = 2;
                    if (strong[chosen[i] + Grid.height] > 1)
                        strong[chosen[i] + Grid.height] = 1;
                }
                // Same-column neighbours at ±1 get grade 1, skipped at the top or bottom row so
                // they never land in an adjacent column.
                if (chosen[i] % Grid.height != 0 && strong[chosen[i] - 1] > 1)
                    strong[chosen[i] - 1] = 1;
                if (chosen[i] % Grid.height != Grid.height - 1 && strong[chosen[i] + 1] > 1)
                    strong[chosen[i] + 1] = 1;
                // Set last and unconditionally, so a chosen cell stays 0 even if an earlier pick
                // graded it 1 or 2. With a height of 8 and cell 10 chosen: 9, 11, 2 and 18 become
                // 1; 1, 3, 17 and 19 become 2.
                strong[chosen[i]] = 0;
            }
            // Counts first, then fills, so each group array has no unused slots; cells without a
            // deletable piece are left out of every group.
            xs = new int[3][];
            for(int p=0;p<3;p++)
            {
                int l = 0;
                for(int i=0;i< Grid.width * Grid.height;i++)
                {
                    if (strong[i] == p && PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                    {
                        l++;
                    }
                }
                xs[p] = new int[l];
                l = 0;
                for (int i = 0; i < Grid.width * Grid.height; i++)
                {
                    if (strong[i] == p && PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                    {
                        xs[p][l] = i;
                        l++;
                    }
                }
            }
            // Passes the three groups with a group count of 3; the callbacks then index rings 0 to
            // 2.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, 3, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int p = 0; p < 3; p++)
            {
                for(int q = 0; q<xs[p].Length; q++)
                {
                    Piece piece = PieceManager.PieceMap[xs[p][q]];
                    if (piece)
                    {
                        piece.Destory(false, false, false, false);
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

        public override void AfterEachAnimation(int i)
        {
            // i is a ring number, so the whole group is raised at once using its array length as
            // the count.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        /// <summary>
        /// Same seven deletable states as Chosen, used when filtering the rings' cells.
        /// </summary>
        private bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal||
                state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb||
                state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece||
                state == PieceManager.PieceState.dyna)
            {
                return true;
            }
            return false;
        }
    }
}
