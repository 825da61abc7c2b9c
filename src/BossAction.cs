/*
 * Drives a boss sprite: it shows the boss's hit points through bossNumber, blinks the face on a
 * timer, swaps faces for damage and sleep, and plays an attack animation with a sound.
 * ChildTrigger starts the animation and fetches the attack clip from a cached asset bundle at the
 * same time; EndAnim later plays that clip and spawns a particle at the position ChildTrigger
 * stored. mySprites is read at 0 (at rest), 1 (after a hit) and 2 (blink and sleep), so it needs
 * at least three entries.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using GameScene.Manager;
using mpp;
using torretroLib;
using multi;

public class BossJump : MonoBehaviour
{
    private AudioSource            audioSource;
    private Animator               animator;
    [SerializeField]
    private ParticleSystem         sleepParticle;
    [SerializeField]
    private AudioClip              clip;
    [SerializeField]
    private Sprite[]               mySprites;
    [SerializeField]
    private DynaNumRender          bossNumber;
    public  Material               myMaterial;

    private int                    hp;
    private Vector3                pos;
    private SpriteRenderer         sp;
    private bool ikkai;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        animator    = GetComponent<Animator>();
        sp          = GetComponent<SpriteRenderer>();
    }

    public void SetHp(int hp)
    {
        this.hp = hp;
        bossNumber.RenderSpriteNum(hp);

        // Started by name so that Damage can stop it with StopCoroutine("MeTsubutte"); Unity only
        // stops a coroutine started this way when given the same name.
        StartCoroutine("MeTsubutte");
    }

    private IEnumerator MeTsubutte()
    {
        while(true)
        {
            yield return new WaitForSeconds(5);
            // The blink fires only when the rest sprite is showing, so it never overwrites the hit
            // or sleep sprite; during SkillWait the check fails and the loop just waits another 5
            // seconds.
            if (sp.sprite == mySprites[0])
            {
                sp.sprite = mySprites[2];
                yield return new WaitForSeconds(0.1f);
                sp.sprite = mySprites[0];
            }
        }
    }

    public void ChildTrigger(Vector3 pos, string audioName)
    {
        this.pos = pos;
        Debug.Log("Child Active");
        animator.SetTrigger("BossAction");
        StartCoroutine(TakeAudio(audioName));
    }

    public void EndAnim(string audioName)
    {
        // Uses the pos saved by ChildTrigger and parents the particle to this boss.
        PieceManager.action.InstantiateParticleTest(pos, 26, -5.0f, this.transform);
        audioSource.clip = clip;
        audioSource.Play();
    }

    private IEnumerator TakeAudio(string audioName)
    {
        // The clip is kept in the field, so only the first ChildTrigger reads the bundle.
        if (clip == null)
        {
            using (WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + audioName))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    clip = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", audioName));
                    // Unload(false) frees the bundle but keeps the loaded AudioClip usable.
                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("Audio can not get from internet" );
                }
            }
        }
    }

    public void SkillWait()
    {
        sp.sprite = mySprites[2];
        sleepParticle.Play();
    }

    public void StopSleep()
    {
        sleepParticle.Stop();
    }

    public void Damage(int hp, bool onlyShake = false)
    {
        // At zero or less the blink loop stops; only another SetHp starts it again.
        if (hp<= 0)
        {
            StopCoroutine("MeTsubutte");
        }

        this.hp = hp;
        bossNumber.RenderSpriteNum(hp);

        if (onlyShake)
        {
            animator.SetTrigger("BossShake");
            return;
        }

        StartCoroutine(DamageIdleReturn());
    }

    private IEnumerator DamageIdleReturn()
    {
        sleepParticle.Stop();
        sp.sprite = mySprites[1];
        yield return new WaitForSeconds(0.3f);
        sp.sprite = mySprites[0];
    }
}
