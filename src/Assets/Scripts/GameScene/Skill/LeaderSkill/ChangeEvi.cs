/*
 * With num percent chance, starts a coroutine that waits for GridManager.mapCreate, then collects
 * normal pieces. It turns them into eviPiece, keeping each piece's Type and passing 5. Ten or
 * fewer candidates are all converted; with more, ten distinct random ones are converted.
 */
using GameScene.Manager;
using System.Collections;
using UnityEngine;
using static GameScene.Manager.PieceManager;
using GameScene.Object;

namespace GameScene.Skill
{

    public class ChangeEvi : LeaderSkill
    {
        public override void Action(int num)
        {
            if (num == 100 || num > Random.Range(0, 100))
            {
                StartCoroutine(StartAction(num));
            }
        }
        /// <summary>
        /// Returns false if num appears among the first i entries of array, which keeps picks
        /// distinct.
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
            // Holds the candidate slots already picked, one per pass of the selection loop.
            var shooted = new int[10];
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

            if (numberoftype <= 10)
            {

                for (var i = 0; i < numberoftype; i++)
                {
                    PieceMap[type[i]].ChangeState(PieceState.eviPiece, PieceMap[type[i]].Type,5);
                }
            }

            else
            {
                Debug.Log("おめでとうございます、ノーマルピースのうち10個に金のエビがついたよ！");
                for (var i = 0; i < 10; i++)
                {
                    int j;
                    // Re-rolls until an unpicked slot appears. It always ends, since more than 10
                    // candidates leave at least one free; with 12 candidates, three remain on the
                    // last pass.
                    do
                    {
                        j = Random.Range(0, numberoftype);
                    } while (!check(shooted, j, i));
                    PieceMap[type[j]].ChangeState(PieceState.eviPiece, PieceMap[type[j]].Type,5);
                    shooted[i] = j;
                }
            }
        }
    }
}
