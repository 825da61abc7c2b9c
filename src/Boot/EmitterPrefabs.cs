/*
 * Registers the prefab builders for the gimmicks that act on the board. Each lambda receives the
 * new object and gives it the common body from Body<T> with its sprite count. It then adds either
 * an Animator's states and triggers or a legacy Animation's clips. Animation events name methods
 * to call at a point in a state or clip, such as MakeSleep at 0.7 of the yawn or BeCell at the end
 * of the cracker's Scale. Ring and Cannon hold the Animator layout shared by the bell and kingyo
 * and by the three cannons.
 */
using UnityEngine;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Object;

namespace Boot
{
	/// <summary>The emitters' prefabs: bell, kingyo, chimney, sloth, cracker, thunder, balloons, cannons, order switch, footmark.</summary>
	public static partial class GimmickPrefabs
	{
		static void RegisterEmitters()
		{
			// ベル (101) と金魚 (202): 叩かれたターンの終わりに周り 3x3 を眠らせる / 水にする
			Engine.Prefab("Prefabs/Gimmicks/bell", go => Ring(Body<Bell>(go, GimmickManager.MoveGimmickState.bell, "gimmick/bell", 1)));
			Engine.Prefab("Prefabs/Gimmicks/kingyo", go => Ring(Body<Kingyo>(go, GimmickManager.MoveGimmickState.kingyo, "gimmick/kingyo", 1)));
			// 煙突 (104): 煙の濃さ 3 段
			Engine.Prefab("Prefabs/Gimmicks/chimney", go =>
			{
				Animator a = Body<Chimney>(go, GimmickManager.MoveGimmickState.chimney, "gimmick/chimney", 3);
				a.AddState("Idle", 0f);
				a.AddState("Shade", 0.3f, new AnimationEventData(0.15f, "ChangeSprite"));
				a.AddState("Shake", 0.3f);
				a.AddTransition("ChimneyShadeTrigger", "Shade");
				a.AddTransition("ChimneyShakeTrigger", "Shake");
			});
			// ナマケモノ (108): あくびのアニメの途中で 1 つ眠らせる (アニメーションイベント)
			Engine.Prefab("Prefabs/Gimmicks/sloth", go =>
			{
				Animator a = Body<Sloth>(go, GimmickManager.MoveGimmickState.sloth, "gimmick/sloth", 2);
				a.AddState("Idle", 0f);
				// Akubi runs 1 and fires three events: SlothAkubi at its start, MakeSleep at 0.7
				// and SlothSleep at 1, its end.
				a.AddState("Akubi", 1f, new AnimationEventData(0f, "SlothAkubi"), new AnimationEventData(0.7f, "MakeSleep"), new AnimationEventData(1f, "SlothSleep"));
				a.AddTransition("SlothAkubi", "Akubi");
			});
			// クラッカー (99): 弾けるアニメの最後にマスになる
			Engine.Prefab("Prefabs/Gimmicks/cracker", go =>
			{
				Animator a = Body<Cracker>(go, GimmickManager.MoveGimmickState.cracker, "gimmick/cracker", 2);
				a.AddState("Idle", 0f);
				a.AddState("Shake", 0.3f);
				a.AddState("Scale", 0.5f, new AnimationEventData(0.5f, "BeCell"));
				a.AddTransition("Shake", "Shake");
				a.AddTransition("Scale", "Scale");
			});
			// 雷 (107): 待機中に光る
			Engine.Prefab("Prefabs/Gimmicks/thunder", go =>
			{
				Animator a = Body<Thunder>(go, GimmickManager.MoveGimmickState.thunder, "gimmick/thunder", 2);
				// Only this state takes the extra true argument. It runs 2 with ThunderActivate at
				// 0.5 and ThunderDectivate at 1. Clips(go) after it adds a non-playing Animation
				// with no clips.
				a.AddState("Idle", 2f, true, new AnimationEventData(0.5f, "ThunderActivate"), new AnimationEventData(1f, "ThunderDectivate"));
				Clips(go);
			});
			// 風船 (102) と重い風船 (204): 膨らむ・しぼむアニメの最後に絵を替える
			Engine.Prefab("Prefabs/Gimmicks/balloon", go =>
			{
				Body<Balloon>(go, GimmickManager.MoveGimmickState.ballon, "gimmick/balloon", 3);
				// The six clip names are passed as they stand. Each becomes a 0.3 clip that ends
				// in finishAnim.
				Clips(go, "BalloonAnim1", "BalloonAlphaDown", "BalloonAlphaDown2", "BallonAnim2", "BalloonAlphaUp", "BalloonAlphaUp2");
			});
			Engine.Prefab("Prefabs/Gimmicks/heavy_balloon", go =>
			{
				// The heavy balloon uses the same ballon state and the same six clips. It differs
				// only in its component type and its sprite path.
				Body<Heavy_Balloon>(go, GimmickManager.MoveGimmickState.ballon, "gimmick/heavy_balloon", 3);
				Clips(go, "BalloonAnim1", "BalloonAlphaDown", "BalloonAlphaDown2", "BallonAnim2", "BalloonAlphaUp", "BalloonAlphaUp2");
			});
			// 大砲 (100)、射的 (203)、動く大砲 (201)
			Engine.Prefab("Prefabs/Gimmicks/beam_drop", go => Cannon(go, Body<BeamDrop>(go, GimmickManager.MoveGimmickState.beamDrop, "gimmick/beam_drop", 1)));
			Engine.Prefab("Prefabs/Gimmicks/shateki_gun", go => Cannon(go, Body<ShatekiGun>(go, GimmickManager.MoveGimmickState.shatekiGun, "gimmick/shateki_gun", 1)));
			Engine.Prefab("Prefabs/Gimmicks/moving_beam", go => Cannon(go, Body<MovingBeam>(go, GimmickManager.MoveGimmickState.movingBeam, "gimmick/moving_beam", 1)));
			// 順番スイッチ (105): 点くアニメで絵を替える
			Engine.Prefab("Prefabs/Gimmicks/order_switch", go =>
			{
				Body<OrderSwitch>(go, GimmickManager.MoveGimmickState.numSwitch, "gimmick/order_switch", 2);
				Clips(go);
				// Clips(go) adds the Animation with no clips. SwitchFade is then added by hand
				// because its end event is RenderSprite rather than finishAnim.
				go.GetComponent<Animation>().AddClip("SwitchFade", 0.3f, new AnimationEventData(0.3f, "RenderSprite"));
			});
			// 足跡 (98): 雲に化けていて、見つかると目標へ飛ぶ
			Engine.Prefab("Prefabs/Gimmicks/footmark", go =>
			{
				// The footmark has both an Animator, for Exit, and an empty legacy Animation from
				// Clips(go).
				Animator a = Body<Footmark>(go, GimmickManager.MoveGimmickState.footMark, "gimmick/footmark", 1);
				a.AddState("Idle", 0f);
				a.AddState("Exit", 0.3f, new AnimationEventData(0.3f, "ExitAnim"));
				a.AddTransition("Exit", "Exit");
				Clips(go);
			});
		}

		static void Ring(Animator a)
		{
			a.AddState("Idle", 0f);
			a.AddState("Ring", 0.5f);
			a.AddTransition("BellBool", "Ring");
		}

		static void Cannon(GameObject go, Animator a)
		{
			// Idle has length 0, so it is a still state that waits for the trigger.
			a.AddState("Idle", 0f);
			a.AddState("Activate", 0.3f);
			// All three cannons share the trigger name BeamDropActivate. Code firing it needs no
			// per-cannon name.
			a.AddTransition("BeamDropActivate", "Activate");
			Clips(go);
		}

		/// <summary>A legacy Animation that plays only when the code asks; each clip ends with finishAnim.</summary>
		static void Clips(GameObject go, params string[] clips)
		{
			Animation anim = go.AddComponent<Animation>();
			// With playAutomatically off, nothing plays until the code asks for a clip by name.
			anim.playAutomatically = false;
			// Every clip is 0.3 long with finishAnim at 0.3, so the event fires at the clip's end.
			foreach (string clip in clips) anim.AddClip(clip, 0.3f, new AnimationEventData(0.3f, "finishAnim"));
		}
	}
}
