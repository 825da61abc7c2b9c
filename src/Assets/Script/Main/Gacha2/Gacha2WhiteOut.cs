/*
 * Fades a white Image in with Appear and out with Disappar, using count, which Update advances
 * only while one of those fades is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
    public class Gacha2WhiteOut : MonoBehaviour
    {

        private float count;

        private State state;
        private Image image;

        private enum State
        {
            none,
            appear,
            disappear,
        };



        void Awake()
        {
            count = 0;
            state = State.none;
            image = GetComponent<Image>();
        }


        void Update()
        {
            switch (state)
            {
                case State.appear:
                case State.disappear:
                    count += Time.deltaTime;
                    break;
            }
        }




        /// <summary>
        /// Waits until the Image is cached, then raises alpha from 0 to 1 over settime seconds. It
        /// finishes with count at zero and the state at none.
        /// </summary>
        public IEnumerator Appear(float settime)
        {
            count = 0;

            state = State.appear;

            while (image == null)
            {
                yield return null;
            }

            while (count < settime)
            {
                image.color = new Color(1, 1, 1, count / settime);
                yield return null;
            }
            image.color = new Color(1, 1, 1, 1);

            count = 0;
            state = State.none;
        }


        /// <summary>
        /// count is not reset here, so the fade times from count's current value. After a completed
        /// Appear that value is zero, and alpha falls from 1 to 0 over settime.
        /// </summary>
        public IEnumerator Disappar(float settime)
        {
            state = State.disappear;
            while (count < settime)
            {
                image.color = new Color(1, 1, 1, (settime - count) / settime);
                yield return null;
            }
            image.color = new Color(1, 1, 1, 0);

            count = 0;
            state = State.none;
        }
    }
}
