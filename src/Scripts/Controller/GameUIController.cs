/*
 * UI manager for the game scene that exposes itself statically and, on Start, makes the first
 * entry of its UI manager array the current one.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Controller
{
    public class GameUIController : UIManager
    {
        public static GameUIController gameUI;
        public UIManager[] GameUI;
        public GameUIController() { }
        private void Awake()
        {
            gameUI = this;
        }

        private void Start()
        {
            // GameUI must have at least one element; an empty array throws here.
            UIManager.current = GameUI[0];
        }

        
        // Update is called once per frame
        void Update()
        {

        }
        public override void Show() { }
    }
}
