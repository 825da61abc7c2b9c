/*
 * Abstract base holding the board's shared static size, 9 columns by 9 rows, and a static maxY
 * array.
 */
using UnityEngine;

namespace GameScene.Object
{
	public abstract class Grid : MonoBehaviour 
	{
		//column
		protected static int width = 9;
		public static int Width{
			get{return width;}
		}
		
		//row
		protected static int height = 9;
		public static int Height{
			get{return height;}
		}
		
		protected static int[] maxY = new int[height];
	}
}
