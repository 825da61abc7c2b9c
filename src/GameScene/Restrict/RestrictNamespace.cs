namespace GameScene.Restrict
{
	/// <summary>スキルの制限。外したもう一つの LeaderSkill だけが using する</summary>
	internal static class RestrictNamespace
	{
	}
}
