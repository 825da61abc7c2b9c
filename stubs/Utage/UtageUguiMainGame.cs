// Stand-in for Utage's TemplateUI class UtageUguiMainGame (no Unity runs here): only the quick-load entry the game calls
// (it resumes the scene's AdvEngine at its quick save).
using UnityEngine;

public class UtageUguiMainGame : MonoBehaviour
{
	// How many times OnTapQLoad was called (any instance).
	public static int QuickLoadCount;
	public bool quickLoadCalled;

	public virtual void OnTapQLoad() {
		QuickLoadCount++;
		quickLoadCalled = true;
		Debug.Log("[utage] quick load");
		Utage.AdvEngine engine = FindObjectOfType<Utage.AdvEngine>();
		if (engine != null) engine.QuickLoad();
	}
}
