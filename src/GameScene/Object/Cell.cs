/*
 * An empty board cell: Init only records position and type, match damage does nothing and a skill
 * hit just writes a log line.
 */
using UnityEngine;
using SimpleJSON;
using System;
using GameScene.Manager;

namespace GameScene.Object
{

    public class Cell : MoveGimmick
    {
        public Cell()
        {
        }

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            type = data["type"].AsInt;

            IsAnimationFinish = false;
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
        }

        public override void SkillDamage()
        {
            Debug.Log("cell");
        }
    }
}
