/*
 * Abstract base for scene controllers that share static references to the piece and timer
 * controller singletons.
 */
using UnityEngine;

namespace GameScene.Controller
{
	public abstract class CController : MonoBehaviour
	{
        #region Reference By GameController
        protected static PieceController Piece;
        protected static TimerController Timer;
        #endregion

        /// <summary>
        /// Call only after the Awake of PieceController and TimerController has set their action
        /// fields, or these references will be null.
        /// </summary>
        protected void Init()
        {
            Piece = PieceController.action;
            Timer = TimerController.action;
        }
        protected CController() { }
    }
}
