/*
 * Removes up to num random pieces that are in the dount state. Action gathers every such cell,
 * caps num at that count, picks distinct cells at random into the field xs and starts a jump on
 * each. AfterAnimation then lowers the pieces, destroys them, calls DropPiece and finishes by
 * returning to Playing and hiding the mask. When no such piece exists, the skill finishes at once
 * with no animation.
 */
using UnityEngine;

namespace GameScene.Skill
{
    public class DonutDelete : SubSkill
    {
        int x;
        int[] xs = new int[Object.Grid.width * Object.Grid.height];

        public override void Action(int num)
        {
            // This local xs shadows the field: it holds the chosen positions within ds so check
            // can reject repeats, while this.xs holds the matching board indices.
            int[] xs = new int[num];
            int j;

            int[] ds = new int[Object.Grid.width * Object.Grid.height];
            int d = 0;
            int i;

            for (i = 0; i < Object.Grid.width * Object.Grid.height; i++)
            {
                if (Manager.PieceManager.PieceMap[i] != null)
                {
                    if (Manager.PieceManager.PieceMap[i].State == Manager.PieceManager.PieceState.dount)
                    {
                        ds[d] = i;
                        d++;
                    }
                }
            }

            // Capping num at d lets the draw loop end, since it needs num distinct values in
            // 0..d-1; e.g. asking for 5 with 3 donuts takes all 3.
            if (d <= num)
            {
                num = d;
            }
            if (num == 0)
            {
                FinishSkill();
                return;
            }

            int index = 0;
            while (index < num)
            {
                // Int Random.Range excludes its upper bound, so j is always a valid position in
                // ds; a repeated j is discarded and drawn again.
                j = Random.Range(0, d);

                if (!check(xs, j, index))
                {
                    continue;
                }

                this.xs[index] = ds[j];
                xs[index] = j;
                index++;
            }

            this.x = num;

            // Every piece except the last jumps with false; only the final one is started with
            // true.
            for (int k = 0; k < num-1; k++)
            {
                Manager.PieceManager.PieceMap[this.xs[k]].ChangeOrderInLayer();
                Manager.PieceManager.PieceMap[this.xs[k]].gameObject.AddComponent<JumpAnimation>();
                Manager.PieceManager.PieceMap[this.xs[k]].gameObject.GetComponent<JumpAnimation>().Jump(0, false,this);
            }
            Manager.PieceManager.PieceMap[this.xs[num-1]].ChangeOrderInLayer();
            Manager.PieceManager.PieceMap[this.xs[num-1]].gameObject.AddComponent<JumpAnimation>();
            Manager.PieceManager.PieceMap[this.xs[num-1]].gameObject.GetComponent<JumpAnimation>().Jump(0,true,this);
        }


        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < x; i++)
            {
                Manager.PieceManager.PieceMap[xs[i]].Destory(false,false,false);
            }
            Manager.PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }

        public override void FinishSkill()
        {
            Manager.GameManager.SetState(Manager.GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        private bool check(int[] array, int num, int i)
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
