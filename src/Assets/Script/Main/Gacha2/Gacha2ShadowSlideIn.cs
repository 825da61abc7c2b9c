/*
 * Slides a black silhouette of the character image from StartPosition to where it was placed in
 * the scene. Each FixedUpdate it covers the manager's ShadowSlideSpeed fraction of the remaining
 * gap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
    public class Gacha2ShadowSlideIn : MonoBehaviour
    {
        public Vector3 StartPosition;
        private Vector3 Destination;
        private float SetSpeed;
        private Image image;

        // Use this for initialization
        void Start()
        {
            SetSpeed = Camera.main.GetComponent<Gacha2Manager>().ShadowSlideSpeed;

            image = gameObject.GetComponent<Image>();

            // With no character image the existing sprite stays, still tinted black.
            if (Gacha2LoadManager.GetCharacterImage() != null)
            {
                image.sprite = Gacha2LoadManager.GetCharacterImage();
            }

            image.color = new Color(0, 0, 0, 1);

            Destination = transform.position;
            transform.position = StartPosition;
        }

        // Update is called once per frame
        void FixedUpdate()
        {
            // With SetSpeed 0.1, each physics step closes 10% of the gap, so the shadow approaches
            // the destination without passing it.
            transform.position = transform.position * (1 - SetSpeed) + Destination * SetSpeed;
        }
    }
}
