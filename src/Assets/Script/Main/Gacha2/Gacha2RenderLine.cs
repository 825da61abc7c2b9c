/*
 * Shows a character's line sprite with its voice clip. init loads both by file name. appear fades
 * the line in while the voice plays, and disappear fades it out. Both coroutines time themselves
 * with count, which Update advances and each coroutine resets to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
    public class Gacha2RenderLine : MonoBehaviour
    {
        private SpriteRenderer mSpriteRenderer;
        private AudioSource mAudioSource;

        private float count;
        /// <summary>
        /// Kept at its default, or at the last clip length, when init finds no clip.
        /// </summary>
        public float voiceDuration = 2.0f;

        void Awake()
        {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
            mAudioSource = GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            count += Time.deltaTime;
        }

        public void init(string lineFileName, string waveFileName)
        {
            Debug.Log("linename = " + Gacha2LoadManager.GetCharacterLine(lineFileName));
            Debug.Log("wavename = " + Gacha2LoadManager.GetCharacterVoice(waveFileName));
            mSpriteRenderer.sprite = Gacha2LoadManager.GetCharacterLine(lineFileName);
            mAudioSource.clip = Gacha2LoadManager.GetCharacterVoice(waveFileName);
            if (mAudioSource.clip != null)
            {
                voiceDuration = mAudioSource.clip.length;
            }
        }


        /// <summary>
        /// When settime is zero or less the loop never runs and the sprite appears at full alpha at
        /// once.
        /// </summary>
        public IEnumerator appear(float settime)
        {
            count = 0;

            mSpriteRenderer.color = new Color(1, 1, 1, 0.0f);

            // 再生
            mAudioSource.Play ();

            Debug.Log("line appear");
            while (count < settime)
            {
                mSpriteRenderer.color = new Color(1, 1, 1, count / settime);
                yield return null;
            }

            mSpriteRenderer.color = new Color(1, 1, 1, 1);
        }


        public IEnumerator disappear(float settime)
        {
            count = 0;

            mSpriteRenderer.color = new Color(1, 1, 1, 1);
            Debug.Log("line disappear");
            // The sprite is cleared before the fade, and alpha is set back to 1 at the end.
            mSpriteRenderer.sprite = null;
            while (count < settime)
            {
                mSpriteRenderer.color = new Color(1, 1, 1, 1 - count / settime);
                yield return null;
            }

            mSpriteRenderer.color = new Color(1, 1, 1, 1);
        }
    }
}
