/*
 * With num percent chance, hastes all sub-skills and sets restTurn of all four SubSkill entries to
 * 1.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class CanSkillAll : LeaderSkill
    {
        public override void Action(int num)
        {
            Debug.Log("numは" + num);
            if (Random.Range(0, 100) < num||num==100)
            {
                SkillManager.skillMana.AllSubSkillHaste();
                for (int i = 0; i < 4; i++)
                {
                    StageManager.SubSkill[i].restTurn = 1;
                }
            }
        }
    }
}
