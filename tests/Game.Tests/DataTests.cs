/*
 * Checks the first-launch download of asset bundles and the parsing of server JSON into the card,
 * party, player and stage models. StartFirstLaunch loads Splash and polls until a
 * BundleFileManager exists. The download tests start the in-process server before it, wait for
 * isFinished, and then inspect the cache folders and the sprite lookup. The model test needs no
 * server: it feeds literal JSON to each manager's Init and reads back the parsed fields and the
 * PlayerPrefs that Init writes.
 */
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.StandIn;
using DataManager;
using LoadAsset;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 8 and 9: downloads into the cache and the bundle registry, the data models.</summary>
	public class DataTests : GameTest
	{
		/// <summary>A first launch (no uid): Splash goes on to DLSplash, whose BundleFileManager starts the downloads.</summary>
		static BundleFileManager StartFirstLaunch()
		{
			Engine.LoadScene("Splash");
			// Polls frame by frame for up to 10 seconds; if the manager never appears, the assert
			// fails the test instead of returning null.
			Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<BundleFileManager>() != null, 10f));
			// The object is looked up again because the lambda's result is not kept.
			return Object.FindObjectOfType<BundleFileManager>();
		}

		[Fact]
		public void DLSplashDownloadsTheBundlesIntoTheCacheAndRegistersThem()
		{
			// StartServer restarts the game against the server's URL, so it must run before
			// Splash; otherwise the launch would target the dead NoServer port.
			StartServer();
			BundleFileManager manager = StartFirstLaunch();
			Assert.Equal("BundleFileManager(Clone)", manager.name);
			Assert.True(Engine.RunUntil(() => manager.isFinished, 15f));
			// coutDownLoadFile counts successful downloads, so equality with the registry's count
			// means every entry arrived.
			Assert.Equal(SceneDataManager.Instance.GameData.BundleFile.Count, manager.coutDownLoadFile);
			Assert.True(File.Exists(Application.temporaryCachePath + "/cache/kirishima_iconl"));
			// The version file is named bundle-name.version and holds that same string.
			Assert.Equal("kirishima_iconl.1", File.ReadAllText(Application.temporaryCachePath + "/cachever/kirishima_iconl.1"));
			Assert.Equal("kirishima_iconl", AssetBundleFile.GetSprite("kirishima_iconl").name);
			// An unknown bundle name gives null rather than an exception.
			Assert.Null(AssetBundleFile.GetSprite("no_such_bundle"));
			AssetBundleFile.AllUnload();
		}

		[Fact]
		public void AFailedDownloadIsCountedOnceAndQueuedForTheRetry()
		{
			StartServer();
			// The entry is changed after StartServer's restart and before Splash, so this launch
			// requests a path the server does not have.
			BundleFileRef missing = SceneDataManager.Instance.GameData.BundleFile[0];
			missing.filePath = "missing_bundle";
			BundleFileManager manager = StartFirstLaunch();
			Assert.True(Engine.RunUntil(() => manager.isFinished, 15f));
			// isFinished still becomes true, but the failed entry is left out of the count: for
			// example 5 entries give 4.
			Assert.Equal(SceneDataManager.Instance.GameData.BundleFile.Count - 1, manager.coutDownLoadFile);
			Assert.Equal(0, manager.curFileNum);
			// The failure leaves no file in the cache under the entry's name.
			Assert.False(File.Exists(Application.temporaryCachePath + "/cache/" + missing.fileName));
		}

		/// <summary>
		/// The first card has only a subSkill and the second only a leaderSkill, so the absent
		/// skill object is checked in both directions.
		/// </summary>
		const string Cards = @"[
			{""uuid"":11,""id"":101,""createdTime"":""2026-01-02 03:04:05"",""name"":""霧島"",""systemName"":""kirishima"",""rarity"":3,""level"":5,
			 ""subSkill"":{""id"":7,""name"":""一掃"",""level"":2,""recast"":4,""effect"":""RandomDelete""}},
			{""uuid"":12,""id"":102,""createdTime"":""2026-01-03 00:00:00"",""name"":""京介"",""systemName"":""kyosuke"",""rarity"":4,
			 ""leaderSkill"":{""id"":3,""name"":""加速"",""value"":10,""effect"":""RecastDown""}}]";

		[Fact]
		public void CardPartyPlayerAndStageModelsReadTheServersFields()
		{
			CardDataManager cards = ScriptableObject.CreateInstance<CardDataManager>();
			cards.Init(JSON.Parse(Cards));
			Assert.Equal(2, cards.CurCardNum());
			// GetCard looks up by the id field (101), not by uuid (11).
			Card kirishima = cards.GetCard(101);
			Assert.Equal("kirishima", kirishima.SystemName);
			Assert.Equal(new System.DateTime(2026, 1, 2, 3, 4, 5), kirishima.CreatedTime);
			Assert.Equal("RandomDelete", kirishima.SubSkill.Effect);
			Assert.Null(kirishima.LeaderSkill);
			Assert.Equal("RecastDown", cards.GetCard(102).LeaderSkill.Effect);
			// GetCardAll keeps the order of the JSON array.
			Assert.Equal(new[] { 101, 102 }, cards.GetCardAll().Select(c => c.Id));

			PartyDataManager party = ScriptableObject.CreateInstance<PartyDataManager>();
			party.Init(JSON.Parse(@"[{""no"":1,""member"":[{""uuid"":101,""isLeader"":1},{""uuid"":102,""isLeader"":0}]},{""no"":2,""member"":[]},{""no"":3,""member"":[]}]"));
			Assert.Equal(3, party.PartyInfo.Length);
			Assert.Equal(101, party.PartyInfo[0].member[0].uuid);
			Assert.Equal(1, party.PartyInfo[0].member[0].isLeader);
			Assert.Equal(3, party.PartyInfo[2].no);

			PlayerDataManager player = SceneDataManager.Instance.PlayerData;
			// Uid is set before Init, because Init stores it in PlayerPrefs along with the first
			// name.
			player.Uid = "uid0001";
			player.Init(JSON.Parse(@"{""firstName"":""太郎"",""lastName"":""探偵"",""name"":""たろう"",""crystal"":100,""evi"":5000,""stageNow"":4,""star"":12,""birthMonth"":4,""birthDay"":1}"));
			Assert.Equal(12, player.CurStar);
			// BirthDay is built from birthMonth 4 and birthDay 1 with 月 and 日 appended to each.
			Assert.Equal("4月1日", player.BirthDay);
			Assert.Equal("uid0001", PlayerPrefs.GetString("uid"));
			Assert.Equal("太郎", PlayerPrefs.GetString("first"));

			StageDataManager stage = SceneDataManager.Instance.StageData;
			stage.InitDebug(2);
			Assert.Equal(1, stage.isClear);
			Assert.Equal(0, stage.ConstHeart);
			Assert.Equal(new[] { 0, 1, 2, 3 }, stage.partyDebug);
		}
	}
}
