/*
 * Plain data record of a gimmick's type, position, effect and power.
 */
using UnityEngine;

namespace GameScene.Info 
{
    public class GimmickInfo
    {
        public GimmickType Type;
        public Vector3 Position;
        public int EffectType;
        public int Power;
    }
}
