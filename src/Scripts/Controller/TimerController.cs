/*
 * Controller that publishes itself as a singleton and switches the timer updater on or off through
 * TimeTick.
 */
using UnityEngine;
using GameScene.Timer;

namespace GameScene.Controller
{
	public class TimerController : CController
	{
        public static TimerController action;
		public TimerUpdate updatae;

		/// <summary>
		/// Starts at 100 and is not read or changed in the code shown here.
		/// </summary>
		private float gameTime = 100f;

		private void Awake()
		{
			action = this;
		}

		/// <summary>
		/// Passing false stops timer updates; passing true resumes them.
		/// </summary>
		public void TimeTick(bool timeUpdate)
	    {
	        updatae.Enabled = timeUpdate;
	    }
		
        public void Tick()
        {
		            	
        }
	}
}
