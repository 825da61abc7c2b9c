/*
 * Turns up to num randomly chosen normal pieces into rainbow pieces. Action picks distinct normal
 * pieces into xs and x and starts the lift and jump animations. The animation calls back
 * AfterAnimation, which converts each pick, plays the rainbow sound and finishes. FinishSkill
 * restores play state, hides the mask and clears the skill-launch flag.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class RandomPowerForRainbow : SubSkill
    {
        private int[] xs;
        private int x;

        public override void Action(int num)
        {
            int[] random = new int[num];
            int j;

            int[] can = new int[Grid.width * Grid.height];
            int n = 0;
            int i;
            for (i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null && PieceManager.PieceMap[i].State == PieceManager.PieceState.normal)
                {
                    can[n] = i;
                    n++;
                }
            }
            // Limits num to the number of normal pieces found.
            if (n <= num)
            {
                num = n;
            }
            xs = new int[num];
            x = num;

            int k = 0;
            // Draws until num distinct candidate slots are taken; repeats are discarded.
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

            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs, x);
            SkillAnimationmanager.GetComponent<AnimationManager>().PieceJump(xs, x, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < x; i++)
            {
                // Unlike the arrow and bomb conversions, the piece type is reset to none here.
                PieceManager.PieceMap[xs[i]].ChangeState(PieceManager.PieceState.rainbow, PieceManager.PieceType.none, 0);
                PieceManager.PieceMap[xs[i]].powerType = PieceManager.PowerType.rainbow;

            }
            
            AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowGet, 1);
            FinishSkill();
        }

        public override void FinishSkill()
        {
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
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
