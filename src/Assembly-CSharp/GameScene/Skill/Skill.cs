/*
 * Abstract root of all skills; every skill is also a Grid.
 */
using UnityEngine;

namespace GameScene.Skill
{
	public abstract class Skill : GameScene.Object.Grid
	{
		protected Skill ()
		{
		}
	}
}
