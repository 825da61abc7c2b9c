/*
 * Sets the evi rate to 2 for num turns and plays the recovery sound with a particle at a fixed
 * spot. It then ends at once and clears the skill-launch flag, since nothing waits on an
 * animation.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class EviDouble: SubSkill
    {
        public override void Action(int num)
        {
            Manager.GameManager.action.eviPer = 2;
            Manager.GameManager.action.eviTurn = num;
            Manager.AudioManager.PlaySoundEffect(Manager.AudioManager.GameSe.recovery);
            Manager.PieceManager.action.InstantiateParticleTest(new Vector2(9.1f, 0.25f), 32, -5f);
            FinishSkill();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }

        public override void AfterAnimation()
        {
        }
    }
}
