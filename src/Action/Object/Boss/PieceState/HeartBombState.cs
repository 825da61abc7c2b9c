/*
 * Runs a two-hit gimmick piece that starts at hp 2. The first qualifying hit plays the alert clip
 * and the HeartOn animator trigger. The hit that brings hp to 0 fires the HeartBaku trigger, shows
 * a particle and calls GimmickManager.bombRhombus at the piece's position. Sound clips are loaded
 * once per type through LoadSECo into the static se array, which every instance shares. Match
 * damage only counts once another hit has brought hp to 1, while skill-delete, power and gimmick
 * hits also act at full hp.
 */
using GameScene.Manager;
using DG.Tweening;
using UnityEngine;

namespace GameScene {
namespace Object {
public class HeartBombState : GimmickPieceState
{
    public string[] audioClipFiles = new string[]{"alert", "heart_del"};
    //----------hp
    private bool dead = false;

    //---se用---
    static AudioClip[] se = new AudioClip[2];
    /// <summary>
    /// Static, so only the first HeartBombState to run Init starts the load; later instances read
    /// se as it fills.
    /// </summary>
    static bool SELoad = false;
    /// <summary>
    /// Called for each loaded clip. It copies gimmickSE[idx] into the shared se slot, first
    /// creating the array at gimmickSE's length if se is null.
    /// </summary>
    private void SELoadFinish(int idx)
    {
        if (se == null){
            se = new AudioClip[gimmickSE.Length];
        }
        se[idx] = gimmickSE[idx];
    }
    //------------

    public Material myMaterial;

    void Awake ()
    {
        render = GetComponent< SpriteRenderer >();
        anim = GetComponent<Animation>();
    }

    //---初期化
    public override GimmickPieceState Init (Transform parent, Vector2 pos, int type, int num)
    {
        // Init fetches the components again itself, so it does not rely on Awake having run.
        render = GetComponent<SpriteRenderer>();
        render.sharedMaterial = myMaterial;
        //--- アニメーション用
        anim = GetComponent<Animation>();
        //---se用---
        audioSource = GetComponent<AudioSource>();
        //----------
        transform.SetParent(parent, false);//Fieldの子供にする
        hp = 2;
        // Loaded at Init so the particle used in damageProcess is ready before the first hit.
        PieceManager.action.LoadParticle(53);
        if (!SELoad)
        {
            SELoad = true;
            StartCoroutine(LoadSECo("HeartBomb", audioClipFiles, SELoadFinish));
        }

        SetAudioSourceMixer();

        return this;
    }

    //---スキルやギミックなどによるダイレクトなダメージ処理
    public override void SkillDelete()
    {
        // Forcing hp to 0 means damageProcess drops it to -1 and takes the destroy branch in one
        // call.
        hp = 0;
        damageProcess();
        Debug.Log("HeartBombスキルDelete");
    }

    public override void SkillDamage()
    {
        if (dead) {
                return;
        }
        // A skill hit only acts on a piece at full hp, taking it from 2 to 1. At hp 1 it does
        // nothing.
        if (hp == 2)
        {
            damageProcess();
        }
        Debug.Log("HeartBombスキルダメージ");
    }

    //爆弾系の処理
    public override void PowerDamage()
    { 
        damageProcess();
        Debug.Log("HeartBomb特殊ダメージ");
    }

    public override void GimmickDamage()
    {
        damageProcess();
        Debug.Log("HeartBombギミックダメージ");
    }

    //マッチによる処理
    public override void Damage(int matchX, int matchY)
    {
        // A match at hp 2 is ignored. Only after another hit has lowered hp to 1 does a match
        // finish the piece.
        if(hp == 2)
        {
            return;
        }
        if(hp == 1)
        {
            damageProcess();
        }
    }

    //---ダメージ処理
    private void damageProcess()
    {
        // Example: at hp 2 one hit leaves 1 and plays the alert; the next leaves 0 and takes the
        // destroy branch. The dead flag keeps that branch from repeating when hits arrive after hp
        // has reached 0.
        hp--;
        Debug.Log("HeartBomb hp" + hp);
        if (hp <= 0)
        {
            if (dead) {
                return;
            }
            dead = true;
            PieceManager.action.InstantiateParticleTest(new Vector2(Position.x, Position.y), 53, -5);
            GetComponent<Animator>().SetTrigger("HeartBaku");
            GimmickManager.bombRhombus(Position, GimmickManager.MoveGimmickState.ballon);
        }
        else
        {
            audioSource.clip = se[0];
            audioSource.Play();
            GetComponent<Animator>().SetTrigger("HeartOn");
        }
    }

    /// <summary>
    /// Stops whatever is playing before switching to se[1], then removes the piece at its int grid
    /// position.
    /// </summary>
    private void destroy()
    {
        
        audioSource.Stop();
        audioSource.clip = se[1];
        audioSource.Play();
        PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, false);
    }

    /// <summary>
    /// Publishes the current hp into the static PieceManager.HeartbBombHp.
    /// </summary>
    public override void ReturnHp()
    {
        PieceManager.HeartbBombHp = hp;
    }

    /// <summary>
    /// Restores full hp 2 and the first sprite, with the ChangeStatus trigger.
    /// </summary>
    public override void ChangeStatus()
    {
        GetComponent<Animator>().SetTrigger("ChangeStatus");
        hp = 2;
        render.sprite = sprites[0];
    }
}
}
}
