/*
 * Abstract base storing a grid object's board position, with an empty overridable PowerDamage
 * hook.
 */
using UnityEngine;

namespace GameScene.Object
{
	public abstract class GridObject : MonoBehaviour 
	{
		protected Vector2 position;
		// position プロパティ
		public Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}
        virtual public void PowerDamage()
        {

        }
	}
}
