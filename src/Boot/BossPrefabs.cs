using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;

namespace Boot
{
	public static partial class GimmickPrefabs
	{
		/// <summary>The bosses (piece master ids 200 + their state, Kujyo 158): the body as Kujyo's, the picture and hp digits on the child BossJump.</summary>
		static void RegisterBosses()
		{
			Boss<Arakida>("arakida", GimmickManager.MoveGimmickState.arakiba);
			Boss<ArakidaFes>("arakida_fes", GimmickManager.MoveGimmickState.arakida_fes);
			Boss<Asagiri>("asagiri", GimmickManager.MoveGimmickState.asagiri);
			Boss<Hattori>("hattori", GimmickManager.MoveGimmickState.hattori);
			Boss<Hiyama>("hiyama", GimmickManager.MoveGimmickState.hiyama);
			Boss<Kagura>("kagura", GimmickManager.MoveGimmickState.kagura);
			Boss<Kaname>("kaname", GimmickManager.MoveGimmickState.kaname);
			Boss<Maki>("maki", GimmickManager.MoveGimmickState.maki);
			Boss<Makoto>("makoto", GimmickManager.MoveGimmickState.makoto);
			Boss<Miyase>("miyase", GimmickManager.MoveGimmickState.miyase);
			Boss<Kirishima>("kirishima", GimmickManager.MoveGimmickState.kirisima);
			Boss<Kyosuke>("kyosuke", GimmickManager.MoveGimmickState.kyosuke);
			Boss<Otani>("otani", GimmickManager.MoveGimmickState.otani);
			Boss<Seki>("seki", GimmickManager.MoveGimmickState.seki);
			Boss<Sugano>("sugano", GimmickManager.MoveGimmickState.sugano);
			Boss<Shindo>("shindo", GimmickManager.MoveGimmickState.shindo);
			Boss<Watabe>("watabe", GimmickManager.MoveGimmickState.watabe);
			// ボスが出す・狙うギミック: 本体はギミック・エミッター担当の登録 (同じ path) が先にあればそちら
			Needed<MuddyWater>("muddy_water", GimmickManager.MoveGimmickState.muddyWater);
			Needed<Magma>("magma", GimmickManager.MoveGimmickState.magma);
			Needed<Oil>("oil", GimmickManager.MoveGimmickState.oil);
			Needed<Wataame>("wataame", GimmickManager.MoveGimmickState.wataame);
			Needed<DonutEater>("donut_eater", GimmickManager.MoveGimmickState.donutEater);
			Needed<DonutMark>("donut_mark", GimmickManager.MoveGimmickState.donutMark);
			Needed<Bell>("bell", GimmickManager.MoveGimmickState.bell);
			Needed<Chimney>("chimney", GimmickManager.MoveGimmickState.chimney);
			Needed<Sloth>("sloth", GimmickManager.MoveGimmickState.sloth);
			Needed<Kingyo>("kingyo", GimmickManager.MoveGimmickState.kingyo);
			Needed<ShatekiGun>("shateki_gun", GimmickManager.MoveGimmickState.shatekiGun);
			// 真紀のダイナマイト (56)、大谷のハート爆弾 (67): ギミックピースとその状態
			if (Resources.Load("Prefabs/Pieces/gimmick_piece") == null)
				Engine.Prefab("Prefabs/Pieces/gimmick_piece", go =>
				{
					go.AddComponent<BoxCollider2D>().size = Vector2.one;
					go.AddComponent<Animation>();
					go.AddComponent<GimmickPiece>();
				});
			NeededPiece<Dynamite>("dynamite", d => GameStart.SetField(d, "dynaRender", GameStart.Obj("DynaNum", d.transform).AddComponent<DynaNumRender>()));
			NeededPiece<HeartBombState>("heart_bomb", h =>
			{
				Animator a = h.gameObject.AddComponent<Animator>();
				a.AddState("Baku", 0.5f, new AnimationEventData(0.5f, "destroy"));
				a.AddTransition("HeartBaku", "Baku");
			});
			// 新藤がすべての駒を変えるレポート駒 (50 + 色)
			NeededPiece<DynamitePieceState>("report", r =>
			{
				GameStart.SetField(r, "sprites", Sprites("piece/report", 6));
				GameStart.SetField(r, "dynaRender", GameStart.Obj("DynaNum", r.transform).AddComponent<DynaNumRender>());
				foreach (string f in new string[] { "up", "down", "left", "right" }) GameStart.SetField(r, f, GameStart.Obj(f, r.transform, false));
			});
		}

		static void NeededPiece<T>(string name, System.Action<T> more) where T : GimmickPieceState
		{
			if (Resources.Load("Prefabs/Pieces/" + name) != null) return;
			Engine.Prefab("Prefabs/Pieces/" + name, go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<AudioSource>();
				go.AddComponent<Animation>().AddClip("bounce", 0.3f);
				T state = go.AddComponent<T>();
				GameStart.SetField(state, "sprites", Sprites("piece/" + name, 2));
				more(state);
			});
		}

		static void Needed<T>(string name, GimmickManager.MoveGimmickState state) where T : MoveGimmick
		{
			if (Resources.Load("Prefabs/Gimmicks/" + name) != null) return;
			Engine.Prefab("Prefabs/Gimmicks/" + name, go =>
			{
				Body<T>(go, state, "gimmick/" + name, 3);
				go.AddComponent<Animation>();
			});
		}

		static void Boss<T>(string name, GimmickManager.MoveGimmickState state) where T : MoveGimmick
		{
			Engine.Prefab("Prefabs/Gimmicks/" + name, go =>
			{
				Body<T>(go, state, "gimmick/" + name, 1);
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
				GameStart.SetField(jump, "mySprites", Sprites("gimmick/" + name + "_face", 3));
				DynaNumRender number = GameStart.Obj("BossNumber", child.transform).AddComponent<DynaNumRender>();
				GameStart.SetField(number, "numSprites", Sprites("gimmick/boss_num", 10));   // HP の数字
				GameStart.SetField(jump, "bossNumber", number);
				GameStart.SetField(go.GetComponent<T>(), "bossChild", jump);
			});
		}
	}
}
