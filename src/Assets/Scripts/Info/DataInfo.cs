/*
 * Serializable container for one stage's move count, time limit, score goal, ID and grid size,
 * defaulting to stage 1 on a 9 by 9 grid.
 */
using UnityEngine;

namespace GameScene.Info
{
    // ------------------------------------------------------------
    // ステージのデータ情報
    // ------------------------------------------------------------
    [System.Serializable]
    public class DataInfo
    { 
        // 手数.
        public int MoveCount;
        // 制限時間.
        public int TimeRimit;
        // 目標スコア.
        public int AimScore;

        public int StageID = 1;

        public int GridHeight = 9;

        public int GridWidth = 9;
    }
}
