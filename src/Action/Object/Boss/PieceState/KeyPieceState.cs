/*
 * Sets up a key gimmick piece. Init sets its material and first sprite, parents it and keeps its
 * int grid coordinates. SkillAction plays the key_get clip through its own AudioSource. That clip
 * is loaded once per type through LoadSECo into the static se array, which every Key shares.
 */
using GameScene.Manager;
using DG.Tweening;
using UnityEngine;




namespace GameScene
{
namespace Object
{

public class Key : GimmickPieceState
{
    //-------se用
    public string[] audioClipFiles = new string[]{"key_get"};
    static AudioClip[] se = new AudioClip[1];
    /// <summary>
    /// Static, so only the first Key to run Init starts the clip load.
    /// </summary>
    static bool SELoad = false;
    /// <summary>
    /// Copies each loaded clip from gimmickSE into the shared se array, first creating the array if
    /// se is null.
    /// </summary>
    private void SELoadFinish(int idx)
    {
        if (se == null){
            se = new AudioClip[gimmickSE.Length];
        }
        se[idx] = gimmickSE[idx];
    }
    //---------------
    private int posX;
    private int posY;

    private bool clear;

        public Material myMaterial;


/// <summary>
/// Separate from the inherited audioSource. Init fills it and SkillAction plays through it.
/// </summary>
private AudioSource audiosource;

public override GimmickPieceState Init (Transform parent, Vector2 pos, int type, int num)
{
    render = GetComponent< SpriteRenderer >();
    render.sharedMaterial = myMaterial;
    audiosource = GetComponent<AudioSource>();
    anim = GetComponent<Animation>();


    transform.SetParent(parent, false);//Pieceの子供にする

    render.sprite = sprites[0];
    posX = (int)pos.x;
    posY = (int)pos.y;
    if (!SELoad)
    {
        SELoad = true;
        StartCoroutine(LoadSECo("Key", audioClipFiles, SELoadFinish));
    }
    return this;
}

//スタート時用
public override void BeginOfTurn()
{
           
}

    //////自己破壊用
    private void AutoDestroy()
    {
        // Finds its own entry in PieceManager.PieceMap at posX * Grid.Width + posY and calls
        // Destory with all four flags false.
        PieceManager.PieceMap[posX * Grid.Width + posY].Destory( false, false, false, false );
    }

    public override void SkillAction()
    {
        audiosource.clip = se[0];
        audiosource.Play();
    }
}
}
}
