using UnityEngine;
using UnityEngine.UI;
using multi;
using LoadAsset;

public class G_BackgroundChange : MonoBehaviour {
	
	public Image G_BackgroundImage;
	private Sprite NewBackground;
	private string G_BackgroundName;
	
	// Use this for initialization
	void Start () 
	{
		// The sprite name comes from the novel data set before this scene.
		G_BackgroundName = SceneDataManager.Instance.NovelData.G_Background;

		G_BackgroundImage.sprite = AssetBundleFile.GetSprite (G_BackgroundName);
    }
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
