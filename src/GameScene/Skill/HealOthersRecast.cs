/*
 * Passes num to the skill manager's ChangeSubRecastTurn and plays the recovery sound. It also
 * spawns three particles at the same x with rising y. The skill then ends at once and clears the
 * skill-launch flag, with no animation callback involved.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class HealOthersRecast : SubSkill
    {
        public override void Action(int num)
        {
            Manager.SkillManager.skillMana.ChangeSubRecastTurn(num);
            Manager.AudioManager.PlaySoundEffect(Manager.AudioManager.GameSe.recovery);
            Manager.PieceManager.action.InstantiateParticleTest(new Vector2(-4.85f, 1.11f), 35,-5f);
            Manager.PieceManager.action.InstantiateParticleTest(new Vector2(-4.85f, 2.51f), 35,-5f);
            Manager.PieceManager.action.InstantiateParticleTest(new Vector2(-4.85f, 4.01f), 35,-5f);
            FinishSkill();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
