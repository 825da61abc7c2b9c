/*
 * Update forwards to TimerController's Tick only while Enabled has been set true. Enabled can only
 * be set, not read.
 */
using UnityEngine;

namespace GameScene.Timer {
	[System.Serializable]
	public class TimerUpdate {

		private bool enabled;
		public bool Enabled { set { this.enabled = value; } }

		private void Update() {
			if(enabled)Controller.TimerController.action.Tick();
		}
	}
}
