/*
 * Runs the gacha capsule from its appearance to the last scene, driven by the static
 * Gacha2Manager.gachaState. Appear grows the capsule in and sets BeforeDragging. The player then
 * drags it left past DragJudgeDistance and lets go, which sets Released. The capsule then moves
 * right to the origin and sets Scrolling, where one squash-and-bob coroutine starts according to
 * movingMode. Flare plays the result sound once, and LastScene deactivates the object. Sound clips
 * are loaded in Awake, and tuning values are copied from the Gacha2Manager on the main camera in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Gacha
{
    public class Gacha2Capsule : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// World position at Start; drag limits and the shake band are measured from it.
        /// </summary>
        float StartPositionX;
        float StartPositionY;

        /// <summary>
        /// Set only by a pointer-down in BeforeDragging. Cleared on every pointer-up.
        /// </summary>
        bool isdrag;
        Gacha2Manager manager;

        /// <summary>
        /// Copied from the manager in Start. The coroutines flip its sign at each squash bound, and
        /// that does not change the manager's value.
        /// </summary>
        float ResizeSpeed;
        float ResizeScale;
        float StartSize;

        int ExpansionTime;
        int EffectExpansionTime;
        int EffectShrinkTime;

        float Effect2ExpansionRatio;
        float Effect2ExpansionTime;

        // Gacha2SE.
        AudioSource mAudioSource = null;
        AudioClip mBallSpawnSE;
        AudioClip mPullingSE;
        AudioClip mLaunchSE;
        AudioClip mResultStartSE;

        /// <summary>
        /// Public selector for startFlactuate: 0, 1 and 2 pick Flactuate2, Flactuate3 and
        /// Flactuate4. Any other value starts no motion.
        /// </summary>
        public int movingMode;
        /// <summary>
        /// Guard so a motion coroutine starts only once, even though Update sees Scrolling every
        /// frame.
        /// </summary>
        bool isStartedFlactuate;
        bool isStartedFlare;

        void Awake()
        {
            mAudioSource = GetComponent<AudioSource>();
            // Loaded in Awake so the clips exist before Start plays the spawn sound.
            mBallSpawnSE = Gacha2LoadManager.GetSystemSE("ballSpawn");
            mPullingSE = Gacha2LoadManager.GetSystemSE("pull");
            mLaunchSE = Gacha2LoadManager.GetSystemSE("launch");
            mResultStartSE = Gacha2LoadManager.GetSystemSE("resultStart");
        }

        void Start()
        {
            // Gacha2SE.
            mAudioSource.clip = mBallSpawnSE;
            mAudioSource.Play();

            // Gacha type 2 uses the second capsule sprite; every other type uses the first.
            if (Gacha2Manager.gachaInfo.type == 2)
            {
                GetComponent<SpriteRenderer>().sprite = Gacha2LoadManager.GetGachaTama("gachadama2");
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = Gacha2LoadManager.GetGachaTama("gachadama1");
            }

            StartPositionX = transform.position.x;
            StartPositionY = transform.position.y;

            isdrag = false;
            manager = Camera.main.GetComponent<Gacha2Manager>();
            ResizeSpeed = manager.ResizeSpeed;
            ResizeScale = manager.ResizeScale;
            ExpansionTime = manager.CapsuleExpansionTime;
            EffectExpansionTime = manager.CapsuleEffectExpansionTime;
            EffectShrinkTime = manager.CapsuleEffectShrinkTime;

            Effect2ExpansionRatio = manager.CapsuleEffect2ExpansionRatio;
            Effect2ExpansionTime = manager.CapsuleEffect2ExpansionTime;

            // Base height for the squash-and-stretch bounds used by the motion coroutines.
            StartSize = transform.localScale.y;

            // Started by name, so it runs after the manager values above have been copied.
            StartCoroutine("Appear");
        }

        void Update()
        {
            switch (Gacha2Manager.gachaState)
            {
                case Gacha2Manager.GachaState.BeforeDragging:
                    if (isdrag)
                    {
                        Vector3 temp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // The capsule follows the pointer only while the pointer is left of the
                        // start and closer than DragJudgeDistance. With start 0 and distance 2, a
                        // pointer at -1.5 moves it, and at -2.5 it stays put.
                        if (temp.x < StartPositionX && temp.x - StartPositionX > -manager.DragJudgeDistance)
                        {
                            transform.position = new Vector3(temp.x, transform.position.y, transform.position.z);
                        }
                        // Past the drag limit the capsule shakes vertically to show that a release
                        // will launch it. ShakeSpeed is passed by ref, so its sign flips are
                        // stored back in the manager.
                        if (temp.x - StartPositionX < -manager.DragJudgeDistance)
                        {
                            Flactuate(manager.ShakeAmplitude, ref manager.ShakeSpeed);
                        }
                    }
                    else
                    {
                        Vector3 temp = transform.position;
                        if (temp.x < StartPositionX)
                        {
                            // When let go short of the limit, it moves back right at 5 units per
                            // second until it reaches the start x, then idles with the second
                            // shake settings.
                            transform.Translate(Time.deltaTime * 5, 0, 0);
                        }
                        else
                        {
                            Flactuate(manager.ShakeAmplitude2, ref manager.ShakeSpeed2);
                        }
                    }

                    break;

                case Gacha2Manager.GachaState.Released:
                    // Gacha2SE.
                    if (mAudioSource.clip != mLaunchSE) {
                    mAudioSource.clip = mLaunchSE;
                    mAudioSource.loop = false;
                    mAudioSource.Play();
                    }

                    Vector3 pos = transform.position;
                    // Moves only while left of the origin. It advances ScrollSpeed * deltaTime per
                    // frame and snaps to the origin when less than one step remains, so it never
                    // overshoots.
                    if (pos.x < 0)
                    {
                        float difference = manager.ScrollSpeed * Time.deltaTime;
                        if (transform.position.x < -difference)
                        {
                            transform.Translate(new Vector3(difference, 0, 0));
                        }
                        else
                        {
                            transform.position = Vector3.zero;
                            // Reaching the origin is what moves the sequence on to Scrolling.
                            Gacha2Manager.gachaState = Gacha2Manager.GachaState.Scrolling;
                        }
                    }
                    break;
                case Gacha2Manager.GachaState.Scrolling:
                    if (!isStartedFlactuate)
                    {
                        startFlactuate();
                        isStartedFlactuate = true;
                    }
                    break;
                case Gacha2Manager.GachaState.Flare:
                    if (!isStartedFlare)
                    {
                        isStartedFlare = true;
                        // The flag keeps the result sound from restarting on later Flare frames.
                        StartCoroutine(playResultStartSE());
                    }
                    break;
                case Gacha2Manager.GachaState.LastScene:
                    Debug.Log("capsule get inactive");
                    // Deactivating the object also stops its running coroutines, and the motion
                    // coroutines stop on this state themselves.
                    gameObject.SetActive(false);
                    break;

            }
        }

        //-- ガチャ結果SE再生
        IEnumerator playResultStartSE()
        {
            // Plays the result sound once and finishes when the AudioSource stops playing; the
            // caller does not wait on it.
            Debug.Log("playResultStartSE");
            mAudioSource.clip = mResultStartSE;
            mAudioSource.loop = false;
            mAudioSource.Play();
            while (true == mAudioSource.isPlaying)
            {
                yield return null;
            }
        }

        void startFlactuate()
        {
            Debug.Log("movingMode: " + movingMode);
            switch (movingMode)
            {
                case 0:
                    StartCoroutine(Flactuate2());
                    break;
                case 1:
                    StartCoroutine(Flactuate3());
                    break;
                case 2:
                    StartCoroutine(Flactuate4());
                    break;
            }
        }

        /// <summary>
        /// Squashes and stretches between StartSize - ResizeScale and StartSize + ResizeScale,
        /// adding to y and removing the same amount from x. Outside scroll states 2 and 5 it adds
        /// 0.5cos(10t) + 0.5cos(30t) to y every frame.
        /// </summary>
        IEnumerator Flactuate4()
        {
            Vector3 initialPos = transform.position;
            Vector3 startPos = transform.position;
            var t = 0f;//rate
            float elapsedTime = 0;

            while (true)
            {
                if (Gacha2Manager.gachaState == Gacha2Manager.GachaState.LastScene) yield break;

                if ((transform.localScale.y - (ResizeScale + StartSize) > 0 && ResizeSpeed > 0) || (transform.localScale.y - (StartSize - ResizeScale) < 0 && ResizeSpeed < 0))
                {
                    ResizeSpeed *= -1;
                }
                transform.localScale += new Vector3(-ResizeSpeed * Time.deltaTime, ResizeSpeed * Time.deltaTime, 0);

                // In scroll states 2 and 5 the oscillation clock resets and the capsule is lerped
                // toward its position at coroutine start, with t rising by 0.01 per frame (100
                // frames). startPos is the origin after any oscillating frame.
                if (Gacha2Manager.scrollstate == 2 || Gacha2Manager.scrollstate == 5)
                {
                    elapsedTime = 0;
                    transform.position = new Vector3(Mathf.Lerp(startPos.x, initialPos.x, t), Mathf.Lerp(startPos.y, initialPos.y, t), transform.position.z);
                    t = Mathf.Clamp(t + 0.01f, 0, 1);
                }
                else
                {
                    startPos = Vector3.zero;
                    t = 0f;
                    transform.position += new Vector3(0, 0.5f * Mathf.Cos(10 * (elapsedTime)) + 0.5f * Mathf.Cos(30 * elapsedTime), 0);
                }

                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Same squash logic; here the per-frame vertical offset is 0.15cos((6 + 5t)t), so its
        /// frequency rises over time.
        /// </summary>
        IEnumerator Flactuate3()
        {
            Vector3 initialPos = transform.position;
            Vector3 startPos = transform.position;
            var t = 0f;//rate
            float elapsedTime = 0;

            while (true)
            {
                if (Gacha2Manager.gachaState == Gacha2Manager.GachaState.LastScene) yield break;

                if ((transform.localScale.y - (ResizeScale + StartSize) > 0 && ResizeSpeed > 0) || (transform.localScale.y - (StartSize - ResizeScale) < 0 && ResizeSpeed < 0))
                {
                    ResizeSpeed *= -1;
                }
                transform.localScale += new Vector3(-ResizeSpeed * Time.deltaTime, ResizeSpeed * Time.deltaTime, 0);

                if (Gacha2Manager.scrollstate == 2 || Gacha2Manager.scrollstate == 5)
                {
                    elapsedTime = 0;
                    // Takes the current position as the lerp start only on the first frame of a
                    // return. t rises by 0.1 per frame, so the capsule is back at initialPos after
                    // 10 frames.
                    if (startPos == Vector3.zero)
                    {
                        startPos = transform.position;
                        t = 0f;
                    }
                    transform.position = new Vector3(Mathf.Lerp(startPos.x, initialPos.x, t), Mathf.Lerp(startPos.y, initialPos.y, t), transform.position.z);
                    t = Mathf.Clamp(t + 0.1f, 0, 1);
                }
                else
                {
                    startPos = Vector3.zero;
                    t = 0f;
                    transform.position += new Vector3(0, 0.15f * Mathf.Cos((6f + 5 * elapsedTime) * elapsedTime), 0);
                }
               
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Same squash logic, but the offset moves on both axes. The y frequency swings between 10
        /// and 15 as PingPong(elapsedTime, 5) rises and falls.
        /// </summary>
        IEnumerator Flactuate2()
        {
            Vector3 initialPos = transform.position;
            Vector3 startPos = transform.position;
            var t = 0f;//rate
            float elapsedTime = 0;

            while (true)
            {
                if (Gacha2Manager.gachaState == Gacha2Manager.GachaState.LastScene) yield break;

                if ((transform.localScale.y - (ResizeScale + StartSize) > 0 && ResizeSpeed > 0) || (transform.localScale.y - (StartSize - ResizeScale) < 0 && ResizeSpeed < 0))
                {
                    ResizeSpeed *= -1;
                }
                transform.localScale += new Vector3(-ResizeSpeed * Time.deltaTime, ResizeSpeed * Time.deltaTime, 0);

                if (Gacha2Manager.scrollstate == 2 || Gacha2Manager.scrollstate == 5)
                {
                    elapsedTime = 0;
                    // As in Flactuate4, the return lerps from startPos to initialPos, t rising by
                    // 0.01 per frame.
                    transform.position = new Vector3(Mathf.Lerp(startPos.x, initialPos.x, t), Mathf.Lerp(startPos.y, initialPos.y, t), transform.position.z);
                    t = Mathf.Clamp(t + 0.01f, 0, 1);
                }
                else
                {
                    startPos = Vector3.zero;
                    t = 0f;
                    transform.position += new Vector3(0.5f * Mathf.Cos(10 * (elapsedTime)), 0.5f * Mathf.Cos((10 + Mathf.PingPong(elapsedTime, 5.0f)) * elapsedTime), 0);
                }
                elapsedTime += Time.deltaTime;
                yield return null;
            }


        }

        /// <summary>
        /// Moves the capsule vertically at speed and reverses it once it passes amplitude above or
        /// below StartPositionY. The speed check ensures one reversal per crossing, so it cannot
        /// stick at the edge.
        /// </summary>
        void Flactuate(float amplitude, ref float speed)
        {
            if ((transform.position.y - StartPositionY > amplitude && speed > 0) || (transform.position.y - StartPositionY < -amplitude && speed < 0))
            {
                speed = speed * -1;
            }
            transform.Translate(0, speed * Time.deltaTime, 0);

        }

        /// <summary>
        /// Ons the pointer down.
        /// </summary>
        /// <param name="eventdata">Eventdata.</param>
        public void OnPointerDown(PointerEventData eventdata)
        {
            Debug.Log("OnPointerDown");
            // Presses are ignored until Appear finishes and outside the dragging phase.
            if (Gacha2Manager.gachaState == Gacha2Manager.GachaState.BeforeDragging)
            {
                // Gacha2SE.
                mAudioSource.clip = mPullingSE;
                mAudioSource.loop = true;
                mAudioSource.Play();

                isdrag = true;
            }
        }

        /// <summary>
        /// Ons the pointer up.
        /// </summary>
        /// <param name="eventdata">Eventdata.</param>
        public void OnPointerUp(PointerEventData eventdata)
        {
            Debug.Log("OnPointerUp");

            // Gacha2SE.
            mAudioSource.loop = false;
            // Audio stops on every release, whether or not the release counts as a launch.
            mAudioSource.Stop();

            Vector3 temp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A release launches only if a drag began on this capsule and the pointer ended more
            // than DragJudgeDistance left of the start.
            if (isdrag && temp.x - StartPositionX < -manager.DragJudgeDistance)
            {
                Gacha2Manager.gachaState = Gacha2Manager.GachaState.Released;
                isdrag = false;
            }
            else
            {
                isdrag = false;
            }
        }

        /// <summary>
        /// Each step waits 0.02 s. The capsule grows from zero to its scale at call time over
        /// ExpansionTime steps, overshoots for EffectExpansionTime steps, then shrinks back.
        /// Dragging is enabled only at the end.
        /// </summary>
        IEnumerator Appear()
        {
            Vector3 DefaultSize = transform.localScale;
            SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
            Color color = spRenderer.color;

            transform.localScale = Vector3.zero;
            Vector3 size = DefaultSize / ExpansionTime;

            for (int i = 0; i < ExpansionTime; ++i)
            {
                // Alpha reaches (ExpansionTime - 1) / ExpansionTime here, not 1, because i stops
                // one short.
                color.a = (float)i / (float)ExpansionTime;
                spRenderer.color = color;
                transform.localScale += size;
                yield return new WaitForSeconds(0.02f);
            }

            // Needs a Gacha2AppearEffect on the same object. It runs alongside the overshoot steps
            // below.
            StartCoroutine(GetComponent<Gacha2AppearEffect>().Expansion(transform.localScale, Effect2ExpansionRatio, Effect2ExpansionTime));

            for (int i = 0; i < EffectExpansionTime; ++i)
            {
                transform.localScale += size;
                yield return new WaitForSeconds(0.02f);
            }

            // The shrink step is sized to undo the overshoot exactly. With steps 10, 4 and 8, the
            // scale grows to 1.4x in steps of 0.1x, then falls in 8 steps of 0.05x back to 1x.
            size = size * EffectExpansionTime / EffectShrinkTime;
            for (int i = 0; i < EffectShrinkTime; ++i)
            {
                transform.localScale -= size;
                yield return new WaitForSeconds(0.02f);
            }

            Gacha2Manager.gachaState = Gacha2Manager.GachaState.BeforeDragging;

        }
    }
}
