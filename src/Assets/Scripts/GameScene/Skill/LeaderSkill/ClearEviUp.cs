/*
 * Leader skill whose Action ignores num and changes nothing.
 */
namespace GameScene.Skill
{
	public class ClearEviUp : LeaderSkill
	{
        public override void Action(int num)
        {

        }
    }
}
