/*
 * Registers one prefab builder per boss under Prefabs/Gimmicks/<name>, pairing each MoveGimmick
 * subclass with its MoveGimmickState. Boss<T> gives the root the common body from Body<T> with one
 * sprite, plus a legacy Animation. It then builds a BossJump child with its own renderer, audio
 * source and Animator. The child holds the three face sprites and a BossNumber grandchild that
 * draws the HP digits. The root's T component is linked to that child, so the boss reaches its
 * face and HP through the bossChild field.
 */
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
				// Action runs 0.5 and Shake 0.3. They are reached through the BossAction and
				// BossShake triggers in the two lines below.
				ba.AddState("Action", 0.5f);
				ba.AddState("Shake", 0.3f);
				ba.AddTransition("BossAction", "Action");
				ba.AddTransition("BossShake", "Shake");
				BossJump jump = child.AddComponent<BossJump>();
				// The field names here are passed as strings, so renaming mySprites, bossNumber or
				// bossChild in those classes also needs the matching string changed here.
				GameStart.SetField(jump, "mySprites", Sprites("gimmick/" + name + "_face", 3));
				DynaNumRender number = GameStart.Obj("BossNumber", child.transform).AddComponent<DynaNumRender>();
				GameStart.SetField(number, "numSprites", Sprites("gimmick/boss_num", 10));   // HP の数字
				GameStart.SetField(jump, "bossNumber", number);
				// This link is made last, after the number renderer is already set on jump. The
				// root then gets a fully built child.
				GameStart.SetField(go.GetComponent<T>(), "bossChild", jump);
			});
		}
	}
}
