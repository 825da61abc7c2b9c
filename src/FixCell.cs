/*
 * Keeps a fixed gimmick whose type follows the piece on its cell. At the start and end of each
 * turn, an empty cell or one holding a piece in the sle state sets type to -100. Any other piece
 * restores the starting type of -1.
 */
using UnityEngine;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object
{
    public class FixCell : FixGimmick
    {
        bool ikkai;
        int positionFix;
        int startType;

        int cell;

        public override void Init(Vector3 pos, JSONNode data)
        {
            position = pos;
            type = -1;
            startType = type;
            // Index into PieceManager.PieceMap, computed once because position is not changed
            // afterwards.
            positionFix = (int)position.x * Grid.Width + (int)position.y;
            state = GimmickManager.FixGimmickState.none;
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
        }

        public override void SkillDamage()
        {
            Debug.Log("fixcelldamage");
        }

        public override void BeginOfTurn()
        {
            ikkai = false;
            Piece pie = PieceManager.PieceMap[positionFix];
            if (pie == null || (pie != null && pie.State == PieceManager.PieceState.sle))
            {
                type = -100;
            }
            else
            {
                type = startType;
            }
        }

        public override void EndOfTurn()
        {
            Piece pie = PieceManager.PieceMap[positionFix];
            if (pie == null || (pie != null && pie.State == PieceManager.PieceState.sle))
            {
                type = -100;
            }
            else
            {
                type = startType;
            }
        }
    }
}
