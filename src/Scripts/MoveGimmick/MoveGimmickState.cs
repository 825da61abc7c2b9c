/*
 * Minimal concrete MoveGimmick whose Init does nothing, so every hook keeps the base behaviour.
 */
using UnityEngine;

namespace GameScene.Object
{
    public class MoveGimmickState : MoveGimmick
    {

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
        {
        }

    }
}
