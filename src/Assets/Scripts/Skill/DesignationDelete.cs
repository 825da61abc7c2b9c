/*
 * Destroys pieces the player designates, all with one simultaneous hit animation. Chosen accepts a
 * cell whose piece is in any of seven deletable states, including special pieces such as bombs,
 * arrows, rainbow and dyna, and ignores i and the earlier picks. MaxGettable counts the cells that
 * would pass that test. AfterChoose stores the selection and starts the simultaneous hit;
 * AfterAnimation lowers the mask, destroys each chosen piece that still exists, drops the
 * remaining pieces, then FinishSkill clears particles, restores Playing and hides the mask.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// 指定削除
    /// </summary>
    public class DesignationDelete : SubSkillNeedInput
    {
        private int[] xs;
        private int n;

        public DesignationDelete() { }

        /// <summary>
        /// Filter for a single cell: empty cells and pieces in other states are refused.
        /// </summary>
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

        /// <summary>
        /// Counts board cells that Chosen would accept, using the same seven states.
        /// </summary>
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
            xs = chosen;
            n = num;
            // The simultaneous variant plays every chosen cell's hit at once, so no per-cell
            // callback is overridden here.
            SkillAnimationmanager.GetComponent<ParticleManager>().simultaneousPiecesHit(xs, num, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int p = 0; p < n; p++)
            {
                Piece piece = PieceManager.PieceMap[xs[p]];
                // Unity's bool conversion skips pieces that are already gone, so destroying twice
                // is avoided.
                if (piece)
                {
                    piece.Destory(false,false,false,false);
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
    }
}
