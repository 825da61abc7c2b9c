/*
 * Waits for GridManager.mapCreate and collects normal pieces. It turns up to num of them into
 * arrow pieces, each horizontal or vertical by a coin flip, and sets powerType to the matching
 * arrow kind. When there are num or fewer candidates, all are converted. Otherwise num distinct
 * random slots are used, with shooted recording picks so check can reject repeats.
 */
using GameScene.Manager;
using System.Collections;
using UnityEngine;
using static GameScene.Manager.PieceManager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class PowerPieceUpStartForArrow : LeaderSkill
    {
        public override void Action(int num)
        {
            StartCoroutine(StartAction(num));
        }
        /// <summary>
        /// Returns false if num is among the first i entries, so a slot is never converted twice.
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
        IEnumerator StartAction(int num)
        {
            while (!GridManager.mapCreate)
            {
                yield return null;
            }
            var shooted = new int[num];
            var type = new int[Grid.width * Grid.height];
            int numberoftype=0;
            for (var i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceMap[i] != null&&PieceMap[i].State == PieceState.normal)
                {
                    type[numberoftype] = i;
                    numberoftype++;
                }
            }

            // With 3 candidates and num 5 all three convert; with 8 candidates, five random ones
            // do.
            if(numberoftype<=num)
            {

                for (var i = 0; i < numberoftype; i++)
                {
                    // The integer Random.Range(0, 2) yields 0 or 1, giving each piece an even
                    // chance of either direction.
                    if(Random.Range(0,2)==0)
                    {
                        PieceMap[type[i]].ChangeState(PieceState.arrowHorizontal, 0);
                        PieceMap[type[i]].powerType = PowerType.arrowHorizontal;
                    }
                    else
                    {
                        PieceMap[type[i]].ChangeState(PieceState.arrowVertical, 0);
                        PieceMap[type[i]].powerType = PowerType.arrowVertical;
                    }
                }
            }
            
            else
            {
                for (var i = 0; i < num; i++)
                {
                    int j;
                    do
                    {
                        // Re-rolls until j is not among the i earlier picks; more candidates than
                        // num guarantees a free slot remains.
                        j = Random.Range(0, numberoftype);
                    } while (!check(shooted, j, i));
                    if (Random.Range(0, 2) == 0)
                    {
                        PieceMap[type[j]].ChangeState(PieceState.arrowHorizontal, 0);
                        PieceMap[type[j]].powerType = PowerType.arrowHorizontal;
                    }
                    else
                    {
                        PieceMap[type[j]].ChangeState(PieceState.arrowVertical, 0);
                        PieceMap[type[j]].powerType = PowerType.arrowVertical;
                    }
                    shooted[i] = j;
                }
            }
        }
    }
}
