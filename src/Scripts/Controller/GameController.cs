/*
 * Scene controller that publishes itself as a static singleton and fills the shared controller
 * references on Start.
 */
using UnityEngine;

namespace GameScene.Controller
{
    public class GameController : CController
    {
        public static GameController action;
        
        public GameController() { }
        private void Awake()
        {
            action = this;
        }

        void Start()
        {
            // Runs in Start, not Awake, so that the other controllers' Awake calls have already
            // set their action fields.
            Init();
        }
    }
}
