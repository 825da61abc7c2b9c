/*
 * Keeps one scene loader across scenes. LoadNextScene fades the cover in, saves the current scene
 * as the previous one and loads the next; the sceneLoaded handler then sets CurScene and clears
 * the busy flag. The new scene registers a callback with StartLoadScene and then calls
 * FinishLoadScene, which fades the cover out and runs that callback once. Gacha loads the scene
 * named Gacha3, and every other state loads the scene with its enum name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace multi
{
	/// <summary>シーン遷移。ロード画面をフェードしてシーンを読み込み、シーンの準備完了でコールバックを呼ぶ</summary>
	public class SceneLoadManager : torretroLib.SingletonMonoBehaviour<SceneLoadManager>
	{
		const float FADE_TIME = 0.3f;

		/// <summary>ロード中に画面を覆うカバー</summary>
		public CanvasGroup loadingCover;

		/// <summary>チュートリアルの進行 (チュートリアルシーンが読む)</summary>
		public int tutorialProgress { get; set; }

		/// <summary>現在のシーン</summary>
		public SceneState CurScene { get; private set; }

		/// <summary>ひとつ前のシーン</summary>
		SceneState preScene;

		Action onLoaded;

		bool isLoading;

		void Awake()
		{
			// Later copies destroy themselves, so only the first instance stays subscribed to
			// sceneLoaded.
			if (this != Instance)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			SceneManager.sceneLoaded += OnSceneLoaded;
			// Called once by hand, because the scene holding this object was loaded before the
			// subscription.
			OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
		}

		void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			SceneState state;
			CurScene = scene.name == GetSceneName(SceneState.Gacha) ? SceneState.Gacha
				: Enum.TryParse(scene.name, out state) ? state : SceneState.None;
			isLoading = false;
		}

		/// <summary>シーンの準備ができたら呼ぶコールバックを登録</summary>
		public void StartLoadScene(Action _onLoaded)
		{
			onLoaded = _onLoaded;
		}

		/// <summary>シーンの準備完了。カバーを消してコールバックを呼ぶ</summary>
		public void FinishLoadScene()
		{
			loadingCover.DOKill();
			loadingCover.DOFade(0f, FADE_TIME).OnComplete(() =>
			{
				loadingCover.blocksRaycasts = false;
				Action callback = onLoaded;
				onLoaded = null;
				if (callback != null) callback();
			});
		}

		/// <summary>次のシーンへ (Noneなら何もしない)</summary>
		public void LoadNextScene(SceneState next)
		{
			if (next == SceneState.None || isLoading) return;
			isLoading = true;
			StartCoroutine(LoadScene(next));
		}

		/// <summary>ひとつ前のシーンへ戻る</summary>
		public void LoadNextSceneSpecial()
		{
			LoadNextScene(preScene);
		}

		/// <summary>チュートリアル (プロローグ) へ。進行はtutorialProgressで渡す</summary>
		public void LoadTutorial()
		{
			LoadNextScene(SceneState.Prologue);
		}

		IEnumerator LoadScene(SceneState next)
		{
			loadingCover.blocksRaycasts = true;
			loadingCover.DOKill();
			yield return loadingCover.DOFade(1f, FADE_TIME).WaitForCompletion();
			preScene = CurScene;
			// Drops any callback registered in the old scene, so it cannot run after the new scene
			// loads.
			onLoaded = null;
			SceneManager.LoadScene(GetSceneName(next));
		}

		static string GetSceneName(SceneState state)
		{
			return state == SceneState.Gacha ? "Gacha3" : state.ToString();
		}
	}
}
