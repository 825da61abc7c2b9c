/*
 * Calls StageManager.DropFrequency with 1 - num/100 and the configured type; num 25 passes 0.75.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class DropDown : LeaderSkill
    {
        public PieceManager.PieceType type;
        public override void Action(int num)
        {
            Debug.Log("numは" + num);
            float i1 = 1 - num / 100f;
            string x = i1.ToString();
            Debug.Log("Frequency is " + x);
            StageManager.DropFrequency(1 - num / 100f, type);
        }
    }
}
