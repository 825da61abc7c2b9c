/*
 * Abstract MonoBehaviour base for game-scene managers, adding only an empty protected constructor.
 */
using UnityEngine;

namespace GameScene.Manager
{
	// ------------------------------------------------------------
	// Mgrの基底クラス.
	// ------------------------------------------------------------
	public abstract class CManager : MonoBehaviour
	{
		protected CManager()
		{
		}
	}
}
