/*
 * Registry that maps window ids to the WindowCtrl enabled under each id.
 */
using UnityEngine;
using System.Collections.Generic;
using torretroLib;
using UnityEngine.Events;

public class WindowsManager : MonoBehaviour
{
    public static WindowsManager Instance;

    /// <summary>
    /// Values start at 0, so TAB, under which TabCtrl registers, is 4.
    /// </summary>
    public enum ID
    {
        CHARACTER,
        SCENARIO,
        STORY,
        MINI_STORY,
        TAB,
        PROFILE,
        GALLERY,
        FRONTIMG,
        SORT,
        SUMMARY,
        NOVEL_END_STORY,
        NOVEL_BACK_HOME,
        NOVEL_READ_BY_EVI
    };

    public Dictionary<int, WindowCtrl> CtrlDic = new Dictionary<int, WindowCtrl>();

    public void OnEnable()
    {
        // The first manager enabled becomes Instance and stays so; later ones don't replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void AddCtrl(int ID, WindowCtrl ctrl)
    {
        // For a duplicate id, the control registered first is kept.
        if (!CtrlDic.ContainsKey(ID))
        {
            CtrlDic.Add(ID, ctrl);
        }
    }

    public void RemoveCtrl(int ID)
    {
        CtrlDic.Remove(ID);
    }
}
