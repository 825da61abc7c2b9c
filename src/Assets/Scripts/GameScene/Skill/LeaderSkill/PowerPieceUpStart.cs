/*
 * Waits for GridManager.mapCreate, then collects the PieceMap indices holding normal pieces. It
 * changes up to num of them to the configured state with second argument 0. When there are num or
 * fewer candidates, every one changes. Otherwise num distinct slots are chosen at random, using
 * shooted and check to reject repeats.
 */
using GameScene.Manager;
using UnityEngine;
using System.Collections;
using static GameScene.Manager.PieceManager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class PowerPieceUpStart : LeaderSkill
    {
        public PieceState state;
        public override void Action(int num)
        {
            StartCoroutine(StartAction(num));
        }
        IEnumerator StartAction(int num)
        {
            while (!GridManager.mapCreate)
            {
                yield return null;
            }
            var shooted = new int[num];
            int i;
            var type = new int[Grid.width * Grid.height];
            int numberoftype = 0;
            for (i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceMap[i] != null && PieceMap[i].State == PieceState.normal)
                {
                    type[numberoftype] = i;
                    numberoftype++;
                }
            }

            // num 0 with candidates present takes the else branch, whose loop runs zero times.
            if (numberoftype <= num)
            {
                
                for (i = 0; i < numberoftype; i++)
                {
                    PieceMap[type[i]].ChangeState(state,0);
                }
            }

            else
            {
                int j;
                for (i = 0; i < num; i++)
                {
                    // Terminates because more candidates than num leave an unpicked slot on every
                    // pass.
                    do
                    {
                        j = Random.Range(0, numberoftype);
                    } while (!check(shooted, j, i));
                    PieceMap[type[j]].ChangeState(state,0);
                    shooted[i] = j;
                }
            }
        }
        /// <summary>
        /// Returns false if num is among the first i recorded picks.
        /// </summary>
        bool check(int[] array, int num, int i)
        {
            for (var j = 0; j < i; j++)
            {
                if (num == array[j])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
