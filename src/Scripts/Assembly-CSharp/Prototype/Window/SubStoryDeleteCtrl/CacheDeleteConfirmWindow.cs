/*
 * Confirmation dialog for deleting cached data, shared by the game-cache and scenario choices.
 * Open records which Type was chosen. OnTapYes starts the matching CacheDelete operation, disables
 * the buttons, polls every frame until that deletion reports complete, and then opens
 * finishWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torretroLib;
using LoadAsset;
using multi;
using UnityEngine;
using UnityEngine.UI;

public class CacheDeleteConfirmWindow : MonoBehaviour
{
    [SerializeField] private WindowAnimation window;
    [SerializeField] private WindowAnimation finishWindow;
    [SerializeField] private LoadAsset.CacheDelete cacheDeleter;

    [SerializeField] private ButtonAnimation OK;
    [SerializeField] private ButtonAnimation Cancel;

    [SerializeField] private Image imageOK;
    [SerializeField] private Image imageCancel;

    [SerializeField] private GameObject nextCurtain;

    public enum Type
    {
        Game,
        Scenario,
    }

    Type type;

    void Awake()
    {

    }

    public void Open(Type type)
    {
        this.gameObject.SetActive(true);
        // setInteractable always turns nextCurtain on, so it must be hidden again after this call.
        setInteractable(true);
        nextCurtain.SetActive(false);

        window.Init();
        window.WindowOpenAnimation();
        this.type = type;
    }

    public void Close()
    {
        window.WindowCloseAnimation();
    }

    public void OnTapYes()
    {
        switch (type)
        {
            case Type.Game:
                StartCoroutine(DeleteGameData());
                break;
            case Type.Scenario:
                StartCoroutine(DeleteScenarioData());
                break;
        }
    }

    public void OnTapNo()
    {
        window.WindowCloseAnimation();
    }

    IEnumerator DeleteGameData()
    {
        setInteractable(false);

        cacheDeleter.StartCacheDelete();

        // Polled once per frame. If the deleter never reports completion, the finish window never
        // opens.
        while (!cacheDeleter.isDeletedCompletely(LoadAsset.CacheDelete.Type.Cache))
        {
            yield return null;
        }
        Debug.Log("COMPLETE!");

        finishWindow.Init();
        finishWindow.WindowOpenAnimation();
    }

    IEnumerator DeleteScenarioData()
    {
        setInteractable(false);

        cacheDeleter.StartScenarioDelete();

        while(!cacheDeleter.isDeletedCompletely(LoadAsset.CacheDelete.Type.Scenario))
        {
            yield return null;
        }
        Debug.Log("COMPLETE!");

        finishWindow.Init();
        finishWindow.WindowOpenAnimation();
    }

    /// <summary>
    /// The curtain is shown and tinted half-transparent white for both true and false; only the two
    /// buttons' EventOnClick follows b.
    /// </summary>
    public void setInteractable(bool b)
    {
        nextCurtain.SetActive(true);
        nextCurtain.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
        OK.EventOnClick = b;
        Cancel.EventOnClick = b;
    }
}
