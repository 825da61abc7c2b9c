/*
 * Places move gimmicks of the configured type on up to the requested number of randomly picked
 * plain pieces. Action gathers cells holding a normal or eviPiece piece, draws distinct ones into
 * xs and stores their count in x, then starts the gimmick-making particle animation with this
 * object as the callback target. Each per-cell callback regenerates a gimmick at that cell and
 * raises it above the screen mask. When the animation ends, FinishSkill lowers the same cells,
 * clears particles, restores Playing and clears the skill-launch flag.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// ペケ生成
    /// </summary>
    public class CreateMoveGimmick : SubSkill
    {
        /// <summary>
        /// Gimmick kind placed on every picked cell; public, so it is set from outside before
        /// Action runs.
        /// </summary>
        public GimmickManager.CreateGimmickType type;
        private int[] xs = new int[Grid.width * Grid.height];
        private int x;
        public CreateMoveGimmick() { }
        public override void Action(int num)
        {
            int[] n = new int[num];
            int a;
            int[] p = new int[Grid.width * Grid.height];
            int c = 0;
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null)
                {
                    if (PieceManager.PieceMap[i].State == PieceManager.PieceState.normal || PieceManager.PieceMap[i].State == PieceManager.PieceState.eviPiece)
                    {
                        p[c] = i;
                        c++;
                    }
                }
            }
            // Clamps the request to the candidate count so the distinct-draw loop terminates; zero
            // candidates mean nothing is drawn and an empty batch is animated.
            if(c<=num)
            {
                num = c;
            }
            for (int i = 0; i < num;)
            {
                // Redraws until the position in p has not been used by an earlier slot, so no cell
                // gets two gimmicks.
                a = Random.Range(0, c);
                if (!check(n, a, i))
                    continue;
                xs[i] = p[a];
                n[i] = a;
                i++;
            }
            x = num;
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesGimmickMake(xs, num, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // Column is xs[i] / Grid.height and row is xs[i] % Grid.height, matching the
            // column-major flat index used by PieceMap.
            GimmickManager.RegenerationGimmick(new Vector2(xs[i] / Grid.height, xs[i] % Grid.height), type, false);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(xs[i]);
        }

        private bool check(int[] array, int num, int i)
        {
            for (int n = 0; n < i; n++)
            {
                if (num == array[n])
                {
                    return false;
                }
            }
            return true;
        }

        public override void AfterAnimation()
        {
            FinishSkill();
        }

        public override void FinishSkill()
        {
            // Lowers exactly the x cells recorded by Action, the same ones raised one by one
            // during the animation.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, x);
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
