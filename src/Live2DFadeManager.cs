/*
 * Renders each Live2D graphic object through its own camera into a render texture shown on a
 * plane, and fades that plane's color alpha in or out. mDic maps each graphic object to its
 * camera, plane and texture. OnDrawModel creates the entry the first time it sees an object and
 * starts a fade-in, while OnFadeOut fades and then destroys and removes the entry. Models and
 * their cameras are spread along x by offset times Count, so each camera sees only its own model.
 * The first enabled instance becomes Instance.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Live2DFadeManager : MonoBehaviour
{

    delegate void OnFinishFadeIn();
    delegate void OnFinishFadeOut();

    public static Live2DFadeManager Instance;

    [SerializeField]
    Transform mCameraPrefab;

    [SerializeField]
    Transform mPlanePrefab;

    [SerializeField]
    Material mMaterial;

    int count = 0;

    Dictionary<Utage.AdvGraphicObject, Live2DFadeSet> mDic = new Dictionary<Utage.AdvGraphicObject, Live2DFadeSet>();

    const int loop = 100;
    const float offset = 30;
    const int plateSize = 1024;
    const int plateDepth = 24;

    /// <summary>
    /// The getter wraps at loop, so positions repeat after 100 entries; the setter stores the raw
    /// value. Example: a count of 3 gives an x offset of 90.
    /// </summary>
    public int Count { get { return count % loop; } set { count = value; } }

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void OnDrawModel(Utage.AdvGraphicObjectLive2D live2DObj, float fadeTime)
    {
        Debug.Log("OnDrawModel(string keyname = " + live2DObj + ", fadeTime = " + fadeTime);


        if (!mDic.ContainsKey(live2DObj))
        {
            // A new object gets the next x slot; the position shift applied right after this block
            // runs on every call, including for objects already registered.
            Count += 1;
            var live2DFadeSet = createLive2DFadeSet(live2DObj);
            mDic.Add(live2DObj, live2DFadeSet);
        }

        // 被らないように標準の位置をずらす　ずらす方向は左向きのみcameraのorthographicでiPadサイズにしてる問題
        live2DObj.transform.position += new Vector3(offset * Count, 0, 0);


        StartCoroutine(CoFadeIn(mDic[live2DObj].mMeshRendrer, fadeTime, () => { Debug.Log("FadeIn"); }));


    }

    Live2DFadeSet createLive2DFadeSet(Utage.AdvGraphicObjectLive2D live2DObj)
    {
        var renderCamera = Instantiate(mCameraPrefab).GetComponent<Camera>();
        var meshRendrer = Instantiate(mPlanePrefab).GetComponent<MeshRenderer>();
        // Each set owns a 1024 by 1024 ARGB32 texture with a 24-bit depth buffer.
        var renderTexture = new RenderTexture(plateSize, plateSize, plateDepth, RenderTextureFormat.ARGB32);


        var result = new Live2DFadeSet(meshRendrer, renderTexture, renderCamera);
        result.mRenderCamera.transform.position = new Vector3(offset * Count, 0, 0);

        result.mMeshRendrer.transform.position += new Vector3(0, 0, result.mMeshRendrer.transform.position.z);
        Debug.Log(renderCamera.transform.position);


        // Each plane gets its own material copy, so fading one plane's color does not change the
        // others.
        result.mMeshRendrer.material = new Material(mMaterial);
        result.mMeshRendrer.material.mainTexture = renderTexture;
        result.mMeshRendrer.material.shader = Shader.Find("Sprites/Default");
        result.mRenderCamera.targetTexture = renderTexture;

        return result;
    }

    public void OnFadeOut(Utage.AdvGraphicObject graphObj, float fadeTime)
    {
        Debug.Log("OnFadeOut(AdvGraphicObject key = " + graphObj + ", fadeTime = " + fadeTime);

        // Unknown objects are ignored, so no fade or cleanup happens.
        if (!mDic.ContainsKey(graphObj) || mDic[graphObj] == null)
        {
            return;
        }
        StartCoroutine(CoFadeOut(mDic[graphObj].mMeshRendrer, fadeTime, () => destroyFadeSet(graphObj)));

    }

    void destroyFadeSet(Utage.AdvGraphicObject graphObj)
    {
        if (mDic.ContainsKey(graphObj))
        {
            mDic[graphObj].DestoryAll();
            mDic.Remove(graphObj);
            Debug.Log("destroy Live2DFadeSet");
        }

    }


    IEnumerator CoFadeIn(Renderer renderer, float fadeTime, OnFinishFadeIn onFinish)
    {
        // The duration is fixed at 0.3 seconds here, whatever value is passed.
        fadeTime = 0.3f;

        float time = 0;

        while (time < fadeTime)
        {
            time += Time.deltaTime;
            // Clamping makes the last frame reach an alpha of exactly 1.
            if (time > fadeTime)
            {
                time = fadeTime;
            }

            renderer.material.SetColor("_Color", new Color(1, 1, 1, time / fadeTime));

            yield return null;
        }
        onFinish();
    }


    IEnumerator CoFadeOut(Renderer renderer, float fadeTime, OnFinishFadeOut onFinish)
    {
        // Fixed at 0.5 seconds, after which onFinish destroys the set.
        fadeTime = 0.5f;

        float time = 0;

        while (time < fadeTime)
        {
            time += Time.deltaTime;
            if (time > fadeTime)
            {
                time = fadeTime;
            }

            renderer.material.SetColor("_Color", new Color(1, 1, 1, 1 - time / fadeTime));

            yield return null;
        }
        onFinish();
    }
}

public class Live2DFadeSet
{
    public MeshRenderer mMeshRendrer;
    public RenderTexture mRenderTexture;
    public Camera mRenderCamera;

    public Live2DFadeSet(MeshRenderer meshRenderer, RenderTexture renderTexture, Camera renderCamera)
    {
        mMeshRendrer = meshRenderer;
        mRenderTexture = renderTexture;
        mRenderCamera = renderCamera;
    }

    /// <summary>
    /// Destroys the plane and camera game objects and the render texture.
    /// </summary>
    public void DestoryAll()
    {
        UnityEngine.Object.Destroy(mMeshRendrer.gameObject);
        UnityEngine.Object.Destroy(mRenderTexture);
        UnityEngine.Object.Destroy(mRenderCamera.gameObject);
    }
}
