using UnityEngine;
using System.Collections.Generic;
using LoadAsset;

/// <summary>Class GameDataManager. データ管理</summary>
[CreateAssetMenu]
public class GameDataManager : ScriptableObject
{
    /// <summary>The bundle file</summary>
    public List<LoadAsset.BundleFileRef> BundleFile = new List<LoadAsset.BundleFileRef>();

    /// <summary>The key names</summary>
    public List<string> KeyNames = new List<string>();

    /// <summary>The now hour name</summary>
    public string NowHourName;

    /// <summary>Gets the path.</summary>
    /// <value>The path.</value>
    public string Path{ get; set; }

    /// <summary>The cache path</summary>
    public string CachePath;

    /// <summary>
    /// OnEnable runs when the asset loads; CachePath is filled only when empty, so a value set in
    /// the inspector is kept.
    /// </summary>
    void OnEnable(){
        // The "/cache/" folder here is the same one BundleFile.save writes downloaded bytes into.
        if (string.IsNullOrEmpty(CachePath)) CachePath = Application.temporaryCachePath + "/cache/";
    }

    /// <summary>The d url path</summary>
    public string DLURLPath;

    public bool loadToUtage = false;

    public int Review = 0;

	/// <summary>背景の名前取得</summary>
	/// <returns>The bg name.</returns>
    public string GetBgName(){
		string name = "Bg";
        // "noon" shares the morning background. For example, "noon" gives "Bgmorning", "night"
        // gives "Bgnight", and null gives "Bg".
        return name += (NowHourName != "noon" ? NowHourName : "morning");
    }
}
