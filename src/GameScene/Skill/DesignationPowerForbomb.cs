/*
 * Turns pieces the player picks into bomb power pieces. Chosen and MaxGettable accept and count
 * only cells holding a piece in the normal state. AfterChoose stores the picks and their count and
 * passes them, with this skill, to the jump animation. AfterAnimation lowers the pieces, sets each
 * picked piece's power type and state, plays the bomb sound and calls FinishSkill. FinishSkill
 * restores Playing, hides the mask and clears the skill-launch flag.
 */
namespace GameScene.Skill
{
    public class DesignationPowerForBomb : SubSkillNeedInput
    {
        int[] xs;
        int x;

        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (Manager.PieceManager.PieceMap[num] != null && (Manager.PieceManager.PieceMap[num].State == Manager.PieceManager.PieceState.normal))
            {
                return true;
            }
            return false;
        }

        public override int MaxGettable()
        {
            int max = 0;
            // Walks every cell of the width × height map; empty cells are skipped before State is
            // read, so a null entry is never dereferenced.
            for (int i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.PieceManager.PieceMap[i] == null)
                {
                    continue;
                }

                if (Manager.PieceManager.PieceMap[i].State == Manager.PieceManager.PieceState.normal)
                {
                    max++;
                }
            }
            return max;
        }

        public override void AfterChoose(int[] chosen, int num)
        {
            xs = chosen;
            x = num;
            SkillAnimationmanager.GetComponent<AnimationManager>().PieceJump(chosen, num, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < x; i++)
            {
                Manager.PieceManager.PieceMap[xs[i]].powerType=Manager.PieceManager.PowerType.initiatingBomb;
                // The piece's current Type is passed back in, so only its state changes to bomb
                // and its type stays as it was.
                Manager.PieceManager.PieceMap[xs[i]].ChangeState(Manager.PieceManager.PieceState.bomb, Manager.PieceManager.PieceMap[xs[i]].Type);
            }
            Manager.AudioManager.PlaySoundEffect(Manager.AudioManager.GameSe.bombGet);
            FinishSkill();
        }

        public override void FinishSkill()
        {
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
