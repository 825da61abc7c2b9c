/*
 * Leader skill whose Action ignores num and changes nothing.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class AntiDynamite : LeaderSkill
	{
        public override void Action(int num)
        {

        }
    }
}
