/*
 * Calls SkillDamage on each move gimmick whose state is anything other than cell, then finishes at
 * once with no animation. Each visited slot is read without a null check, so it must hold a
 * gimmick.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class GimmickTestSkill : SubSkill
    {
        public override void Action(int num)
        {
            for (int x = 0; x < Object.Grid.width; x++)
            {
                for (int y = 0; y < Object.Grid.height; y++)
                {
                    if (Manager.GimmickManager.moveGimmicks[x * Object.Grid.width + y].state != Manager.GimmickManager.MoveGimmickState.cell)
                    {
                        Manager.GimmickManager.moveGimmicks[x * Object.Grid.width + y].SkillDamage();
                    }
                }
            }
            FinishSkill();
        }

        public override void AfterAnimation()
        {

        }
    }
}
