/*
 * Builds the stage goal panel from StageManager's static data. SetTargetWindow first hides every
 * slot through Init, then picks one of three layouts. Event mode shows a single EviSprite. A
 * positive targetCnt shows the 1 to 3 target layout: a TargetObj copy for each target plus the
 * matching icon and count slots. Otherwise it shows the score layout with TargetScore. Each count
 * Text is registered with targetNumber under its piece id, and targetBG collects the layout's
 * transforms for other code to read.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using GameScene.Manager;

public class TargetWindow : MonoBehaviour {

    public Sprite EviSprite;
    public Transform TargetParent;
    public GameObject TargetObj,ScoreObj;
    JSONNode cardData;
    [System.NonSerialized]
    public Transform[] targetBG;
    

     [Header("puzzleTargetObj")]
    public Transform[] targetIcon;
    public GameObject[] targetBGImg;
    public GameObject[] targetNumBGImg;
    public Transform[] targetNumParent;
    
    
    void Start () {

    }
    /// <summary>
    /// Hides the template objects and every icon, background and number slot, so a repeated call
    /// starts from a clean panel.
    /// </summary>
    void Init()
    {
        TargetObj.SetActive(false);
        ScoreObj.SetActive(false);

        foreach (Transform obj in targetIcon){
            obj.gameObject.SetActive(false);
        }
        foreach (GameObject obj in targetBGImg){
            obj.SetActive(false);
        }
        foreach (GameObject obj in targetNumBGImg){
            obj.SetActive(false);
        }
        foreach (Transform obj in targetNumParent){
            obj.gameObject.SetActive(false);
        }
    }

    public void SetTargetWindow(StageManager.StageType type)
    {
        Init();

        if (type == StageManager.StageType.evi)   //イベントモードの場合
        {
            setEviTargetPanel();
            return;
        }

        int TarCnt = StageManager.targetCnt;
        if (TarCnt > 0 )   //通常ターゲットパネルの場合
        {   

            Transform numBgParent;
            if (TarCnt == 1){
                targetBGImg[0].SetActive(true);
                targetNumBGImg[0].SetActive(true);
                numBgParent = targetBGImg[0].transform;
            }else if (TarCnt == 2){
                targetBGImg[1].SetActive(true);
                targetNumBGImg[1].SetActive(true);
                numBgParent = targetBGImg[1].transform;
            }else if (TarCnt == 3){
                targetBGImg[2].SetActive(true);
                targetNumBGImg[2].SetActive(true);
                numBgParent = targetBGImg[2].transform;
            }else{
                numBgParent = null;
            }
            // The layout is chosen by count; with 2 targets, targetIcon[1] and targetNumParent[1]
            // are used and their children 0 and 1 are filled.
            Transform icons = targetIcon[TarCnt - 1];
            Transform texps = targetNumParent[TarCnt - 1];

            targetBG = new Transform[TarCnt];

            icons.gameObject.SetActive(true);
            texps.gameObject.SetActive(true);

            StageManager.target[] tarObj = StageManager.Target;
            

            for (int i = 0; i < TarCnt; i++)
            {
                GameObject Obj = (GameObject)Instantiate(TargetObj);
                Obj.transform.SetParent(TargetParent, false);
                Obj.SetActive(true);
                Sprite img = loadTargetImg(tarObj[i].type, tarObj[i].id, tarObj[i].state);
                Obj.transform.FindChild("TargetImg").GetComponent<Image>().sprite = img;
                setPuzzleTargetPanel_Icon(i, tarObj[i].count, img, tarObj[i].id, icons, texps);
            }

            // Replaces the entries set in setPuzzleTargetPanel_Icon with the children of the
            // chosen background, so that background must have no more children than TarCnt.
            int num = 0;
            foreach(Transform tr in numBgParent){
                targetBG[num] = tr;
                num++;
            }

        }
        else//ポイントパネルの場合
        {
            // The score layout uses slot 3 of the icon, number-background and number arrays,
            // together with background 0.
            int count = StageManager.TargetScore;
            ScoreObj.transform.FindChild("Score").GetComponent<Text>().text = "Score: "+count.ToString();

            setPuzzleTargetPanel_Score(count);
            ScoreObj.SetActive(true);
        }
    }

    void setEviTargetPanel()
    {
        GameObject targetObj = (GameObject)Instantiate(TargetObj);
        targetObj.transform.SetParent(TargetParent, false);
        targetObj.transform.FindChild("TargetImg").GetComponent<Image>().sprite = EviSprite;
        targetObj.SetActive(true);

        targetIcon[0].gameObject.SetActive(true);
        targetIcon[0].FindChild("icon").GetComponent<Image>().sprite = EviSprite;
        targetBGImg[0].SetActive(true);
    }

    void setPuzzleTargetPanel_Score(int val)
    {

        targetBGImg[0].SetActive(true);

        targetNumBGImg[3].SetActive(true);
        targetNumParent[3].gameObject.SetActive(true);
        targetNumParent[3].FindChild("num").GetComponent<Text>().text = val.ToString();

        targetIcon[3].gameObject.SetActive(true);
    }

    void setPuzzleTargetPanel_Icon(int n,int val,Sprite img,int id,Transform targetIconP ,Transform tarNumP)
    {
        // Child n of the chosen icon and number groups belongs to target n.
        Transform tgIcon =  targetIconP.transform.GetChild(n);
        Transform tgNum = tarNumP.transform.GetChild(n);
        targetBG[n] = tgIcon.transform;
        tgIcon.GetComponent<Image>().sprite = img;
        tgNum.GetComponent<Text>().text = val.ToString();
        // Registering the Text under the piece id lets later count updates reach it through
        // targetNumber.
        this.GetComponent<targetNumber>().SetTargetNumberRender(id, tgNum.GetComponent<Text>());
    }





    Sprite loadTargetImg(int type,int id,int state)
    {
		Sprite img = null;
        // An id of -1 returns a null sprite with no lookup.
        if(id==-1)
        {
			return img;
		}
		// Looks the sprite up by state and type first; only if that gives null is the id-based
		// Resources path tried.
		img=PieceManager.GetSprite(state,type);
        if (img == null)
        {
			Debug.Log("Failed Loading PieceImg: "+piecePath(id));
			img=Resources.Load<Sprite>(piecePath(id));
		}
        return img;
    }

    /// <summary>
    /// Maps ids 1 to 6 to piece sprite paths under Resources; any other id returns null.
    /// </summary>
    string piecePath(int id)
    {
        string path=null;
        switch(id)
        {
            case 1://あおやま
				path="piece/blockAoyama";
				break;
            case 2://いまじ
				path="piece/blockImaoji";
				break;
            case 3://なつめ
				path="piece/blockNatsume";
				break;
            case 4://せき
				path="piece/blockSeki";
				break;
            case 5://わたべ
				path="piece/blockWatabe";
				break;
            case 6://ゆい
				path="piece/blockYui";
				break;
        }
		return path;
    }
}
