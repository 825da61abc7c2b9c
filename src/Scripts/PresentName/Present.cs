/*
 * PresentInfo builds one entry from a JSON node and turns its timestamp into a display string and
 * an integer date.
 */
using System;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class PresentInfo
{
    public int InfoType;

    public int UUID;
    public string FileName;
    public int ID;
    public string Title;
    public int Count;
    public string Desc;
    public int PresentType;

    public int Time;
    public string S_Time;

    public int isPresent = 0;

    public PresentInfo( JSONNode data ,int infotype)
    {
        InfoType = infotype;

        FileName = data["fileaName"];
        Title = data["title"];
        Desc = data["desc"];

        UUID = data["uuid"].AsInt;
        ID = data["id"].AsInt;
        Count = data["count"].AsInt;
        PresentType = data["type"].AsInt;

        // An infotype of 0 reads isPresent and openedTime; any other value sets isPresent to -1
        // and reads grantTime instead.
        isPresent = infotype == 0 ? data["isPresent"].AsInt : -1;

        string t = infotype == 0 ? data["openedTime"] : data["grantTime"];

        getTimeString(t);
    }

    void getTimeString(string data)
    {
        // The first three parts are year, month and day: S_Time joins them with 年, 月 and 日, and
        // Time parses them concatenated, so two-digit month and day give a yyyyMMdd number.
        string[] s = data.Split(new char[] { ' ', '-', '.', ':' ,'/'});

        S_Time = s[0] + "年" + s[1] + "月" + s[2] + "日";


        string hoge = s[0]+ s[1] + s[2];
        Time = int.Parse(hoge);
    }
}
