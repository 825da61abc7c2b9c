// Stand-in for the Live2D-for-Utage add-on's Live2DForUtage and Live2DModelBreath (no Unity runs here).
// They take the project's own Live2DSettings (src/Assets/UTAGE/.../Live2DSettings.cs), so this folder is compiled
// with the game (Game.csproj), not with stubs/Stubs.csproj.
using UnityEngine;

namespace Utage
{
	public class Live2DForUtage : MonoBehaviour
	{
		static Live2DForUtage instance;
		public Live2DSettings Settings = new Live2DSettings();
		public static Live2DForUtage GetInstance() {
			if (instance == null) instance = Object.FindObjectOfType<Live2DForUtage>();
			if (instance == null) instance = new GameObject("Live2DForUtage").AddComponent<Live2DForUtage>();
			return instance;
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
