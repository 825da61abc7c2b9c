/*
 * Registers one prefab builder for each concrete skill class in GameScene.Skill, and builds the
 * Game scene's skill stage. Register scans the assembly of SubSkill: a class deriving SubSkill
 * gets a Prefabs/subSkill/<class name> builder and one deriving LeaderSkill a
 * Prefabs/leaderSkill/<class name> builder, each adding the component and presetting its fields
 * through Fields. Build creates the SkillAnimationManager object, hooks up the three skill icons
 * already in the scene, assembles the cut-in canvas and hands these objects to SkillManager and
 * the PauseController. Build needs SkillIcon1 to SkillIcon3, their light children and a
 * PauseController to be present first.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using GameScene.Manager;
using GameScene.Skill;

namespace Boot
{
	/// <summary>The card skills' prefabs (Prefabs/subSkill/&lt;effect&gt;, Prefabs/leaderSkill/&lt;effect&gt;) and the Game scene's skill stage (mask, particles, cut-in).</summary>
	public static class SkillPrefabs
	{
		public static void Register()
		{
			// スキルのプレハブ: エフェクト名 = クラス名 (カードの effect が名指す)
			foreach (Type t in typeof(SubSkill).Assembly.GetTypes())
			{
				// Abstract types (interfaces count as abstract too) and types outside
				// GameScene.Skill get no prefab.
				if (t.IsAbstract || t.Namespace != "GameScene.Skill") continue;
				// A local copy for the builder lambda, which runs later when the prefab is built.
				Type type = t;
				// A class deriving neither base gets no prefab, and one that would match both is
				// treated as a sub skill because this test comes first.
				if (typeof(SubSkill).IsAssignableFrom(t))
					Engine.Prefab("Prefabs/subSkill/" + t.Name, go =>
					{
						go.AddComponent<AudioSource>();
						// The skill component is added after the AudioSource, so it is already on
						// the object when the skill is set up.
						Component skill = go.AddComponent(type);
						Fields(skill);
						// 入力を待つスキル: 子の PieceGetter がタップを読む
						if (skill is SubSkillNeedInput)
							GameStart.Obj("PieceGetter", go.transform).AddComponent<PieceGetterInSkill>().skill = (SubSkillNeedInput)skill;
					});
				else if (typeof(LeaderSkill).IsAssignableFrom(t))
					Engine.Prefab("Prefabs/leaderSkill/" + t.Name, go => Fields(go.AddComponent(type)));
			}
			// 入力待ちスキルの選択中ピースの光
			Engine.Prefab("Prefabs/Particles/prefabs/skill_stanby_par", go => go.AddComponent<ParticleSystem>());
		}

		/// <summary>The skill stage of the Game scene: SkillAnimationManager (mask, particles, animations, the pick ring) and the cut-in.</summary>
		public static void Build(SkillManager skills)
		{
			GameObject anim = GameStart.Obj("SkillAnimationManager", null);
			ScreenMaskManager mask = anim.AddComponent<ScreenMaskManager>();
			mask.mask = Mask("mask", anim.transform);
			mask.mask1 = Mask("mask1", anim.transform);
			mask.mask2 = Mask("mask2", anim.transform);
			GameStart.SetField(anim.AddComponent<ParticleManager>(), "ParticleParent", GameStart.Obj("ParticleParent", anim.transform).transform);
			anim.AddComponent<AnimationManager>();
			anim.AddComponent<DesignationSkillAnimationManager>();
			GameStart.SetField(skills, "SkillAnimationManager", anim);
			// サブスキルのアイコン 1-3: タップで発動
			for (int i = 1; i <= 3; i++)
			{
				// GameObject.Find returns null when no such object exists, and the next line would
				// then throw.
				GameObject icon = GameObject.Find("SkillIcon" + i);
				ButtonManage button = icon.AddComponent<ButtonManage>();
				// i runs 1 to 3, the same number as in the icon's name.
				button.i = i;
				icon.AddComponent<Button>().onClick.AddListener(button.skillact);
				// 発動できるときの光: 子の Light と Light(1) が回る
				GameObject light = icon.transform.Find("light").gameObject;
				GameStart.Obj("Light", light.transform).AddComponent<Image>();
				GameStart.Obj("Light(1)", light.transform).AddComponent<Image>();
				light.AddComponent<SkillIconLight>();
			}

			// カットイン
			Transform canvas = GameStart.Obj("SkillCanvas", null).transform;
			SubSkillPerformance perform = GameStart.Obj("SubSkillPerformance", canvas).AddComponent<SubSkillPerformance>();
			GameObject cutin = GameStart.Obj("CutinObj", perform.transform, false);
			GameStart.Obj("name", GameStart.Obj("SkillName", cutin.transform).transform).AddComponent<Text>();
			GameStart.Obj("CutInChara", cutin.transform).AddComponent<Image>();
			GameStart.SetField(perform, "CutinObj", cutin);
			perform.CurtainObj = GameStart.Obj("Curtain", perform.transform).AddComponent<Image>();
			perform.AdSource = perform.gameObject.AddComponent<AudioSource>();
			// Two separate AudioSources on one object, so a sound and a voice can play at once.
			perform.VoiceSource = perform.gameObject.AddComponent<AudioSource>();
			GameStart.SetField(skills, "_subPerform", perform);

			// ポーズのスキル確認
			PauseController pause = Object.FindObjectOfType<PauseController>();
			// FindObjectOfType returns null when no PauseController exists, and this line would
			// then throw; the skill window goes under the pause object's parent.
			pause.skillcheck = MapScenes.SkillWindow(pause.transform.parent);
		}

		/// <summary>The serialized fields each effect's prefab sets: which pieces or gimmicks the skill acts on, the leaders' affiliation, state or colour.</summary>
		static void Fields(Component skill)
		{
			// Type patterns are tested top to bottom and the first match wins; a skill matching no
			// case keeps its defaults.
			switch (skill)
			{
				case StateChange s: s.From = PieceManager.PieceState.normal; s.To = PieceManager.PieceState.eviPiece; break;
				case StateDelete s: s.state = PieceManager.PieceState.clock; s.powerfulHit = true; break;
				case TypeChange s: s.From = PieceManager.PieceType.seki; s.To = PieceManager.PieceType.natsume; break;
				case TypeDelete s: s.Type = PieceManager.PieceType.imaoji; break;
				case MoveGimicDelete s: s.State = GimmickManager.MoveGimmickState.water; break;
				case MoveGimmickAction s: s.State = GimmickManager.MoveGimmickState.cracker; break;
				case MoveGimmickDamage s: s.State = GimmickManager.MoveGimmickState.weed; break;
				case MoveGimmickDamageNum s: s.State = GimmickManager.MoveGimmickState.kujyo; break;
				case MoveGimmickWaitNum s: s.State = GimmickManager.MoveGimmickState.trafficker; break;
				case FixGimicDelete s: s.State = GimmickManager.FixGimmickState.wall; break;
				// Unlike the other fix gimmick cases, this one sets the state to none.
				case FixGimmickDamageNum s: s.State = GimmickManager.FixGimmickState.none; break;    // FixCell: the one fix gimmick with a SkillDamage
				case CreateMoveGimmick s: s.type = GimmickManager.CreateGimmickType.cloud_1; break;
				case DesignationCreateMoveGimmick s: s.Type = GimmickManager.CreateGimmickType.cloud_1; break;
				case StateSkillDelete s: s.state = PieceManager.PieceState.dount; break;
				case StateSkillWait s: s.state = PieceManager.PieceState.dyna; break;
				// リーダースキル: 所属 (StageManager.Aff は 1 から) の Attribute*、最初のパワーピース、出現率を変える色
				case PowerPieceUpStart s: s.state = PieceManager.PieceState.rainbow; break;
				// DropUp's type is set through SetField by name, while DropDown's is assigned
				// directly.
				case DropUp s: GameStart.SetField(s, "type", PieceManager.PieceType.seki); break;
				case DropDown s: s.type = PieceManager.PieceType.natsume; break;
				// Any leader skill whose class name starts with "Attribute" has its public
				// "Attribute" field set to MATORI through reflection; GetField returns null for a
				// class without that field, and SetValue would then throw.
				case LeaderSkill s when s.GetType().Name.StartsWith("Attribute"): s.GetType().GetField("Attribute").SetValue(s, StageManager.Aff.MATORI); break;
			}
		}

		static GameObject Mask(string name, Transform parent)
		{
			GameObject go = GameStart.Obj(name, parent, false);
			// Black with alpha 0, so each mask starts fully transparent.
			go.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
			return go;
		}
	}
}
