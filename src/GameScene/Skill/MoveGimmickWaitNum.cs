/*
 * Passes num as the turn count to SkillWait on every move gimmick whose state equals State. Action
 * stores the turns, collects all matching cells into xs and runs the gimmick shake animation on
 * them. AfterEachAnimation raises the gimmick at the given board index and applies the wait.
 * AfterAnimation goes straight to FinishSkill, which lowers all collected gimmicks, clears
 * particles, returns to Playing, hides the mask and clears the skill-launch flag.
 */
namespace GameScene.Skill
{
    public class MoveGimmickWaitNum : SubSkill
    {
        public GameScene.Manager.GimmickManager.MoveGimmickState State;
        int turn;
        int x;
        int[] xs = new int[Object.Grid.width * Object.Grid.height];

        public override void Action(int num)
        {
            turn = num;
            // x is reset on each launch so xs is refilled from the start; there is no random pick
            // or cap, and every match is used.
            x = 0;
            for (int i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.GimmickManager.moveGimmicks[i] != null)
                {
                    if (Manager.GimmickManager.moveGimmicks[i].state == State)
                    {
                        xs[x] = i;
                        x++;
                    }
                }
            }
            SkillAnimationmanager.GetComponent<AnimationManager>().GimmickShakeSkill(xs,x,this);
        }

        public override void AfterEachAnimation(int i)
        {
            // i is a board index here, and -1 is skipped.
            if (i != -1)
            {
                UnityEngine.Debug.Log(i);
                SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickUp(i);
                Manager.GimmickManager.moveGimmicks[i].SkillWait(turn);

            }
        }

        public override void AfterAnimation()
        {
            FinishSkill();
        }

        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().MoveGimmickDown(xs, x);
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            Manager.SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
