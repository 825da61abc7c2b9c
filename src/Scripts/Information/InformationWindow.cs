/*
 * NoticeInfo copies a notice's id and type as integers and its title, detail, file name and opened
 * time as strings from a JSON node, leaving the time unparsed.
 */
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class NoticeInfo
{
    //{ "noticeInfo": [{ "id": 1, "type": 1, "title": "お知らせ", "detail": "こちらがお知らせ本文だにゃん。", "fileName": "NoticeImage000001", "openedTime": "2016/10/01 00:00:00" },…]

    public int ID;
    public int Type;
    public string Title;
    public string Detail;
    public string FileName;
    public string OpenedTime;

    public NoticeInfo( JSONNode data){
        ID = data["id"].AsInt;
        Type = data["type"].AsInt;
        Title = data["title"];
        Detail = data["detail"];
        FileName = data["fileName"];
        OpenedTime = data["openedTime"];
    }
}
