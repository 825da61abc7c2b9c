/*
 * Checks the first steps of the game. The splash screen makes its cache folders and picks the next
 * scene from the saved tutorial progress and uid. DLSplash and the movie end move on to the
 * prologue or the title, session data comes back after a restart, the loading and download
 * overlays keep out of each other's way, and volume settings reach the audio mixer. Most tests
 * write PlayerPrefs, save them and call Restart, so the restarted game reads those values at
 * startup. They then load a scene and run the engine until the scene manager's current scene
 * matches, with a time limit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 1-5 of the boot: routing, the tutorial hand-offs, session data, loading overlays, volume.</summary>
	public class BootTests : GameTest
	{
		static SceneState Current { get { return SceneLoadManager.Instance.CurScene; } }

		[Theory]
		[InlineData(0, "", SceneState.DLSplash)]
		[InlineData(0, "uid0001", SceneState.Title)]
		[InlineData(3, "uid0001", SceneState.Movie)]
		public void SplashMakesTheCacheFoldersAndRoutesByTutorialAndUid(int isTutorial, string uid, SceneState expected)
		{
			// Saved before Restart so the values are already in storage when the restarted game
			// reads them at boot.
			PlayerPrefs.SetInt("istutorial", isTutorial);
			PlayerPrefs.SetString("uid", uid);
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("Splash");
			Assert.True(Engine.RunUntil(() => Current == expected, 10f));
			Assert.True(Directory.Exists(Application.temporaryCachePath + "/cache"));
			Assert.True(Directory.Exists(Application.temporaryCachePath + "/cachever"));
			Assert.True(Directory.Exists(Application.persistentDataPath + "/data_cache"));
			// The splash scene need not have an AudioSource, but if it has one, that source must
			// have a clip assigned.
			Assert.True(Find<AudioSource>("Splash") == null || Find<AudioSource>("Splash").clip != null);
			if (expected == SceneState.Title) Assert.Contains(Log, l => l.Contains("Title"));
		}

		[Fact]
		public void DLSplashGoesOnToTheTutorial()
		{
			Engine.LoadScene("DLSplash");
			Engine.Wait(1f);
			Assert.Equal(SceneState.DLSplash, Current);
			Assert.True(Engine.RunUntil(() => Current == SceneState.Prologue, 5f));
		}

		[Theory]
		[InlineData(3, SceneState.Prologue)]
		[InlineData(5, SceneState.Title)]
		public void MovieEndGoesToTheTutorialOrTitle(int isTutorial, SceneState expected)
		{
			PlayerPrefs.SetInt("istutorial", isTutorial);
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("Movie");
			Engine.Wait(1f);
			Assert.Equal(SceneState.Movie, Current);
			Assert.True(Engine.Tap("MovieStartButton"));
			Assert.True(Engine.RunUntil(() => Current == expected, 5f));
			// Going from the movie into the tutorial with progress 3 must leave the scene
			// manager's tutorialProgress at 6.
			if (expected == SceneState.Prologue) Assert.Equal(6, SceneLoadManager.Instance.tutorialProgress);
		}

		[Fact]
		public void SessionDataIsSavedAndReadBackAfterARestart()
		{
			SceneDataManager sdm = SceneDataManager.Instance;
			sdm.SaveDID("did-1");
			sdm.SaveData("uid0001", "太郎", "探偵", "たろう");
			sdm.SaveMapData(4, 2);
			sdm.TutorialFinish();
			// TutorialFinish must have sent an Adjust event carrying the event token the test
			// names.
			Assert.Contains(com.adjust.sdk.Adjust.TrackedEvents, e => e.EventToken == "YOUR_ADJUST_EVENT_TOKEN");
			// Restarting between the saves and the reads shows the values come back from storage,
			// not from objects still in memory.
			Restart();
			PlayerDataManager player = SceneDataManager.Instance.PlayerData;
			Assert.Equal("did-1", player.Did);
			Assert.Equal("uid0001", player.Uid);
			Assert.Equal("探偵", player.LastName);
			Assert.Equal("たろう", player.NickName);
			// After TutorialFinish, isTutorial is 5, the same value that sends the movie end to
			// the title in MovieEndGoesToTheTutorialOrTitle.
			Assert.Equal(5, player.isTutorial);
			Assert.Equal(4, SceneDataManager.Instance.StageData.CharIconPos);
			Assert.Equal(2, SceneDataManager.Instance.StageData.CharEventIconPos);
		}

		[Fact]
		public void NowLoadingStaysHiddenWhileTheDownloadWindowIsUp()
		{
			SceneDataManager sdm = SceneDataManager.Instance;
			Assert.False(Active("NowLoading"));
			sdm.NowLoadingAppear();
			Engine.Wait(1.5f);
			Assert.True(Active("NowLoading"));
			Assert.Equal(1f, sdm.nowloadWin.canvasgroup.alpha);
			Assert.StartsWith("Connecting", sdm.nowloadWin.NowLoadingText.text);
			sdm.NowLoadingHide();
			Engine.Wait(0.5f);
			Assert.False(Active("NowLoading"));

			// With the download window up, a later NowLoadingAppear must not show NowLoading; only
			// DownLoading is active half a second on.
			sdm.DownLoadingAppear();
			sdm.NowLoadingAppear();
			Engine.Wait(0.5f);
			Assert.True(Active("DownLoading"));
			Assert.False(Active("NowLoading"));
			sdm.DownLoadingHide();
			Engine.Wait(0.5f);
			Assert.False(Active("DownLoading"));
		}

		[Fact]
		public void VolumeGoesToTheMixerInDecibelsAndSourcesToTheirGroups()
		{
			PlayerPrefs.SetFloat("bgm", 0.5f);
			PlayerPrefs.Save();
			Restart();
			Engine.LoadScene("Splash");
			Engine.Frames(2);
			SceneDataManager sdm = SceneDataManager.Instance;
			float value;
			Assert.True(sdm.AudioMaster.GetFloat("BGM", out value));
			// The asserted pairs are 0.5 → 0 dB here, 0 → −80 dB for SE and 0.05 → −20 dB for
			// voice, which match 20·log10(2 × volume), with −80 dB at silence.
			Assert.Equal(0f, value, 3);
			GameAudioManager.Instance.SetSEVol(0f);
			Assert.True(sdm.AudioMaster.GetFloat("SE", out value));
			Assert.Equal(-80f, value);
			GameAudioManager.Instance.SetVoiceVol(0.05f);
			sdm.AudioMaster.GetFloat("Voice", out value);
			Assert.Equal(-20f, value, 3);
			// The mixer gets decibels, but player data keeps the linear value as it was passed in.
			Assert.Equal(0.05f, sdm.PlayerData.VoiceVolume);
			AudioSource source = new GameObject("bgm").AddComponent<AudioSource>();
			// SetAudioSource takes the source by ref and must set its output to the BGM mixer
			// group; the button's source is expected on the SE group.
			GameAudioManager.SetAudioSource(ref source, GameAudioType.BGM);
			Assert.Same(sdm.BGMMix, source.outputAudioMixerGroup);
			Assert.Same(sdm.SEMix, GameAudioManager.Instance.Button.outputAudioMixerGroup);
		}
	}
}
