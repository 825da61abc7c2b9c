/*
 * Caches the object's SpriteRenderer in Awake for SetSprite, which branches on the GimmickType
 * value for Block, Crack, Cloud and Wall.
 */
using UnityEngine;
using GameScene.Info;
using GameScene.Manager;
namespace GameScene.Object
{
    public class GimmickRender : MonoBehaviour
    {
        SpriteRenderer render;

        void Awake()
        {
            render = GetComponent<SpriteRenderer>();
        }
        
        public void SetSprite(GimmickType type)
        {
            switch (type)
            {
                case GimmickType.Block:
                    break;
                case GimmickType.Crack:
                    break;
                case GimmickType.Cloud:
                    break;
                case GimmickType.Wall:
                    break;
            }
        }
    }
}
