/*
 * Places move gimmicks of the configured type on cells the player designates. Chosen accepts a
 * cell only when it holds a normal or eviPiece piece, ignoring i and earlier picks, and
 * MaxGettable counts such cells on the whole board. AfterChoose stores the chosen indexes and
 * count and starts the gimmick-making particle animation with this object as the callback target.
 * Each callback regenerates a gimmick at one cell and raises it; at the end FinishSkill lowers
 * those cells, clears particles, restores Playing and clears the skill-launch flag.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// 指定ペケ生成
    /// </summary>
    public class DesignationCreateMoveGimmick : SubSkillNeedInput
    {
        public GimmickManager.CreateGimmickType Type;
        private int[] xs;
        private int n;

        public DesignationCreateMoveGimmick() { }
        public override bool Chosen(int num,int i, int[] chosen)
        {
            return (PieceManager.PieceMap[num] != null) && (PieceManager.PieceMap[num].State == PieceManager.PieceState.normal ||
                PieceManager.PieceMap[num].State == PieceManager.PieceState.eviPiece);
        }
        public override int MaxGettable()
        {
            int p = 0;
            for(int i=0;i<Grid.width*Grid.height;i++)
            {
                if(PieceManager.PieceMap[i]!=null)
                if(PieceManager.PieceMap[i].State == PieceManager.PieceState.normal|| PieceManager.PieceMap[i].State == PieceManager.PieceState.eviPiece)
                {
                    p++;
                }
            }
            return p;
        }
        public override void AfterChoose(int[] chosen, int num)
        {
            // Keeps the caller's array and count; FinishSkill later lowers exactly these n cells.
            xs = chosen;
            n = num;
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesGimmickMake(xs, num, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // Splits the flat index into column xs[i] / Grid.height and row xs[i] % Grid.height
            // before placing the gimmick of Type.
            GimmickManager.RegenerationGimmick(new Vector2(xs[i] / Grid.height, xs[i] % Grid.height), Type, false);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i]);
        }

        public override void AfterAnimation()
        {
            FinishSkill();
        }

        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, n);
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
