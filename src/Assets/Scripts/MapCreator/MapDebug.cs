using UnityEngine;
using UnityEngine.UI;

public class MapDebug : MonoBehaviour {

    public Text debugtext;

    // Update is called once per frame
    void Update () {
        // Reflects only the last frame, so the value jumps from frame to frame.
        float fps = 1.0f / Time.deltaTime;
        debugtext.GetComponent<Text>().text = fps.ToString("f2") + "fps";
	}
}
