/*
 * Runs SupportManager's board shuffle behind a fade. The first AfterAnimation callback shuffles
 * and starts the fade-out. The second resets the mask, finishes and clears the skill-launch flag.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class ShuffleW : GameScene.Skill.SubSkill
    {
        /// <summary>
        /// Phase counter, reset to 0 by Action.
        /// </summary>
        int k;

        public override void Action(int num)
        {
            k = 0;
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().FadeIn(this);
        }
        public override void AfterAnimation()
        {
            if (k == 0)
            {
                SupportManager.support.Shuffle(true);
                SkillAnimationmanager.GetComponent<ScreenMaskManager>().FadeOut(this);
                k++;
            }
            else
            {
                SkillAnimationmanager.GetComponent<ScreenMaskManager>().init();
                FinishSkill();
                SkillManager.skillMana.isSkillLaunch = false;

            }
        }
    }

}
