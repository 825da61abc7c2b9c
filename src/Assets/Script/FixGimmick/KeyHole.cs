/*
 * A fixed gimmick whose Init only stores its position, shares its SpriteRenderer with the base
 * spriteRenderer field, applies myMaterial when a renderer exists, and sets z to -4.
 */
using UnityEngine;
using SimpleJSON;
using GameScene.Manager;

namespace GameScene.Object
{
	public class KeyHole:FixGimmick
	{
		private const int MAX_HP = 3;
		private const int MAX_LIMIT_COUNT = 3;
		public Material myMaterial;
	    private int limitCount = MAX_LIMIT_COUNT;
		private bool isDamage;

        SpriteRenderer sp;

		public override void Init(Vector3 pos,JSONNode data)
		{
			position = pos;
            sp = GetComponent<SpriteRenderer>();
            spriteRenderer = sp;
            if (sp)
                sp.sharedMaterial = myMaterial;
            transform.localPosition = new Vector3(position.x, position.y,-4f);
        }
	}
}
