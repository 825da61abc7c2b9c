/*
 * Calls DropFrequency with 1 + num/100 for the serialized type; num 50 passes 1.5.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class DropUp : LeaderSkill
	{
        [SerializeField]
        private PieceManager.PieceType type;
        public override void Action(int num)
        {
            StageManager.DropFrequency(1 + num / 100.0f, type);
        }
    }
}
