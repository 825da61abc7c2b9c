/*
 * Animates a transform's local position or local scale toward a target over a set duration, using
 * coroutines run on this component.
 */
using UnityEngine;
using System.Collections;


public class TransformUtil : MonoBehaviour
{		
	public void Slide( Transform trans, Vector3 goal, float duration )
	{
		Debug.Log( "TransformUtil.xSlide()" );
		StartCoroutine( Sliding( trans, goal, duration ));
	}

	IEnumerator Sliding( Transform trans, Vector3 goal, float duration )
	{
		float startTime = Time.time;

		Vector3 moveDistance = goal - trans.localPosition;
		while ( Time.time - startTime <= duration ) {
			// Each frame moves the transform by Time.deltaTime/duration of the full distance. The
			// final assignment then snaps it to the goal, so frame timing errors cannot leave it
			// off target.
			trans.localPosition = trans.localPosition + moveDistance * (Time.deltaTime / duration);
			yield return 0;
		}
		trans.localPosition = goal;
	}

	public void ReSize( Transform trans, Vector2 target_size, float duration )
	{
		// Only the x and y scale change; z keeps its current value.
		StartCoroutine(Resizing(trans, new Vector3(target_size.x, target_size.y, trans.localScale.z), duration));
	}

	IEnumerator Resizing(Transform trans, Vector3 target_scale, float duration)
	{
		float startTime = Time.time;

		Vector3 Distance = target_scale - trans.localScale;
		while ( Time.time - startTime < duration ) {
			trans.localScale = trans.localScale + Distance * (Time.deltaTime / duration);
			yield return 0;
		}
		trans.localScale = target_scale;
	}
}
