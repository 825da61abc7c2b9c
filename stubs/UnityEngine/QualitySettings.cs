// Stand-in for Unity's QualitySettings: the values are kept; no frame pacing follows from them here
// (the stand-in's frames advance by Time's fixed step).
namespace UnityEngine
{
	public sealed class QualitySettings : Object
	{
		static int s_VSyncCount = 1;

		public static int vSyncCount
		{
			get { return s_VSyncCount; }
			set { s_VSyncCount = value < 0 ? 0 : (value > 4 ? 4 : value); }
		}
	}
}
