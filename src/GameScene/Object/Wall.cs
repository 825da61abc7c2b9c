/*
 * Fixed wall piece whose sprite comes from the 1-based type in the data. When deleted by a skill,
 * it plays particle 39 and frees its cell.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Object {
    public class Wall: FixGimmick {

		public Material myMaterial;                              // おこのみ属性

		public override void Init(Vector3 pos, SimpleJSON.JSONNode data) {
			spriteRenderer = GetComponent<SpriteRenderer>();

			position = pos;
			type = data["type"].AsInt;
            // Type 1 selects mySprites[0], type 2 selects mySprites[1].
            spriteRenderer.sprite = mySprites[type-1];

            if (spriteRenderer)
			{
				spriteRenderer.sharedMaterial = myMaterial;
			}
            PieceManager.action.LoadParticle(39);
        }


        public override void SkillDelete()
        {
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 39, -5.0f);
            GimmickManager.RegenerationFixGimmick(position);
        }
    }
}
