/*
 * Once this scene reports itself loaded, a coroutine plays five dialogue scripts one after
 * another, each in a fresh instance of the DialogueSet prefab that is destroyed when its dialogue
 * finishes. After the last one, it records that the story has loaded, in both PlayerPrefs and the
 * shared player data, then sets up the substory sender and moves to the scenario select scene.
 */
using Dialogue;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using torretroLib;
using multi;

public class UtageDialogueManager : MonoBehaviour
{
    private bool finisheLoad;
    [SerializeField]
    private GameObject canvas;

    [SerializeField]
    private GameObject DialogueSet;
    public string SheetName = "main0_1b";

    private void Start()
    {

        SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.FinishLoadScene();

        Debug.Log("UtageDialogueManager: Start");
        StartCoroutine(StartDialogue());
    }

    IEnumerator StartDialogue()
    {


        GameObject temp = Instantiate(DialogueSet);
        // Yielding on the nested coroutine waits for this dialogue to end, so the instance is
        // destroyed and the next script begins only after it finishes.
        yield return StartCoroutine(temp.GetComponent<mDialogueManager>().StartDialogue("utage_dialogue1", false, false));
        DestroyImmediate(temp);
        temp = Instantiate(DialogueSet);
        yield return StartCoroutine(temp.GetComponent<mDialogueManager>().StartDialogue("utage_dialogue2", false, false));
        DestroyImmediate(temp);
        temp = Instantiate(DialogueSet);
        yield return StartCoroutine(temp.GetComponent<mDialogueManager>().StartDialogue("utage_dialogue3", false, false));
        DestroyImmediate(temp);
        temp = Instantiate(DialogueSet);
        yield return StartCoroutine(temp.GetComponent<mDialogueManager>().StartDialogue("utage_dialogue4", false, false));
        DestroyImmediate(temp);
        temp = Instantiate(DialogueSet);
        yield return StartCoroutine(temp.GetComponent<mDialogueManager>().StartDialogue("utage_dialogue5", false, false));
        DestroyImmediate(temp);
        // Reached only after all five dialogues complete; the flag is written to PlayerPrefs for
        // later launches and also to the in-memory player data below.
        PlayerPrefs.SetInt("isutageloadend", 1);

        SingletonMonoBehaviour<multi.SceneDataManager>.Instance.PlayerData.isUtageLoadEnd = 1;
        Debug.Log("ストーリーのデータを書き込んだ");

        SubstoryDataSender.Fetch();
        SubstoryDataSender.characterIsSpecified = true;
        SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.ScenarioSelect);
    }
}
