/*
 * Tab window registered under WindowsManager.ID.TAB. Open(int) turns a State value into the
 * matching animator trigger.
 */
using torretroLib;
using DG.Tweening;
using SubStorySelectScene;
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene
{
    public class TabCtrl : WindowCtrl
    {

        public enum State
        {
            CHARA_SELECT,
            SCENARIO_SELECT
        }

        public override int id { get { return (int)WindowsManager.ID.TAB; } }

        //タブが出るよという時にこのメソッドを使います
        public override void Open(int state)
        {
            string stateName = string.Empty;
            switch (state)
            {
                case (int)State.CHARA_SELECT:
                    stateName = "isCharaSelect";
                    break;
                case (int)State.SCENARIO_SELECT:
                    stateName = "isScenarioSelect";
                    break;
                // Any other value logs an error and fires no trigger.
                default:
                    Debug.LogError("Not correct State");
                    return;
            }

            mAnimator.SetTrigger(stateName);
        }

        /// <summary>
        /// Fires the same trigger as the base Close.
        /// </summary>
        public override void Close()
        {
            mAnimator.SetTrigger("isClose");
        }
    }
}
