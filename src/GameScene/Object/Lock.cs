/*
 * A gimmick that on Init only records its position; Delete replaces it with an empty cell gimmick
 * at that position.
 */
using UnityEngine;
using SimpleJSON;
using GameScene.Manager;

namespace GameScene.Object
{
	public class Lock : MoveGimmick
	{
		private const int MAX_HP = 1;						// 体力の最大値

		/*
		 * @overridden
		 * @see MoveGimmick#Init
		 */
		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			position = pos;
		}

        /*
		 * ギミックを削除する
		 */
        private void Delete()
		{

			// どのマスに生産用ギミックが削除するかを書き換えている(put中央がPieceのため)
			GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell, true);

		}
	}
}
