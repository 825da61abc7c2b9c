/*
 * Lets the player tap pieces while a skill waits for input, collecting grid indices into Chosen.
 * Operate arms it: it resets the count, stores how many picks are wanted and whether hit
 * animations play, and switches the game to WaitingInputInSkill. While running, Update turns each
 * press into at most one pick or unpick and lets the SubSkillNeedInput turn down new picks. Once
 * num picks are held it stops and passes Chosen and num to AfterChoose.
 */
using System;
using UnityEngine;
using GameScene.Skill;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill {
	/* スキル内でピースを取りたい時に使うスキル
	 * スキル側からOperateを呼んで起動する
	 * 発行時にパラメータをセットしておく必要がある
	 */

	public class PieceGetterInSkill : Skill {
		public SubSkillNeedInput skill;
		GameScene.Manager.PieceManager manager;
		public DesignationSkillAnimationManager anim;
		/// <summary>
		/// Picked indices in pick order; only the first i entries are live, and the n given to
		/// Operate must fit its width*height slots.
		/// </summary>
		int[] Chosen;
		int i;
		int num;
		bool hit;
		bool running;
		bool ishold;
		GameObject pointer;
		// Use this for initialization
		void Start() {
			Chosen = new int[Grid.width * Grid.height];
			manager = GameScene.Manager.PieceManager.action;
		}
		
		// Update is called once per frame
		void Update() {
			if (running) {
				if (Input.GetMouseButtonDown(0)) {
					ishold = true;
					if(pointer==null){
						// The hit test runs only when nothing is held; pointer is cleared on
						// release, so each new press tests again.
						pointer = manager.pieceTouchChecker(Input.mousePosition);
					}
					if (pointer != null && !pointer.gameObject.name.Contains("Piece")) {
						pointer = null;
					}
				} else if (Input.GetMouseButton(0) && ishold) {
					if (pointer != null) {
						Piece P=pointer.GetComponent<Piece>();
						int j;
						j = (int)(P.Position.x * Grid.width + P.Position.y);
						Debug.Log("" + j);
						// Cleared so a held button gives one pick or unpick per press instead of
						// one per frame.
						ishold = false;
						int found;
						found = check(Chosen, j,i);
						if (found == -1) {
							if (skill.Chosen(j, i, Chosen)) {
								if (hit) {
									anim.choosewithhit(j);
								} else {
									anim.choose(j);
								}
								Chosen[i] = j;
								Debug.Log("" + i);
								i++;
								if (i == num) {
									running = false;
									pointer = null;
									anim.choosefinish();
									skill.AfterChoose(Chosen, num);
								}
							}
						} else {
							if (hit) {
								anim.unchoosewithhit(j);
							} else {
								anim.unchoose(j);
							}
							i--;
							// Shifts later picks left to close the gap: Chosen [4,9,7] with i 3
							// and a tap on 9 gives found 1, i 2 and [4,7].
							for (int s = found; s < i; s++) {
								Chosen[s] = Chosen[s + 1];
							}
						}
						
					}
				} else if (Input.GetMouseButtonUp(0)) {
					ishold = false;
					pointer = null;
				}
			}
		}

		public void Operate(int n,bool h) {
			hit = h;
			i = 0;//ループ回数
			num = n;//欲しいピースの数
			running = true;//操作の可否とか
			anim.imageappear();
			GameManager.curState = GameScene.Manager.GameState.WaitingInputInSkill;
		}
		/// <summary>
		/// Returns where num sits among the first i entries of array, or -1 if it is not there.
		/// </summary>
		int check(int[] array, int num, int i) {
			for (int j = 0; j < i; j++) {
				if (num == array[j]) {
					return j;
				}
			}
			return -1;
		}

	}
}
