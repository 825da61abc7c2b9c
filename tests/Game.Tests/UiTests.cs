/*
 * Checks small UI and utility components: digit sprites for numbers, loading flipbooks, particle
 * cleanup, transform helpers, sprite lookup and the continue loader. Most tests create their
 * objects inside Engine.Build, then advance time with Engine.Wait or Engine.Frames so the
 * components' updates run before the asserts. The number renderer gets its obj and parent fields
 * through Boot.GameStart.SetField before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using multi;
using home;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 6, 7 and 13: number displays, loading flipbooks, utilities.</summary>
	public class UiTests : GameTest
	{
		[Fact]
		public void NumberRenderLaysOutOneDigitSpriteADigit()
		{
			NumberRender render = null;
			Image[] digits = new Image[4];
			Engine.Build(() =>
			{
				render = new GameObject("Cost").AddComponent<NumberRender>();
				GameObject[] obj = new GameObject[4];
				for (int i = 0; i < 4; i++)
				{
					obj[i] = new GameObject("digit" + i);
					digits[i] = obj[i].AddComponent<Image>();
					obj[i].GetComponent<RectTransform>().sizeDelta = new Vector2(20, 30);
				}
				Boot.GameStart.SetField(render, "obj", obj);
				Boot.GameStart.SetField(render, "parent", render.transform);
			});
			// 315 is laid out from its last digit: slot 0 gets the 5, slot 1 the 1 and slot 2 the
			// 3. The unused fourth slot is scaled to 0, and the 1 is narrowed to 0.8 while the
			// other digits keep a scale of 1.
			render.RenderSpriteNum(315);
			Sprite[] cost = NumberImageRender.Instance.GetSprites(NumberState.Cost);
			Assert.Same(cost[5], digits[0].sprite);
			Assert.Same(cost[1], digits[1].sprite);
			Assert.Same(cost[3], digits[2].sprite);
			Assert.Equal(0.8f, digits[1].transform.localScale.x, 3);
			Assert.Equal(1f, digits[2].transform.localScale.x, 3);
			Assert.Equal(0f, digits[3].transform.localScale.x);
		}

		[Fact]
		public void LoadingFlipbooksStepTheirFramesOverTime()
		{
			// Nothing is built here, so the flipbooks come from the starting scene; two frames let
			// them set their first sprites before the names are read.
			Engine.Frames(2);
			Image yui = Find<Image>("Yui");
			Image aoyama = Find<Image>("Aoyama");
			Assert.Equal("run_000", yui.sprite.name);
			Engine.Wait(0.5f);
			Assert.NotEqual("run_000", yui.sprite.name);
			Assert.StartsWith("Aoyama_", aoyama.sprite.name);
			Assert.NotEqual("Aoyama_000", aoyama.sprite.name);
		}

		[Fact]
		public void ParticlesAreDestroyedWhenTheLongestEndsButALoopStays()
		{
			GameObject once = null, loop = null;
			Engine.Build(() =>
			{
				once = new GameObject("Once");
				ParticleSystem p = new GameObject("p").AddComponent<ParticleSystem>();
				p.transform.SetParent(once.transform);
				ParticleSystem.MainModule main = p.main;
				main.loop = false;
				main.duration = 1f;
				p.startLifetime = 0.5f;
				once.AddComponent<ParticleDestory>();
				loop = new GameObject("Loop");
				ParticleSystem q = new GameObject("q").AddComponent<ParticleSystem>();
				q.transform.SetParent(loop.transform);
				q.loop = true;
				loop.AddComponent<ParticleDestory>();
			});
			// At 0.5 s the one-shot system (1 s duration, 0.5 s lifetime) still exists; by 1.5 s
			// it has ended and its root is destroyed, while the looping root stays.
			Engine.Wait(0.5f);
			Assert.True(once != null);
			Engine.Wait(1f);
			Assert.True(once == null);
			Assert.True(loop != null);
		}

		[Fact]
		public void UtilitiesRotateCloneSlideAndResize()
		{
			GameObject spinner = null, util = null;
			Engine.Build(() =>
			{
				spinner = new GameObject("Spinner");
				spinner.AddComponent<rotateObj>();
				util = new GameObject("Util");
				util.AddComponent<TransformUtil>();
			});
			Engine.Wait(1f);
			// After one second the spinner has turned past 180 degrees about z.
			Assert.True(spinner.transform.eulerAngles.z > 180f);

			GameObject parent = new GameObject("Parent");
			GameObject item = new GameObject("Item");
			item.transform.SetParent(parent.transform);
			item.transform.localPosition = new Vector3(5, 6, 0);
			// The copy keeps the original's parent and local position.
			GameObject copy = GameObjectUtil.Clone(item);
			Assert.Same(parent.transform, copy.transform.parent);
			Assert.Equal(new Vector3(5, 6, 0), copy.transform.localPosition);

			TransformUtil tu = util.GetComponent<TransformUtil>();
			tu.Slide(item.transform, new Vector3(100, 0, 0), 0.5f);
			tu.ReSize(copy.transform, new Vector2(2, 3), 0.5f);
			// One second outlasts both 0.5 s moves, so each reaches its target; the two-value size
			// becomes a scale with z kept at 1.
			Engine.Wait(1f);
			Assert.Equal(new Vector3(100, 0, 0), item.transform.localPosition);
			Assert.Equal(new Vector3(2, 3, 1), copy.transform.localScale);
		}

		[Fact]
		public void GameResourceManagerLoadsCardSpritesWithTheIconFallback()
		{
			GameResourceManager.Init(SceneState.Map);
			Sprite card = GameResourceManager.GetSprite(GameResourceManager.SpriteResourceType.card, "kirishima");
			Assert.Equal("kirishima", card.name);
			// The small card icon for "kirishima" resolves to the sprite named "kirishima_icons".
			Sprite icon = GameResourceManager.GetSprite(GameResourceManager.SpriteResourceType.cardIcon_s, "kirishima");
			Assert.Equal("kirishima_icons", icon.name);
		}

		[Fact]
		public void AutoLoaderQuickLoadsOnlyTheInterruptedTitle()
		{
			AutoLoader loader = null;
			Engine.Build(() => loader = new GameObject("AutoLoader").AddComponent<AutoLoader>());
			NovelDataManager novel = SceneDataManager.Instance.NovelData;
			novel.ScenarioTitle = "kirishima_";
			novel.No = 3;
			PlayerPrefs.SetString("preTitleName", "kirishima_2");
			// A load happens only when preTitleName equals ScenarioTitle followed by No, here
			// "kirishima_" and 3 giving "kirishima_3". So "kirishima_2" returns false and leaves
			// QuickLoadCount at 0.
			Assert.False(loader.LoadForContinueOnDemand());
			Assert.Equal(0, UtageUguiMainGame.QuickLoadCount);
			PlayerPrefs.SetString("preTitleName", "kirishima_3");
			Assert.True(loader.LoadForContinueOnDemand());
			Assert.Equal(1, UtageUguiMainGame.QuickLoadCount);
		}
	}
}
