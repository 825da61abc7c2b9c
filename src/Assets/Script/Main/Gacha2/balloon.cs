/*
 * Moves a balloon at the manager's BalloonDirection times BalloonSpeed, but only while cri is
 * unset or destroyed.
 */
using UnityEngine;

namespace Gacha
{
    public class ballooneffect : MonoBehaviour
    {
        Vector3 direction;
        public GameObject cri;

        void Start()
        {
            direction = Camera.main.GetComponent<Gacha2Manager>().BalloonDirection * Camera.main.GetComponent<Gacha2Manager>().BalloonSpeed;
        }

        void Update()
        {
            // Unity's null check is also true once the referenced object has been destroyed, so
            // the balloon starts drifting after that.
            if (cri == null)
            {
                transform.Translate(direction * Time.deltaTime);
            }
        }
    }
}
