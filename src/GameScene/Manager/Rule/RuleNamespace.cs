namespace GameScene.Manager.Rule
{
	/// <summary>盤面のルール。Thunder, Shindo, Sloth, Sugano, TimedDynamite が using するが、ここの型は使っていない</summary>
	internal static class RuleNamespace
	{
	}
}
