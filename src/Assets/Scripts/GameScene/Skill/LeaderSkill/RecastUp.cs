/*
 * Adds num to recastTurn and restTurn of leader SubSkill entries, with no upper bound.
 */
using GameScene.Manager;

namespace GameScene.Skill
{
	public class RecastUp : LeaderSkill
	{
        public override void Action(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                if (StageManager.SubSkill[i].isLeader)
                {
                    StageManager.SubSkill[i].recastTurn += num;
                    StageManager.SubSkill[i].restTurn += num;
                }
            }
        }
    }
}
