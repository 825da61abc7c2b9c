/*
 * Plays an intro for the shop panel with input off until it ends: Start disables the EventSystem,
 * records the final layout, moves the panel 1.5 screen heights up, shrinks it and fades its images
 * to 0.2 alpha. Update runs a timeline on TimeControl: slide and fade in, hold, spin and settle
 * the children of the last child, then grow one frame per child in turn. When the last frame
 * reaches scale 0.3, activeEventSystem turns input back on and removes this component.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*----------------------------*
 * ショップを開く際のアニメーション
 * ---------------------------*/

public class openShopAnim_Script : MonoBehaviour {

	GameObject EventSystem;

	private string exitToHome;

	private float TimeControl;

	private Vector3 originalPos;
	private Vector3 originalScale;

	private Vector3[] childsOriginalPos;

	private Vector3 smallScaleSize;

	/// <summary>
	/// Phase lengths in seconds; cumulative boundaries are 0.3, 0.4, 0.6, 0.7 and 0.8, and
	/// timeStep6 paces each frame's growth.
	/// </summary>
	private float timeStep1 = 0.3f;
	private float timeStep2 = 0.1f;
	private float timeStep3 = 0.2f;
	private float timeStep4 = 0.1f;
	private float timeStep5 = 0.1f;
	private float timeStep6 = 0.05f;	//枠の出現間隔

	private float childRotateZ = 5f;
	private Vector3 axisZ = new Vector3(0, 0, 1);

	private Vector3 childBigScale = new Vector3(1.1f, 1.1f, 1);

	/// <summary>
	/// Rates per second from BraranoFunctions.alterInUniformTime, used as MoveTowards step sizes
	/// times Time.deltaTime.
	/// </summary>
	private float mainObjectMoveSpeed;
	private float mainObjectScaleSpeed;
	private float alphaSpeed;

	Transform mainChilds;

	private float childRotateAve;

	//子供の移動、回転、拡大具合を計算し動かす
	//最終的に枠になる
	//親の透明を解除して子供の子供を小さく

	//枠から出てくる

	private float newAlpha;

	/// <summary>
	/// Index of the child whose frame is growing; advances only after that frame reaches 0.3.
	/// </summary>
	private int childIndex;

	void activeEventSystem()
	{
		EventSystem.SetActive (true);
		// Removing only this component stops Update so the timeline does not rerun; the GameObject
		// stays.
		Destroy (this);
	}

	void Start () {

		// Find returns only active objects, so this must run while the EventSystem is active;
		// disabling it blocks UI input during the intro.
		EventSystem = GameObject.Find("EventSystem");
		EventSystem.SetActive (false);
	
		originalPos = transform.position;
		originalScale = transform.localScale;
		// Both x and y derive from originalScale.x, e.g. 1 → 0.6.
		smallScaleSize = new Vector3 (originalScale.x - 0.4f, originalScale.x - 0.4f, 1);


		mainChilds = this.transform.GetChild (transform.childCount - 1);
		Debug.Log (mainChilds.name);

		childsOriginalPos = new Vector3[mainChilds.childCount];

		// World positions are recorded before the panel is moved up, so they match the settled
		// layout that phase 5 restores.
		for (int i = 0; i < mainChilds.childCount; i++) {
			childsOriginalPos [i] = mainChilds.GetChild (i).position;
		}

		transform.position += new Vector3(0, 1.5f * Screen.height, 0);

		transform.localScale = smallScaleSize;


		mainObjectMoveSpeed = BraranoFunctions.alterInUniformTime (transform.position.y, originalPos.y, timeStep1);
		mainObjectScaleSpeed = BraranoFunctions.alterInUniformTime (smallScaleSize.x, originalScale.x + 0.2f, timeStep1);
		alphaSpeed = BraranoFunctions.alterInUniformTime (0.2f, 1f, timeStep1);

		//まず、親は透明に
		foreach(Transform child in this.transform)
		{
			if (child.GetComponent<Image> ()) {
				child.GetComponent<Image> ().color = new Vector4 (1, 1, 1, 0.2f);
			}
		}

		foreach(Transform mainChild in mainChilds)
		{
			// Each child starts tilted by 5°, turned back at childRotateAve per second during
			// steps 3 and 4.
			mainChild.RotateAround (mainChild.position, axisZ, childRotateZ);
			if (mainChild.GetComponent<Image> ()) {
				mainChild.GetComponent<Image> ().color = new Vector4 (1, 1, 1, 0.2f);
			}
		}

		//子供を移動、回転、拡大する値を出す

		childRotateAve = BraranoFunctions.alterInUniformTime (0, childRotateZ, timeStep3 + timeStep4);


        //一つ一つの子供を小さくしとく

        foreach (Transform mainChild in mainChilds)
        {
            mainChild.localScale = childBigScale;
        }

        foreach (Transform mainChild in mainChilds)
        {
            foreach (Transform child in mainChild)
            {
                // Grandchildren start at zero scale; the first grandchild of each child is later
                // grown to 0.3 as its frame.
                child.localScale = new Vector3(0, 0, 1);
            }
        }
	}

    void Update()
    {

        TimeControl += Time.deltaTime;

        //親をフワッと動かして枠にしてく
        if (TimeControl <= timeStep1)
        {
            // Phase 1 (0–0.3 s): slide down, grow, and raise the alpha of the panel's direct
            // children and the animated children.
            transform.position = Vector3.MoveTowards(transform.position, originalPos, mainObjectMoveSpeed * Time.deltaTime);
            transform.localScale = Vector3.MoveTowards(transform.localScale, originalScale, mainObjectScaleSpeed * Time.deltaTime);
            newAlpha += alphaSpeed * Time.deltaTime;
            foreach (Transform child in this.transform)
            {
                if (child.GetComponent<Image>())
                {
                    child.GetComponent<Image>().color = new Vector4(1, 1, 1, newAlpha);
                }
            }

            foreach (Transform mainChild in mainChilds)
            {
                if (mainChild.GetComponent<Image>())
                {
                    mainChild.GetComponent<Image>().color = new Vector4(1, 1, 1, newAlpha);

                }
            }
        }
        //0.1秒止まってもらう
        else if (TimeControl <= timeStep1 + timeStep2)
        {
            // Phase 2 (0.3–0.4 s) snaps the panel to its final place and full opacity while the
            // children drift down by up to mainObjectMoveSpeed per second.
            transform.position = originalPos;
            transform.localScale = originalScale;
            foreach (Transform child in this.transform)
            {
                if (child.GetComponent<Image>())
                {
                    child.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                }
            }
            foreach (Transform mainChild in mainChilds)
            {
                if (mainChild.GetComponent<Image>())
                {
                    mainChild.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                }
            }

            foreach (Transform mainChild in mainChilds)
            {
                mainChild.position = Vector3.MoveTowards(mainChild.position, mainChild.position - new Vector3(0, 12, 0), mainObjectMoveSpeed * Time.deltaTime);
            }

        }
        //子供を回転させながらすばやく移動、拡大
        else if (TimeControl <= timeStep1 + timeStep2 + timeStep3)
        {
            foreach (Transform mainChild in mainChilds)
            {

                // Phase 3 (0.4–0.6 s): children turn back, rise and shrink from 1.1 toward 1.
                mainChild.RotateAround(mainChild.position, axisZ, -childRotateAve * Time.deltaTime);
                mainChild.position = Vector3.MoveTowards(mainChild.position, mainChild.position + new Vector3(0, 6, 0), mainObjectMoveSpeed * Time.deltaTime);
                mainChild.localScale = Vector3.MoveTowards(mainChild.localScale, new Vector3(1, 1, 1), BraranoFunctions.alterInUniformTime(1.2f, 1f, timeStep3) * Time.deltaTime);

            }
        }
        //1.0倍から1.1まで回転しながら拡大
        else if (TimeControl <= timeStep1 + timeStep2 + timeStep3 + timeStep4)
        {
            foreach (Transform mainChild in mainChilds)
            {

                mainChild.RotateAround(mainChild.position, axisZ, -childRotateAve * Time.deltaTime);
                // Phase 4 (0.6–0.7 s) grows them back toward 1.1 while still turning.
                mainChild.localScale = Vector3.MoveTowards(mainChild.localScale, new Vector3(1.1f, 1.1f, 1), BraranoFunctions.alterInUniformTime(1f, 1.1f, timeStep4) * Time.deltaTime);


            }
        }
        //1.1倍から、1.0倍になりながらポジションを初期地に戻す
        else if (TimeControl <= timeStep1 + timeStep2 + timeStep3 + timeStep4 + timeStep5)
        {
            foreach (Transform mainChild in mainChilds)
            {
                mainChild.localScale = Vector3.MoveTowards(mainChild.localScale, new Vector3(1f, 1f, 1), BraranoFunctions.alterInUniformTime(1.1f, 1f, timeStep5) * Time.deltaTime);

            }

            for (int i = 0; i < mainChilds.childCount; i++)
            {
                // Phase 5 resets every child to its recorded position on each frame.
                mainChilds.GetChild(i).position = childsOriginalPos[i];
            }


        }


        // From 0.7 s on, alongside phase 5 and after it, frames grow one at a time.
        if (TimeControl >= timeStep1 + timeStep2 + timeStep3 + timeStep4)
        {
            Transform childFrame = mainChilds.GetChild(childIndex).GetChild(0);

            childFrame.localScale = Vector3.MoveTowards(childFrame.localScale, new Vector3(0.3f, 0.3f, 1), BraranoFunctions.alterInUniformTime(0, 0.3f, timeStep6) * Time.deltaTime);

            if (childIndex < mainChilds.childCount - 1)
            {
                if (childFrame.localScale.x >= 0.3f)
                {
                    childIndex++;
                    // Returning skips the last-frame check below, which would otherwise test the
                    // new index against the frame just finished.
                    return;
                }
            }
            if (childIndex == mainChilds.childCount - 1)
            {
                if (childFrame.localScale.x >= 0.3f)
                {
                    // Input comes back 0.1 s after the last frame reaches 0.3.
                    Invoke("activeEventSystem", 0.1f);
                }
            }
        }
	
	}
}
