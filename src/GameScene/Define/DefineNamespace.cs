namespace GameScene.Define
{
	/// <summary>スキルの定義。Revival (と外したもう一つの LeaderSkill) が using するが、ここの型は使っていない</summary>
	internal static class DefineNamespace
	{
	}
}
