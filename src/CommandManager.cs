/*
 * Runs shake effects requested by script commands, moving a target's local position along chosen
 * animation curves in coroutines. The first enabled instance becomes Instance. engine must be
 * assigned, because the coroutines read skip state and skip speed from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommandManager : MonoBehaviour
{
    public static CommandManager Instance;
    public Utage.AdvEngine engine;

    public AnimationCurve[] animationCurves;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

    }

    /// <summary>
    /// Requires exactly one of x or y, plus time, times, easeid and loop. Values are parsed with
    /// float.Parse or int.Parse, and easeid indexes animationCurves.
    /// </summary>
    public void Shake2(GameObject target, Dictionary<string, string> options)
    {

        // 'x', 'y'を両方用意していたらエラー
        UnityEngine.Assertions.Assert.IsTrue(options.ContainsKey("x") ^ options.ContainsKey("y"));


        UnityEngine.Assertions.Assert.IsTrue(options.ContainsKey("time"));
        UnityEngine.Assertions.Assert.IsTrue(options.ContainsKey("times"));
        UnityEngine.Assertions.Assert.IsTrue(options.ContainsKey("easeid"));
        UnityEngine.Assertions.Assert.IsTrue(options.ContainsKey("loop"));


        float x = options.ContainsKey("x") ? float.Parse(options["x"]) : 0f;
        float y = options.ContainsKey("y") ? float.Parse(options["y"]) : 0f;


        float time = float.Parse(options["time"]);
        int times = int.Parse(options["times"]);
        AnimationCurve ease = animationCurves[int.Parse(options["easeid"])];
        int loop = int.Parse(options["loop"]);


        // A zero amplitude starts no coroutine.
        if (x != 0f)
        {
            StartCoroutine(CoShakeX(target, x, time, times, ease, loop, () => { }));

        }

        if (y != 0f)
        {
            StartCoroutine(CoShakeY(target, y, time, times, ease, loop));
        }
    }


    IEnumerator CoShakeX(GameObject target, float x, float time, int times, AnimationCurve ease, int loop, Action finish)
    {
        for (int i = 0; i < loop; ++i)
        {
            // Each loop re-reads the current position as its base, so the offset is applied
            // relative to where the target is at that moment.
            Vector3 offsetPosition = target.transform.localPosition;

            for (float t = 0f; t < time;)
            {
                // While the page is skipping, time advances SkipSpped times faster.
                t += engine.Page.CheckSkip() == false ? Time.deltaTime : Time.deltaTime * engine.Config.SkipSpped;
                float rate = Mathf.Min(1f, t / time);

                // The curve runs times times per loop: with time 2 and times 4, t 0.75 gives rate
                // 0.375, which becomes 1.5 after scaling and 0.5 after Repeat.
                float normalizedPosition = ease.Evaluate(Mathf.Repeat(rate * times, 1f));
                try
                {
                    target.transform.localPosition = offsetPosition + new Vector3(x * normalizedPosition, 0f, 0f);
                }
                catch (Exception exception)
                {
                    // If setting the position throws, for example on a destroyed target, the
                    // exception is logged and this shake stops.
                    Debug.Log(exception, this);
                    yield break;
                }
                yield return null;
            }
        }

    }


    /// <summary>
    /// Same as CoShakeX but on the y axis, without a finish callback.
    /// </summary>
    IEnumerator CoShakeY(GameObject target, float y, float time, int times, AnimationCurve ease, int loop)
    {
        for (int i = 0; i < loop; ++i)
        {
            Vector3 offsetPosition = target.transform.localPosition;

            for (float t = 0f; t < time;)
            {
                t += engine.Page.CheckSkip() == false ? Time.deltaTime : Time.deltaTime * engine.Config.SkipSpped;
                float rate = Mathf.Min(1f, t / time);

                float normalizedPosition = ease.Evaluate(Mathf.Repeat(rate * times, 1f));
                try
                {
                    target.transform.localPosition = offsetPosition + new Vector3(0f, y * normalizedPosition, 0f);
                }
                catch (Exception exception)
                {
                    Debug.Log(exception, this);
                    yield break;
                }
                yield return null;
            }
        }

    }
}
