using UnityEngine;

public class rotateObj : MonoBehaviour {

	float angle = 0;




	// Update is called once per frame
	void Update () {

		angle -= 1.5f;
		// Using deltaTime as the Slerp fraction eases toward a target that moves 1.5° per frame,
		// so the spin speed depends on frame rate.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.AngleAxis (angle, new Vector3 (0, 0, 1)), Time.deltaTime);

	}

}
