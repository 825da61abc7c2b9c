/*
 * Spawn controller that only publishes itself as a static singleton in Awake.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Controller { 
public class SpawnController : CController {

	    public static SpawnController action;
        private void Awake()
        {
            action = this;
        }

		void Start () {
		
		}

 	}
}
