/*
 * Places the map's horizontal scroll view for a map phase, either jumping there or tweening over 3
 * seconds, and keeps the ScrollRect disabled while it moves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MapViewAnim : MonoBehaviour
{
    public float[] MapViewPos;
    public GameObject ScrollDisplay;
    public ScrollRect scroll;
    public int DebugMove;
    private float To;

    private void Awake()
    {
        scroll.enabled = false;
    }

    public void SetScrollViewPos(int phase)
    {
        Debug.Log("Map:MapPhase: " + phase);
        // Phases start at 1, so phase 1 reads MapViewPos[0].
        To = MapViewPos[phase - 1];

        ScrollDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(To, 0);

        scroll.enabled = true;
    }


    public void ChangeScrollViewAnim(int phase)
    {
        To = MapViewPos[phase - 1];

        scroll.enabled = false;
        ScrollDisplay.GetComponent<RectTransform>()
    .DOAnchorPosX(To, 3)
    .SetEase(Ease.InOutCubic)
    .OnComplete(AnimComplete);
    }

    public void __Debug()
    {
        scroll.enabled = false;
        // DebugMove is used as a zero-based index, unlike phase.
        To = MapViewPos[DebugMove];
        ScrollDisplay.GetComponent<RectTransform>()
    .DOAnchorPosX(To, 3)
    .SetEase(Ease.InOutCubic)
    .OnComplete(AnimComplete);


    }

    /// <summary>
    /// Hands scrolling back to the player once a tween ends.
    /// </summary>
    private void AnimComplete()
    {
        scroll.enabled = true;
    }
}
