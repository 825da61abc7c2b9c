/*
 * Drives a hot-air balloon through three modes: 0 stays put, 1 moves, and 2 destroys it. The most
 * recently awakened instance is stored in a static field. Init sets its direction and sprite, then
 * start and end switch the mode.
 */
using UnityEngine;

namespace Gacha
{
    public class kikyuu : MonoBehaviour
    {
        Vector3 direction;
        int flg;

        /// <summary>
        /// Each Awake overwrites this, so it refers to the last kikyuu created.
        /// </summary>
        public static kikyuu instance;

        void Awake()
        {
            instance = this;
        }

        public void Init()
        {
            flg = 0; // 通常.

            // Until Init runs, direction is zero, so start alone produces no movement.
            direction = Camera.main.GetComponent<Gacha2Manager>().HotAirBalloonSpeed * Camera.main.GetComponent<Gacha2Manager>().HotAirBalloonDirectin;
            GetComponent<SpriteRenderer>().sprite = Gacha2LoadManager.GetKikyuu();
        }

        void Update()
        {
            switch (flg)
            {
                case 1: // move.
                    transform.Translate(direction * Time.deltaTime);
                    break;

                case 2: // destory.
                    // The object is destroyed on the Update after end is called, not inside end.
                    Destroy(gameObject);
                    break;
            }
        }

        /// <summary>
        /// 移動をスタートさせます.
        /// </summary>
        public void start()
        {
            flg = 1;
        }

        /// <summary>
        /// 破棄してやんよー.
        /// </summary>
        public void end()
        {
            flg = 2;
        }
    }
}
