/*
 * Board-targeting skills: the player picks cells, the skill groups the pieces to hit into ordered
 * tiers, and the pieces are removed once the tiered animations end. Board indices are column *
 * Grid.height + row, so i % Grid.height is the row and adding or subtracting Grid.height moves one
 * column. Each removal skill runs AfterChoose first, which builds the shared xs field, hands it
 * with the skill to the particle manager, and then reads it in AfterEachAnimation and
 * AfterAnimation before FinishSkill returns the game to Playing. The Heart, V and X skills grade
 * cells by distance, while the Row skill grades them by column. The arrow skill skips tiers and
 * turns the chosen normal pieces into arrow pieces.
 */
using GameScene.Manager;
using UnityEngine;
using Grid = GameScene.Object.Grid;

namespace GameScene.Skill
{
    public class DesignationDeleteHeart : SubSkillNeedInput
    {
        /// <summary>
        /// Written by AfterChoose: xs[t] lists the board indices of removable pieces in tier t (0 =
        /// chosen cells, 1 = inner ring, 2 = outer ring); the animation hooks index into it, so
        /// AfterChoose must run before them.
        /// </summary>
        int[][] xs;
        int x;
        /// <summary>
        /// A cell is pickable when it holds a piece in one of the seven listed states; an empty
        /// cell gives false, and num is the board index while i and chosen are not read here.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null) return false;
            PieceManager.PieceState state = PieceManager.PieceMap[num].State;

            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
        /// <summary>
        /// Counts the pieces on the board that pass the same state test as Chosen, scanning every
        /// index once.
        /// </summary>
        public override int MaxGettable()
        {
            int count = 0;

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                PieceManager.PieceState state = PieceManager.PieceMap[i].State;

                if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
                { count++; }
            }
            return count;
        }

        /// <summary>
        /// Lowers each touched cell's tier and never raises it, so the nearest chosen cell wins
        /// where shapes overlap. From chosen cell (col, row) it marks (col±1, row) and (col, row-1)
        /// as 1, and (col±1, row±1), (col±2, row) and (col, row-2) as 2. Example with Grid.height 9
        /// and i = 20 (column 2, row 2): 11, 29 and 19 become 1; 10, 12, 28, 30, 2, 38 and 18
        /// become 2.
        /// </summary>
        int[] Delete(int[] del, int i)
        {
            int[] xs = del;
            // The left column exists only when i is at least one column in; inside, the row checks
            // keep row-1 and row+1 from wrapping into a neighbouring column.
            if (i - Grid.height >= 0)
            {
                if (i % Grid.height != 0 && xs[i - Grid.height - 1] > 2) { xs[i - Grid.height - 1] = 2; }
                if (i % Grid.height != Grid.height - 1 && xs[i - Grid.height + 1] > 2) { xs[i - Grid.height + 1] = 2; }
                if (xs[i - Grid.height] > 1) xs[i - Grid.height] = 1;
                // Two columns left also needs its own bound, since one column left existing does
                // not imply two.
                if (i - 2 * Grid.height >= 0 && xs[i - 2 * Grid.height] > 2) { xs[i - 2 * Grid.height] = 2; }
            }
            // Indices below (Grid.width - 1) * Grid.height are not in the last column, so a
            // right-hand column exists.
            if (i < (Grid.width - 1) * Grid.height)
            {
                if (i % Grid.height != 0 && xs[i + Grid.height - 1] > 2) { xs[i + Grid.height - 1] = 2; }
                if (i % Grid.height != Grid.height - 1 && xs[i + Grid.height + 1] > 2) { xs[i + Grid.height + 1] = 2; }
                if (xs[i + Grid.height] > 1) xs[i + Grid.height] = 1;
                if (i < (Grid.width - 2) * Grid.height && xs[i + 2 * Grid.height] > 2) { xs[i + 2 * Grid.height] = 2; }
            }
            // Only smaller rows of the same column are marked; no cell with a larger row in the
            // chosen column is touched.
            if (i % Grid.height != 0)
            {
                if (xs[i - 1] > 1) xs[i - 1] = 1;
                // Row 1 has only one row above it, so row-2 is marked only from row 2 upward.
                if (i % Grid.height != 1 && xs[i - 2] > 2) { xs[i - 2] = 2; }
            }
            // The chosen cell is set to 0 unconditionally; since later calls only lower values
            // above 1 or 2, it stays 0.
            xs[i] = 0;
            return xs;
        }
        bool[] Delete(bool[] del, int i)
        {
            bool[] xs = del;
            if (i - Grid.height >= 0)
            {
                if (i % Grid.height != 0) { xs[i - Grid.height - 1] = true; }
                if (i % Grid.height != Grid.height - 1) { xs[i - Grid.height + 1] = true; }
                xs[i - Grid.height] = true;
                if (i - 2 * Grid.height >= 0) { xs[i - 2 * Grid.height] = true; }
            }
            if (i < (Grid.width - 1) * Grid.height)
            {
                if (i % Grid.height != 0) { xs[i + Grid.height - 1] = true; }
                if (i % Grid.height != Grid.height - 1) { xs[i + Grid.height + 1] = true; }
                xs[i + Grid.height] = true;
                if (i < (Grid.width - 2) * Grid.height) { xs[i + 2 * Grid.height] = true; }
            }
            if (i % Grid.height != 0)
            {
                xs[i - 1] = true;
                if (i % Grid.height != 1) { xs[i - 2] = true; }
            }
            xs[i] = true;
            return xs;
        }

        /// <summary>
        /// Starts every cell at 3, meaning untouched, marks tiers for the first num chosen cells,
        /// then collects tiers 0 to 2 into jagged arrays; tier-3 cells are never gathered.
        /// </summary>
        public override void AfterChoose(int[] chosen, int num)
        {
            int[] xs = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++) { xs[i] = 3; }
            for (int i = 0; i < num; i++) { xs = Delete(xs, chosen[i]); }
            this.xs = new int[3][];
            // Each tier takes two passes: one counts matches so the array has the exact size, the
            // next fills it in board order. Empty cells and pieces in other states are dropped
            // even inside the shape.
            for (int i = 0; i < 3; i++)
            {
                var count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State)) { count++; }
                }
                this.xs[i] = new int[count];
                count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                    {
                        this.xs[i][count] = j;
                        count++;
                    }
                }
            }
            // Particle type 3 is set before the hit starts; AfterEachAnimation switches it to 1
            // once tier 0 finishes.
            SkillAnimationmanager.GetComponent<ParticleManager>().SetType(3);
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, 3, this);
        }

        /// <summary>
        /// Lowers the mask, destroys every gathered piece, then drops pieces once and finishes, so
        /// the board refills in a single pass after all removals.
        /// </summary>
        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Object.Piece piece = PieceManager.PieceMap[xs[i][j]];
                    // Unity's bool conversion is false for a null or already destroyed object, so
                    // cells emptied during the animation are skipped.
                    if (piece)
                    {
                        piece.Destory(false, false, false, false);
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
        /// Receives a tier index and lifts that tier's pieces above the mask; i must be 0 to 2
        /// because xs has three entries. Only tier 0 plays the sound and changes the particle type.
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

        /// <summary>
        /// Same seven states as Chosen; AfterChoose uses it so that only these pieces get
        /// collected.
        /// </summary>
        bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
    }

    public class DesignationDeleteRow : SubSkillNeedInput
    {
        /// <summary>
        /// xs[c] holds the removable pieces of the chosen rows that sit in column c, so there are
        /// Grid.width groups, one per column.
        /// </summary>
        int[][] xs;

        /// <summary>
        /// Besides the state test, check rejects a cell whose row matches any earlier pick, so each
        /// row can be chosen at most once.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null) return false;
            PieceManager.PieceState state = PieceManager.PieceMap[num].State;
            return (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna) && check(chosen, i, num);
        }
        /// <summary>
        /// Counts rows holding at least one pickable piece. The inner loop walks the columns of one
        /// row and breaks on the first hit, so each row adds at most 1.
        /// </summary>
        public override int MaxGettable()
        {
            int count = 0;
            for (int i = 0; i < Grid.height; i++)
            {
                for (int j = 0; j < Grid.width; j++)
                {
                    if (PieceManager.PieceMap[j * Grid.height + i] == null) continue;
                    PieceManager.PieceState state = PieceManager.PieceMap[j * Grid.height + i].State;
                    if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
                    { count++; break; }
                }
            }
            return count++;
        }

        /// <summary>
        /// Starts every cell at Grid.width, a value above every column index, so cells outside
        /// chosen rows match no group.
        /// </summary>
        public override void AfterChoose(int[] chosen, int num)
        {
            int[] xs = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++) { xs[i] = Grid.width; }
            // Each chosen cell stamps its whole row with column numbers, so the groups run column
            // by column across all chosen rows together.
            for (int i = 0; i < num; i++) { xs = Delete(xs, chosen[i]); }
            this.xs = new int[Grid.width][];
            for (int i = 0; i < Grid.width; i++)
            {
                var count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    // Same count-then-fill pattern as the other skills, keyed by column instead of
                    // distance.
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State)) { count++; }
                }
                this.xs[i] = new int[count];
                count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                    {
                        this.xs[i][count] = j;
                        count++;
                    }
                }
            }
            // Unlike Heart, no particle type is set here before the hit.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, Grid.width, this);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Walks all Grid.width column groups, destroying live pieces, then drops and finishes
            // once.
            for (int i = 0; i < Grid.width; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Object.Piece piece = PieceManager.PieceMap[xs[i][j]];
                    if (piece)
                    {
                        piece.Destory(false, false, false, false);
                    }
                }
            }
            PieceManager.action.DropPiece(0.42f);
            FinishSkill();
        }
        public override void AfterEachAnimation(int i)
        {
            // i is a column index from 0 to Grid.width - 1, matching the group count passed to
            // PiecesHit.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }
        public override void FinishSkill()
        {
            SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            Debug.Log("des_horizontal: skillFinish : " + GameManager.curState);
        }
        /// <summary>
        /// Writes j into the cell at the chosen row in column j for every column. Example with
        /// Grid.height 9 and i = 20 (row 2): cells 2, 11, 20, 29, … get 0, 1, 2, 3, ….
        /// </summary>
        int[] Delete(int[] del, int i)
        {
            int[] xs = del;
            for (int j = 0; j < Grid.width; j++)
            {
                xs[i % Grid.height + j * Grid.height] = j;
            }
            return xs;
        }

        /// <summary>
        /// Only the first i entries of array are treated as earlier picks.
        /// </summary>
        bool check(int[] array, int i, int num)
        {
            for (int j = 0; j < i; j++)
            {
                // Two indices share a row exactly when their difference is a multiple of
                // Grid.height; e.g. with height 9, 20 and 2 differ by 18 and are rejected. A
                // negative multiple also gives 0 in C#.
                if ((num - array[j]) % Grid.height == 0) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Same state list as Chosen, but every rejected piece also writes a log line.
        /// </summary>
        bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            Debug.Log("des_horizontal: this is not Piece");
            return false;
        }
    }

    public class DesignationDeleteV : SubSkillNeedInput
    {
        /// <summary>
        /// Same three-tier layout as in DesignationDeleteHeart: chosen cells, then the one-step
        /// ring, then the two-step ring.
        /// </summary>
        int[][] xs;

        /// <summary>
        /// Accepts any cell holding a piece in one of the seven states; no row or repeat test is
        /// applied.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
           if (PieceManager.PieceMap[num] == null) return false;
            PieceManager.PieceState state = PieceManager.PieceMap[num].State;

            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
        public override int MaxGettable()
        {
            int count = 0;

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                PieceManager.PieceState state = PieceManager.PieceMap[i].State;

                if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
                { count++; }
            }
            return count;
        }

        /// <summary>
        /// Marks the cells one and two steps diagonally toward higher rows on both sides: (col±1,
        /// row+1) as 1 and (col±2, row+2) as 2, only lowering values. Example with Grid.height 9
        /// and i = 20 (column 2, row 2): 12 and 30 become 1, 4 and 40 become 2, and 20 becomes 0.
        /// </summary>
        int[] Delete(int[] del, int i)
        {
            int[] xs = del;
            // Row+2 must stay in the same column, so rows within two of the last are skipped; the
            // column bounds are checked separately for each side.
            if (i % Grid.height < Grid.height - 2)
            {
                if ((i - 2 * Grid.height >= 0) && xs[i - 2 * Grid.height + 2] > 2) { xs[i - 2 * Grid.height + 2] = 2; }
                if (i < (Grid.width - 2) * Grid.height && xs[i + 2 * Grid.height + 2] > 2) { xs[i + 2 * Grid.height + 2] = 2; }
            }
            // Row+1 likewise requires that the chosen row is not the last.
            if (i % Grid.height < Grid.height - 1)
            {
                if (i - Grid.height >= 0 && xs[i - Grid.height + 1] > 1) { xs[i - Grid.height + 1] = 1; }
                if (i < (Grid.width - 1) * Grid.height && xs[i + Grid.height + 1] > 1) { xs[i + Grid.height + 1] = 1; }
            }
            xs[i] = 0;
            return xs;
        }

        /// <summary>
        /// Same build as the other tiered skills: untouched cells hold 3, chosen cells lower their
        /// V neighbours, and tiers 0 to 2 are gathered from live pieces in the listed states.
        /// </summary>
        public override void AfterChoose(int[] chosen, int num)
        {
            int[] xs = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++) { xs[i] = 3; }
            for (int i = 0; i < num; i++) { xs = Delete(xs, chosen[i]); }
            this.xs = new int[3][];
            for (int i = 0; i < 3; i++)
            {
                var count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State)) { count++; }
                }
                this.xs[i] = new int[count];
                count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                    {
                        this.xs[i][count] = j;
                        count++;
                    }
                }
            }
            // Three tiers are passed with no particle type set first.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, 3, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // i selects tier 0, 1 or 2 and raises those pieces above the mask.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            // Destroys all three tiers after the last tier animation, then drops and finishes.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Object.Piece piece = PieceManager.PieceMap[xs[i][j]];
                    if (piece)
                    {
                        piece.Destory(false, false, false, false);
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
        /// Same seven states as Chosen; used only while gathering tiers.
        /// </summary>
        bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
    }

    public class DesignationDeleteX : SubSkillNeedInput
    {
        /// <summary>
        /// Three tiers as in the V skill, but each chosen cell reaches both toward higher and lower
        /// rows.
        /// </summary>
        int[][] xs;

        /// <summary>
        /// Pickable when the cell holds a piece in one of the seven listed states.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            if (PieceManager.PieceMap[num] == null) return false;
            PieceManager.PieceState state = PieceManager.PieceMap[num].State;

            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
        /// <summary>
        /// Counts every piece on the board in those states.
        /// </summary>
        public override int MaxGettable()
        {
            int count = 0;

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                PieceManager.PieceState state = PieceManager.PieceMap[i].State;

                if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
                { count++; }
            }
            return count;
        }

        /// <summary>
        /// Adds the mirrored arms of the V, so the four diagonals form an X: (col±1, row±1) become
        /// 1 and (col±2, row±2) become 2, with row guards on each side. Example with Grid.height 9
        /// and i = 20: 12, 30, 10 and 28 become 1; 4, 40, 0 and 36 become 2.
        /// </summary>
        int[] Delete(int[] del, int i)
        {
            int[] xs = del;
            if (i % Grid.height < Grid.height - 2)
            {
                if ((i - 2 * Grid.height >= 0) && xs[i - 2 * Grid.height + 2] > 2) { xs[i - 2 * Grid.height + 2] = 2; }
                if (i < (Grid.width - 2) * Grid.height && xs[i + 2 * Grid.height + 2] > 2) { xs[i + 2 * Grid.height + 2] = 2; }
            }
            if (i % Grid.height < Grid.height - 1)
            {
                if (i - Grid.height >= 0 && xs[i - Grid.height + 1] > 1) { xs[i - Grid.height + 1] = 1; }
                if (i < (Grid.width - 1) * Grid.height && xs[i + Grid.height + 1] > 1) { xs[i + Grid.height + 1] = 1; }
            }
            // Setting the centre here, between the two halves, is harmless because no diagonal
            // offset can equal i, and later calls never lower a 0.
            xs[i] = 0;
            // Row-2 requires a row above 1 and row-1 a row above 0, so the lower arms never wrap
            // into the previous column.
            if (i % Grid.height > 1)
            {
                if ((i - 2 * Grid.height >= 0) && xs[i - 2 * Grid.height - 2] > 2) { xs[i - 2 * Grid.height - 2] = 2; }
                if (i < (Grid.width - 2) * Grid.height && xs[i + 2 * Grid.height - 2] > 2) { xs[i + 2 * Grid.height - 2] = 2; }
            }
            if (i % Grid.height > 0)
            {
                if (i - Grid.height >= 0 && xs[i - Grid.height - 1] > 1) { xs[i - Grid.height - 1] = 1; }
                if (i < (Grid.width - 1) * Grid.height && xs[i + Grid.height - 1] > 1) { xs[i + Grid.height - 1] = 1; }
            }
            return xs;
        }

        /// <summary>
        /// Same tier build as the V skill, using the X pattern.
        /// </summary>
        public override void AfterChoose(int[] chosen, int num)
        {
            int[] xs = new int[Grid.width * Grid.height];
            for (int i = 0; i < Grid.width * Grid.height; i++) { xs[i] = 3; }
            for (int i = 0; i < num; i++) { xs = Delete(xs, chosen[i]); }
            this.xs = new int[3][];
            for (int i = 0; i < 3; i++)
            {
                var count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State)) { count++; }
                }
                this.xs[i] = new int[count];
                count = 0;
                for (int j = 0; j < Grid.width * Grid.height; j++)
                {
                    if (xs[j] == i && PieceManager.PieceMap[j] != null && checktype(PieceManager.PieceMap[j].State))
                    {
                        this.xs[i][count] = j;
                        count++;
                    }
                }
            }
            // Hands the three tiers and this skill to the particle manager.
            SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(this.xs, 3, this);
        }

        public override void AfterEachAnimation(int i)
        {
            // i is a tier index 0 to 2.
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i], xs[i].Length);
        }

        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Destroys every live piece in the three tiers, then drops pieces once and finishes.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < xs[i].Length; j++)
                {
                    Object.Piece piece = PieceManager.PieceMap[xs[i][j]];
                    if (piece)
                    {
                        piece.Destory(false, false, false, false);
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
        /// Same state list as Chosen.
        /// </summary>
        bool checktype(PieceManager.PieceState state)
        {
            if (state == PieceManager.PieceState.normal || state == PieceManager.PieceState.arrowHorizontal || state == PieceManager.PieceState.arrowVertical || state == PieceManager.PieceState.bomb || state == PieceManager.PieceState.rainbow || state == PieceManager.PieceState.eviPiece || state == PieceManager.PieceState.dyna)
            { return true; }
            return false;
        }
    }

    public class DesignationPowerForArrow : SubSkillNeedInput
    {
        /// <summary>
        /// xs holds the chosen board indices and x how many are valid. AfterChoose stores them and
        /// AfterAnimation reads them.
        /// </summary>
        int[] xs;
        int x;
        /// <summary>
        /// Only cells holding a piece in the normal state can be picked, so only such pieces become
        /// arrows.
        /// </summary>
        public override bool Chosen(int num, int i, int[] chosen)
        {
            return (PieceManager.PieceMap[num] != null && PieceManager.PieceMap[num].State == PieceManager.PieceState.normal);
        }
        /// <summary>
        /// Counts normal pieces on the board, matching the Chosen test.
        /// </summary>
        public override int MaxGettable()
        {
            int count = 0;

            for (int i = 0; i < Grid.width * Grid.height; i++)
            {
                if (PieceManager.PieceMap[i] == null) continue;
                if (PieceManager.PieceMap[i].State == PieceManager.PieceState.normal)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Stores the chosen array by reference, not a copy, together with the count, then starts
        /// the jump animation with this skill passed along.
        /// </summary>
        public override void AfterChoose(int[] chosen, int num)
        {
            xs = chosen;
            x = num;
            SkillAnimationmanager.GetComponent<AnimationManager>().PieceJump(chosen, num, this);

        }
        public override void AfterAnimation()
        {
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
            // Converts each of the first x chosen cells in place, reading the pieces again from
            // the piece map.
            for (int i = 0; i < x; i++)
            {
                // The integer overload of Random.Range excludes its upper bound, so the result is
                // 0 or 1 and each direction has an even chance.
                if (Random.Range(0, 2) == 0)
                {
                    PieceManager.PieceMap[xs[i]].ChangeState(PieceManager.PieceState.arrowHorizontal, PieceManager.PieceMap[xs[i]].Type, 0);
                    // powerType is set separately after ChangeState, so both must be updated
                    // together to keep the piece's state and power in step.
                    PieceManager.PieceMap[xs[i]].powerType = PieceManager.PowerType.arrowHorizontal;
                }
                else
                {
                    PieceManager.PieceMap[xs[i]].ChangeState(PieceManager.PieceState.arrowVertical, PieceManager.PieceMap[xs[i]].Type, 0);
                    PieceManager.PieceMap[xs[i]].powerType = PieceManager.PowerType.arrowVertical;
                }
            }
            AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiGet, 1);
            FinishSkill();
        }
        /// <summary>
        /// Unlike the removal skills, this does not clear particles; it returns to Playing, hides
        /// the mask and clears the skill-launch flag.
        /// </summary>
        public override void FinishSkill()
        {
            GameManager.SetState(GameState.Playing);
            SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
            SkillManager.skillMana.isSkillLaunch = false;
        }
    }
}
