/*
 * Models a gimmick that loses one hp per match damage and calls BeCell at 0; otherwise it shows
 * mySprites[hp - 1], so hp 3 falling to 2 shows mySprites[1].
 */
using UnityEngine;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object
{
    public class Evi : MoveGimmick
    {
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            hp = data["hp"].AsInt;
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            hp -= 1;
            if (hp <= 0)
            {
                BeCell();
                return;
            }
            GetComponent<SpriteRenderer>().sprite = mySprites[hp - 1];
        }
    }
}
