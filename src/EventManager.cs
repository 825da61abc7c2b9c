/*
 * Static helper that gives each object's EventTrigger a single PointerClick entry that calls the
 * given action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class EventManager {

	#region Static Methods
	static public void Set(GameObject[] item,UnityEngine.Events.UnityAction<BaseEventData> call)
	{
		for(int i=0;i<item.Length;i++)
        {

            EventTrigger trigger =item[i].GetComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener(call);

            // Assigning a new list drops any existing entries; every object must already have an
            // EventTrigger, or GetComponent returns null here.
            trigger.triggers = new List<EventTrigger.Entry>();
            trigger.triggers.Add(entry);
        }
    }
    #endregion
}
