/*
 * Serializable record of one piece: its list index, position, starting card color, number, and
 * flags for whether it can be destroyed, moved or linked and whether it drops next.
 */
using UnityEngine;

namespace GameScene.Info 
{
    [System.Serializable]
    public class PieceInfo
    {   
        // リストのIndex.
        public int id;
        // ピースの指定座標.
        public Vector2 PiecePosition;
        // 初期カードの色.
        public int curPowerType;
        // ピースは破壊可能かどうか.
        public bool isDestory;
        // 移動可能かどうか.
        public bool IsMove;
        // リンクしているかどうか.
        public bool Lincked;
        // パワー行動判断フラグ.
        public bool PowerAction;
        // リンクするピースかどうか.
        public bool LinckedPiece;
        // 次に落とすピースかどうか.
        public bool Istandard;
        // ピースのナンバー.
        public int PieceNum;
    }
}
