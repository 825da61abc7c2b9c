// Stand-in for the Live2D-for-Utage add-on's Live2DForUtage, AdvGraphicObjectLive2D and Live2DModelBreath (no Unity
// runs here). They take the project's own Live2DSettings, Live2DObject and Live2DFadeManager, so this folder is compiled
// with the game (Game.csproj), not with stubs/Stubs.csproj.
using UnityEngine;

namespace Utage
{
	public class Live2DForUtage : MonoBehaviour
	{
		static Live2DForUtage instance;
		public Live2DSettings Settings = new Live2DSettings();
		// Live2D の graphic (FileType Live2D) は AdvGraphicObjectLive2D が描く
		void Awake() { AdvEngine.GraphicObjectCreators["Live2D"] = go => go.AddComponent<AdvGraphicObjectLive2D>(); }
		public static Live2DForUtage GetInstance() {
			if (instance == null) instance = Object.FindObjectOfType<Live2DForUtage>();
			if (instance == null) instance = new GameObject("Live2DForUtage").AddComponent<Live2DForUtage>();
			return instance;
		}
	}

	// a character whose graphic is a Live2D model: the game's Live2DObject loads and draws it; the project's Utage
	// hands the fade in and out to Live2DFadeManager (its render-texture plate)
	public class AdvGraphicObjectLive2D : AdvGraphicObject
	{
		const float PixelsToUnits = 100f;
		public Live2DObject Live2DObject { get; private set; }
		public override void Draw(AdvEngine engine, string label, GraphicInfoList graphic, float fadeTime) {
			Live2DModelData.AddSubFiles(Live2DForUtage.GetInstance().Settings, graphic.Main.File);
			Live2DObject = gameObject.AddComponent<Live2DObject>();
			Live2DObject.Load(label, engine, graphic, PixelsToUnits);
			Live2DFadeManager.Instance.OnDrawModel(this, fadeTime);
		}
		public override void FadeOut(float fadeTime) {
			Live2DFadeManager.Instance.OnFadeOut(this, fadeTime);
			base.FadeOut(fadeTime);
		}
	}

	// 呼吸: the breath parameter, faded in while idle
	public class Live2DModelBreath
	{
		float weight;
		public void Update(live2d.ALive2DModel model, Live2DSettings settings, bool isMotionFinished, bool isIdleMotion) {
			bool on = settings.BreathType == Live2DSettings.Breath.Always
				|| (settings.BreathType == Live2DSettings.Breath.IdleOrMotionFinished && (isMotionFinished || isIdleMotion));
			float fade = on ? settings.BreathFadeInTime : settings.BreathFadeOutTime;
			weight = Mathf.MoveTowards(weight, on ? 1f : 0f, fade <= 0 ? 1f : Time.deltaTime / fade);
			model.setParamFloat("PARAM_BREATH", (Mathf.Sin(Time.time * 2f) + 1f) / 2f, weight);
		}
	}
}
