/*
 * Base for leader skills; subclasses override Action, and the base Action does nothing.
 */
using UnityEngine;
using GameScene.Define;
using GameScene.Object;
using GameScene.Restrict;
using GameScene.Manager;

namespace GameScene.Skill
{
	public abstract class LeaderSkill : Skill
	{
		protected LeaderSkill ()
		{
		}

		virtual public void Action (int num)
		{
		}
	}
}
