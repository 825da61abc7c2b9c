/*
 * Sets GameManager.action.puzScoPer to 2 and puzScoTurn to num, plays a sound and a particle
 * effect, then ends at once, so AfterAnimation has nothing to do.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class ScoreDouble : GameScene.Skill.SubSkill
    {
        public override void Action(int num)
        {
            GameManager.action.puzScoPer = 2;
            GameManager.action.puzScoTurn = num;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.recovery, 1);
            PieceManager.action.InstantiateParticleTest(new Vector2(9.5f, 3.75f), 32, 0 - 5, null);
            FinishSkill();
            // The launch flag is cleared here because no animation callback follows.
            SkillManager.skillMana.isSkillLaunch = false;
        }
        public override void AfterAnimation() { }
    }
}
