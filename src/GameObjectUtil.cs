/*
 * Duplicates a GameObject with Instantiate, places the copy under the original's parent or under a
 * given parent, and copies its position and scale.
 */
using UnityEngine;


public class GameObjectUtil : MonoBehaviour {

	public static GameObject Clone (GameObject go)
	{
		GameObject newone = Instantiate(go) as GameObject;
		newone.transform.SetParent(go.transform.parent);
		newone.transform.localPosition = go.transform.localPosition;
		newone.transform.localScale = go.transform.localScale;

		return newone;
	}

	public static GameObject Clone (GameObject go, Transform parent){
		// The position is read in world space, so the copy lands on top of the original whatever
		// its new parent is.
		Vector3 Pos = new Vector3();
		Pos = go.transform.position;

		GameObject newone = Instantiate(go) as GameObject;

		newone.transform.parent = parent;
		newone.transform.position = Pos;
		newone.transform.localScale = go.transform.localScale;

		return newone;

	}


}
