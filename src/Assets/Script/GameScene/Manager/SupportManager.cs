/*
 * Keeps a 9x9 integer snapshot of the board. It uses the snapshot to find a move the player can
 * make, to show that move as a hint after 5 idle seconds, and to reshuffle piece types when no
 * move is left. getMapData copies piece types and wall sides from PieceManager and GimmickManager
 * into myPieceMap and myWallMap. PiecesChecker, onePieceChecker, getTheDiffentPiece and
 * getThePiecesList search that snapshot for a swap that lines up three, and CheckPowerPiece looks
 * for a usable power piece. Whatever is found lands in myCheckedPieces, which StartAnimation and
 * StopAnimation use to run the hint animation. Shuffle fills myPieceMap with random types until
 * the search finds a move, then applies them to the real pieces.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using torretroLib;
using multi;
using GameScene.Object;
using UnityEngine;
using UnityEngine.UI;

namespace GameScene.Manager
{
	/// <summary>
	/// Inherits the static width and height used in the bounds checks. Cell indices are i = a * 9 +
	/// b, with a = i / 9 and b = i % 9, and many loops use the literals 9 and 81, so width and
	/// height must both be 9 for the checks to agree.
	/// </summary>
	public class SupportManager : GameScene.Object.Grid
	{
		/// <summary>
		/// Pauses the game, plans a new random board in myPieceMap and applies it. When skill is
		/// true, the shuffle overlay stays hidden and the types are applied at once, and this path
		/// does not set the state back to Playing. Otherwise changePiecesAuto applies the types
		/// over time and restores Playing at its end.
		/// </summary>
		public void Shuffle(bool skill = false)
		{
			global::UnityEngine.Debug.Log("Shuffle");
			GameManager.SetState(GameState.Pause);
			if (!skill)
			{
				this.shuffelImage.enabled = true;
				this.shuffelBackGround.enabled = true;
			}
			AudioManager.PlaySoundEffect(AudioManager.GameSe.shuffle, 1f);
			// Stops the current hint while myCheckedPieces still names the animating pieces,
			// because the search below replaces it.
			this.StopAnimation();
			// Clearing every cell to -1 makes the first PiecesChecker call find nothing, so the
			// loop always runs FixPiecesSmartly at least once before a board is accepted.
			for (int i = 0; i < GameScene.Object.Grid.width * GameScene.Object.Grid.height; i++)
			{
				this.myPieceMap[i / 9, i % 9] = -1;
			}
			// Generates random boards, with no count limit, until one has a move. The search reads
			// the myWallMap left by the last getMapData call.
			while (!this.PiecesChecker(false))
			{
				global::UnityEngine.Debug.Log("Shuffle!!!");
				this.FixPiecesSmartly();
			}
			if (skill)
			{
				this.PiecesChangeAnimationForSkill();
			}
			else
			{
				this.PiecesChangeAnimation();
			}
		}

		/// <summary>
		/// Marks a pending continue. The next CheckSwapable call restarts the 5-second hint
		/// countdown from that moment and clears the mark.
		/// </summary>
		public void WaitForContinue()
		{
			this.isWaitingContinue = true;
			this.lastTapTime = Time.time;
		}

		/// <summary>
		/// Each call drives the hint timer. While the game is in the Skill state, the timer stays
		/// reset and the hint stays stopped; on the first call after returning to Playing, the move
		/// check reruns through CheckSwapableImmidiately. Once more than 5 seconds have passed
		/// since lastTapTime with no hint playing, the hint starts and the timer resets.
		/// </summary>
		public void CheckSwapable()
		{
			if (GameManager.CheckState(GameState.Skill))
			{
				this.isLeaderSkillON = true;
				this.lastTapTime = Time.time;
				if (this.isAnimating)
				{
					this.StopAnimation();
				}
			}
			// isLeaderSkillON remembers that a skill ran, so the check runs once on the switch
			// back to Playing rather than on every call.
			if (this.isLeaderSkillON && GameManager.CheckState(GameState.Playing))
			{
				this.isLeaderSkillON = false;
				this.CheckSwapableImmidiately();
			}
			if (this.isWaitingContinue)
			{
				this.lastTapTime = Time.time;
				this.isWaitingContinue = false;
			}
			// Example: lastTapTime 10.0 and Time.time 15.2 give 5.2 > 5, so the hint starts and
			// lastTapTime becomes 15.2.
			if (Time.time - this.lastTapTime > 5f && !this.isAnimating && !this.isWaitingContinue)
			{
				Debug.Log("CheckSwapable");
				this.StartAnimation();
				this.lastTapTime = Time.time;
			}
		}

		/// <summary>
		/// StartCoroutine runs WaitForCheckShuffle up to its first yield before returning. When a
		/// shuffle is needed it starts without any yield, so it has already begun by the log line.
		/// </summary>
		public void CheckSwapableImmidiately()
		{
			this.StopAnimation();
			base.StartCoroutine(this.WaitForCheckShuffle());
			Debug.Log("CheckSwapableImmidiately");
			this.lastTapTime = Time.time;
		}

		/// <summary>
		/// Acts on what the checks find. If a swap move exists, nothing else happens. If only a
		/// power-piece move exists, it stops. If CheckPattern fails and the stage type is not evi,
		/// it waits for the Live2D motion plus 0.5 seconds and ends the game through
		/// GameOverProcess. In every other case, including a failed CheckPattern on evi, it
		/// shuffles.
		/// </summary>
		private IEnumerator WaitForCheckShuffle()
		{
			// Must run first, because PiecesChecker and CheckOnePowerPiece read the myPieceMap and
			// myWallMap filled here.
			this.getMapData();
			if (!this.PiecesChecker(true))
			{
				if (this.CheckPowerPiece())
				{
					yield break;
				}
				if (!this.CheckPattern() && StageManager.CurStageType != StageManager.StageType.evi)
				{
					yield return new WaitForSeconds(SingletonMonoBehaviour<Live2dController>.Instance.live2DMotionDuration + 0.5f);
					GameOverProcess.action.QuitGame();
					global::UnityEngine.Debug.Log("GameOver!!!!!!!!!!");
					yield break;
				}
				global::UnityEngine.Debug.Log("SetStateToCannotSwap");
				this.Shuffle(false);
			}
			yield break;
		}

		/// <summary>
		/// Starts the hint after a 2-second delay.
		/// </summary>
		private IEnumerator waitForShowSupport()
		{
			yield return new WaitForSeconds(2f);
			this.StartAnimation();
			yield break;
		}

		/// <summary>
		/// Restarts the idle countdown 2 seconds after it is started.
		/// </summary>
		private IEnumerator waitForSkillDone()
		{
			yield return new WaitForSeconds(2f);
			this.lastTapTime = Time.time;
			yield break;
		}

		/// <summary>
		/// Logs myPieceMap as text. Each text row is one second-index value, from 8 down to 0, and
		/// within a row the first index runs from 0 to 8. Entries other than -1 get two extra
		/// leading spaces.
		/// </summary>
		private void PrintMap()
		{
			string text = string.Empty;
			for (int i = 8; i >= 0; i--)
			{
                for (int j = 0; j < 9; j++)
                {
                    if (this.myPieceMap[j, i] == -1)
                    {
                        text = text + this.myPieceMap[j, i] + " ";
                    }
                    else
                    {
                        string str = text;
                        text = str + "  " + this.myPieceMap[j, i] + " ";
                    }
                }
                text += "\n";
			}
			global::UnityEngine.Debug.Log(text);
		}

		/// <summary>
		/// Rebuilds both snapshots for all 81 cells. In myPieceMap, -1 means no piece or a state
		/// not listed in movableStates. Codes 0 to 5 are the type of a piece in a listed state, in
		/// typeCollection order, and -2 is a listed state with any other type. A state-6 piece gets
		/// its type code plus offsetNum (50 to 55), so it can complete a line but is never picked
		/// to move.
		/// </summary>
		private void getMapData()
		{
			for (int i = 0; i < 81; i++)
			{
				this.myPieceMap[i / 9, i % 9] = -1;
				this.myWallMap[i / 9, i % 9] = -1;
				if (PieceManager.PieceMap[i] != null)
				{
					int num = 0;
					int num2 = (int)PieceManager.PieceMap[i].State;
					// movableStates has no key for state 6, so this branch is the only way a
					// state-6 piece gets a code; a state-6 piece of any other type stays -1.
					if (num2 != 6)
					{
						if (!this.movableStates.TryGetValue(num2.ToString(), out num))
						{
							this.myPieceMap[i / 9, i % 9] = -1;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.aoyama)
						{
							this.myPieceMap[i / 9, i % 9] = 0;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.seki)
						{
							this.myPieceMap[i / 9, i % 9] = 1;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.natsume)
						{
							this.myPieceMap[i / 9, i % 9] = 2;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.imaoji)
						{
							this.myPieceMap[i / 9, i % 9] = 3;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.watabe)
						{
							this.myPieceMap[i / 9, i % 9] = 4;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.yui)
						{
							this.myPieceMap[i / 9, i % 9] = 5;
						}
						else
						{
							this.myPieceMap[i / 9, i % 9] = -2;
						}
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.aoyama)
					{
						this.myPieceMap[i / 9, i % 9] = 50;
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.seki)
					{
						this.myPieceMap[i / 9, i % 9] = 51;
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.natsume)
					{
						this.myPieceMap[i / 9, i % 9] = 52;
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.imaoji)
					{
						this.myPieceMap[i / 9, i % 9] = 53;
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.watabe)
					{
						this.myPieceMap[i / 9, i % 9] = 54;
					}
					else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.yui)
					{
						this.myPieceMap[i / 9, i % 9] = 55;
					}
				}
				// The search reads a wall Type as the blocked side of the cell: 1 faces first
				// index +1, 3 faces first index -1, 2 faces second index +1 and 4 faces second
				// index -1.
				if (GimmickManager.fixGimmicks[i].state == GimmickManager.FixGimmickState.wall)
				{
					this.myWallMap[i / 9, i % 9] = GimmickManager.fixGimmicks[i].Type;
				}
				else
				{
					this.myWallMap[i / 9, i % 9] = -1;
				}
			}
		}

		/// <summary>
		/// Tests cell i as the start of a three-cell window, first along the first index (i, i+9,
		/// i+18) and then along the second (i, i+1, i+2). A window qualifies when two of its cells
		/// match and the third can be swapped for a neighbour of that type. On the first such
		/// window, the larger of two candidate hints is stored in myCheckedPieces and the method
		/// returns true. It returns false for an empty cell or when neither window yields a move.
		/// </summary>
		private bool onePieceChecker(int i)
		{
			int num = i / 9;
			int num2 = i % 9;
			if (this.myPieceMap[num, num2] != -1)
			{
				int num3 = 0;
				int[] first = new int[7]
				{
					-1,
					-1,
					0,
					0,
					0,
					0,
					-1
				};
				for (int j = 0; j < 2; j++)
				{
					num3 = 0;
					// A window that would pass the edge leaves num3 at 0, which means skip.
					// Example: i = 65 (first index 7, second index 2) fails 7 < 7, so only the
					// window 65, 66, 67 is tried.
					if (num < GameScene.Object.Grid.width - 2 && j == 0)
					{
						num3 = i + 2 * GameScene.Object.Grid.width;
					}
					if (num2 < GameScene.Object.Grid.height - 2 && j == 1)
					{
						num3 = i + 2;
					}
					if (num3 != 0)
					{
						// first[0] stays -1 unless getTheDiffentPiece found a matching pair and an
						// odd cell that may be swapped out.
						first = this.getTheDiffentPiece(i, num3);
						if (first[0] != -1)
						{
							// Flag 0 tries the neighbour slots in order 0 to 3 and flag 1 in
							// reverse, so the two results can differ in which neighbour moves in.
							SupportManager.checkedPiece thePiecesList = this.getThePiecesList(first, i, j, num3, 0);
							SupportManager.checkedPiece thePiecesList2 = this.getThePiecesList(first, i, j, num3, 1);
							// The old hint is stopped before myCheckedPieces is overwritten,
							// because StopAnimation walks the stored piece list.
							this.StopAnimation();
							if (thePiecesList == null && thePiecesList2 != null)
							{
								this.myCheckedPieces = thePiecesList2;
								return true;
							}
							if (thePiecesList != null && thePiecesList2 == null)
							{
								this.myCheckedPieces = thePiecesList;
								return true;
							}
							// When both results exist, the one with more pieces wins; on a tie the
							// reversed-order result is kept.
							if (thePiecesList != null && thePiecesList2 != null)
							{
								if (thePiecesList.pieces.Count > thePiecesList2.pieces.Count)
								{
									this.myCheckedPieces = thePiecesList;
									return true;
								}
								this.myCheckedPieces = thePiecesList2;
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the array from getTheDiffentPiece and picks the first neighbour slot whose cell
		/// holds the pair's type, has no wall facing the odd cell and is not state 6. It returns a
		/// hint listing the pair, that neighbour and any further pieces the swap would also line
		/// up, or null if no neighbour qualifies. itor is 0 for a window along the first index and
		/// 1 for one along the second; nextPos is the window's far end.
		/// </summary>
		private SupportManager.checkedPiece getThePiecesList(int[] result, int i, int itor, int nextPos, int flag)
		{
			for (int j = 0; j < 4; j++)
			{
				int num = j;
				if (flag == 1)
				{
					num = 3 - j;
				}
				// A 0 slot means getTheDiffentPiece ruled that direction out. The > -1 test then
				// drops empty (-1) and unknown-type (-2) cells.
				if (result[2 + num] != 0)
				{
					if (this.myPieceMap[result[2 + num] / 9, result[2 + num] % 9] > -1)
					{
						// Equal codes, or codes exactly 50 apart, count as the same type, so code
						// 2 matches code 52.
						if ((this.myPieceMap[result[1] / 9, result[1] % 9] == this.myPieceMap[result[2 + num] / 9, result[2 + num] % 9]) || (Mathf.Abs(this.myPieceMap[result[1] / 9, result[1] % 9] - this.myPieceMap[result[2 + num] / 9, result[2 + num] % 9]) == offsetNum))
						{
							// Each neighbour is rejected if its own wall faces the odd cell. That
							// means wall 4 for the slot at second index +1 (num 0), wall 2 for -1
							// (num 1), wall 1 for first index -1 (num 2), and wall 3 for +1 (num
							// 3).
							if (num == 0 && this.myWallMap[result[2 + num] / 9, result[2 + num] % 9] == 4)
							{
								continue;
							}
							if (num == 1 && this.myWallMap[result[2 + num] / 9, result[2 + num] % 9] == 2)
							{
								continue;
							}
							if (num == 2 && this.myWallMap[result[2 + num] / 9, result[2 + num] % 9] == 1)
							{
								continue;
							}
							if (num == 3 && this.myWallMap[result[2 + num] / 9, result[2 + num] % 9] == 3)
							{
								continue;
							}
							// A state-6 piece (code 50 or more) cannot move in, even when its type
							// matches.
							if (this.myPieceMap[result[2 + num] / 9, result[2 + num] % 9] >= offsetNum)
							{
								continue;
							}
							this.checkedPieces[0] = result[1];
							this.checkedPieces[1] = result[2 + num];
							this.checkedPieces[2] = result[6];
							this.checkedPieces[3] = i;
							SupportManager.checkedPiece checkedPiece = new SupportManager.checkedPiece();
							checkedPiece.pieces.Add(result[1]);
							checkedPiece.pieces.Add(result[2 + num]);
							checkedPiece.pieces.Add(result[6]);
							checkedPiece.checkBeginPos = i;
							checkedPiece.targetType = this.myPieceMap[result[1] / 9, result[1] % 9];
							// Four walkers start at the odd cell: flag2 toward first index -1,
							// flag3 toward +1, flag4 toward second index +1 and flag5 toward -1.
							// The walker pointing at the incoming neighbour is switched off, since
							// that cell empties in the swap.
							bool flag2 = true;
							bool flag3 = true;
							bool flag4 = true;
							bool flag5 = true;
							int num2 = result[0] / 9;
							int num3 = result[0] % 9;
							int num4 = result[0] / 9;
							int num5 = result[0] % 9;
							int num6 = result[0] / 9;
							int num7 = result[0] % 9;
							int num8 = result[0] / 9;
							int num9 = result[0] % 9;
							int[] array = new int[2]
							{
								-1,
								-1
							};
							int[] array2 = new int[2]
							{
								-1,
								-1
							};
							int[] array3 = new int[2]
							{
								-1,
								-1
							};
							int[] array4 = new int[2]
							{
								-1,
								-1
							};
							int num10 = 0;
							int num11 = 0;
							int num12 = 0;
							int num13 = 0;
							if (num == 2)
							{
								flag2 = false;
							}
							else if (num == 3)
							{
								flag3 = false;
							}
							else if (num == 1)
							{
								flag5 = false;
							}
							else if (num == 0)
							{
								flag4 = false;
							}
							// Along the window's own axis, the two walkers restart at the window
							// ends (i and nextPos) and add every further match, lengthening the
							// line. Across the axis, the walkers stay at the odd cell and add
							// pieces only in pairs, because a crossing line needs two more
							// matches; a single match followed by a stop adds nothing.
							if (itor == 0)
							{
								num2 = i / 9;
								num3 = i % 9;
								num4 = nextPos / 9;
								num5 = nextPos % 9;
							}
							if (itor == 1)
							{
								num6 = i / 9;
								num7 = i % 9;
								num8 = nextPos / 9;
								num9 = nextPos % 9;
							}
							// Each walker takes one step per round until all have stopped. A
							// walker stops at the board edge, at a wall on its current cell's exit
							// side, at a -1 cell, at a cell whose wall faces back, or at a
							// different type.
							while (flag2 || flag3 || flag4 || flag5)
							{
								if (flag2)
								{
									if (num2 == 0 || this.myWallMap[num2, num3] == 3)
									{
										flag2 = false;
									}
									else
									{
										num2--;
										if (this.myPieceMap[num2, num3] != -1 && this.myWallMap[num2, num3] != 1)
										{
											if (this.myPieceMap[num2, num3] == checkedPiece.targetType)
											{
												if (itor == 0)
												{
													checkedPiece.pieces.Add(num2 * 9 + num3);
												}
												else
												{
													array[num10] = num2 * 9 + num3;
													num10++;
													if (num10 == 2)
													{
														checkedPiece.pieces.Add(array[0]);
														checkedPiece.pieces.Add(array[1]);
														flag2 = false;
													}
												}
											}
											else
											{
												flag2 = false;
											}
										}
										else
										{
											flag2 = false;
										}
									}
								}
								if (flag3)
								{
									if (num4 == 8 || this.myWallMap[num4, num5] == 1)
									{
										flag3 = false;
									}
									else
									{
										num4++;
										if (this.myPieceMap[num4, num5] != -1 && this.myWallMap[num4, num5] != 3)
										{
											if (this.myPieceMap[num4, num5] == checkedPiece.targetType)
											{
												if (itor == 0)
												{
													checkedPiece.pieces.Add(num4 * 9 + num5);
												}
												else
												{
													array2[num11] = num4 * 9 + num5;
													num11++;
													if (num11 == 2)
													{
														checkedPiece.pieces.Add(array2[0]);
														checkedPiece.pieces.Add(array2[1]);
														flag3 = false;
													}
												}
											}
											else
											{
												flag3 = false;
											}
										}
										else
										{
											flag3 = false;
										}
									}
								}
								if (flag4)
								{
									if (num9 == 8 || this.myWallMap[num8, num9] == 2)
									{
										flag4 = false;
									}
									else
									{
										num9++;
										if (this.myPieceMap[num8, num9] != -1 && this.myWallMap[num8, num9] != 4)
										{
											if (this.myPieceMap[num8, num9] == checkedPiece.targetType)
											{
												if (itor == 1)
												{
													checkedPiece.pieces.Add(num8 * 9 + num9);
												}
												else
												{
													array3[num12] = num8 * 9 + num9;
													num12++;
													if (num12 == 2)
													{
														checkedPiece.pieces.Add(array3[0]);
														checkedPiece.pieces.Add(array3[1]);
														flag4 = false;
													}
												}
											}
											else
											{
												flag4 = false;
											}
										}
										else
										{
											flag4 = false;
										}
									}
								}
								if (flag5)
								{
									if (num7 == 0 || this.myWallMap[num6, num7] == 4)
									{
										flag5 = false;
									}
									else
									{
										num7--;
										if (this.myPieceMap[num6, num7] != -1 && this.myWallMap[num6, num7] != 2)
										{
											if (this.myPieceMap[num6, num7] == checkedPiece.targetType)
											{
												if (itor == 1)
												{
													checkedPiece.pieces.Add(num6 * 9 + num7);
												}
												else
												{
													array4[num13] = num6 * 9 + num7;
													num13++;
													if (num13 == 2)
													{
														checkedPiece.pieces.Add(array4[0]);
														checkedPiece.pieces.Add(array4[1]);
														flag5 = false;
													}
												}
											}
											else
											{
												flag5 = false;
											}
										}
										else
										{
											flag5 = false;
										}
									}
								}
							}
							return checkedPiece;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans every cell from a random offset, wrapping round, and returns true at the first
		/// cell where onePieceChecker finds a move, so repeated calls can hint different moves.
		/// Example: with 81 cells and offset 40, it checks 40 to 80 and then 0 to 39.
		/// </summary>
		private bool PiecesChecker(bool willClearMyPieceMap = false)
		{
			int num = GameScene.Object.Grid.width * GameScene.Object.Grid.height;
			int num2 = UnityEngine.Random.Range(0, num);
			for (int i = 0; i < num; i++)
			{
				if (this.onePieceChecker((i + num2) % num))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Examines a window's three cells (firstId, middle, lastId) and finds the one that differs
		/// from a matching pair. Returns a 7-slot array: [0] is the odd cell, [1] and [6] are the
		/// pair, and [2] to [5] are the odd cell's neighbours at second index +1, second index -1,
		/// first index -1 and first index +1, each 0 when ruled out. The default array, with [0] =
		/// -1, means no usable odd cell.
		/// </summary>
		private int[] getTheDiffentPiece(int firstId, int lastId)
		{
			int[] array = new int[7]
			{
				-1,
				-1,
				0,
				0,
				0,
				0,
				-1
			};
			int[] array2 = new int[7]
			{
				-1,
				-1,
				0,
				0,
				0,
				0,
				-1
			};
			// The middle cell is the average of the ends: (0 + 18) / 2 = 9 for a first-index
			// window, and (0 + 2) / 2 = 1 for a second-index one.
			int num = (lastId + firstId) / 2;
			if (this.myPieceMap[firstId / 9, firstId % 9] == -1 || this.myPieceMap[num / 9, num % 9] == -1 || this.myPieceMap[lastId / 9, lastId % 9] == -1)
			{
				return array2;
			}
			int num2 = -1;
			int num3 = this.myPieceMap[firstId / 9, firstId % 9];
			int num4 = this.myPieceMap[num / 9, num % 9];
			int num5 = this.myPieceMap[lastId / 9, lastId % 9];
			// num2 names the odd cell. It is 2 when first and middle match (last is odd), 1 when
			// first and last match (middle is odd), and 0 when middle and last match (first is
			// odd). If no two cells match, a single swap cannot complete the window.
			if (num3 == num4 || Mathf.Abs(num3 - num4) == offsetNum)
			{
				num2 = 2;
			}
			else if (num3 == num5 || Mathf.Abs(num3 - num5) == offsetNum)
			{
				num2 = 1;
			}
			else
			{
				if (num4 != num5 && Mathf.Abs(num4 - num5) != offsetNum)
				{
					return array2;
				}
				num2 = 0;
			}
			bool flag = false;
			// A difference of 18 divides by 9 and a difference of 2 does not, so flag is true only
			// for windows along the first index.
			if ((lastId - firstId) % 9 == 0)
			{
				flag = true;
			}
			switch (num2)
			{
			case 0:
				// A pair coded -2 (unknown type) never forms the base of a move; each case checks
				// one of its pair cells for this.
				if (this.myPieceMap[num / 9, num % 9] == -2)
				{
					return array2;
				}
				// The 1 and 0 values in slots 2 to 5 enable or disable neighbours. A neighbour
				// inside the window on its axis is disabled, so when the middle is odd, both axis
				// neighbours are disabled because they are the pair.
				if (flag)
				{
					array = new int[7]
					{
						firstId,
						num,
						1,
						1,
						1,
						0,
						lastId
					};
				}
				else
				{
					array = new int[7]
					{
						firstId,
						num,
						0,
						1,
						1,
						1,
						lastId
					};
				}
				break;
			case 1:
				if (this.myPieceMap[firstId / 9, firstId % 9] == -2)
				{
					return array2;
				}
				if (flag)
				{
					array = new int[7]
					{
						num,
						firstId,
						1,
						1,
						0,
						0,
						lastId
					};
				}
				else
				{
					array = new int[7]
					{
						num,
						firstId,
						0,
						0,
						1,
						1,
						lastId
					};
				}
				break;
			case 2:
				if (this.myPieceMap[firstId / 9, firstId % 9] == -2)
				{
					return array2;
				}
				if (flag)
				{
					array = new int[7]
					{
						lastId,
						firstId,
						1,
						1,
						0,
						1,
						num
					};
				}
				else
				{
					array = new int[7]
					{
						lastId,
						firstId,
						1,
						0,
						1,
						1,
						num
					};
				}
				break;
			}
			// A state-6 odd cell (code 50 or more) cannot be swapped out, so the window is
			// rejected.
			if (this.myPieceMap[array[0] / 9, array[0] % 9] >= offsetNum)
			{
				return array2;
			}
			int num6 = array[0] / 9;
			int num7 = array[0] % 9;
			// Each enabled slot becomes a neighbour index if that neighbour is on the board and
			// the odd cell has no wall on that side; otherwise it becomes 0. Example: odd cell 40
			// with slot 2 enabled and no wall 2 gives array[2] = 41.
			if (num7 + 1 < GameScene.Object.Grid.height && array[2] == 1)
			{
				if (this.myWallMap[num6, num7] == 2)
				{
					array[2] = 0;
				}
				else
				{
					array[2] = array[0] + 1;
				}
			}
			else
			{
				array[2] = 0;
			}
			if (num7 - 1 >= 0 && array[3] == 1)
			{
				if (this.myWallMap[num6, num7] == 4)
				{
					array[3] = 0;
				}
				else
				{
					array[3] = array[0] - 1;
				}
			}
			else
			{
				array[3] = 0;
			}
			if (num6 - 1 >= 0 && array[4] == 1)
			{
				if (this.myWallMap[num6, num7] == 3)
				{
					array[4] = 0;
				}
				else
				{
					array[4] = array[0] - GameScene.Object.Grid.width;
				}
			}
			else
			{
				array[4] = 0;
			}
			if (num6 + 1 < GameScene.Object.Grid.width && array[5] == 1)
			{
				if (this.myWallMap[num6, num7] == 1)
				{
					array[5] = 0;
				}
				else
				{
					array[5] = array[0] + GameScene.Object.Grid.width;
				}
			}
			else
			{
				array[5] = 0;
			}
			return array;
		}

		/// <summary>
		/// Counts three-cell runs along either axis. A run starts at a piece whose state is 7 or
		/// less and not sle, and continues through two cells in state 0. Returns true when there
		/// are at least 5 runs. Each start cell with a run is stored in patternAvailablePosList as
		/// [cell, 1 if it has a second-index run, 1 if it has a first-index run], with -1 for a
		/// missing run.
		/// </summary>
		private bool CheckPattern()
		{
			this.patternAvailablePosList = new List<int[]>();
			int num = 0;
			for (int i = 0; i < GameScene.Object.Grid.width * GameScene.Object.Grid.height; i++)
			{
				if (PieceManager.PieceMap[i] != null)
				{
					if ((int)PieceManager.PieceMap[i].State > 7 || PieceManager.PieceMap[i].State == PieceManager.PieceState.sle)
					{
						continue;
					}
				}
				else
				{
					continue;
				}
				int[] item = new int[3]
				{
					-1,
					-1,
					-1
				};
				int num2 = i / 9;
				int num3 = i % 9;
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				for (int j = 0; j < 2; j++)
				{
					// A run stops at the first missing or non-state-0 cell, so num5 or num6
					// reaches 2 only when both following cells qualify. Example: i = 0 checks 9
					// and 18, then 1 and 2.
					for (int k = 0; k < 2; k++)
					{
						if (j == 0)
						{
							if (num2 >= GameScene.Object.Grid.width - 2)
							{
								break;
							}
							num4 = i + 9 * (k + 1);
						}
						else
						{
							if (num3 >= GameScene.Object.Grid.height - 2)
							{
								break;
							}
							num4 = i + (k + 1);
						}
						if (PieceManager.PieceMap[num4] != null)
						{
							if ((int)PieceManager.PieceMap[num4].State != 0)
							{
								break;
							}
						}
						else
						{
							break;
						}
						if (j == 0)
						{
							num5++;
						}
						else
						{
							num6++;
						}
					}
				}
				if (num5 == 2)
				{
					num++;
					item = new int[3]
					{
						i,
						item[1],
						1
					};
				}
				if (num6 == 2)
				{
					num++;
					item = new int[3]
					{
						i,
						1,
						item[2]
					};
				}
				if (item[1] == 1 || item[2] == 1)
				{
					this.patternAvailablePosList.Add(item);
				}
			}
			if (num < 5)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a random board in myPieceMap without touching any piece. First, each piece in a
		/// state of 7 or less gets a random code below StageManager.PieceLimit, except sle pieces,
		/// which keep their real type code. Second, any cell that completes a run of three with the
		/// two cells before it on either axis is rerolled. Third, sle cells are reset to -1, so
		/// they block runs but are neither searched nor rewritten.
		/// </summary>
		private void FixPiecesSmartly()
		{
			Debug.Log("FixPiecesSmartly2!!!");
			for (int i = 0; i < 81; i++)
			{
				this.myPieceMap[i / 9, i % 9] = -1;
				if (PieceManager.PieceMap[i] != null)
				{
					if ((int)PieceManager.PieceMap[i].State <= 7)
					{
						int num = UnityEngine.Random.Range(0, StageManager.PieceLimit);
						if (PieceManager.PieceMap[i].State != PieceManager.PieceState.sle)
						{
							this.myPieceMap[i / 9, i % 9] = num;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.aoyama)
						{
							this.myPieceMap[i / 9, i % 9] = 0;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.seki)
						{
							this.myPieceMap[i / 9, i % 9] = 1;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.natsume)
						{
							this.myPieceMap[i / 9, i % 9] = 2;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.imaoji)
						{
							this.myPieceMap[i / 9, i % 9] = 3;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.watabe)
						{
							this.myPieceMap[i / 9, i % 9] = 4;
						}
						else if (PieceManager.PieceMap[i].Type == PieceManager.PieceType.yui)
						{
							this.myPieceMap[i / 9, i % 9] = 5;
						}
					}
				}
			}
			for (int j = 0; j < 81; j++)
			{
				int num2 = j / 9;
				int num3 = j % 9;
				if (this.myPieceMap[num2, num3] != -1)
				{
					int[] array = new int[2]
					{
						-1,
						-1
					};
					List<int> list = new List<int>(this.typeIDCollector);
					// Trims the pool to codes below PieceLimit; for example, PieceLimit 4 gives
					// [0, 1, 2, 3]. PieceLimit must not exceed 6, the pool's size.
					list.RemoveRange(StageManager.PieceLimit, this.typeIDCollector.Count - StageManager.PieceLimit);
					// The pool is shared by both axes for this cell. A type removed by the
					// first-index check stays removed for the second, so the reroll avoids both
					// runs.
					for (int k = 0; k < 2; k++)
					{
						Vector2 vector;
						int num4 = -1;
						if (k == 0)
						{
							if (num2 < 2)
							{
								continue;
							}
							vector = new Vector2(1f, 0f);
						}
						else
						{
							if (num3 < 2)
							{
								continue;
							}
							vector = new Vector2(0f, 1f);
						}
						// The dot product picks the step: (1,0) gives -9 and -18, the two earlier
						// cells along the first index, and (0,1) gives -1 and -2 along the second.
						// Example: j = 40 checks 31 and 22, then 39 and 38.
						array = new int[]
						{
							(int)Vector2.Dot(vector, new Vector2(-9f, -1f)) + j,
							(int)Vector2.Dot(vector, new Vector2(-18f, -2f)) + j
						};
						if (this.myPieceMap[array[0] / 9, array[0] % 9] == -1 || this.myPieceMap[array[1] / 9, array[1] % 9] == -1)
						{
							continue;
						}
						if ((this.myPieceMap[array[0] / 9, array[0] % 9] == this.myPieceMap[array[1] / 9, array[1] % 9]) && (this.myPieceMap[array[0] / 9, array[0] % 9] == this.myPieceMap[num2, num3]))
						{
							list.Remove(this.myPieceMap[num2, num3]);
							num4++;
						}
						// num4 reaches 0 only when a run was found. The rerolled cell is j unless
						// j is sle; otherwise it is the nearer earlier cell, then the farther one.
						if (num4 >= 0)
						{
							int index = UnityEngine.Random.Range(0, list.Count);
							if (PieceManager.PieceMap[j].State != PieceManager.PieceState.sle)
							{
								this.myPieceMap[num2, num3] = list[index];
							}
							else if (PieceManager.PieceMap[array[0]].State != PieceManager.PieceState.sle)
							{
								this.myPieceMap[array[0] / 9, array[0] % 9] = list[index];
							}
							else if (PieceManager.PieceMap[array[1]].State != PieceManager.PieceState.sle)
							{
								this.myPieceMap[array[1] / 9, array[1] % 9] = list[index];
							}
						}
					}
				}
			}
			for (int l = 0; l < 81; l++)
			{
				if (PieceManager.PieceMap[l] != null)
				{
					if ((int)PieceManager.PieceMap[l].State <= 7)
					{
						if (PieceManager.PieceMap[l].State == PieceManager.PieceState.sle)
						{
							this.myPieceMap[l / 9, l % 9] = -1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets the idle timer and, when a hint is playing, stops the hint animation on every
		/// piece in myCheckedPieces.
		/// </summary>
		public void StopAnimation()
		{
			this.lastTapTime = Time.time;
			if (this.isAnimating)
			{
				for (int i = 0; i < this.myCheckedPieces.pieces.Count; i++)
				{
					GameScene.Object.Piece piece = PieceManager.PieceMap[this.myCheckedPieces.pieces[i]];
					piece.CheckedAnimationStop();
				}
				this.isAnimating = false;
			}
		}

		/// <summary>
		/// If a hint exists, the board is re-read and the hint re-checked in order: a swap from the
		/// same start cell, a power move there, a full swap search, then any power move. Each of
		/// these calls may replace myCheckedPieces, and if all fail the board is shuffled. The
		/// listed pieces are then animated. With checkBeginPos -1, no check runs and the list is
		/// empty.
		/// </summary>
		public void StartAnimation()
		{
			if (!this.isAnimating)
			{
				if (this.myCheckedPieces.checkBeginPos != -1)
				{
					this.getMapData();
					if (!this.onePieceChecker(this.myCheckedPieces.checkBeginPos) && !this.CheckOnePowerPiece(this.myCheckedPieces.checkBeginPos) && !this.PiecesChecker(false) && !this.CheckPowerPiece())
					{
						this.Shuffle(false);
					}
				}
				for (int i = 0; i < this.myCheckedPieces.pieces.Count; i++)
				{
					GameScene.Object.Piece piece = PieceManager.PieceMap[this.myCheckedPieces.pieces[i]];
					piece.CheckedAnimation();
				}
				this.isAnimating = true;
			}
		}

		/// <summary>
		/// Copies the planned codes onto the real pieces, waiting 0.03 seconds before each planned
		/// cell so the change sweeps across the board. Example: 60 planned cells take about 1.8
		/// seconds. After a further 1.2 seconds it hides the overlay and restores Playing. Pieces
		/// in states above 7, or in state 6 or 4, keep their type; codes index typeCollection, so
		/// they must be 0 to 5.
		/// </summary>
		private IEnumerator changePiecesAuto()
		{
			for (int i = 0; i < 81; i++)
			{
				int x = i / 9;
				int y = i % 9;
				if (this.myPieceMap[x, y] != -1)
				{
					yield return new WaitForSeconds(0.03f);
					if (PieceManager.PieceMap[i] != null)
					{
						int PieceState = (int)PieceManager.PieceMap[i].State;
						if (PieceState <= 7 && PieceState != 6 && PieceState != 4)
						{
							PieceManager.PieceMap[i].ChangeState(this.typeCollection[this.myPieceMap[x, y]], 0);
							PieceManager.PieceMap[i].ChangeID(this.myPieceMap[x, y]);
						}
					}
				}
			}
			yield return new WaitForSeconds(1.2f);
			this.shuffelImage.enabled = false;
			this.shuffelBackGround.enabled = false;
			GameManager.SetState(GameState.Playing);
			yield break;
		}

		/// <summary>
		/// The coroutine is started by its name string, so renaming changePiecesAuto breaks this
		/// call without a compiler error.
		/// </summary>
		private void PiecesChangeAnimation()
		{
			base.StartCoroutine("changePiecesAuto");
		}

		/// <summary>
		/// Applies the same planned codes as changePiecesAuto within one frame, with no delay,
		/// overlay change or state change, and sets ID directly instead of calling ChangeID.
		/// </summary>
		private void PiecesChangeAnimationForSkill()
		{
			for (int i = 0; i < 81; i++)
			{
				int x = i / 9;
				int y = i % 9;
				if (this.myPieceMap[x, y] != -1)
				{
					if (PieceManager.PieceMap[i] != null)
					{
						int PieceState = (int)PieceManager.PieceMap[i].State;
						if (PieceState <= 7 && PieceState != 6 && PieceState != 4)
						{
							PieceManager.PieceMap[i].ChangeState(this.typeCollection[this.myPieceMap[x, y]], 0);
							PieceManager.PieceMap[i].ID = this.myPieceMap[x, y];
						}
					}
				}
			}
		}

		/// <summary>
		/// Pressing W forces a shuffle with the overlay, in any game state.
		/// </summary>
		private void Update()
		{
			if (Input.GetKeyDown("w"))
			{
				this.Shuffle(false);
			}
		}

		/// <summary>
		/// Looks for a normal-state piece that already forms three in a row by Type, as the first,
		/// middle or last cell on either axis; the neighbours may be in any state. The first such
		/// piece gets ChangeState with the value from GetNewPiece and the method returns true, so
		/// only one piece changes per call. It returns false when no run exists.
		/// </summary>
		public bool CheckRulePiece()
		{
			Debug.Log("PieceCheck");
			bool flag = false;
			for (int i = 0; i < 81; i++)
			{
				int num = i / 9;
				int num2 = i % 9;
				// flag is cleared for each cell and set only when the piece exists, so piece.Type
				// is never read from an empty cell.
				flag = false;
				Piece piece = PieceManager.PieceMap[i];
				if (piece != null && piece.State == PieceManager.PieceState.normal)
				{
					if (num + 2 < GameScene.Object.Grid.width)
					{
						Piece piece2 = PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2];
						Piece piece3 = PieceManager.PieceMap[(num + 2) * GameScene.Object.Grid.width + num2];
						if (piece2 != null && piece3 != null && piece2.Type == piece.Type && piece3.Type == piece.Type)
						{
							flag = true;
						}
					}
					if (num + 1 < GameScene.Object.Grid.width && num - 1 >= 0)
					{
						Piece piece4 = PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2];
						Piece piece5 = PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2];
						if (piece4 != null && piece5 != null && piece4.Type == piece.Type && piece5.Type == piece.Type)
						{
							flag = true;
						}
					}
					if (num - 2 >= 0)
					{
						Piece piece6 = PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2];
						Piece piece7 = PieceManager.PieceMap[(num - 2) * GameScene.Object.Grid.width + num2];
						if (piece6 != null && piece7 != null && piece6.Type == piece.Type && piece7.Type == piece.Type)
						{
							flag = true;
						}
					}
					if (num2 + 2 < GameScene.Object.Grid.height)
					{
						Piece piece8 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1];
						Piece piece9 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 2];
						if (piece8 != null && piece9 != null && piece8.Type == piece.Type && piece9.Type == piece.Type)
						{
							flag = true;
						}
					}
					if (num2 + 1 < GameScene.Object.Grid.height && num2 - 1 >= 0)
					{
						Piece piece10 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1];
						Piece piece11 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1];
						if (piece10 != null && piece11 != null && piece10.Type == piece.Type && piece11.Type == piece.Type)
						{
							flag = true;
						}
					}
					if (num2 - 2 >= 0)
					{
						Piece piece12 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1];
						Piece piece13 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 2];
						if (piece12 != null && piece13 != null && piece12.Type == piece.Type && piece13.Type == piece.Type)
						{
							flag = true;
						}
					}
				}
				if (flag)
				{
					int newPiece = this.GetNewPiece((int)piece.Type);
					piece.ChangeState(PieceManager.PieceState.normal, newPiece, 0);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces myCheckedPieces with an empty hint, so a false result leaves no hint. A rainbow
		/// piece counts as a move when any side neighbour exists, is in a state of 7 or less and is
		/// not sle; walls are not checked. Any other power piece needs a power neighbour with no
		/// wall between. Neighbours are tried first index +1, -1, then second index +1, -1, and the
		/// first power neighbour found decides.
		/// </summary>
		private bool CheckOnePowerPiece(int i)
		{
			int num = i / 9;
			int num2 = i % 9;
			this.myCheckedPieces = new SupportManager.checkedPiece();
			Piece piece = PieceManager.PieceMap[i];
			if (piece != null && piece.powerType > PieceManager.PowerType.none)
			{
				if (piece.powerType == PieceManager.PowerType.rainbow)
				{
					int[] array = new int[4]
					{
						-1,
						-1,
						-1,
						-1
					};
					bool flag = false;
					if (num + 1 < GameScene.Object.Grid.width && PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2] != null && (int)PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2].State <= 7 && PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2].State != PieceManager.PieceState.sle)
					{
						flag = true;
					}
					if (num - 1 >= 0 && PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2] != null && (int)PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2].State <= 7 && PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2].State != PieceManager.PieceState.sle)
					{
						flag = true;
					}
					if (num2 + 1 < GameScene.Object.Grid.height && PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1] != null && (int)PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1].State <= 7 && PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1].State != PieceManager.PieceState.sle)
					{
						flag = true;
					}
					if (num2 - 1 >= 0 && PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1] != null && (int)PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1].State <= 7 && PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1].State != PieceManager.PieceState.sle)
					{
						flag = true;
					}
					if (!flag)
					{
						return false;
					}
					this.myCheckedPieces.checkBeginPos = i;
					this.myCheckedPieces.pieces.Add(i);
					this.checkedPieces[0] = i;
					this.checkedPieces[1] = -1;
					this.checkedPieces[2] = -1;
					this.checkedPieces[3] = i;
					return true;
				}
				if (num + 1 < GameScene.Object.Grid.width)
				{
					Piece piece2 = PieceManager.PieceMap[(num + 1) * GameScene.Object.Grid.width + num2];
					if (piece2 != null && piece2.powerType > PieceManager.PowerType.none)
					{
						// The pair is blocked by this cell's wall 1 or the neighbour's wall 3,
						// which is the side they share; the other directions mirror this.
						if (this.myWallMap[num, num2] == 1 || this.myWallMap[num + 1, num2] == 3)
						{
							return false;
						}
						this.myCheckedPieces.checkBeginPos = i;
						this.myCheckedPieces.pieces.Add(i);
						this.myCheckedPieces.pieces.Add((num + 1) * GameScene.Object.Grid.width + num2);
						this.checkedPieces[0] = i;
						this.checkedPieces[1] = (num + 1) * GameScene.Object.Grid.width + num2;
						this.checkedPieces[2] = -1;
						this.checkedPieces[3] = i;
						return true;
					}
				}
				if (num - 1 >= 0)
				{
					Piece piece3 = PieceManager.PieceMap[(num - 1) * GameScene.Object.Grid.width + num2];
					if (piece3 != null && piece3.powerType > PieceManager.PowerType.none)
					{
						if (this.myWallMap[num, num2] == 3 || this.myWallMap[num - 1, num2] == 1)
						{
							return false;
						}
						this.myCheckedPieces.checkBeginPos = i;
						this.myCheckedPieces.pieces.Add(i);
						this.myCheckedPieces.pieces.Add((num - 1) * GameScene.Object.Grid.width + num2);
						this.checkedPieces[0] = i;
						this.checkedPieces[1] = (num - 1) * GameScene.Object.Grid.width + num2;
						this.checkedPieces[2] = -1;
						this.checkedPieces[3] = i;
						return true;
					}
				}
				if (num2 + 1 < GameScene.Object.Grid.height)
				{
					Piece piece4 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 + 1];
					if (piece4 != null && piece4.powerType > PieceManager.PowerType.none)
					{
						if (this.myWallMap[num, num2] == 2 || this.myWallMap[num, num2 + 1] == 4)
						{
							return false;
						}
						this.myCheckedPieces.checkBeginPos = i;
						this.myCheckedPieces.pieces.Add(i);
						this.myCheckedPieces.pieces.Add(num * GameScene.Object.Grid.width + num2 + 1);
						this.checkedPieces[0] = i;
						this.checkedPieces[1] = num * GameScene.Object.Grid.width + num2 + 1;
						this.checkedPieces[2] = -1;
						this.checkedPieces[3] = i;
						return true;
					}
				}
				if (num2 - 1 >= 0)
				{
					Piece piece5 = PieceManager.PieceMap[num * GameScene.Object.Grid.width + num2 - 1];
					if (piece5 != null && piece5.powerType > PieceManager.PowerType.none)
					{
						if (this.myWallMap[num, num2] == 4 || this.myWallMap[num, num2 - 1] == 2)
						{
							return false;
						}
						this.myCheckedPieces.checkBeginPos = i;
						this.myCheckedPieces.pieces.Add(i);
						this.myCheckedPieces.pieces.Add(num * GameScene.Object.Grid.width + num2 - 1);
						this.checkedPieces[0] = i;
						this.checkedPieces[1] = num * GameScene.Object.Grid.width + num2 - 1;
						this.checkedPieces[2] = -1;
						this.checkedPieces[3] = i;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true at the first cell, in index order 0 to 80, whose power piece gives a move.
		/// Each CheckOnePowerPiece call clears the hint, so a false result leaves myCheckedPieces
		/// empty.
		/// </summary>
		public bool CheckPowerPiece()
		{
			for (int i = 0; i < 81; i++)
			{
				if (this.CheckOnePowerPiece(i))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Wraps to 0 only when type + 1 equals PieceLimit. Example: with PieceLimit 4, 1 gives 2
		/// and 3 gives 0.
		/// </summary>
		private int GetNewPiece(int type)
		{
			int num = type + 1;
			if (type + 1 == StageManager.PieceLimit)
			{
				num = 0;
			}
			return num;
		}

		
		public SupportManager()
		{
			
		}

		
		/// <summary>
		/// State numbers, as strings, whose pieces getMapData records by type. State 6 is handled
		/// separately, and a missing state such as 8 is recorded as -1.
		/// </summary>
		private Dictionary<string, int> movableStates = new Dictionary<string, int>
		{
			{
				"0",
				0
			},
			{
				"1",
				1
			},
			{
				"2",
				2
			},
			{
				"3",
				3
			},
			{
				"4",
				4
			},
			{
				"5",
				5
			},
			{
				"7",
				7
			},
			{
				"9",
				9
			},
			{
				"10",
				10
			},
			{
				"11",
				11
			},
			{
				"12",
				12
			}
		};

		/// <summary>
		/// Added to a state-6 piece's code: codes exactly 50 apart count as one type when matching,
		/// and codes of 50 or more may not move.
		/// </summary>
		private const int offsetNum = 50;

		/// <summary>
		/// Set to this instance in Awake for static access.
		/// </summary>
		public static SupportManager support;

		/// <summary>
		/// Cells of the latest hint: the pair cell or power cell, the incoming neighbour or power
		/// neighbour (-1 for rainbow), the other pair cell or -1, and the start cell.
		/// </summary>
		private int[] checkedPieces = new int[]
		{
			-1,
			-1,
			-1,
			-1
		};

		/// <summary>
		/// The current hint; a checkBeginPos of -1 means none has been found.
		/// </summary>
		private SupportManager.checkedPiece myCheckedPieces = new SupportManager.checkedPiece();

		/// <summary>
		/// Indexed [i / 9, i % 9]; holds getMapData codes, or the planned random board during a
		/// shuffle.
		/// </summary>
		private int[,] myPieceMap = new int[9, 9];

		/// <summary>
		/// Wall Type per cell, or -1 for a cell that is not a wall.
		/// </summary>
		private int[,] myWallMap = new int[9, 9];

		/// <summary>
		/// Maps codes 0 to 5 back to piece types; the order must match getMapData.
		/// </summary>
		private List<PieceManager.PieceType> typeCollection = new List<PieceManager.PieceType>
		{
			PieceManager.PieceType.aoyama,
			PieceManager.PieceType.seki,
			PieceManager.PieceType.natsume,
			PieceManager.PieceType.imaoji,
			PieceManager.PieceType.watabe,
			PieceManager.PieceType.yui
		};

		private List<int[]> patternAvailablePosList = new List<int[]>();

		/// <summary>
		/// Time.time when the idle countdown was last reset.
		/// </summary>
		private float lastTapTime;

		private bool isAnimating;

		/// <summary>
		/// Shown during a non-skill shuffle and hidden at the end of changePiecesAuto.
		/// </summary>
		[SerializeField]
		private Image shuffelImage;

		[SerializeField]
		private Image shuffelBackGround;

		private bool isWaitingContinue;

		/// <summary>
		/// Set while the Skill state is seen, so the move check reruns once Playing resumes.
		/// </summary>
		private bool isLeaderSkillON;

		/// <summary>
		/// Pool of codes that FixPiecesSmartly copies and trims to PieceLimit before picking reroll
		/// types.
		/// </summary>
		private List<int> typeIDCollector = new List<int>
		{
			0,
			1,
			2,
			3,
			4,
			5
		};

		private float time = 5f;

        private void Awake()
        {
            support = this;
        }

        /// <summary>
        /// One hint: checkBeginPos is the search's start cell (-1 for none), pieces holds the cell
        /// indices to animate, and targetType is the matched pair's code.
        /// </summary>
        private class checkedPiece
		{
			
			public checkedPiece()
			{
                this.checkBeginPos = -1;
                this.pieces = new List<int>();
                this.targetType = -1;
            }

			
			public int checkBeginPos;

			
			public List<int> pieces;

			
			public int targetType;
		}
	}
}
