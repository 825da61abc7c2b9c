/*
 * Scales the chance num by the number of SubSkill entries matching Attribute and starts a
 * coroutine. The coroutine waits for GridManager.mapCreate and collects the PieceMap indices
 * holding normal pieces. It then may turn one of them into a rainbow piece and set its powerType
 * to match: a lone candidate uses third argument 3, a random pick from several uses 0. With no
 * candidates nothing changes.
 */
using GameScene.Manager;
using System.Collections;
using Component = UnityEngine.Component;
using UnityEngine;
using Debug = UnityEngine.Debug;
using static GameScene.Manager.PieceManager;
using static GameScene.Manager.SkillManager;
using static GameScene.Manager.StageManager;
using GameScene.Object;

namespace GameScene.Skill
{
    public class AttributeRainbow : LeaderSkill
    {
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (StageManager.SubSkill[i].aff == Attribute)
                {
                    count++;
                }
            }
            // num 25 with 2 matches passes 50; any product of 100 or more always succeeds, because
            // the roll never exceeds 99.
            StartCoroutine(StartAction(num * count));
        }
        /// <summary>
        /// Returns false if num is among the first i entries; called here with i 0, so it returns
        /// true and the do-while runs once.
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
            // type is sized for the whole grid; only its first numberoftype slots are filled.
            var type = new int[Grid.width * Grid.height];
            int numberoftype = 0;
            for (var i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null && PieceManager.PieceMap[i].State == PieceState.normal)
                {
                    type[numberoftype] = i;
                    numberoftype++;
                }
            }

            if (numberoftype <= 1)
            {
                for (var i = 0; i < numberoftype; i++)
                {

                    // Each candidate rolls separately against num.
                    if (num == 100 || num > Random.Range(0, 100))
                    {
                        PieceManager.PieceMap[type[i]].ChangeState(PieceState.rainbow, PieceType.none, 3);
                        PieceManager.PieceMap[type[i]].powerType = PowerType.rainbow;
                    }
                }
            }

            else
            {
                int j;
                do
                {
                    // The integer Random.Range excludes its maximum, so j indexes a filled slot of
                    // type.
                    j = Random.Range(0, numberoftype);

                } while (!check(shooted, j, 0));
                if (num == 100 || num > Random.Range(0, 100))
                {
                    PieceManager.PieceMap[type[j]].ChangeState(PieceState.rainbow, PieceType.none, 0);
                    PieceManager.PieceMap[type[j]].powerType = PowerType.rainbow;
                    shooted[0] = j;
                }
            }
        }
    }
}
