/*
 * Adds a Button component to the assigned object when AddButtonObj is called.
 */
using UnityEngine;
using UnityEngine.UI;



public class AddConpoTest : MonoBehaviour {

    [SerializeField]
    private GameObject obj;

	public void AddButtonObj()
    {
        obj.AddComponent<Button>();
    }
}
