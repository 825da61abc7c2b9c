/*
 * Calls SkillDamage with num on every move gimmick whose state equals State, skipping empty cells.
 * Here num is passed through to each gimmick instead of limiting how many are hit, and the skill
 * then ends with no animation.
 */
namespace GameScene.Skill
{
    public class MoveGimmickDamageNum : SubSkill
    {
        public Manager.GimmickManager.MoveGimmickState State;

        public override void Action(int num)
        {
            for (int i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.GimmickManager.moveGimmicks[i] != null)
                {
                    if (Manager.GimmickManager.moveGimmicks[i].state == State)
                    {
                        Manager.GimmickManager.moveGimmicks[i].SkillDamage(num);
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
