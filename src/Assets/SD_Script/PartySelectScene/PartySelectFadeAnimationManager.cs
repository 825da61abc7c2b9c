/*
 * Fades a UI panel in and out through its CanvasGroup with DOTween, and keeps the panel from
 * taking input except once it is fully faded in. Start caches the CanvasGroup and the 0.5 second
 * duration that the immediate fades use; the delayed variants instead wait 0.25 seconds and then
 * fade over 0.1 seconds. Input is turned back on only in onFadeComplete, after a fade-in tween
 * finishes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

namespace PartySelectScene {
    [RequireComponent(typeof(CanvasGroup))]
    public class PartySelectFadeAnimationManager : MonoBehaviour {
        /// <summary>
        /// When true, Start leaves the panel's alpha and input settings as they are in the scene
        /// instead of hiding it.
        /// </summary>
        public bool firstDisplay = false;

        private float time;
        private CanvasGroup canvas;

        void Start() {
            canvas = GetComponent<CanvasGroup>();
            if (!firstDisplay)
            AlphaInit();
            time = 0.5f;
        }
        void Update() {
        }

        public void FadeIn(bool delay = false) {
            if(!delay) {
                AlphaIncrease();
            } else {
                StartCoroutine(delayFadeIn());
            }
        }

        public void FadeOut(bool delay = false) {
            if(!delay) {
                AlphaDecrease();
            } else {
                StartCoroutine(delayFadeOut());
            }
            // Input is cut at once, before the fade-out tween or its delay has finished, so the
            // fading panel cannot be clicked.
            canvas.interactable = false;
            canvas.blocksRaycasts = false;
        }

        public void init(float f) {
            AlphaInit();
        }

        private void AlphaInit() {
            canvas.interactable = false;
            canvas.blocksRaycasts = false;
            canvas.alpha = 0;
        }

        private void AlphaIncrease() {
            // Input stays off for the whole fade-in and is switched on by onFadeComplete once
            // alpha reaches 1.
            canvas.interactable = false;
            canvas.blocksRaycasts = false;
            canvas.DOFade(1, time).OnComplete(onFadeComplete);
        }

        private void AlphaDecrease() {
            canvas.DOFade(0, time);
        }

        private void onFadeComplete() {
            canvas.interactable = true;
            canvas.blocksRaycasts = true;
        }

        private IEnumerator delayFadeIn() {
            yield return new WaitForSeconds(0.25f);
            canvas.DOFade(1, 0.1f).OnComplete(onFadeComplete);
        }

        private IEnumerator delayFadeOut() {
            yield return new WaitForSeconds(0.25f);
            canvas.DOFade(0, 0.1f);
        }
    }
}
