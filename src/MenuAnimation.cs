/*
 * Thin wrapper that fires the Animator triggers "isUp" and "isDown"; the Animator is fetched in
 * Start, so Up and Down rely on Start having run.
 */
using UnityEngine;

namespace SubStorySelectScene
{
    public class MenuAnimation : MonoBehaviour
    {
        private Animator mAnimator; 

        // Use this for initialization
        void Start()
        {
            mAnimator = GetComponent<Animator>();
        }

        #region Public

        public void Up()
        {
            mAnimator.SetTrigger("isUp");
        }

        public void Down()
        {
            mAnimator.SetTrigger("isDown");
        }

        #endregion
    }
}
