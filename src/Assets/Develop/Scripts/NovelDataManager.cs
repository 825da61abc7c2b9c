/*
 * Holds the story the novel scene should play. Init fills it from the objects that
 * SelectedObjectManager currently has selected, and Next then advances it one story at a time.
 * Init must run first, because Next reads CurrentStory.No.
 */
using UnityEngine;
using SubStorySelectScene;

/// <summary>Class NovelDataManager. </summary>
[CreateAssetMenu]
public class NovelDataManager : ScriptableObject
{
    /// <summary>The current story</summary>
    public StoryInfo CurrentStory;
    /// <summary>The scenario title</summary>
    public string ScenarioTitle = string.Empty;

    [Header("ノベルデータ")]
    [Header("キャラクターデータ")]
    public int CharacterId;
   
    [Header("シナリオデータ")]
    public int ScenarioId;                       
    public int ScenarioType;                     
    public int ScenarioNo;                       
    public string StartFile;                     
    public string G_Background = string.Empty;
    public int     StoryType;                       
    public int Intimacy;                            
    public bool neverReview;                            

    /// <summary>The no</summary>
    public int No;

    /// <summary>Gets the name of the title.</summary>
    /// <value> The name of the title. </value>
    public string TitleName
    {
        get
        {
            // With a story selected, the suffix is that story's No; otherwise the No field is
            // used. For example, ScenarioTitle "Ep" with story No 2 gives "Ep2".
            if (CurrentStory != null)
                return ScenarioTitle + CurrentStory.No;

            return ScenarioTitle + No;
        }
    }

    [Header("ストーリーデータ")]
    StoryInfosData storyInfosData_;

    /// <summary>Initializes this instance.</summary>
    public void Init()
    {
        // ボタン情報
        CurrentStory = SelectedObjectManager.Instance.MStoryButton.GetComponent<StoryButton>().mStoryInfo;
        // Assumes each selected object carries the named component; GetComponent returns null when
        // one is missing, and the field read that follows then throws.
        var baseinfo = SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>();
        ScenarioInfo scenarioInfo = baseinfo.MScenarioInfo;

        var chr = SelectedObjectManager.Instance.MCharacter.GetComponent<Character>();

        CharacterId = chr.Id;
        ScenarioId  = scenarioInfo.Id;
        ScenarioType = scenarioInfo.scenarioType;
        Intimacy = scenarioInfo.Intimacy;

        ScenarioTitle   = scenarioInfo.Title;

    }

		/// <summary>Nexts this instance.</summary>
    public StoryInfo Next(){
        // GetNext receives the current number and its result replaces CurrentStory, so the
        // returned value and the field always agree.
        CurrentStory = multi.SceneDataManager.Instance.StoryInfo.GetNext(CurrentStory.No);

        return CurrentStory;
    }
}
