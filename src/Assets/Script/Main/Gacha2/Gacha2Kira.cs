/*
 * Makes a sparkle pulse by scaling it uniformly between minsize and maxsize times its starting x
 * scale. The speed is fixed at Start, chosen at random from min to max unless the two are equal.
 */
using UnityEngine;

public class Gacha2Kira : MonoBehaviour
{
    public float min;
    public float max;
    public float minsize;
    public float maxsize;
    private float speed;
    private Vector3 size;
    private Vector3 temp;

    // Use this for initialization
    void Start()
    {
        if (min == max)
        {
            speed = min;
        }
        else
        {
            speed = Random.Range(min, max);
        }
        size = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        temp = transform.localScale;
        transform.localScale = temp + speed * Time.deltaTime * Vector3.one;

        // The sign check makes each bound reverse the motion only once. With size.x 1, maxsize 1.5
        // and speed 2, growth reverses once x passes 1.5.
        if (transform.localScale.x > size.x * maxsize && speed > 0)
        {
            speed = speed * -1;
        }
        else if (transform.localScale.x < size.x * minsize && speed < 0)
        {
            speed = speed * -1;
        }
    }
}
