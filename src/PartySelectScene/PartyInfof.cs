/*
 * Parses one party from JSON, reading its "no" and turning each entry of "member" into a
 * MemberInfof that holds uuid and isLeader.
 */
using UnityEngine;
using SimpleJSON;

namespace PartySelectScene
{
    [System.Serializable]
    public class PartyInfof
    {
        public int No;
        public MemberInfof[] Member = new MemberInfof[4];
        public PartyInfof(JSONNode data , int index)//初期化
        {
            No = data["no"].AsInt;
            // Member has four slots, so more than four JSON entries would throw, and fewer leave
            // the remaining slots null.
            for (int i = 0; i < data["member"].Count; i++)
            {
                Member[i] = new MemberInfof(data["member"][i]["uuid"].AsInt , data["member"][i]["isLeader"].AsInt);
            }
        }

    }

    public class MemberInfof
    {
        public int UuId;
        public int IsLeader;
        public string systemName;

        public MemberInfof(int uuId, int isLeader)
        {
            UuId = uuId;
            IsLeader = isLeader;
        }
    }
}
