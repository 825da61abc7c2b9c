/*
 * Builds the puzzle board from stage data and spreads hit damage to neighbouring cells. MapCreate
 * reads the map through DataManager, waits for the end of the frame, then walks every cell to
 * create its piece and its move and fix gimmicks under the serialized parents. Test then waits
 * until SupportManager stops reporting a rule piece, runs the swap check and sets the static
 * mapCreate flag.
 */
using UnityEngine;
using System.Collections;
using GameScene.Object;
using GameScene.Manager;
using System.Collections.Generic;

namespace GameScene.Manager
{
    //マップを表すグリッド用スクリプト
    public class GridManager : Grid
    {
        /// <summary>
        /// Set in Awake to the instance that woke last; other classes reach the board through it.
        /// </summary>
        public static GridManager create;
        [SerializeField]
        private Transform PieceParent;
        [SerializeField]
        private Transform moveGimmickParent;
        [SerializeField]
        private Transform fixGimmickParent;
        /// <summary>
        /// This class only ever sets it to true, at the end of Test.
        /// </summary>
        public static bool mapCreate = false;

        public Transform GetPieceParent
        {
            get
            {
                return PieceParent;
            }
        }

        private void Awake()
        {
            create = this;
        }

        private void Start()
        {
            GimmickManager.GimmickArrayInit();
        }

        public IEnumerator MapCreate()
        {
            DataManager.MapReader();
            yield return new WaitForEndOfFrame();
            gridCreate();
        }

        //ピースを生成する
        private void gridCreate()
        {
            // Map entries are read in column-major order, so entry i is column * height + row; on
            // the 9 by 9 grid, column 2 row 3 reads entry 21.
            int i = 0;
            SimpleJSON.JSONNode map = StageManager.PieceMap;

            for (int column = 0; column < width; column++)
            {
                for (int row = 0; row < height; row++)
                {

                    maxY[column] = row;

                    // ピースを生成
                    if (map[i]["piece"]["id"].AsInt >= -1)
                    {
                        // Cells whose piece id is below -1 get no piece and no gimmicks.
                        PieceManager.action.PieceInstantiate(column, row, false, new Vector2(column, row), PieceParent, map[i]["piece"]["id"].AsInt);
                        GimmickManager.InstanceMoveGimmick(
                            column,
                            row,
                            map[i]["moveGimmick"],
                            moveGimmickParent
                        );
                        GimmickManager.InstanceFixGimmick(
                            column,
                            row,
                            map[i]["fixGimmick"],
                            fixGimmickParent
                        );
                    }
                    // Advances for skipped cells too, so i stays aligned with the map's cell
                    // order.
                    i++;
                }
            }

            // Started only after every cell is filled, so the rule check sees the whole board.
            StartCoroutine(Test());
        }
        private IEnumerator Test()
        {
            while (SupportManager.support.CheckRulePiece())    //これコルーチンにしないとスワップ不可能ができてしまう
            {
                yield return new WaitForSeconds(0.01f);
            }
            SupportManager.support.CheckSwapableImmidiately();
            mapCreate = true;
        }

        /// <summary>
        /// Hits each orthogonal neighbour of (x, y) that lies on the grid, passing the origin cell
        /// and type. The move gimmick there is always damaged, and the piece only if one occupies
        /// the cell. For example, a hit at (0, 4) reaches (1, 4), (0, 3) and (0, 5).
        /// </summary>
        public static void GridObjDamage(int x, int y, PieceManager.PieceType type)
        {
            FixGimmick gimmick = GimmickManager.fixGimmicks[(x) * width + (y)];
            if ((x - 1) >= 0 )
            {
                GimmickManager.moveGimmicks[(x - 1) * width + (y)].Damage(x, y, type);
                if (PieceManager.PieceMap[(x - 1) * width + (y)] != null)
                {
                    PieceManager.PieceMap[(x - 1) * width + (y)].Damage(x, y);
                }
            }
            if ((x + 1) < width )
            {
                GimmickManager.moveGimmicks[(x + 1) * width + (y)].Damage(x, y, type);
                if (PieceManager.PieceMap[(x + 1) * width + (y)] != null)
                {
                    PieceManager.PieceMap[(x + 1)*  width + (y)].Damage(x, y);
                }
            }
            if ((y - 1) >= 0 )
            {
                GimmickManager.moveGimmicks[(x) * width + (y - 1)].Damage(x, y, type);
                if (PieceManager.PieceMap[(x) * width + (y - 1)] != null)
                {
                    PieceManager.PieceMap[(x ) * width + (y - 1)].Damage(x, y);
                }
            }
            if ((y + 1) < height )
            {
                GimmickManager.moveGimmicks[(x) * width + (y + 1)].Damage(x, y, type);
                if (PieceManager.PieceMap[(x) * width + (y + 1)] != null)
                {
                    PieceManager.PieceMap[(x) * width + (y + 1)].Damage(x, y);
                }
            }
        }
    }

}
