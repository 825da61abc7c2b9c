/*
 * A balloon whose hp rises by one at each end of turn in which it wasn't hit and falls by one per
 * hit, with an animation chosen by the new hp. Reaching MAX_HP replaces it with a cell, and
 * falling to zero bombs a rhombus around it and turns it into a cell.
 */
using System;
using UnityEngine;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object
{
	public class Heavy_Balloon : MoveGimmick
	{
	    const int MAX_HP = 6;
	    private bool isDamage;

	    public override void Init (Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			this.position = pos;
			this.hp = data["hp"].AsInt;
			this.anim= GetComponent<Animation>();

		}

		public override void Damage (int matchX, int matchY, PieceManager.PieceType type)
		{
			isDamage = true;
			damageProcess();
		}

		public override void EndOfTurn ()
		{
			if (!isDamage)
			{
				this.nonDamageProcess();
			}
		    // Cleared after each turn, so the next turn's growth depends only on hits in that
		    // turn.
		    isDamage = false;
		}

		public void finishAnim()
		{
			Debug.Log("animationの終了");
			if (hp > 0)
				this.GetComponent<SpriteRenderer>().sprite = this.mySprites[this.GetState()];
		}

		public override void SkillDelete ()
		{
			// Set to 0 so the decrement makes it -1 and the zero branch bombs at once.
			hp = 0;
			this.damageProcess();				
		}

		void nonDamageProcess()
		{
			this.hp++;
			if (this.hp>=Heavy_Balloon.MAX_HP)
			{
				GimmickManager.RegenerationGimmick(this.position,GimmickManager.CreateGimmickType.cell,true);
				return;
			}
			if (hp <= 3)
				anim.Play("BalloonAnim1");
			if (hp == 4)
				anim.Play("BalloonAlphaDown");
			if (hp == 5)
				anim.Play("BalloonAlphaDown2");
			Debug.Log("Ballon Hp:" + this.hp);
		}

		void damageProcess()
		{
			this.hp--;
			if(hp<3)
				anim.Play("BallonAnim2");
            if(hp == 3)
                anim.Play("BalloonAlphaUp");
            if(hp == 4)
                anim.Play("BalloonAlphaUp2");
			if (this.hp<=0)
			{
				GimmickManager.bombRhombus(this.position, this.state);
				this.BeCell();
				return;
			}
			Debug.Log("Ballon Hp:" + this.hp);
		}

		/// <summary>
		/// Maps hp to a sprite index: hp 1 gives 0, hp 2 gives 1, and hp 3 or more gives 2.
		/// </summary>
		int GetState()
		{
			if (this.hp==0)
			{
				return 0;
			}
			else if (this.hp<3)
			{
				return this.hp-1;
			}
			else
			{
				return 2;
			}
		}
	}
}
