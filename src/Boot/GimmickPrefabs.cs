using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;

namespace Boot
{
	/// <summary>The gimmicks' prefabs (the `path` of their piece-master rows): the component with its serialized state, sprites, and the animation events the code waits for.</summary>
	public static partial class GimmickPrefabs
	{
		public static void Register()
		{
			// 雲 (73-75): 消えるまでの段階の絵を3枚
			Engine.Prefab("Prefabs/Gimmicks/cloud", go =>
			{
				Animator a = Body<Cloud>(go, GimmickManager.MoveGimmickState.cloud, "gimmick/cloud", 3);
				a.AddState("Appear", 0.3f, new AnimationEventData(0.1f, "ChangeSprite"));
				a.AddState("Fade", 0.5f);
				a.AddTransition("CloudAppear", "Appear");
				a.AddTransition("CloudFade", "Fade");
			});
			// キューブ (79, 80): 消えるアニメの最後に DeleteCube
			Engine.Prefab("Prefabs/Gimmicks/cube", go =>
			{
				Animator a = Body<Cube>(go, GimmickManager.MoveGimmickState.cube, "gimmick/cube", 2);
				a.AddState("Idle", 1f, true);   // 最初の状態 (Fade が最初だと出てすぐ DeleteCube)
				a.AddState("Fade", 0.3f, new AnimationEventData(0.3f, "DeleteCube"));
				a.AddTransition("CubeFade", "Fade");
			});
			// 水 (81)
			Engine.Prefab("Prefabs/Gimmicks/water", go =>
			{
				Animator a = Body<Water>(go, GimmickManager.MoveGimmickState.water, "gimmick/water", 1);
				a.AddState("FeedIn", 0.3f);
				a.AddState("FeedOut", 0.3f);
				a.AddTransition("FeedIn", "FeedIn");
				a.AddTransition("FeedOut", "FeedOut");
			});
			// 九条 (58): ボスの絵と HP の数字は子の BossJump
			Engine.Prefab("Prefabs/Gimmicks/kujyo", go =>
			{
				Body<Kujyo>(go, GimmickManager.MoveGimmickState.kujyo, "gimmick/kujyo", 1);
				go.AddComponent<Animation>();
				GameObject child = GameStart.Obj("BossJump", go.transform);
				child.AddComponent<SpriteRenderer>();
				child.AddComponent<AudioSource>();
				Animator ba = child.AddComponent<Animator>();
				ba.AddState("Action", 0.5f);
				ba.AddState("Shake", 0.3f);
				ba.AddTransition("BossAction", "Action");
				ba.AddTransition("BossShake", "Shake");
				BossJump jump = child.AddComponent<BossJump>();
				GameStart.SetField(jump, "mySprites", Sprites("gimmick/kujyo_face", 3));
				GameStart.SetField(jump, "bossNumber", GameStart.Obj("BossNumber", child.transform).AddComponent<DynaNumRender>());
				GameStart.SetField(go.GetComponent<Kujyo>(), "bossChild", jump);
			});
			// 草 (83-85): 1ターン攻撃されないと伸びる
			Engine.Prefab("Prefabs/Gimmicks/weed", go =>
			{
				Animator a = Body<Weed>(go, GimmickManager.MoveGimmickState.weed, "gimmick/weed", 3);
				a.AddState("Appear", 0.2f);
				a.AddState("Exit", 0.3f, new AnimationEventData(0.25f, "exitAnim"));
				a.AddTransition("appear", "Appear");
				a.AddTransition("exit", "Exit");
			});
			// トラフィッカー (92) とジャンキー (93): ジャンキーの隣に着いたら負け
			Engine.Prefab("Prefabs/Gimmicks/trafficker", go =>
			{
				Animator a = Body<Trafficker>(go, GimmickManager.MoveGimmickState.trafficker, "gimmick/trafficker", 1);
				a.AddState("Exit", 0.3f);
				a.AddTransition("exit", "Exit");
				go.AddComponent<Animation>();
			});
			Engine.Prefab("Prefabs/Gimmicks/junkie", go =>
			{
				Body<Junkie>(go, GimmickManager.MoveGimmickState.junkie, "gimmick/junkie", 1);
				GameStart.SetField(go.GetComponent<Junkie>(), "particle", GameStart.Obj("particle", go.transform).AddComponent<ParticleSystem>());
			});
			// 壁 (106): 固定ギミック、スキルでだけ消える
			Engine.Prefab("Prefabs/Gimmicks/wall", go =>
			{
				go.AddComponent<SpriteRenderer>();
				Wall wall = go.AddComponent<Wall>();
				wall.state = GimmickManager.FixGimmickState.wall;
				wall.mySprites = new List<Sprite>(Sprites("gimmick/wall", 1));
			});
			// ガラス板 (109): 固定ギミック
			Engine.Prefab("Prefabs/Gimmicks/glass_plate", go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<AudioSource>();
				Glassplate glass = go.AddComponent<Glassplate>();
				glass.state = GimmickManager.FixGimmickState.board;
				glass.mySprites = new List<Sprite>(Sprites("gimmick/glass_plate", 2));
			});
			RegisterBosses();
		}

		/// <summary>A move gimmick's body: sprite, sound, animator, the component with its state and sprites.</summary>
		static Animator Body<T>(GameObject go, GimmickManager.MoveGimmickState state, string sprites, int n) where T : MoveGimmick
		{
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<AudioSource>();
			Animator animator = go.AddComponent<Animator>();
			T gimmick = go.AddComponent<T>();
			gimmick.state = state;
			gimmick.mySprites = new List<Sprite>(Sprites(sprites, n));
			return animator;
		}

		static Sprite[] Sprites(string path, int n)
		{
			Sprite[] sprites = new Sprite[n];
			for (int i = 0; i < n; i++) sprites[i] = Resources.Load<Sprite>(path + i);
			return sprites;
		}
	}
}
