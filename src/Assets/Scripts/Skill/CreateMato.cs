/*
 * Turns up to the requested number of randomly picked plain pieces into regenerated pieces, one
 * cell per animation step. Action collects every cell whose piece is normal or eviPiece, draws
 * distinct candidates into xs with their count in x, then hands xs and this object to the
 * ParticleManager, which calls back for each cell and once at the end. AfterEachAnimation
 * regenerates one cell and lifts it above the screen mask. AfterAnimation goes straight to
 * FinishSkill, which lowers the same x cells, clears particles, returns the game to Playing and
 * clears the skill-launch flag.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// peke
    /// </summary>
    public class CreateMato : SubSkill
    {
        /// <summary>
        /// Board indexes of the picked cells in draw order, sized for the whole board so any
        /// clamped count fits; only the first x entries are meaningful.
        /// </summary>
        private int[] xs = new int[Grid.width * Grid.height];
        private int x;
        public CreateMato() { }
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
            // With fewer candidates than requested, num drops to c, so the drawing loop below can
            // always finish; with no candidates it runs zero times.
            if(c<=num)
            {
                num = c;
            }
            for (int i = 0; i < num;)
            {
                // a is a position in p, not a board index; n records positions already taken so
                // check can reject repeats, e.g. with c = 3 and n holding 2, another draw of 2 is
                // retried.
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
            // A flat index splits into column xs[i] / Grid.height and row xs[i] % Grid.height;
            // with a height of 8, index 19 becomes (2, 3).
            PieceManager.action.RegenerationPiece(xs[i] / Grid.height, xs[i] % Grid.height, new Vector3(xs[i] / Grid.height, xs[i] % Grid.height), null, 156, true);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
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
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown(xs, x);
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
