/*
 * Skill numbers follow declaration order, Shooting 0 to SkillSwap 17, so inserting a member
 * renumbers all later ones.
 */
namespace GameScene.Skill
{
	//旧スキルの番号。SkillManager.Starter(int) が switch で使う
	public enum SkillName
	{
		Shooting,
		RandomShoot,
		DeleteHeart,
		DeleteBlock,
		DeleteCircle,
		DeleteColum,
		DeleteRow,
		DeleteV,
		DeleteX,
		DeleteCross,
		MakeArrow,
		DeleteCircumference,
		DeleteAsDrawn,
		Present,
		Cracker,
		Machinegan,
		Refresh,
		SkillSwap,
	}
}
