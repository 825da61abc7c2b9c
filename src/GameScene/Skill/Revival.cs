/*
 * Leader skill whose Action override is empty, so calling it changes no state.
 */
using System;
using GameScene.Define;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill
{
    public class Revival : LeaderSkill
    {
        public Revival()
        {
        }

        override public void Action(int num)
        {
        }
    }
}
