/*
 * A gimmick that fires a beam along a grid line when hit, then moves one cell in the beam's
 * direction at the end of the turn. A hit at a cell fires away from that cell. A hit by another
 * gimmick fires toward it, or in a random direction when none is given. A skill fires in all four
 * directions at once. CannonActive stores the beam's first cell in nextPos, which MoveThunder
 * later tries to move into.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;
using GameScene.Manager;
using System;

namespace GameScene.Object
{
	public class MovingBeam : MoveGimmick
	{
		const int MAX_HP = 99;

		public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
		{
			position = pos;
			hp = data["hp"].AsInt;
			animator = GetComponent<Animator>();
			anim = GetComponent<Animation>();
			nextPos = position;
			audioSource = GetComponent<AudioSource>();
			sp = spriteRenderer = GetComponent<SpriteRenderer>();
			audioSource.clip = se[0];
			IsAnimationFinish = false;

			// Particles 2 to 5 are the four beam directions used by BeamParticle and SkillAction.
			for(int i = 2; i < 6; i++)
			{
				PieceManager.action.LoadParticle(i);
			}

			// SELoad is static, so the clips load once for all instances.
			if(!SELoad)
			{
				SELoad = true;
				StartCoroutine(LoadSECo("MovingBeam", audioClipFiles, SELoadFinish));
			}

			SetAudioSourceMixer();
		}

		public Material myMaterial;
		SpriteRenderer sp;
		Vector3 nextPos = new Vector3(0, 0);
        public string[] audioClipFiles = { "cannon_on"};
		private static AudioClip[] se = new AudioClip[1];
		private static bool SELoad = false;

		private void SELoadFinish(int idx){
			if(se == null){
				se = new AudioClip[gimmickSE.Length];
			}
			se[idx] = gimmickSE[idx];
		}

		//真の害悪を倒した時のリアクション
		public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
		{
			IsAnimationFinish = true;
			 if (gim)
			 {
				// nextPos is set one cell away from gim, and CannonActive then reverses it, so the
				// beam fires toward gim. From (3,4) with gim at (1,4), nextPos is (4,4) and the
				// beam starts at (2,4) heading left.
				if (Position.y == gim.Position.y)
				{
					if (Position.x > gim.Position.x)
					{	nextPos = Position + Vector2.right;	}
					else if (Position.x < gim.Position.x)
					{	nextPos = Position + Vector2.left;	}

				}
				else if (Position.y > gim.Position.y)
				{	nextPos = Position + Vector2.up;	}
				else if (Position.y < gim.Position.y)
				{	nextPos = Position + Vector2.down;	}
			 }
			 else
			 {
				int randDir = UnityEngine.Random.Range(0, 4);
				if (randDir == 0)
				{
					nextPos = Position + Vector2.up;
				}
				else if (randDir == 1)
				{
					nextPos = Position + Vector2.down;
				}
				else if (randDir == 2)
				{
					nextPos = Position + Vector2.left;
				}
				else if (randDir == 3)
				{
					nextPos = Position + Vector2.right;
				}
			 }

			CannonActive((int)nextPos.x, (int)nextPos.y);
		}

		//スキルを受ける時のアクション
		public override void SkillAction()
		{
			IsAnimationFinish = true;
			audioSource.clip = se[0];
			audioSource.Play();
			animator.SetTrigger("BeamDropActivate");

			// Each line starts at the neighbour on that side and steps outward.
			GimmickManager.strikeBlockLine((int)position.x, (int)position.y + 1, (0), 1, state);
			GimmickManager.strikeBlockLine((int)position.x, (int)position.y - 1, (0), -1, state);
			GimmickManager.strikeBlockLine((int)position.x + 1, (int)position.y, (1), 0, state);
			GimmickManager.strikeBlockLine((int)position.x - 1, (int)position.y, (-1), 0, state);

			//--Effect--

			PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 2, -5);
			PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 3, -5);
			PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 4, -5);
			PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 5, -5);

			PieceManager.action.DropPiece(0.42f);

			IsAnimationFinish = false;
		}

		//ステージの処理
		public override void BeginOfTurn()
		{
			if (endoft)
			{
				endoft = false;
			}
		}
		bool endoft = false;
		public override void EndOfTurn()
		{
			// endoft limits MoveThunder to once per turn, and BeginOfTurn clears it.
			if (endoft) {return;}
			endoft = true;
			StartCoroutine(MoveThunder());
		}


		IEnumerator MoveThunder()
		{
			bool treature = GimmickManager.checkArea(nextPos);

			// Moves only if nextPos is in the area, holds no gimmick, and WallCheck between the
			// two cells is false.
			if(treature && !GimmickManager.isGimmick(nextPos,false) && !PieceManager.action.WallCheck(position,nextPos)){
				GimmickManager.gimSwapTime = 0.1f;
				yield return new WaitForSeconds(GimmickManager.gimSwapTime);
				GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.5f);
				EndSwapAnimation(0.5f);
			}
		}

		//攻撃を受ける時のアクション
		public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
		{
			//キャノンが起動する！！
			CannonActive(matchX, matchY);
		}

		void CannonActive(int matchX, int matchY)
		{
			IsAnimationFinish = true;
			audioSource.Play();
			int Memoshort = (int) position.x;
			int MemoLong = (int) position.y;
			// The direction is the match's offset from this cell, negated. A match at (2,4) next
			// to (3,4) gives becX 1, so the beam starts at (4,4) and runs right.
			int becX = (matchX - (int)position.x) * -1;
			int becY = (matchY - (int)position.y) * -1;
			animator.SetTrigger("BeamDropActivate");

			GimmickManager.strikeBlockLine((int)position.x + becX, (int)position.y + becY, (becX), becY, state);

			int a = Memoshort + becX;
			int b = MemoLong + becY;
			// nextPos becomes the beam's first cell, which is the target of the next MoveThunder.
			nextPos = new Vector3(a, b);
			BeamParticle(nextPos);
		}

		void BeamParticle(Vector3 beamPos)
		{
			// x is tested first, so a diagonal target uses the left or right particle, and an
			// equal target plays none.
			if (beamPos.x > position.x)//右向き
			{
				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 4, -5);
			}
			else if (beamPos.x < position.x)//左向き
			{
				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 3, -5);
			}
			else if (beamPos.y >position.y)//上向き
			{
				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 5, -5);
			}
			else if (beamPos.y < position.y)//下向き
			{
				PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 2, -5);
			}

			// Clears the flag CannonActive set, right after the particle starts.
			IsAnimationFinish = false;
		}
	}
}
