/*
 * Makes this element follow scrollTrans horizontally with a growing lag: its target x is the
 * scroll x minus posLag scaled by how far the scroll is toward destination, eased toward each
 * frame.
 */
using UnityEngine;

public class MapParalaxCloudMove : MonoBehaviour {

    //親
    public GameObject scrollTrans;
    //スクロールの終端位置
    private float destination;
    private float preCloudPos;
    public float posLag = 2000f;

    // Use this for initialization
    void Awake () {
        destination = -14219;
        preCloudPos = 0;
    }
	
	// Update is called once per frame
	void Update () {
        if (!scrollTrans) return;
        var trans_x = scrollTrans.GetComponent<RectTransform>().anchoredPosition.x;
        var thiz_x = this.GetComponent<RectTransform>().anchoredPosition.x;

        // Skips the frame when the last written x already equals the target, which is 0 at scroll
        // x 0 and destination - posLag at destination.
        if (Mathf.Abs(trans_x - (preCloudPos + posLag * (trans_x / destination))) < 0.0000000001) return;

        float differX = posLag * (trans_x / destination);
        float vector = Mathf.Lerp(thiz_x, trans_x - differX, Time.deltaTime * 10);

        var newPos = new Vector2(vector, this.GetComponent<RectTransform>().anchoredPosition.y);
        this.GetComponent<RectTransform>().anchoredPosition = newPos;
        preCloudPos = vector;
    }
}
