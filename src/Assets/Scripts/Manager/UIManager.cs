/*
 * Abstract base for UI managers that must implement Show; each instance stores itself in a shared
 * static field when it awakes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace GameScene.Manager
{
    // ------------------------------------------------------------
    // UIの表示tween用Mgr.
    // ------------------------------------------------------------
    public abstract class UIManager : CManager
    {
        // Singleton.
        protected static UIManager current;

        // FadeIn.
        public abstract void Show();

        protected UIManager() : base()
        {
        }

        private void Awake()
        {
            // The most recently awakened instance replaces any earlier one.
            current = this;
        }
    }
}
