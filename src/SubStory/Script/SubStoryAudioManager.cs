/*
 * Plays the scene's BGM and can fade it out. Start registers LoadBGM with the scene loader,
 * assigns the clip, registers the source with GameAudioManager as BGM, and then reports that the
 * scene has finished loading. FadeOut lowers the volume by diff each frame until it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using torretroLib;
using multi;


public class SubStoryAudioManager : MonoBehaviour
{
    public AudioClip BGM;
    public AudioSource audi;

    void Start()
    {

        SingletonMonoBehaviour<SceneLoadManager>.Instance.StartLoadScene(LoadBGM);

        audi.clip = BGM;
        GameAudioManager.SetAudioSource(ref audi, GameAudioType.BGM);

        SingletonMonoBehaviour<SceneLoadManager>.Instance.FinishLoadScene();

    }

    private void LoadBGM()
    {
        audi.Play();
    }

    public void FadeOut(float diff = 0.005f)
    {
        StartCoroutine(FadeOutBGM(diff));
    }

    IEnumerator FadeOutBGM(float diff)
    {
        // With the default diff of 0.005, a volume of 1 reaches zero after about 200 frames.
        while (audi.volume > 0)
        {
            audi.volume -= diff;
            yield return null;
        }

        yield return null;
    }
}
