/*
 * Moves an object from StartPosition back to its scene position, closing the manager's
 * SlideInSpeed fraction of the gap each physics step.
 */
using UnityEngine;

namespace Gacha
{
    public class Gacha2SlideIn : MonoBehaviour
    {
        public Vector3 StartPosition;
        private Vector3 Destination;
        private Vector3 Velocity;
        private Vector3 ConstVelocity;
        private float SetSpeed = 0.15f;

        // Use this for initialization
        void Start()
        {
            // Overwrites the 0.15 default, so the manager's value always applies.
            SetSpeed = Camera.main.GetComponent<Gacha2Manager>().SlideInSpeed;

            Destination = gameObject.transform.position;
            transform.position = StartPosition;
        }

        // Update is called once per frame
        void FixedUpdate()
        {
            transform.position = transform.position * (1 - SetSpeed) + Destination * SetSpeed;
        }
    }
}
