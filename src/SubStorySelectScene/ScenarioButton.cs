/*
 * Requests a scenario's story list from the server when its button is tapped, then opens the story
 * window (id 2) with the reply and hides windows 1 and 4. A static flag shared by every
 * ScenarioButton blocks further taps until the request fails, or until a 500 ms timer started
 * after a success clears it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Timers;
using System.Collections.Generic;
using LitJson;
using multi;
using torretroLib;//checkError
using SimpleJSON;//JSONNode

namespace SubStorySelectScene {
    public class ScenarioButton : MonoBehaviour {
        public ScenarioInfo MScenarioInfo = new ScenarioInfo();
        public Image MIsNewImage;
        static bool mIsRunning;

		public void OnDestroy()
		{
			SelectedObjectManager.Instance.MScenarioButton = null;
        }

        public void OnTap () {
            if (mIsRunning) {
                return;
            }
            mIsRunning = true;

			// Records the tapped button so other windows can read its ScenarioInfo; OnDestroy
			// clears it again.
			SelectedObjectManager.Instance.MScenarioButton = gameObject;

		    WWWForm form = new WWWForm();
		    JsonData paramData = new JsonData();
			paramData["scenarioId"] = MScenarioInfo.Id;
		    form.AddField("uid",SceneDataManager.Instance.PlayerData.Uid); 
		    form.AddField("params",paramData.ToJson());

			ScenarioWindowCtrl swc = WindowsManager.Instance.CtrlDic [ 1 ] as ScenarioWindowCtrl;
			swc.setInteractive(false);

			StartCoroutine(NetworkManager.Post(OnFinish, form, "storyAPI"));
        }

		public void OnFinish (JSONNode data){
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Home, string.Empty, string.Empty)) {
                mIsRunning = false;
                ScenarioWindowCtrl tmp = WindowsManager.Instance.CtrlDic [ 1 ] as ScenarioWindowCtrl;
                tmp.setInteractive(true);
				return;
			}

            Debug.Log(data);

            // System.Timers.Timer raises Elapsed on a thread-pool thread; the handler only clears
            // the static flag and disposes the timer.
            Timer timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(OnElapsedTimersTimer);
            timer.Interval = 500;
            timer.AutoReset = false;
            timer.Start();

			StoryWindowCtrl storyWindowCtrl = WindowsManager.Instance.CtrlDic [ 2 ] as StoryWindowCtrl;
			// If layer 0 of the story window's animator is still in a transition, the reply is
			// dropped and the scenario window is made interactive again.
			if (storyWindowCtrl.mAnimator.IsInTransition (0)) { 
				(WindowsManager.Instance.CtrlDic [ 1 ] as ScenarioWindowCtrl).setInteractive(true);
				return;
			}

			StartCoroutine(storyWindowCtrl.Open ( data ));
			WindowsManager.Instance.CtrlDic [ 1 ].Hide ( true );
			WindowsManager.Instance.CtrlDic [ 4 ].Hide ( true );
        }

        private static void OnElapsedTimersTimer(System.Object sender, ElapsedEventArgs e) {
            mIsRunning = false;
            ((Timer)sender).Dispose();
        }
    }

	/// <summary>
	/// Scenario lists grouped into three categories.
	/// </summary>
	public class ScenarioData {
		public List<ScenarioInfo> MainScenarios_ = new List<ScenarioInfo>();
		public List<ScenarioInfo> BondsScenarios_ = new List<ScenarioInfo>();
		public List<ScenarioInfo> EventScenarios_ = new List<ScenarioInfo>();
	}
}
