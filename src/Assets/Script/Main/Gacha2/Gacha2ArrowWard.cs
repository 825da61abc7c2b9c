/*
 * Makes a sprite pulse, either by fading its alpha or by stretching its width, using one timer
 * that runs forward and backward between zero and a limit. DoFlash picks which effect runs; Start
 * must cache the renderer and base scale before Update uses them.
 */
using UnityEngine;

namespace Gacha
{
    public class Gacha2ArrowWard : MonoBehaviour
    {
        public bool DoFlash;
        public float FlashTime;
        public float ResizeTime;
        public float FlashIntensity;
        public float ResizeIntensity;
        public GameObject gachamanager;

        /// <summary>
        /// Counts up and down between 0 and FlashTime or ResizeTime, so the effect loops without
        /// jumping.
        /// </summary>
        private float timecount;
        /// <summary>
        /// Direction of timecount: +1 counts up, -1 counts down. Start sets it to 1 so the first
        /// cycle counts up.
        /// </summary>
        private float timecount2;
        private SpriteRenderer SpRenderer;
        private Vector3 DefaultSize;

        // Use this for initialization
        void Start()
        {
            timecount2 = 1.0f;
            SpRenderer = GetComponent<SpriteRenderer>();
            DefaultSize = transform.localScale;
        }

        // Update is called once per frame
        void Update()
        {
            // timecount can step slightly past either bound in one frame; the checks below reverse
            // the direction on the next frame.
            timecount += Time.deltaTime * timecount2;

            if (DoFlash)
            {
                if (timecount > FlashTime)
                {
                    timecount2 = -1.0f;
                    SpRenderer.color = new Color(SpRenderer.color.r, SpRenderer.color.g, SpRenderer.color.b, 1.0f);
                }
                else if (timecount < 0.0f)
                {
                    timecount2 = 1.0f;
                    SpRenderer.color = new Color(SpRenderer.color.r, SpRenderer.color.g, SpRenderer.color.b, 1.0f - FlashIntensity);
                }
                else
                {
                    // Alpha runs linearly from 1 - FlashIntensity at 0 up to 1 at FlashTime; with
                    // intensity 0.5 and FlashTime 1, t = 0.5 gives 0.75.
                    SpRenderer.color = new Color(SpRenderer.color.r, SpRenderer.color.g, SpRenderer.color.b, 1.0f - FlashIntensity + FlashIntensity * timecount / FlashTime);
                }
            }
            else
            {
                if (timecount > ResizeTime)
                {
                    timecount2 = -1.0f;
                }
                else if (timecount < 0.0f)
                {
                    timecount2 = 1.0f;
                }
                // Equals DefaultSize.x + ResizeIntensity * t * (2 * ResizeTime - t), a parabola
                // that widens the sprite most at t = ResizeTime. With intensity 0.1 and ResizeTime
                // 1, t = 1 adds 0.1.
                transform.localScale = new Vector3(DefaultSize.x - ResizeIntensity * timecount * (timecount - 2.0f * ResizeTime), DefaultSize.y, DefaultSize.z);
            }
        }
    }
}
