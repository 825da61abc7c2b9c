/*
 * Turns mouse drags into piece swaps during play. Each frame in Playing state, it runs the
 * selector and asks the support manager to check whether a swap is possible. In Lose or Skill
 * state, it waits for continue instead. On mouse down, the piece under the cursor becomes the
 * pointer. If its name does not match a piece or gimmick name, it is dropped. While the button is
 * held, any other piece reached becomes the selected one. A gimmick child is swapped for its
 * parent object, and a gimmick_piece whose first child is not a gimmick sets a flag passed to the
 * distance check. When that check passes, the rule check runs on the pair. Either way, both picks
 * are cleared, so one drag makes at most one swap attempt until a new press.
 */
using System;
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Controller
{
	public class PieceController : CController
	{
	    public static PieceController action;

	    public static int TapPieceCordinate { get; private set; }
        /// <summary>
        /// Passed to DistanceChecker; true when either side is a gimmick_piece whose first child is
        /// not a recognized gimmick.
        /// </summary>
        private bool pieceGimCheck = false;
	    /// <summary>
	    /// True from mouse down until mouse up, so drags only count when they started with a press
	    /// this component saw.
	    /// </summary>
	    private bool ishold = false;

	    private GameObject pointer;
	    private GameObject selected;

	    private PieceManager pieceM;
        
		private void Awake()
		{
			action = this;
		}
		
		private void Start()
		{
			pieceM = PieceManager.action;
		}


	    private void Update()
        {
            // No input is read until the game has started.
            if (!GameManager.GameStartFlag)
                return;
	        if (GameManager.CheckState(GameState.Playing)) {
                pieceSelector();
                
                SupportManager.support.CheckSwapable();
            }          
            else if (GameManager.CheckState(GameState.Lose))
                 SupportManager.support.WaitForContinue();
            else if (GameManager.CheckState(GameState.Skill))
                SupportManager.support.WaitForContinue();

        }

        private void pieceSelector() {

            if (Input.GetMouseButtonDown(0))
            {
                ishold = true;
                SupportManager.support.StopAnimation();
                // Keeps an existing pointer, so only the first hit from a press is used.
                if (pointer == null)
                {
                    pointer = pieceM.pieceTouchChecker(Input.mousePosition);
                }
                // A hit whose name matches no piece or gimmick pattern is discarded.
                if (pointer != null
                    && !pointer.gameObject.name.Contains("Piece") && !CheckGimmickPiece(pointer) &&
                    !pointer.gameObject.name.Contains("gimmick_piece"))
                {
                    pointer = null;
                }
            }
            else if (Input.GetMouseButton(0) && ishold) 
            {
	            if (pointer != null)
	            {
		            selected = pieceM.pieceTouchChecker(Input.mousePosition);
		            if (selected != null)
		            {
			            // A drag that stays on the pointer piece, or reaches an object with no
			            // matching name, does nothing and keeps the pointer for later frames.
			            if (pointer != selected 
			                &&
			                (
				                CheckGimmickPiece(selected) 
				                ||
				                selected.gameObject.name.Contains("Piece")
				                ||
				                selected.gameObject.name.Contains("gimmick_piece")
			                )
			            )
			            {

				            // Reset for each pair, then set by either side below.
				            pieceGimCheck = false;
				            // point의 상황
				            if (pointer != null && CheckGimmickPiece(pointer))
				            {
					            // A gimmick object found by touch is a child, so its parent is
					            // used as the piece being swapped.
					            pointer = pointer.transform.parent.gameObject;
				            }
				            else if (pointer != null && pointer.gameObject.name.Contains("gimmick_piece"))
				            {
					            if (CheckGimmickPiece(pointer.transform.GetChild(0).gameObject))
					            {
						            pointer = pointer.transform.GetChild(0).transform.parent.gameObject;
					            }
					            else
					            {
						            pieceGimCheck = true;
					            }
				            }



				            // select의 상황
				            if (selected != null && CheckGimmickPiece(selected))
				            {
					            selected = selected.transform.parent.gameObject;
				            }
				            else if (selected != null && selected.gameObject.name.Contains("gimmick_piece"))
				            {
					            if (CheckGimmickPiece(selected.transform.GetChild(0).gameObject))
					            {
						            selected = selected.transform.GetChild(0).transform.parent.gameObject;
					            }
					            else
					            {
						            pieceGimCheck = true;
					            }
				            }

				            // On success, the rule check runs; the picks are cleared in both
				            // branches, so a failed pairing needs a new press.
				            if (pieceM.DistanceChecker(pointer, selected, pieceGimCheck))
				            {
					            pieceM.RuleChecker(pointer, selected);
					            pointer = null;
					            selected = null;
				            }
				            else
				            {
					            pointer = null;
					            selected = null;
				            }
			            }
		            }
	            }
	            
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Clears the pointer and hold flag, so the next drag starts over.
                pointer = null;
                ishold = false;
            }
        }

        /// <summary>
        /// Recognizes gimmick objects by name substrings only; for example, an object named
        /// "Clock_1" counts as a gimmick.
        /// </summary>
        private bool CheckGimmickPiece(GameObject selected)
        {
            if(selected.gameObject.name.Contains("key")
                || selected.gameObject.name.Contains("dynamite_piece")
                || selected.gameObject.name.Contains("Donut")
                || selected.gameObject.name.Contains("Clock")
                || selected.gameObject.name.Contains("evi_block")
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the object's Piece component is in the key state; GetComponent
        /// returning null would throw.
        /// </summary>
        private bool keyChecker(GameObject obj)
        {
            Piece piece = obj.GetComponent<Piece>();
		    if (piece.State == PieceManager.PieceState.key)
            {
                return true;
            }
            return false;
        }
    }
}
