using UnityEngine;

namespace GameScene.Controller { 
public class GimmickController : MonoBehaviour {

    public static GimmickController gimmickCon;

	/// <summary>
	/// The static handle points to whichever instance woke last.
	/// </summary>
	private void Awake()
	{
		gimmickCon = this;
	}

	// Update is called once per frame
	void Update () {
		}
	}
}
