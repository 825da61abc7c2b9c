/*
 * Deletes up to num random pieces in the configured state. Action picks distinct matching pieces
 * into xs and x and starts a normal or powerful hit animation. The animation calls
 * AfterEachAnimation per hit and AfterAnimation at the end. AfterAnimation deletes the picks,
 * drops the board and restores play state.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class StateDelete : SubSkill
    {
        public PieceManager.PieceState state;
        /// <summary>
        /// Chooses PiecesPowerfulHit instead of PiecesHit for the animation.
        /// </summary>
        public bool powerfulHit;

        private int x;
        /// <summary>
        /// Whole-board buffer reused across runs; the first x entries are this run's picks.
        /// </summary>
        private int[] xs = new int[Grid.width * Grid.height];

        public override void Action(int num)
        {
            int[] random = new int[num];
            int j;

            int[] can = new int[Grid.width * Grid.height];
            int n = 0;
            int i;
            for (i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null && PieceManager.PieceMap[i].State == state)
                {
                    can[n] = i;
                    n++;
                }
            }
            // Never picks more pieces than are in the state.
            if (n <= num)
            {
                num = n;
            }

            int k = 0;
            while (k < num)
            {
                j = Random.Range(0, n);
                if (!this.check(random, j, k))
                {
                    continue;
                }
                xs[k] = can[j];
                random[k] = j;
                k++;
            }
            x = num;
            if (powerfulHit)
            {
                SkillAnimationmanager.GetComponent<ParticleManager>().PiecesPowerfulHit(xs, num, this);
            }
            else
            {
                SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, num, this);
            }
        }

        /// <summary>
        /// Called per hit with a position in xs; lifts that single piece.
        /// </summary>
        public override void AfterEachAnimation(int i)
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();

            for (int i = 0; i < x; i++)
            {
                // Rechecks the state, so a piece that left it during the animation is not deleted.
                if(PieceManager.PieceMap[xs[i]].State == state)
                {
                    PieceManager.PieceMap[xs[i]].SkillDelete();
                }
            }
            // Refills the board after the deletions, then restores play state.
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }


        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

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

    }
}
