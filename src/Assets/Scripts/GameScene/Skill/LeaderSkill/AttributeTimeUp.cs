/*
 * On time stages only, assigns rather than adds num*count/100 to StageManager.TimeCount.
 */
using GameScene.Manager;
using UnityEngine;
namespace GameScene.Skill
{
	public class AttributeTimeUp : LeaderSkill
	{
        public StageManager.Aff Attribute;
    public override void Action(int num)
        {
            if(StageManager.CurStageType == StageManager.StageType.time)
            {
                int count = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (StageManager.SubSkill[i].aff == Attribute)
                    {
                        count++;
                    }
                }
                // The division is integer before flooring, so num 40 with 3 matches gives 1 and
                // num 30 with 3 matches gives 0.
                StageManager.TimeCount = Mathf.FloorToInt(num * count / 100);
            }
        }
    }
}
