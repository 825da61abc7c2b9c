/*
 * A crack gimmick that sets itself up from level data, picking its sprite by hp (hp 2 shows
 * mySprites[1]), with no damage handling of its own; a skill delete replaces it with a cell.
 */
using UnityEngine;
using SimpleJSON;
using mpp.effect;
using GameScene.Manager;

namespace GameScene.Object
{
    public class Crack : MoveGimmick
    {

        public Material myMaterial;

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            type = data["type"].AsInt;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            id = data["id"].AsInt;
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sharedMaterial = myMaterial;
            spriteRenderer.sprite = mySprites[hp - 1];
            IsAnimationFinish = false;
        }

        public override void SkillDelete()
        {
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);

        }
    }
}
