/*
 * Keeps a lookup from piece id to the Text that shows its remaining count, and writes new values
 * into it. Add throws on a duplicate id, and setting an id that was never registered throws
 * KeyNotFoundException.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class targetNumber : MonoBehaviour {


    Dictionary<int, Text> NumRenderIDs = new Dictionary<int, Text>();

    public void SetTargetNumberRender(int id,Text render)
    {
        Debug.Log("start = " + id);
           NumRenderIDs.Add(id, render);

    }

    public void SetNumberRenderNums(int id,int val){
        Debug.Log("SetID = "+id);
        Text obj = NumRenderIDs[id];
        obj.text = val.ToString();
    }

}
