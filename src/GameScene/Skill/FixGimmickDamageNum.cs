/*
 * Calls SkillDamage once on every fixed gimmick whose state equals State, skipping empty cells. It
 * then finishes straight away, and because there is no animation, AfterAnimation has nothing to
 * do.
 */
namespace GameScene.Skill
{
    public class FixGimmickDamageNum : SubSkill
    {
        public Manager.GimmickManager.FixGimmickState State;

        public override void Action(int num)
        {
            for (int i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.GimmickManager.fixGimmicks[i] != null)
                {
                    if (Manager.GimmickManager.fixGimmicks[i].state == State)
                    {
                        Manager.GimmickManager.fixGimmicks[i].SkillDamage();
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
