/*
 * Sets eviRate to 1 - num/100; num 20 gives 0.8.
 */
using GameScene.Manager;

namespace GameScene.Skill
{
	public class EviDown : LeaderSkill
	{
        public override void Action(int num)
        {
            GameManager.action.eviRate = 1 - num / 100f;
        }
    }
}
