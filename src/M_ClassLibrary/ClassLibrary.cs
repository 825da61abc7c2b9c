namespace M_ClassLibrary
{
	/// <summary>社内ライブラリ。GameManager が using するが、ここの型は使っていない</summary>
	internal static class ClassLibrary
	{
	}
}
