/*
 * Sets puzScoRate to 1 plus num percent, replacing any earlier rate; num 25 gives 1.25.
 */
using System;

namespace GameScene.Skill
{
    public class ScoreUp : LeaderSkill
    {
        public ScoreUp()
        {
        }

		override public void Action(int num)
        {
            GameScene.Manager.GameManager.action.puzScoRate = 1 + (float)num / 100.0f;
		}
    }
}
