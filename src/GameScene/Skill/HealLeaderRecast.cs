/*
 * Passes num to the skill manager's ChangeLeaderRecastTurn and plays the recovery sound with one
 * particle at a fixed position. It then ends at once and clears the skill-launch flag.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class HealLeaderRecast : SubSkill
    {
        public override void Action(int num)
        {
            Manager.SkillManager.skillMana.ChangeLeaderRecastTurn(num);
            Manager.AudioManager.PlaySoundEffect(Manager.AudioManager.GameSe.recovery);
            Manager.PieceManager.action.InstantiateParticleTest(new Vector2(-1.2f, 0.0f), 35,-5f);
            FinishSkill();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
