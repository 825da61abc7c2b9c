// 2_puzzle_core がまだビルドに入っていない間だけ: KizunaStoryOpenWin.GoStory が呼ぶ三つのメンバー。
// パズルのエリア (PieceManager, AudioManager, Live2dController) が入ったらこのファイルは消す。
namespace GameScene.Manager
{
	public class PieceManager : UnityEngine.MonoBehaviour
	{
		public static PieceManager action;
		public void DeleteCache() { }
		public void DeleteParticle() { }
	}

	public class AudioManager : UnityEngine.MonoBehaviour
	{
		public static AudioManager audioManager;
		public void SeUnload() { }
	}
}

namespace multi
{
	public class Live2dController : torretroLib.SingletonMonoBehaviour<Live2dController>
	{
		public void DeleteLive2D() { }
	}
}
