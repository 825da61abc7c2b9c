/*
 * Spins the "Light" and "Light(1)" children in opposite directions, one turn every 5 seconds, with
 * no end, and fades the second one's image to alpha 0.4 over 2 seconds and back. The tweens are
 * started each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillIconLight : MonoBehaviour {
	GameObject child;
	GameObject child2;
	Image img;

	void Awake () {
		child = this.transform.FindChild("Light").gameObject;
		child2 = this.transform.FindChild("Light(1)").gameObject;
		if(child2){
			img = child2.GetComponent<Image>();
		}
	}
	void OnEnable () {
		// Tweens are set up only when both children and the image were found.
		if(child&&child2&&img){
			child.transform.DORotate(new Vector3(0f,0f,360f),5f,RotateMode.FastBeyond360).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
			child2.transform.DORotate(new Vector3(0f,0f,-360f),5f,RotateMode.FastBeyond360).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
			img.DOFade(0.4f,2).SetLoops(-1,LoopType.Yoyo);
		}
	}
}
