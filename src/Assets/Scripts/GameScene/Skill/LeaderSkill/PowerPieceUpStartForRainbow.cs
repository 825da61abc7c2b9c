/*
 * With num percent chance, starts a coroutine that waits for GridManager.mapCreate and collects
 * normal pieces. It turns exactly one into a rainbow piece with matching powerType. A lone
 * candidate gets third argument 3; a random pick among several gets 0. num serves only as the
 * chance, never as a count.
 */
using GameScene.Manager;
using System.Collections;
using UnityEngine;
using static GameScene.Manager.PieceManager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class PowerPieceUpStartForRainbow : LeaderSkill
    {
        public override void Action(int num)
        {
            // Random values run 0 to 99, so num 100 always passes.
            if (num == 100 || num > Random.Range(0, 100))
            {
                StartCoroutine(StartAction(num));
            }
        }
        /// <summary>
        /// Called with i 0, so the loop is empty and it returns true.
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
            //レインボーピースを増やす処理
            while (!GridManager.mapCreate)
            {
                yield return null;
            }
            var shooted = new int[1];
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

            // Zero candidates leave the board unchanged.
            if (numberoftype <= 1)
            {
                for (var i = 0; i < numberoftype; i++)
                {
                    PieceMap[type[i]].ChangeState(PieceState.rainbow, PieceType.none, 3);
                    PieceMap[type[i]].powerType = PowerType.rainbow;
                }
            }

            else
            {
                int j;
                do
                {
                    j = Random.Range(0, numberoftype);

                } while (!check(shooted, j, 0));
                PieceMap[type[j]].ChangeState(PieceState.rainbow, PieceType.none, 0);
                PieceMap[type[j]].powerType = PowerType.rainbow;
                shooted[0] = j;
            }
        }
    }
}
