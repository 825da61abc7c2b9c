/*
 * Waits for GridManager.mapCreate, collects normal pieces, and turns up to num of them into bomb
 * pieces with powerType initiatingBomb. With num or fewer candidates all convert. Otherwise num
 * distinct random slots are chosen, and shooted records each pick so check rejects repeats.
 */
using GameScene.Manager;
using System.Collections;
using UnityEngine;
using static GameScene.Manager.PieceManager;
using GameScene.Object;


namespace GameScene.Skill
{
    public class PowerPieceUpStartForBomb : LeaderSkill
    {
        public override void Action(int num)
        {
            StartCoroutine(StartAction(num));
        }
        /// <summary>
        /// Returns false if num matches any of the first i entries of array.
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
            Debug.Log("numは" + num);
            var shooted = new int[num];
            var type = new int[Grid.width * Grid.height];
            int numberoftype = 0;
            for (var i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceMap[i] != null && PieceMap[i].State == PieceState.normal)
                {
                    type[numberoftype] = i;
                    numberoftype++;
                }
            }

            // num 0 with candidates present reaches the else branch and converts nothing.
            if (numberoftype <= num)
            {

                for (var i = 0; i < numberoftype; i++)
                {
                    PieceMap[type[i]].ChangeState(PieceState.bomb,0);
                    PieceMap[type[i]].powerType = PowerType.initiatingBomb;
                }
            }

            else
            {
                int j;
                for (var i = 0; i < num; i++)
                {
                    do
                    {
                        // The integer Random.Range excludes numberoftype, and the loop ends once
                        // an unpicked slot is drawn.
                        j = Random.Range(0, numberoftype);
                    } while (!check(shooted, j, i));
                    PieceMap[type[j]].ChangeState(PieceState.bomb,0);
                    PieceMap[type[j]].powerType = PowerType.initiatingBomb;
                    shooted[i] = j;
                }
            }
        }
    }
}
