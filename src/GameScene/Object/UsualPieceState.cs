/*
 * Base class for the per-state behavior of a piece. Subclasses implement Init and may override the
 * no-op DeleteState, and they can load sound effects from asset bundles. LoadSECo runs LoadSE for
 * each name in order, stores each clip at the name's index in gimmickSE and reports that index.
 */
using UnityEngine;
using System.Collections;
using GameScene.Manager;
using multi;
using UnityEngine.Events;
using torretroLib;

namespace GameScene.Object
{
    public abstract class UsualPieceState : PieceStateParent {
        protected PieceManager.PieceState state;
        protected AudioClip[] gimmickSE;
        public abstract UsualPieceState Init (Vector2 pos, int type, int num);
        public PieceManager.PieceState State {
            get {
                return state;
            }

            set {
                state = value;
            }
        }
        public virtual void DeleteState() {

        }

        public void SetAudioSourceMixer() {
            GameAudioManager.SetAudioSource(ref audioSource, GameAudioType.SE);
        }

        public IEnumerator LoadSECo(string gimmickName, string[] filename, UnityAction<int> loadFinish) {
            gimmickSE = new AudioClip[filename.Length];
            for (int i = 0; i < filename.Length; i++) {
				string file = filename [i];
                // wake_up is skipped, leaving its slot null and raising no callback.
                if (file == "wake_up") {
                    continue;
                }
                var load = LoadSE (file, gimmickName);
                yield return StartCoroutine (load);
                // LoadSE yields the clip, or null on failure, as its last value, which is read
                // here through Current.
                gimmickSE [i] = (AudioClip)load.Current;
                loadFinish.Invoke (i);
            }
        }

        IEnumerator LoadSE(string filename, string gimmickName = "") {
            AudioClip se = null;
            // Opens the bundle file named after the sound under CachePath; the clip inside is
            // named with a .mp3 suffix.
            using (WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + filename)) {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null) {
                    se = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", filename));
                    // Unload(false) frees the bundle but keeps the loaded clip.
                    bundle.Unload(false);
                    Debug.Log("<color=\"green\">" + gimmickName + ": SE Load Succeed</color>");
                } else {
                    Debug.LogError(gimmickName + ": SE Load Failed :" + filename);
                }
                yield return se;
            }
        }
    }
}
