/*
 * Base class for skills where the player picks pieces. Action asks the subclass for MaxGettable
 * and hands the PieceGetter child the designation animation manager. It then starts the getter for
 * min(n, max) pieces, or finishes at once when either value is 0; for example, n = 5 and max = 3
 * gives Operate(3, hit).
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill
{
    public abstract class SubSkillNeedInput : SubSkill
    {
        /// <summary>
        /// Passed through to Operate as its second argument.
        /// </summary>
        public bool hit;
        public abstract bool Chosen(int num, int i, int[] chosen);
        public abstract void AfterChoose(int[] chosen, int num);
        public abstract int MaxGettable();
        public override void Action(int n)
        {
            int max = MaxGettable();
            // Set before the zero check, so the getter's anim is assigned even when the skill ends
            // at once.
            this.transform.FindChild("PieceGetter").GetComponent<PieceGetterInSkill>().anim = SkillAnimationmanager.GetComponent<DesignationSkillAnimationManager>();
            if (max == 0 || n == 0)
            {
                this.FinishSkill();
            }
            else if (n <= max)
            {
                ((PieceGetterInSkill)this.transform.FindChild("PieceGetter").GetComponent(typeof(PieceGetterInSkill))).Operate(n, hit);
            }
            else
            {
                ((PieceGetterInSkill)this.transform.FindChild("PieceGetter").GetComponent(typeof(PieceGetterInSkill))).Operate(max, hit);
            }
        }
    }

}
