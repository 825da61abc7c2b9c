/*
 * Shuffles the types of all normal pieces behind a fade. Action resets the phase counter k, starts
 * a fade-in that calls AfterAnimation back, and plays this object's AudioSource. The first
 * callback starts the fade-out and permutes the types. The second callback runs RuleCheck on the
 * pieces, resets the mask and finishes.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class ShuffleS : SubSkill
    {
        /// <summary>
        /// Phase counter: 0 before the shuffle, 1 once the fade-out has started.
        /// </summary>
        int k;
        AudioSource Audio;

        public override void Action(int num)
        {
            k = 0;
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().FadeIn(this);
            Audio = this.gameObject.GetComponent<AudioSource>();
            Audio.Play();
        }
        public override void AfterAnimation()
        {
            if (k == 0)
            {
                
                int[] used = new int[Grid.width * Grid.height];
                int i, j;
                int[] can = new int[Grid.width * Grid.height];
                int n = 0;
                SkillAnimationmanager.GetComponent<ScreenMaskManager>().FadeOut(this);
                k++;
                // Types are captured before any piece changes, so the permutation draws only from
                // the board as it was.
                PieceManager.PieceType[] type = new PieceManager.PieceType[Grid.width*Grid.height];
                for (j = 0; j < Grid.width*Grid.height; j++)
                {
                    if(PieceManager.PieceMap[j] != null && PieceManager.PieceMap[j].State == PieceManager.PieceState.normal)
                    {
                        can[n] = j;
                        type[n] = PieceManager.PieceMap[j].Type;
                        n++;
                    }
                }
                //assign piece type
                int l = 0;
                // Gives each normal piece at can[l] the type type[i] for a distinct i, a random
                // permutation that keeps the count of each type. Later slots may need many
                // redraws, since only n - l of the n values remain free.
                while (l < n)
                {
                    i = Random.Range(0, n);
                    if (!this.check(used, i, l))
                    {
                        continue;
                    }
                    used[l] = i;
                    PieceManager.PieceMap[can[l]].ChangeState(type[i], 0);
                    l++;
                }
            }
            else
            {
                // Walks indexes 0 to 80 and runs RuleCheck on every present piece, not only the
                // shuffled ones.
                for (int i = 0; i < 81; i++)
                {
                    if (PieceManager.PieceMap[i] != null)
                    {
                        PieceManager.PieceMap[i].RuleCheck();
                    }
                }
                SkillAnimationmanager.GetComponent<ScreenMaskManager>().init();
                FinishSkill();
            }
        }

        /// <summary>
        /// 配列内に同じ数がないか強制的にチェックする
        /// </summary>
        /// <param name="array">チェックする配列</param>
        /// <param name="num">次に配列に入れる数</param>
        /// <param name="i">配列の強制チェック数</param>
        /// <returns>
        /// true...配列になかった
        /// false...配列内にあった
        /// </returns>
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
