/*
 * Bobs target vertically from its starting local y. Mathf.Repeat wraps speed * Time.time into the
 * range from 0 up to distance, so DOWNER arrows climb and UPPER arrows drop by up to distance,
 * then jump back. Example: speed 20 and distance 10 at time 1.3 give 26, which wraps to 6.
 */
using UnityEngine;

public class GalleryArrowAnimator : MonoBehaviour
{
    public Transform target;
    public ArrowType type;
    public float speed;
    public int distance;
    private Vector3 initLocalPos;

    public enum ArrowType
    {
        UPPER,
        DOWNER
    }

    void Start()
    {
        initLocalPos = target.localPosition;
    }

    void Update()
    {
        float diff = Mathf.Repeat( speed * Time.time , distance );
        if(type == ArrowType.DOWNER)
        {
            target.localPosition = new Vector3( target.localPosition.x , initLocalPos.y + diff , target.localPosition.z );
        }else
        {
            target.localPosition = new Vector3( target.localPosition.x , initLocalPos.y - diff , target.localPosition.z );
        }
    }
}
