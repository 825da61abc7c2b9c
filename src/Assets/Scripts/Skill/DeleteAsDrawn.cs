/*
 * Lets the player drag a path through adjacent deletable pieces, then destroys that path with a
 * hit animation. Action starts input only when some piece on the board is in a deletable state and
 * n is positive; otherwise it finishes at once. Operate resets the counter, stores the limit and
 * switches the game to WaitingInputInSkill, after which Update follows the mouse each frame: it
 * extends the path with new neighbouring cells, shrinks it when the pointer goes back one cell,
 * and ends selection at the limit or on release. AfterChoose starts the hit animation, and
 * AfterAnimation destroys the chosen pieces, drops the rest and restores Playing.
 */
using UnityEngine;
using GameScene.Manager;
using GameScene.Object;

namespace GameScene.Skill
{
    /// <summary>
    /// Delete as drawn
    /// </summary>
    public class DeleteAsDrawn : SubSkill
    {
        /// <summary>
        /// Cached PieceManager instance, used to find the piece under the mouse.
        /// </summary>
        private PieceManager manager;
        public int[] Chosen;
        /// <summary>
        /// Number of cells currently in the path; also the next free slot in Chosen.
        /// </summary>
        private int i;
        private int num;
        private bool running;
        /// <summary>
        /// True while a drag that began during selection is active; cleared on release or when
        /// backtracking empties the path.
        /// </summary>
        private bool ishold;
        private GameObject pointer;


        // Use this for initialization
        void Start()
        {
            // Chosen is only allocated here, so Start must run before Operate and Update use it.
            Chosen = new int[Grid.width * Grid.height];
            manager = PieceManager.action;
        }

        // Update is called once per frame
        void Update()
        {
            if (running)
            {
                // On the press frame only the hold flag is set; the else-if keeps GetMouseButton,
                // which is also true that frame, from picking a cell until the next frame.
                if (Input.GetMouseButtonDown(0))
                {
                    ishold = true;
                }
                else if (Input.GetMouseButton(0) && ishold)
                {
                    // Hit-tests the mouse position; anything whose name lacks "Piece" is treated
                    // as no hit.
                    pointer = manager.pieceTouchChecker(Input.mousePosition);
                    if (pointer != null)
                        if (!pointer.gameObject.name.Contains("Piece")) pointer = null;
                    if (pointer != null)
                    {
                        Piece p = pointer.GetComponent<Piece>();
                        int l, a;
                        l = (int)(p.Position.x * Grid.width + p.Position.y);
                        // check gives the cell's position in the current path or -1 if it is not
                        // yet in it.
                        a = check(Chosen, l, i);
                        if (a == -1)
                        {
                            // Choosable accepts a new cell only if it is deletable and, after the
                            // first pick, adjacent to the previous one.
                            if (Choosable(l, i, Chosen))
                            {
                                SkillAnimationmanager.GetComponent<DesignationSkillAnimationManager>().choose(l);
                                Chosen[i] = l;
                                i++;
                                // Reaching the limit ends selection immediately, even while the
                                // button is still held.
                                if (i == num)
                                {
                                    running = false;
                                    ishold = false;
                                    pointer = null;
                                    AfterChoose(Chosen, num);
                                }
                            }
                        }
                        else if (a == i - 2)
                        {
                            // Reached when the pointer returns to the cell before the tip, e.g.
                            // path 5, 6, 7 with i = 3 and the pointer on 6 gives a = 1, so 7 is
                            // unchosen and i becomes 2.
                            SkillAnimationmanager.GetComponent<DesignationSkillAnimationManager>().unchoose(Chosen[i - 1]);
                            i--;
                            // Backing up to the first cell also removes it and drops the hold, so
                            // a fresh press is needed to start a new path.
                            if (i == 1)
                            {
                                ishold = false;
                                i--;
                                SkillAnimationmanager.GetComponent<DesignationSkillAnimationManager>().unchoose(Chosen[0]);
                            }
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ishold = false;
                    pointer = null;
                    // Releasing with a non-empty path finishes with its current length; releasing
                    // with nothing chosen keeps the skill waiting for another drag.
                    if(i!=0)
                    {
                        running = false;
                        AfterChoose(Chosen, i);
                    }
                }
            }
        }

        public override void Action(int n)
        {
            // Requires at least one deletable piece and a positive limit; otherwise the skill ends
            // without waiting for input.
            if (hassomethingtodelete() && n > 0)
            {
                Operate(n);
            }
            else
            {
                FinishSkill();
            }
        }

        private void Operate(int n)
        {
            i = 0;
            num = n;
            running = true;
            GameManager.curState = GameState.WaitingInputInSkill;
        }

        private bool hassomethingtodelete()
        {
            for(int i=0;i<Grid.width*Grid.height;i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                PieceManager.PieceState s = PieceManager.PieceMap[i].State;
                // The same seven states that Choosable accepts.
                if(s == PieceManager.PieceState.normal||s == PieceManager.PieceState.arrowHorizontal||
                    s==PieceManager.PieceState.arrowVertical||s == PieceManager.PieceState.bomb||s == PieceManager.PieceState.rainbow|| 
                    s == PieceManager.PieceState.eviPiece||s == PieceManager.PieceState.dyna)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the index of num among the first i entries, or -1 if absent.
        /// </summary>
        private int check(int[] array,int num,int i)
        {
            for (int n = 0; n < i; n++)
            {
                if (num == array[n])
                {
                    return n;
                }
            }
            return -1;
        }

        private void AfterChoose(int[] a,int b)
        {
            SkillAnimationmanager.GetComponent<DesignationSkillAnimationManager>().choosefinish();
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(a, b, this);
            // Overwrites num with the actual path length, so AfterAnimation destroys only the
            // cells really chosen when the drag ended early.
            Chosen = a;
            num = b;
        }

        private bool Choosable(int a,int b,int[] c)
        {
            if (PieceManager.PieceMap[a] == null) return false;
            PieceManager.PieceState s = PieceManager.PieceMap[a].State;
            // Adjacency: +1 or -1 within a column, rejecting a wrap into the next or previous
            // column via the row check; ±Grid.height is the neighbouring column. With a height of
            // 8, after 15 the cell 16 is refused because 16 % 8 is 0.
            if ((s == PieceManager.PieceState.normal || s == PieceManager.PieceState.arrowHorizontal ||
                s == PieceManager.PieceState.arrowVertical || s == PieceManager.PieceState.bomb || s == PieceManager.PieceState.rainbow ||
                s == PieceManager.PieceState.eviPiece || s == PieceManager.PieceState.dyna) &&
                ((b == 0) || (a == c[b - 1] + 1 && a % Grid.height != 0) || (a == c[b - 1] - 1 && (a % Grid.height) != (Grid.height - 1))
                || a == c[b - 1] + Grid.height || a == c[b - 1] - Grid.height))
            {
                return true;
            }
            return false;
        }
        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int p = 0;p<num;p++)
            {
                Piece piece = PieceManager.PieceMap[Chosen[p]];
                // Unity's bool conversion is false for a missing or destroyed piece, so
                // already-removed cells are skipped.
                if (piece)
                {
                    PieceManager.PieceMap[Chosen[p]].Destory(false, false, false, false);
                }
            }
            // Pieces fall into the emptied cells before play resumes.
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }

        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }
    }
}
