/*
 * EventInfo copies an event entry's id, fileName, type and transitionId from a JSON node into
 * serializable fields.
 */
using System;
using SimpleJSON;
using torretroLib;
using multi;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

[Serializable]
public class EventInfo
{
    public int ID;
    public string FileName;
    public int Type;
    public int TransitionId;

    public EventInfo(JSONNode data)
    {
        ID = data["id"].AsInt;
        FileName = data["fileName"].Value;
        Type = data["type"].AsInt;
        TransitionId = data["transitionId"].AsInt;
    }
}
