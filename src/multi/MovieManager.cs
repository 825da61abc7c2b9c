/*
 * Plays a movie through MediaPlayerCtrl and picks the next scene when the movie ends. If
 * isTutorial is anything other than 5, the tutorial loads at progress 6; if it is 5, the title
 * scene loads. When no player is assigned, Awake runs the same routing at once.
 */
using UnityEngine;
using Stores;
namespace multi
{
    public class MovieManager : torretroLib.SingletonMonoBehaviour<MovieManager>
    {

        [SerializeField]
        private MediaPlayerCtrl scrMedia;

        [HideInInspector]
        public bool Finish;

        private bool ready;

        void Awake()
        {
            // A duplicate removes only this component, not its GameObject, and skips the event
            // hookup below.
            if (this != Instance)
            {
                Destroy(this);
                return;
            }
            SceneLoadManager.Instance.FinishLoadScene();
            if (scrMedia==null)
            {

                // 5 is the value TutorialFinish stores; any other value resumes the tutorial at
                // progress 6.
                if (SceneDataManager.Instance.PlayerData.isTutorial != 5)
                {
                    SceneLoadManager.Instance.tutorialProgress = 6;
                    SceneLoadManager.Instance.LoadTutorial();
                }
                else
                {
                    SceneLoadManager.Instance.LoadNextScene(SceneState.Title);
                }
                return;
            }
            // Handlers are attached once here, and OnEnd drives the scene change after playback.
            scrMedia.OnReady += OnReady;
            scrMedia.OnEnd += OnEnd;
        }

        void OnReady()
        {
            Debug.Log("再生準備完了");
            ready = true;
        }

        //　ムービー再生開始
        public void StartMovie()
        {
            scrMedia.Load(string.Empty);
            scrMedia.Play();
        }

        void OnEnd()
        {
            Debug.Log("再生終了");

            if (SceneDataManager.Instance.PlayerData.isTutorial != 5)
            {
                SceneLoadManager.Instance.tutorialProgress = 6;
                SceneLoadManager.Instance.LoadTutorial();
            }
            else
            {
                SceneLoadManager.Instance.LoadNextScene(SceneState.Title);
            }
        }
    }
}
