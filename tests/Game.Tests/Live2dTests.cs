using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Live2D character of Home and of the puzzle (Live2dController) with its model bundles downloaded from the server.</summary>
	public class Live2dTests : GameTest
	{
		// the served model (stubs/GameServer/assets/bundles.json): each motion sets PARAM_MOTION to its own value for one second; the idle sets 0
		static readonly Dictionary<string, int> MotionValue = new Dictionary<string, int>
		{
			{ "home_wave", 1 }, { "home_nod", 2 }, { "home_morning", 3 }, { "home_noon", 4 }, { "home_afternoon", 5 }, { "home_night", 6 },
			{ "chain_a", 11 }, { "chain_b", 12 }, { "clear", 13 }, { "charge", 14 },
		};
		/// <summary>
		/// Keys are the clip names with the "kirishima_" prefix removed (see the tap test), so each
		/// must match a served clip. Only the home motions have a line.
		/// </summary>
		static readonly Dictionary<string, string> Script = new Dictionary<string, string>
		{
			{ "home_wave", "おはよう" }, { "home_nod", "今日もがんばろう" }, { "home_morning", "朝だね" },
			{ "home_noon", "お昼だよ" }, { "home_afternoon", "おやつにしよう" }, { "home_night", "おやすみ" },
		};

		/// <summary>The seed's player (home character kirishima) opens Home, the day's popups already seen, its model downloaded.</summary>
		Live2dController OpenHome()
		{
			FirstLaunch();
			// Today's date as lastLogin: the day's popups count as already seen, so Home opens
			// straight onto the character.
			Server.State.Player("uid0001")["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd");
			PlayerPrefs.SetString("uid", "uid0001");
			PlayerPrefs.SetInt("istutorial", 5);
			PlayerPrefs.Save();
			// Restart only after the prefs are saved, so the new launch reads the uid and the
			// tutorial step.
			Restart();
			Engine.LoadScene("Home");
			// IsFinish turns true only after the bundles have loaded. Reading the model before
			// then would find it incomplete.
			Assert.True(Engine.RunUntil(() => Live2dController.Instance != null && Live2dController.Instance.IsFinish, 10f), "the model never finished loading");
			return Live2dController.Instance;
		}

		static T Field<T>(object o, string name)
		{
			// GetField returns null for a name that does not exist, so a renamed field fails here
			// with a NullReferenceException, not an assertion.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		static float MotionParam(Live2dController c) { return c.Live2dModel.getParamFloat("PARAM_MOTION"); }

		/// <summary>Waits until the motion playing has ended and the idle plays again.</summary>
		static void WaitForIdle(Live2dController c)
		{
			// PARAM_MOTION is 0 only while the idle plays. Every motion holds its own nonzero
			// value for its second.
			Assert.True(Engine.RunUntil(() => MotionParam(c) == 0f, 5f), "the idle motion did not come back");
		}

		// SetLive2d (from homeAPI's homeCharacterName): the model, its texture and atlas, the pose, the idle and the home motions
		[Fact]
		public void HomeLoadsTheHomeCharactersModelWithItsTextureAtlasPoseAndMotions()
		{
			Live2dController c = OpenHome();
			Assert.Equal("kirishima", SceneDataManager.Instance.PlayerData.homeChara);
			Assert.Equal(512f, c.Live2dModel.getCanvasWidth());
			Assert.Equal(1024f, c.Live2dModel.getCanvasHeight());
			Assert.Equal(1, c.Live2dModel.getRenderMode());
			Assert.Equal(8, c.Live2dModel.Layer);
			Assert.Equal("tex_kirishima", c.Live2dModel.Textures[0].name);
			// the atlas: the second texture is the 256x256 rect at (256,128) of the 512x512 atlas
			Assert.Equal(2, c.Live2dModel.TextureMaps.Count);
			// [0]: a 256x512 rect at the atlas origin, so width 256/512 = 0.5 and height 512/512 =
			// 1.
			Assert.Equal(new float[] { 0f, 0f, 0f, 0.5f, 1f }, c.Live2dModel.TextureMaps[0]);
			// Fractions of the 512 atlas: x 256/512 = 0.5, y 128/512 = 0.25, width and height
			// 256/512 = 0.5.
			Assert.Equal(new float[] { 0f, 0.5f, 0.25f, 0.5f, 0.5f }, c.Live2dModel.TextureMaps[1]);
			Assert.Equal("霧島", Field<Text>(c, "kanjiName").text);
			// the home motions: the "every" group and the group of the hour, none of the game's
			string hour = SceneDataManager.Instance.GameData.NowHourName;
			Dictionary<string, TextAsset> motions = Field<Dictionary<string, TextAsset>>(c, "mtnFiles");
			// Both sides are sorted so the check ignores dictionary order. "every" takes one key
			// per file, with an index suffix.
			Assert.Equal(new[] { "every0", "every1", hour }.OrderBy(k => k), motions.Keys.OrderBy(k => k));
			Assert.Equal("kirishima_home_" + hour, motions[hour].name);
			Assert.Equal(new[] { "every0", "every1", hour }.OrderBy(k => k), Field<Dictionary<string, AudioClip>>(c, "soundFiles").Keys.OrderBy(k => k));
			Assert.Equal("kirishima_skill", Field<AudioClip>(c, "skillSound").name);
			// the pose shows the first part of its group with its link
			Engine.Frames(2);
			Assert.Equal(1f, c.Live2dModel.getPartsOpacity("PARTS_ARM_A"));
			Assert.Equal(1f, c.Live2dModel.getPartsOpacity("PARTS_HAND_A"));
			Assert.Equal(0f, c.Live2dModel.getPartsOpacity("PARTS_ARM_B"));
			// drawn each frame, and the idle plays between motions
			int drawn = c.Live2dModel.DrawCount;
			Engine.Frames(3);
			// Exactly one draw per frame; a skipped or doubled draw changes the count.
			Assert.Equal(drawn + 3, c.Live2dModel.DrawCount);
			WaitForIdle(c);
			// Both spellings of the class name are matched, so an error logged under either one
			// fails the test.
			Assert.DoesNotContain(Log, l => l.Contains("Live2dController") || l.Contains("Live2DController") || l.Contains("Exception"));
		}

		// a tap on the character: a random home motion with its voice and its line
		[Fact]
		public void ATapOnTheHomeCharacterPlaysAMotionWithItsVoiceAndLine()
		{
			Live2dController c = OpenHome();
			AudioSource voice = c.GetComponent<AudioSource>();
			Text line = Field<Text>(c, "script");
			WaitForIdle(c);
			// Cleared first, so the asserts below see only what a tap sets.
			voice.clip = null;
			line.text = "";

			Engine.Touch(100, 100);  // beside the character: nothing
			Assert.Null(voice.clip);
			Assert.Equal(0f, MotionParam(c));

			Engine.Touch(540, 960);  // on the character (the collider Live2dModel at the centre)
			Assert.NotNull(voice.clip);
			Assert.True(voice.isPlaying);
			// "kirishima_home_nod" becomes "home_nod", the key of both tables.
			string file = voice.clip.name.Substring("kirishima_".Length);
			Assert.Equal(Script[file], line.text);
			Assert.Equal((float)MotionValue[file], MotionParam(c));
			// The motion lasts as long as its voice clip.
			Assert.Equal(voice.clip.length, c.live2DMotionDuration);
			WaitForIdle(c);
		}

		// MotionChange: the game plays a motion by its key; a key the model lacks changes nothing
		[Fact]
		public void MotionChangeSwitchesTheMotionAndTheIdleComesBackAfterIt()
		{
			Live2dController c = OpenHome();
			AudioSource voice = c.GetComponent<AudioSource>();
			WaitForIdle(c);

			// A group key plus an index: every1 is home_nod (2), every0 is home_wave (1).
			c.MotionChange("every1");
			Engine.Frame();
			Assert.Equal(2f, MotionParam(c));
			Assert.Equal("kirishima_home_nod", voice.clip.name);
			Assert.Equal("今日もがんばろう", Field<Text>(c, "script").text);

			c.MotionChange("every0");
			Engine.Frame();
			Assert.Equal(1f, MotionParam(c));
			Assert.Equal("kirishima_home_wave", voice.clip.name);
			Assert.Equal("おはよう", Field<Text>(c, "script").text);

			// This is checked on the next frame, while home_wave still holds PARAM_MOTION at 1 for
			// its second. So an unchanged 1 shows the unknown key played nothing.
			c.MotionChange("clear");  // a game motion: not loaded on Home
			Engine.Frame();
			Assert.Equal(1f, MotionParam(c));
			Assert.Equal("kirishima_home_wave", voice.clip.name);

			WaitForIdle(c);
		}
	
		// the puzzle (Game scene, entered as GameScenes does: puzzleStartAPI, then Game): the leader's model (seki's, not the home
		// character's) with the game motions; a tap on the character while playing fires the leader skill
		[Fact]
		public void InThePuzzleTheLeadersModelLoadsTheGameMotionsAndATapFiresTheLeaderSkill()
		{
			FirstLaunch();
			LoadStage(1, "uid0001", 5, 3, 1, 2, 4);
			Assert.True(Engine.RunUntil(() => GameScene.Manager.GameManager.CheckState(GameScene.Manager.GameState.Playing) && Live2dController.Instance != null && Live2dController.Instance.IsFinish, 20f), "the puzzle never started with its model");
			Live2dController c = Live2dController.Instance;
			Dictionary<string, TextAsset> motions = Field<Dictionary<string, TextAsset>>(c, "mtnFiles");
			// An ordinal sort gives a fixed order whatever the culture.
			Assert.Equal(new[] { "chainDouble0", "chainDouble1", "chargeSkill", "clear" }, motions.Keys.OrderBy(k => k, StringComparer.Ordinal));
			WaitForIdle(c);
			// A group key without an index picks one of its files, so either 11 or 12 may appear.
			c.MotionChange("chainDouble");  // one of the two
			Engine.Frame();
			Assert.Contains(MotionParam(c), new[] { 11f, 12f });
			WaitForIdle(c);

			GameScene.Manager.StageManager.subSkill[] skills = GameScene.Manager.StageManager.SubSkill;  // [0]: the leader's
			Engine.Touch(540, 1750);  // on the leader above the board, not charged yet: nothing
			// restTurn still equal to recastTurn means the skill is not charged, so the tap
			// launched nothing.
			Assert.Equal(skills[0].recastTurn, skills[0].restTurn);
			Assert.False(GameScene.Manager.SkillManager.skillMana.isSkillLaunch);

			skills[0].restTurn = 0;  // the leader's skill charged (its recast turns played)
			Engine.Touch(540, 1750);
			Assert.True(GameScene.Manager.SkillManager.skillMana.isSkillLaunch);
			// Launching resets restTurn to recastTurn, and the leader's icon shows that number.
			Assert.Equal(skills[0].recastTurn, skills[0].restTurn);
			Assert.Equal(skills[0].recastTurn.ToString(), Field<Text[]>(GameScene.Manager.SkillManager.skillMana, "IconNums")[0].text);
		}
	}
}
