/*
 * Raises an Image's alpha in fixed timed steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Gacha2WhiteMask : MonoBehaviour {

	public Image image;

	public IEnumerator whiteIn () {
		int count = 20;
		float waitTime = 0.07f;


		// 20 steps of +0.05 alpha, 0.07 s apart, add 1 over at least 1.4 s.
		Color diff = new Color (0, 0, 0, 1.0f / count);
		while (count-- > 0) {
			image.color += diff;
			yield return new WaitForSeconds (waitTime);
		}
	}
}
