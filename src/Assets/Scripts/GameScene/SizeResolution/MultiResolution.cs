/*
 * On Start, stretches only the x scale by how much wider the screen is than a 720:1280 screen of
 * the same height.
 */
using UnityEngine;


/// <summary>
/// 自分的にはこの実装でないとだめみたいだった。（２０１６年１１月５日０時現在）
/// </summary>
namespace GameScene.SizeResolution
{
public class MultiResolution : Resolution
{
	private Transform myTransform;
	
	#region PublicMethod
	
	#endregion PublicMethod

	#region UnityMethod
	
	// Use this for initialization
	void Start ()
    {
		myTransform = transform;
		setScale();
	}
	#endregion UnityMethod

	#region PrivateMethod

	private void setScale()
	{
		// For a 1080-high screen the reference width is 720/1280*1080 = 607.5, so an 810-wide
		// screen gives about 1.333.
		BaseRaito = BaseWidth / BaseHeight * Screen.height;//基準解像度から基準値算出
		percentScale = Screen.width / BaseRaito;//比率を出す。
		myTransform.localScale = new Vector3(myTransform.localScale.x * percentScale, myTransform.localScale.y, 1);
    }
    #endregion PrivateMethod

    #region PublicMethod

    #endregion PublicMethod
}
}
