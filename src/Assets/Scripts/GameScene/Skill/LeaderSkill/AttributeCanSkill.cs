/*
 * Only when all four SubSkill entries share Attribute, a num percent roll hastes leader sub-skills
 * through SkillManager and sets each leader entry's restTurn to 1.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class AttributeCanSkill : LeaderSkill
	{
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            Debug.Log("numは" + num);
            // The integer Random.Range(0, 100) yields 0 to 99, so num 100 always fires and num 0
            // never does.
            if(check() && num>Random.Range(0, 100))
            {
                SkillManager.skillMana.LeaderSubSkillHaste();
                for (int i = 0; i < 4; i++)
                {
                    if(StageManager.SubSkill[i].isLeader)
                    {
                        StageManager.SubSkill[i].restTurn = 1;
                    }
                }
            }  
        }
        /// <summary>
        /// Returns false at the first entry whose aff differs.
        /// </summary>
        private bool check()
        {
            for (int i = 0; i < 4; i++)
            {
                if(StageManager.SubSkill[i].aff!=Attribute)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
