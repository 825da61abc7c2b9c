/*
 * Gimmick whose Move counts down from six and logs a game-over message once the count reaches
 * zero. A hit only lowers hp.
 */
using System;
using GameScene.Manager;
using GameScene.Manager.Rule;
using SimpleJSON;
using UnityEngine;

namespace GameScene.Object
{
	public class TimedDynamite : MoveGimmick
	{
        private const int MAX_TURN = 6;
        private const int MAX_HP = 1;
        private int m_TurnCount;

        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
        {
            position = pos;
            hp = data["hp"].AsInt;
            // Starting at 6, the sixth Move brings the count to 0. Each Move after that also logs,
            // since the count keeps falling below zero.
            this.m_TurnCount = MAX_TURN;
        }

		public override void Move()
		{
			this.m_TurnCount--;
			Debug.Log(this.m_TurnCount);
			if (this.m_TurnCount <= 0)
			{
				Debug.Log("ゲームオーバー");
			}
		}

		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			// A hit costs one HP. Nothing else happens here, at zero or otherwise.
			this.hp--;
			if (this.hp <= 0)
			{
				return;
			}
		}
    }
}
