/*
 * Destroys up to num random pieces in an arrow, bomb or rainbow state. Action collects those
 * cells, caps num at their count, draws distinct ones at random into a freshly sized xs and runs
 * the shake animation on them. AfterEachAnimation raises a piece by board index. AfterAnimation
 * lowers all of them, runs the rainbow power for rainbow pieces, destroys every picked piece and
 * drops the board. It finishes by returning to Playing and hiding the mask.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class LaunchPowerPieces : SubSkill
    {
        int[] xs;
        int x;
        public override void Action(int num)
        {
            int[] ds = new int[ Object.Grid.width* Object.Grid.height];
            int d = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.PieceManager.PieceMap[i] != null)
                {
                    if (checktype(Manager.PieceManager.PieceMap[i].State))
                    {
                        ds[d] = i;
                        d++;
                    }
                }
            }

            if (d <= num)
            {
                num = d;
            }

            int[] js = new int[num];
            // xs is reallocated at the capped size on each call, so its length matches x; js keeps
            // positions in ds so repeated draws are rejected.
            xs = new int[num];
            int index = 0;
            while (index < num)
            {
                int j = Random.Range(0, d);

                if (!check(js, j, index))
                {
                    continue;
                }

                xs[index] = ds[j];
                js[index] = j;
                index++;
            }
            this.x = num;
            SkillAnimationmanager.GetComponent<AnimationManager>().PieceShakeSkill(xs, x, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < x; i++)
            {
                Object.Piece piece = Manager.PieceManager.PieceMap[xs[i]];

                if (piece.powerType == Manager.PieceManager.PowerType.rainbow)
                {
                    // Int Random.Range excludes its upper bound, so with a PieceLimit of 5 the
                    // index runs 0 to 4 and is cast to the piece type given to PowerProcess.
                    int index = UnityEngine.Random.Range(0, Manager.StageManager.PieceLimit);
                    Manager.PieceManager.action.PowerProcess(Manager.PieceManager.PowerType.rainbow, piece.Position, (Manager.PieceManager.PieceType)index);
                }

                // Rainbow pieces run PowerProcess first; every picked piece, of any power type, is
                // then destroyed the same way.
                piece.Destory(false, false, false);
            }
            Manager.PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }

        public override void AfterEachAnimation(int i)
        {
            // Here i is a board index, not a position in xs; -1 is skipped.
            if (i == -1)
            {
                return;
            }
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(i);
        }

        public override void FinishSkill()
        {
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }
        bool checktype(Manager.PieceManager.PieceState state)
        {
            if (state == Manager.PieceManager.PieceState.arrowHorizontal || state == Manager.PieceManager.PieceState.arrowVertical || state == Manager.PieceManager.PieceState.bomb || state == Manager.PieceManager.PieceState.rainbow)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool check(int[] array, int num, int i)
        {
            for (int j = 0; j < i; j++)
            {
                if (num == array[j])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
