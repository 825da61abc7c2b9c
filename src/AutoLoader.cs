/*
 * Resumes an interrupted novel by quick-loading when the current novel's title equals the title
 * saved under the "preTitleName" preference.
 */
using UnityEngine;

public class AutoLoader : MonoBehaviour
{

  [SerializeField]
  private UtageUguiMainGame mUtageMainGame;

  public static AutoLoader Instance;

  private void OnEnable()
  {
    // Only the first instance enabled while Instance is null claims it; later instances stay
    // unregistered.
    if (Instance == null)
    {
      Instance = this;
    }
  }
  private string pretitle()
  {
    return PlayerPrefs.GetString("preTitleName", string.Empty);
  }

  public bool IsInterruptedTitle()
  {
    return multi.SceneDataManager.Instance.NovelData.TitleName.Equals(pretitle());
  }
  public bool LoadForContinueOnDemand()
  {
    if (IsInterruptedTitle())
    {
      mUtageMainGame.OnTapQLoad();
      return true;
    }
    return false;
  }
}
