/*
 * PlayerInfo is a serializable record of the player's balances, heart recovery, stage, stars,
 * event points, birthday and home character; the empty constructor leaves it blank, and Init
 * overwrites every field in one call.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerInfo
{
    public string Name;
    public int Crystal;
    public int Evi;
    public int Heart;
    public int HeartCureSeconds;
    public string HeartCureTime;
    public int StageNow;
    public int Star;
    public int EventPoint;

    public int BirthMoth;
    public int BirthDay;
    public int IsBirthDayPresent;
    public int HomeCharacterld;
    public int PresentCount;

    public PlayerInfo()
    {
    }

    /// <summary>
    /// Parameters map one to one onto fields in declaration order; homeCharacteId is stored in
    /// HomeCharacterld.
    /// </summary>
    public void Init(string name, int crystal, int evi, int heart, 
        int heartCureSeconds, string heartCureTime, int stageNow, int star, 
        int eventPoint, int birthMoth, int birthDay, int isBirthDayPresent, int homeCharacteId, int presentCount)
    {
        Name = name;
        Crystal = crystal;
        Evi = evi;
        Heart = heart;
        HeartCureSeconds = heartCureSeconds;
        HeartCureTime = heartCureTime;
        StageNow = stageNow;
        Star = star;
        EventPoint = eventPoint;

        BirthMoth = birthMoth;
        BirthDay = birthDay;
        IsBirthDayPresent = isBirthDayPresent;

        HomeCharacterld = homeCharacteId;
        PresentCount = presentCount;
    }
}
