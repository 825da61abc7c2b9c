/*
 * Calls SkillWait(num) on every piece whose state equals state and finishes immediately; no
 * animation follows, so AfterAnimation is empty.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class StateSkillWait : GameScene.Skill.SubSkill
    {
        public PieceManager.PieceState state;

        public override void Action(int num)
        {
            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] != null && PieceManager.PieceMap[i].State == state)
                {
                    PieceManager.PieceMap[i].SkillWait(num);
                }
            }
            FinishSkill();
        }

        /// <summary>
        /// Returns false when num is among array[0..i-1].
        /// </summary>
        private bool check(int[] array, int num, int i)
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

        public override void AfterAnimation()
        {
        }
    }
}
