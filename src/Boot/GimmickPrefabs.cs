/*
 * Registers a builder with Engine.Prefab for each gimmick and gimmick-piece resource path; each
 * builder fills the GameObject it is given with the components the gimmick code reads. Move
 * gimmicks go through Body, which adds a sprite renderer, an audio source, an Animator with its
 * Idle state, and the gimmick component with its state and sprite list. Body returns the Animator
 * so that CloudBody, CubeBody, Spreader or the inline builders can add their states, triggers and
 * animation events. Fixed gimmicks get a sprite renderer and a FixGimmickState but no Animator,
 * and piece states go through PieceState. Sprites are loaded by path plus index, and private
 * fields are set through GameStart.SetField.
 */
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
		/// <summary>
		/// Registers the gimmick prefabs first and, at its end, the pieces, emitters and bosses.
		/// </summary>
		public static void Register()
		{
			// 雲 (73-75): 消えるまでの段階の絵を3枚
			CloudBody<Cloud>("cloud", GimmickManager.MoveGimmickState.cloud, 3);
			// キューブ (79, 80): 消えるアニメの最後に DeleteCube
			CubeBody<Cube>("cube", GimmickManager.MoveGimmickState.cube);
			// 水 (81)
			Engine.Prefab("Prefabs/Gimmicks/water", go =>
			{
				// Water's triggers carry the same names as the states they start.
				Animator a = Body<Water>(go, GimmickManager.MoveGimmickState.water, "gimmick/water", 1);
				a.AddState("FeedIn", 0.3f);
				a.AddState("FeedOut", 0.3f);
				// AddTransition takes the trigger name first and the state it starts second.
				a.AddTransition("FeedIn", "FeedIn");
				a.AddTransition("FeedOut", "FeedOut");
			});
			// 九条 (58): ボスの絵と HP の数字は子の BossJump
			Boss<Kujyo>("kujyo", GimmickManager.MoveGimmickState.kujyo);
			// 草 (83-85): 1ターン攻撃されないと伸びる
			Engine.Prefab("Prefabs/Gimmicks/weed", go =>
			{
				// exitAnim が appear を引くので、appear はステートを持たない (スタンドインの Animator はイベント中に
				// 次のステートが始まると、前のステートのイベントを同じフレームで撃ち直し続け、ターンが止まる)
				Animator a = Body<Weed>(go, GimmickManager.MoveGimmickState.weed, "gimmick/weed", 3);
				a.AddState("Exit", 0.3f, new AnimationEventData(0.25f, "exitAnim"));
				// The lower-case exit trigger starts the Exit state, whose event fires at 0.25 s,
				// before the state's 0.3 s end.
				a.AddTransition("exit", "Exit");
			});
			// トラフィッカー (92) とジャンキー (93): ジャンキーの隣に着いたら負け
			Engine.Prefab("Prefabs/Gimmicks/trafficker", go =>
			{
				Animator a = Body<Trafficker>(go, GimmickManager.MoveGimmickState.trafficker, "gimmick/trafficker", 1);
				a.AddState("Exit", 0.3f);
				a.AddTransition("exit", "Exit");
				// The trafficker also carries an Animation component, with no clips added to it
				// here.
				go.AddComponent<Animation>();
			});
			Engine.Prefab("Prefabs/Gimmicks/junkie", go =>
			{
				Body<Junkie>(go, GimmickManager.MoveGimmickState.junkie, "gimmick/junkie", 1);
				// The particle system sits on a child named particle and is stored in the junkie's
				// particle field.
				GameStart.SetField(go.GetComponent<Junkie>(), "particle", GameStart.Obj("particle", go.transform).AddComponent<ParticleSystem>());
			});
			// 壁 (106): 固定ギミック、スキルでだけ消える
			Engine.Prefab("Prefabs/Gimmicks/wall", go =>
			{
				// Fixed gimmicks set a FixGimmickState and get no Animator; the wall gets no audio
				// source either, unlike the glass plate below.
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
			// わたあめ (152): 雲と同じ出方と消え方
			CloudBody<Wataame>("wataame", GimmickManager.MoveGimmickState.wataame, 2);
			// 星キューブ (94, 95): キューブと同じ体で、ターゲットは隣の id も数える
			CubeBody<Cube>("stcube", GimmickManager.MoveGimmickState.starCube);
			// Like stcube above, which reuses Cube and differs from an ordinary cube only by its
			// starCube state, the donut cube gets the shared two-sprite cube body.
			CubeBody<DonutCube>("donut_cube", GimmickManager.MoveGimmickState.donutCube);
			// ひび (スキルでだけ消える)、エビ、鍵 (動かない)
			Engine.Prefab("Prefabs/Gimmicks/crack", go => Body<Crack>(go, GimmickManager.MoveGimmickState.crack, "gimmick/crack", 3));
			Engine.Prefab("Prefabs/Gimmicks/evi", go => Body<Evi>(go, GimmickManager.MoveGimmickState.eviCube, "gimmick/evi", 2));
			// The lock is built as a move gimmick whose state is MoveGimmickState.none.
			Engine.Prefab("Prefabs/Gimmicks/lock", go => Body<Lock>(go, GimmickManager.MoveGimmickState.none, "gimmick/lock", 1));
			// 板 (固定、同じ色のパワーピースで割れる) と鍵穴 (固定)
			Engine.Prefab("Prefabs/Gimmicks/board", go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<AudioSource>();
				Board board = go.AddComponent<Board>();
				board.state = GimmickManager.FixGimmickState.pieceBoard;
				// The board takes six sprites, and its particle system goes on a child named
				// particle.
				board.mySprites = new List<Sprite>(Sprites("gimmick/board", 6));
				GameStart.SetField(board, "particle", Particle(go, "particle"));
			});
			Engine.Prefab("Prefabs/Gimmicks/keyhole", go =>
			{
				// The keyhole loads only its first sprite and sets no sprite list.
				go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("gimmick/keyhole0");
				go.AddComponent<KeyHole>().state = GimmickManager.FixGimmickState.capsuleHole;
			});
			// 泥水 (103)、マグマ (82)、油 (112): 水と同じく FeedIn/FeedOut
			Spreader<MuddyWater>("muddy_water", GimmickManager.MoveGimmickState.muddyWater, 2, "Particle_Del");
			// Names after the sprite count each name both a child and the field its particle
			// system fills: muddy water above gets Particle_Del, magma none, and oil Particle and
			// Particle_Del.
			Spreader<Magma>("magma", GimmickManager.MoveGimmickState.magma, 2);
			Spreader<Oil>("oil", GimmickManager.MoveGimmickState.oil, 3, "Particle", "Particle_Del");
			// ドーナツイーター (96) とドーナツマーク
			Engine.Prefab("Prefabs/Gimmicks/donut_eater", go =>
			{
				Animator a = Body<DonutEater>(go, GimmickManager.MoveGimmickState.donutEater, "gimmick/donut_eater", 1);
				// Eat lasts 0.5 s and is started by trigger eat, Exit lasts 0.3 s and is started
				// by trigger exit, and neither has an event.
				a.AddState("Eat", 0.5f);
				a.AddState("Exit", 0.3f);
				a.AddTransition("eat", "Eat");
				a.AddTransition("exit", "Exit");
				go.AddComponent<Animation>();
				GameStart.SetField(go.GetComponent<DonutEater>(), "chain", Particle(go, "chain"));
			});
			Engine.Prefab("Prefabs/Gimmicks/donut_mark", go => Body<DonutMark>(go, GimmickManager.MoveGimmickState.donutMark, "gimmick/donut_mark", 1));
			RegisterPieces();
			RegisterEmitters();
			RegisterBosses();
		}

		/// <summary>Gimmick pieces: each state prefab (the `path` of its row) with its sprites and animations; the piece that carries them is the Game scene's.</summary>
		static void RegisterPieces()
		{
			PieceState<Key>("key", 1, null);
			PieceState<Dynamite>("dynamite", 1, d => GameStart.SetField(d, "dynaRender", NumRender(d)));
			PieceState<HeartBombState>("heart_bomb", 1, h =>
			{
				// PieceState adds no Animator, so the heart bomb adds its own.
				Animator a = h.gameObject.AddComponent<Animator>();
				a.AddState("Idle", 1f, true);
				a.AddState("On", 0.3f);
				// The destroy event fires at 0.5 s, the very end of Baku.
				a.AddState("Baku", 0.5f, new AnimationEventData(0.5f, "destroy"));
				a.AddState("Change", 0.3f);
				a.AddTransition("HeartOn", "On");
				a.AddTransition("HeartBaku", "Baku");
				a.AddTransition("ChangeStatus", "Change");
			});
			PieceState<HeavyBalloon>("heavy_balloon", 3, b =>
			{
				Animation anim = b.GetComponent<Animation>();
				// Each of the six clips goes on the Animation that PieceState added and calls
				// finishAnim at 0.3 s, the clip's own end.
				foreach (string clip in new string[] { "BalloonAnim1", "BalloonAlphaDown", "BalloonAlphaDown2", "BallonAnim2", "BalloonAlphaUp", "BalloonAlphaUp2" })
					anim.AddClip(clip, 0.3f, new AnimationEventData(0.3f, "finishAnim"));
			});
			// Unlike the other particles here, the evi block's particle system sits on the piece
			// object itself, not on a child.
			PieceState<EviBlock>("evi_block", 3, e => e.gameObject.AddComponent<ParticleSystem>());
			// 射的の的 (156): CreateMato が作る
			PieceState<Mato>("mato", 1, null);
			PieceState<DynamitePieceState>("dynamite_piece", 19, r =>
			{
				GameStart.SetField(r, "dynaRender", NumRender(r));
				foreach (string f in new string[] { "hiramekiParticle", "bombParticle" }) GameStart.SetField(r, f, Particle(r.gameObject, f));
				// The four direction objects are inactive children, one per field of the same
				// name.
				foreach (string f in new string[] { "up", "down", "left", "right" }) GameStart.SetField(r, f, GameStart.Obj(f, r.transform, false));
			});
		}

		/// <summary>
		/// Builds a piece-state prefab at Prefabs/Pieces/&lt;name&gt;: a renderer showing
		/// piece/&lt;name&gt;0, an audio source, an Animation with a 0.3 s bounce clip, and T with
		/// its sprites field set; more, when not null, runs last so it can use every component
		/// added here.
		/// </summary>
		static void PieceState<T>(string name, int sprites, System.Action<T> more) where T : GimmickPieceState
		{
			Engine.Prefab("Prefabs/Pieces/" + name, go =>
			{
				go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("piece/" + name + "0");
				go.AddComponent<AudioSource>();
				Animation anim = go.AddComponent<Animation>();
				anim.AddClip("bounce", 0.3f);
				// The bounce clip does not play by itself when the object starts.
				anim.playAutomatically = false;
				T state = go.AddComponent<T>();
				// For heavy_balloon with 3 this loads piece/heavy_balloon0 to
				// piece/heavy_balloon2, and the sprites field must be one SetField can find on T's
				// runtime type.
				GameStart.SetField(state, "sprites", Sprites("piece/" + name, sprites));
				if (more != null) more(state);
			});
		}

		// 残りカウントの数字 (子)
		static DynaNumRender NumRender(Component state)
		{
			// Ten digit sprites, number/dyna0 to number/dyna9, on a child named DynaNum.
			DynaNumRender num = GameStart.Obj("DynaNum", state.transform).AddComponent<DynaNumRender>();
			GameStart.SetField(num, "numSprites", Sprites("number/dyna", 10));
			return num;
		}

		/// <summary>
		/// Built like water: Idle from Body plus FeedIn and FeedOut, each started by the trigger of
		/// its own name, then one child particle per name given.
		/// </summary>
		static void Spreader<T>(string name, GimmickManager.MoveGimmickState state, int sprites, params string[] particles) where T : MoveGimmick
		{
			Engine.Prefab("Prefabs/Gimmicks/" + name, go =>
			{
				Animator a = Body<T>(go, state, "gimmick/" + name, sprites);
				a.AddState("FeedIn", 0.3f);
				a.AddState("FeedOut", 0.3f);
				a.AddTransition("FeedIn", "FeedIn");
				a.AddTransition("FeedOut", "FeedOut");
				foreach (string f in particles) GameStart.SetField(go.GetComponent<T>(), f, Particle(go, f));
			});
		}

		// 雲の出方と消え方 (雲, わたあめ)
		static void CloudBody<T>(string name, GimmickManager.MoveGimmickState state, int sprites) where T : MoveGimmick
		{
			Engine.Prefab("Prefabs/Gimmicks/" + name, go =>
			{
				Animator a = Body<T>(go, state, "gimmick/" + name, sprites);
				// ChangeSprite fires 0.1 s into the 0.3 s Appear state; Fade has no event.
				a.AddState("Appear", 0.3f, new AnimationEventData(0.1f, "ChangeSprite"));
				a.AddState("Fade", 0.5f);
				a.AddTransition("CloudAppear", "Appear");
				a.AddTransition("CloudFade", "Fade");
			});
		}

		// キューブ: 消えるアニメの最後に DeleteCube
		static void CubeBody<T>(string name, GimmickManager.MoveGimmickState state) where T : MoveGimmick
		{
			Engine.Prefab("Prefabs/Gimmicks/" + name, go =>
			{
				// Every cube body takes two sprites, and DeleteCube fires at 0.3 s, the end of
				// Fade.
				Animator a = Body<T>(go, state, "gimmick/" + name, 2);
				a.AddState("Fade", 0.3f, new AnimationEventData(0.3f, "DeleteCube"));
				a.AddTransition("CubeFade", "Fade");
			});
		}

		static ParticleSystem Particle(GameObject go, string name)
		{
			// The particle system goes on a new child of go called name.
			return GameStart.Obj(name, go.transform).AddComponent<ParticleSystem>();
		}

		/// <summary>A move gimmick's body: sprite, sound, animator, the component with its state and sprites.</summary>
		static Animator Body<T>(GameObject go, GimmickManager.MoveGimmickState state, string sprites, int n) where T : MoveGimmick
		{
			go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprites + "0");
			go.AddComponent<AudioSource>();
			Animator animator = go.AddComponent<Animator>();
			animator.AddState("Idle", 1f, true);   // 既定のステート (最初のステートが始めに流れる)
			T gimmick = go.AddComponent<T>();
			gimmick.state = state;
			// The list is built from a fresh array, so mySprites holds n entries in index order.
			gimmick.mySprites = new List<Sprite>(Sprites(sprites, n));
			return animator;
		}

		static Sprite[] Sprites(string path, int n)
		{
			Sprite[] sprites = new Sprite[n];
			// The index is appended with no separator: gimmick/cloud with 3 gives gimmick/cloud0,
			// gimmick/cloud1 and gimmick/cloud2, and index 0 is the sprite Body shows first.
			for (int i = 0; i < n; i++) sprites[i] = Resources.Load<Sprite>(path + i);
			return sprites;
		}
	}
}
