/*
 * Randomly adds 50 to recastTurn and restTurn of the first four SubSkill entries.
 */
using System;
using UnityEngine;

namespace GameScene.Skill
{
    public class RecastUpAllBan : LeaderSkill
    {
        public RecastUpAllBan()
        {
        }
        override public void Action(int num)
        {
            Debug.Log("numは" + num);
            // Integer Range(0,100) gives 0..99, so num 30 fires on 30 of 100 rolls; num 100 always
            // fires.
            if (num == 100 || num > UnityEngine.Random.Range(0, 100))
            {
                for (int i = 0; i < 4; i++)
                {
                    GameScene.Manager.StageManager.SubSkill[i].recastTurn += 50;
                    GameScene.Manager.StageManager.SubSkill[i].restTurn += 50;
                }
            }
        }
    }
}
