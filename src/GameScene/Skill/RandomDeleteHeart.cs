/*
 * Clears an 11-cell patch around each of up to num randomly picked eligible pieces, in three waves
 * spreading out from the centres. Action marks wave numbers 0 to 2 with the int overload of Delete
 * and groups the still-eligible pieces by wave into xs. It then sets particle type 3 and starts
 * the particle hit over three waves. AfterEachAnimation raises one wave, and on wave 0 it also
 * plays this object's AudioSource and switches the particle type to 1. AfterAnimation destroys all
 * grouped pieces, drops the rest and finishes, relying on the xs built by Action.
 */
using GameScene.Object;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class RandomDeleteHeart : SubSkill
    {
        /// <summary>
        /// xs[w] holds the grid indices of the eligible pieces cleared in wave w, for w 0, 1 and 2.
        /// </summary>
        private int[][] xs;

        public RandomDeleteHeart()
            : base()
        {
        }

        public override void Action(int num)
        {
            int[] randomNums = new int[num];
            int ran;
            int[] ii = new int[Grid.width * Grid.height];
            int count = 0;
            int[] del = new int[Grid.width * Grid.height];

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                // 3 means no wave. Delete writes only 0, 1 or 2 and never raises a value, so this
                // starting value must stay above 2.
                del[i] = 3;
                if (PieceManager.PieceMap[i] != null && checktype(PieceManager.PieceMap[i].State))
                {
                    ii[count] = i;
                    count++;
                }
            }
            if (count == 0 || num == 0)
            {
                FinishSkill();
                return;
            }

            // With no more eligible pieces than num, every one of them becomes a centre.
            if (count <= num)
            {
                for (int i = 0; i < count; i++)
                {
                    del = Delete(del, ii[i]);
                }
            }
            else
            {
                for (int j = 0; j < num; )
                {
                    // ran is a position 0..count-1 in ii; repeats are redrawn, and count > num
                    // guarantees enough distinct centres.
                    ran = Random.Range(0, count);


                    if (!check(randomNums, ran, j))
                        continue;
                    del = Delete(del, ii[ran]);
                    randomNums[j] = ran;
                    j++;

                }
            }

            // Two passes per wave with the same test, one to size xs[i] and one to fill it.
            xs = new int[3][];
            for (int i = 0; i < 3; i++)
            {
                int j = 0;
                for (int k = 0; k < Grid.width * Grid.height; k++)
                {
                    if (del[k] == i && PieceManager.PieceMap[k] != null && checktype(PieceManager.PieceMap[k].State))
                    {
                        j++;

                    }
                }
                xs[i] = new int[j];
                j = 0;
                for (int k = 0; k < Grid.width * Grid.height; k++)
                {
                    if (del[k] == i && PieceManager.PieceMap[k] != null && checktype(PieceManager.PieceMap[k].State))
                    {
                        xs[i][j] = k;
                        j++;

                    }
                }
            }

            // Particle type 3 is set before the hit starts; AfterEachAnimation changes it to 1
            // when wave 0 is done.
            SkillAnimationmanager.GetComponent<ParticleManager>().SetType(3);
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs, 3, this);
        }
        public override void AfterAnimation()
        {
            // All three waves are destroyed together here, and cells that no longer hold a piece
            // are skipped.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < 3; i++)
            {

                for (int j = 0; j < xs[i].Length; j++)
                {
                    Piece p = PieceManager.PieceMap[xs[i][j]];
                    if (p)
                    {

                        PieceManager.PieceMap[xs[i][j]].Destory(false, false, false, false);

                    }
                }
            }

            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
        }

        /// <summary>
        /// Writes wave numbers in place, lowering but never raising them, so overlapping patches
        /// keep the earliest wave. With column c = i / Grid.height and row r = i % Grid.height, the
        /// centre gets 0. (c-1, r), (c+1, r) and (c, r-1) get 1. (c±1, r-1), (c±1, r+1), (c-2, r),
        /// (c+2, r) and (c, r-2) get 2. Rows r+1 and r+2 of the centre's own column are never
        /// marked.
        /// </summary>
        private int[] Delete(int[] del, int i)
        {
            int[] d = del;
            if (i - Grid.height >= 0)
            {//上にブロックがあるなら
                // Testing r != 0 keeps r-1 inside the same column instead of wrapping to the
                // previous column's last row.
                if (i % Grid.height != 0 && d[i - Grid.height - 1] > 2)
                {
                    d[i - Grid.height - 1] = 2;
                }
                if (i % Grid.height != Grid.height - 1 && d[i - Grid.height + 1] > 2)
                {
                    d[i - Grid.height + 1] = 2;
                }
                if (d[i - Grid.height] > 1)
                {
                    d[i - Grid.height] = 1;
                }
                // Two columns back is marked only when that column exists.
                if (i - 2 * Grid.height >= 0 && d[i - 2 * Grid.height] > 2)
                {
                    d[i - 2 * Grid.height] = 2;

                }
            }

            if (i < (Grid.width - 1) * Grid.height)
            {//下にブロックがあるなら
                if (i % Grid.height != 0 && d[i + Grid.height - 1] > 2)
                {
                    d[i + Grid.height - 1] = 2;
                }
                if (i % Grid.height != Grid.height - 1 && d[i + Grid.height + 1] > 2)
                {
                    d[i + Grid.height + 1] = 2;
                }
                if (d[i + Grid.height] > 1)
                {
                    d[i + Grid.height] = 1;
                }
                // Two columns ahead is marked only when that column exists.
                if (i < (Grid.width - 2) * Grid.height && d[i + 2 * Grid.height] > 2)
                {
                    d[i + 2 * Grid.height] = 2;

                }
            }

            if (i % Grid.height != 0)
            {//左にブロックがあるなら
                if (d[i - 1] > 1)
                {
                    d[i - 1] = 1;
                }
                // Together with the outer test this requires r >= 2 before writing r-2.
                if (i % Grid.height != 1 && d[i - 2] > 2)
                {
                    d[i - 2] = 2;

                }
            }
            // The centre is set last and unconditionally, since 0 is already the lowest wave.
            d[i] = 0;
            return d;
        }


        /// <summary>
        /// Receives a wave number. On wave 0 it plays the AudioSource on this skill's own
        /// GameObject, so that component must be present, and it sets particle type 1 before
        /// raising the wave's pieces.
        /// </summary>
        public override void AfterEachAnimation(int i)
        {
            if (i == 0)
            {
                GetComponent<AudioSource>().Play();
                SkillAnimationmanager.GetComponent<ParticleManager>().SetType(1);

            }
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        private bool[] Delete(bool[] del, int i)
        {
            bool[] d = del;
            if (i - Grid.height >= 0)
            {//上にブロックがあるなら
                if (i % Grid.height != 0)
                {
                    d[i - Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    d[i - Grid.height + 1] = true;
                }
                d[i - Grid.height] = true;
                if (i - 2 * Grid.height >= 0)
                {
                    d[i - 2 * Grid.height] = true;

                }
            }

            if (i < (Grid.width - 1) * Grid.height)
            {//下にブロックがあるなら
                if (i % Grid.height != 0)
                {
                    d[i + Grid.height - 1] = true;
                }
                if (i % Grid.height != Grid.height - 1)
                {
                    d[i + Grid.height + 1] = true;
                }
                d[i + Grid.height] = true;
                if (i < (Grid.width - 2) * Grid.height)
                {
                    d[i + 2 * Grid.height] = true;

                }
            }

            if (i % Grid.height != 0)
            {//左にブロックがあるなら
                d[i - 1] = true;
                if (i % Grid.height != 1)
                {
                    d[i - 2] = true;

                }
            }
            d[i] = true;
            return d;
        }
        /// <summary>
        /// Returns false when num already appears among the first i picks in array.
        /// </summary>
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
        /// <summary>
        /// Only pieces in these seven states can be centres or get cleared.
        /// </summary>
        private bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal ||
                state == PieceManager.PieceState.arrowHorizontal ||
                state == PieceManager.PieceState.arrowVertical ||
                state == PieceManager.PieceState.bomb ||
                state == PieceManager.PieceState.rainbow ||
                state == PieceManager.PieceState.eviPiece ||
                state == PieceManager.PieceState.dyna
               )
            {
                return true;
            }
            return false;
        }
    }
}
