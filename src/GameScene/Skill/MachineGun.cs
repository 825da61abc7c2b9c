/*
 * Destroys a share of the board based on how often the player taps. Action stores the percentage,
 * resets the tap count and a five-second timer, and switches the game to WaitingInputInSkill.
 * Update then counts left-button presses until the timer drops below zero, calls After once with
 * the total and finishes. After turns the taps into a piece count and destroys that many distinct
 * random destroyable pieces, or all of them if there are fewer, then drops the board.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class MachineGun : SubSkill
    {
        float time = 5;
        int count;
        int per;
        bool running;

        public override void Action(int num)
        {
            per = num;
            count = 0;
            time = 5;
            // running gates Update, so taps are counted only between Action and the end of the
            // timer, and After runs once per launch.
            running = true;
            Manager.GameManager.curState = Manager.GameState.WaitingInputInSkill;
        }

        void Update()
        {
            if (running)
            {
                // The timer is lowered before the click check, so a press in the frame that
                // crosses zero still counts.
                time -= Time.deltaTime;
                if (Input.GetMouseButtonDown(0))
                {
                    count++;
                }
                if (time < 0)
                {
                    running = false;
                    After(count);
                    FinishSkill();
                }
            }
        }

        void After(int n)
        {
            // The target is n * per / 100 with integer division; e.g. 12 taps at per 50 gives 6,
            // and 7 taps at per 30 gives 2.
            int[] ks = new int[n * per / 100];
            int k;

            int[] ds = new int[Object.Grid.width * Object.Grid.height];
            int d = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.PieceManager.PieceMap[i] != null)
                {
                    if (checktype(Manager.PieceManager.PieceMap[i].State))
                    {
                        ds[d] = i;
                        d++;
                    }
                }
            }

            // When the target meets or exceeds the number of destroyable pieces, all of them go,
            // and the draw loop never has to find more distinct values than exist.
            if (d <= n * per / 100)
            {
                for (int j = 0; j < d; j++)
                {
                    Manager.PieceManager.PieceMap[ds[j]].Destory(false, false, false);
                }
            }
            else
            {
                int index = 0;
                while (index < n * per / 100)
                {
                    k = Random.Range(0, d);

                    if (!check(ks, k, index))
                    {
                        continue;
                    }

                    Manager.PieceManager.PieceMap[ds[k]].Destory(false, false, false);
                    ks[index] = k;
                    index++;
                }

            }

            Manager.PieceManager.action.DropPiece(0.42f);
        }


        bool check(int[] array, int num, int i)
        {
            for (int j = 0; j < i; j++)
            {
                if (num == array[j])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A piece in any state not listed here is never destroyed by this skill.
        /// </summary>
        bool checktype(Manager.PieceManager.PieceState state)
        {
            if (state == Manager.PieceManager.PieceState.normal || state == Manager.PieceManager.PieceState.arrowHorizontal || state == Manager.PieceManager.PieceState.arrowVertical || state == Manager.PieceManager.PieceState.bomb || state == Manager.PieceManager.PieceState.rainbow || state == Manager.PieceManager.PieceState.eviPiece || state == Manager.PieceManager.PieceState.dyna)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void AfterAnimation()
        {

        }
    }
}
