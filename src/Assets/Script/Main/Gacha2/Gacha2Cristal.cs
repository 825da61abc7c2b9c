/*
 * Plays the crystal's appear animation once. Three step counts are read from the Gacha2Manager on
 * the main camera in Start. The crystal grows from zero in 0.02 s steps, triggers
 * Gacha2AppearEffect.Expansion, overshoots, then shrinks back to its original scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    public class Gacha2Cristal : MonoBehaviour
    {
        int ExpansionTime;
        int EffectExpansionTime;
        int EffectShrinkTime;

        void Start()
        {
            ExpansionTime = Camera.main.GetComponent<Gacha2Manager>().CristalExpansionTime;
            EffectExpansionTime = Camera.main.GetComponent<Gacha2Manager>().CristalEffectExpansionTime;
            EffectShrinkTime = Camera.main.GetComponent<Gacha2Manager>().CristalEffectShrinkTime;

            StartCoroutine("Appear");
        }

        void Update()
        {

        }

        IEnumerator Appear()
        {
            Vector3 DefaultSize = transform.localScale;

            transform.localScale = Vector3.zero;
            for (int i = 0; i < ExpansionTime; ++i)
            {
                // Each growth step is DefaultSize / ExpansionTime, so after ExpansionTime steps
                // the scale is back at its original value.
                transform.localScale += DefaultSize / ExpansionTime;
                yield return new WaitForSeconds(0.02f);
            }

            // Requires a Gacha2AppearEffect on this object, and it starts from the full-size
            // scale.
            StartCoroutine(gameObject.GetComponent<Gacha2AppearEffect>()
                .Expansion(
                    gameObject.transform.localScale,
                    Camera.main.GetComponent<Gacha2Manager>().CristalEffect2ExpansionRatio,
                    Camera.main.GetComponent<Gacha2Manager>().CristalEffect2ExpansionTime));

            // The overshoot reuses the growth step. With ExpansionTime 10 and EffectExpansionTime
            // 5, the scale reaches 1.5x.
            for (int i = 0; i < EffectExpansionTime; ++i)
            {
                transform.localScale += DefaultSize / ExpansionTime;
                yield return new WaitForSeconds(0.02f);
            }

            // The total overshoot is spread over EffectShrinkTime steps. With 10, 5 and 10, each
            // step removes 0.05x and ends at 1x.
            Vector3 size = DefaultSize / ExpansionTime * EffectExpansionTime / EffectShrinkTime;
            for (int i = 0; i < EffectShrinkTime; ++i)
            {
                transform.localScale -= size;
                yield return new WaitForSeconds(0.02f);
            }
        }
    }
}
