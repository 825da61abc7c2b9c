/*
 * With num percent chance, hastes leader sub-skills through SkillManager and sets restTurn of
 * every leader entry to 1.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class CanSkill : LeaderSkill
    {
        public override void Action(int num)
        {
            // The roll is 0 to 99, so num 100 always fires.
            if(Random.Range(0,100)<num)
            {
                SkillManager.skillMana.LeaderSubSkillHaste();
                for (int i = 0; i < 4; i++)
                {
                    if (StageManager.SubSkill[i].isLeader)
                    {
                        StageManager.SubSkill[i].restTurn = 1;
                    }
                }
            }  
        }
    }
}
