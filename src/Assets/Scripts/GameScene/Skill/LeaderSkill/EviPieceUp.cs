/*
 * Leader skill whose Action ignores num and changes nothing.
 */
namespace GameScene.Skill
{
	public class EviPieceUp : LeaderSkill
	{
        public override void Action(int num)
        {
            
        }
    }
}
