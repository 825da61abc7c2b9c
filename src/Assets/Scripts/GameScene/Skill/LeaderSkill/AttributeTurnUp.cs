/*
 * On move stages only, replaces StageManager.MoveCount with num*count/100, logging the value
 * before and after.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class AttributeTurnUp : LeaderSkill
	{
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            if(StageManager.CurStageType==StageManager.StageType.move)
            {
                int count = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (StageManager.SubSkill[i].aff == Attribute)
                    {
                        count++;
                    }
                }
                Debug.Log("nは" + count);
                Debug.Log("numは" + num);
                Debug.Log("増える前のMoveCountは" + StageManager.MoveCount);
                // Integer division truncates first: num 50 with 3 matches gives 150/100 = 1, and
                // products below 100 give 0.
                StageManager.MoveCount = Mathf.FloorToInt(num * count / 100);
                Debug.Log("増えた後のMoveCountは" + StageManager.MoveCount);
            }
        }
    }
}
