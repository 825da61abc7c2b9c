// Stand-in for iTween (Bob Berkebile's tween library, a MonoBehaviour added to the moving object) (no Unity runs here):
// MoveFrom(GameObject, Hashtable) with the keys position/time/delay/easeType/oncomplete/oncompletetarget, and the
// project's own ease value easeAtCharacterSelect. The tween really runs on the simulated time and sends oncomplete at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// the project's copy of iTween adds a custom ease for the character select carousel.
	public enum EaseType
	{
		easeAtCharacterSelect,
	}

	Vector3 startPosition;
	Vector3 endPosition;
	float time = 1f;
	float delay;
	float elapsed;
	EaseType easeType = EaseType.easeAtCharacterSelect;
	string oncomplete;
	GameObject oncompletetarget;

	// The object jumps to "position" at once and moves back to where it was.
	public static void MoveFrom(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.endPosition = target.transform.position;
		tween.startPosition = args.Contains("position") ? (Vector3)args["position"] : target.transform.position;
		if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("easeType")) tween.easeType = (EaseType)args["easeType"];
		if (args.Contains("oncomplete")) tween.oncomplete = (string)args["oncomplete"];
		tween.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		target.transform.position = tween.startPosition;
	}

	void Update() {
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Min(elapsed / time, 1f);
		float e = Ease(easeType, t);
		transform.position = startPosition + (endPosition - startPosition) * e;
		if (t < 1f) return;
		transform.position = endPosition;
		if (!string.IsNullOrEmpty(oncomplete) && oncompletetarget != null) {
			oncompletetarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	static float Ease(EaseType type, float t) {
		switch (type) {
		case EaseType.easeAtCharacterSelect:
		default:
			// the carousel slides in fast and settles slowly (an ease-out quint)
			float u = t - 1f;
			return u * u * u * u * u + 1f;
		}
	}
}
