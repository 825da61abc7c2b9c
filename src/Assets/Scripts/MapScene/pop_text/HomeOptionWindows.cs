/*
 * Controls the option menu's windows and the pop-ups opened from it, showing and hiding each one
 * through its HomeOptionWindowAnim component over a fading curtain. Ids 6 to 11 open as pop-ups on
 * PopOptCurtain, and any other id opens as the main window on OptCurtain, replacing the one
 * already displayed. touchFlag locks the public open and close calls while an animation runs, and
 * touchFlagActive, called from the curtain fade callbacks, counts it back towards zero.
 */
using UnityEngine;

using DG.Tweening;


public class HomeOptionWindows : MonoBehaviour {

	private enum OptWindow	{
		Option			= 0,
		Name			= 1,
		BackUp			= 2,
		Volume			= 3,	//ボリューム設定
		Replay			= 4,
		Help			= 5,
		PopName			= 6,
		PopBackUp		= 7,
		PopPrologue		= 8,
		PopTitle		= 9,
		PopHelp			= 10,
		PopKiyaku		= 11
	}

	public GameObject OptCurtain;
	public GameObject PopOptCurtain;
	public GameObject[] OptWindows;
	public GameObject BackUpButton;
    public GameObject[] HelpTextViews;

	/// <summary>
	/// Input lock: each public open or close call returns at once unless this is 0, and each one
	/// sets it to 5 before animating.
	/// </summary>
	int touchFlag;

	/// <summary>
	/// Main window currently shown, or null once the option curtain has faded out.
	/// </summary>
	GameObject onDisplayOptWin;
	GameObject preDisplayPopWin;

	Vector3 startPos				= new Vector2(-510f, 0);
	/// <summary>
	/// Id of the last main window opened; 0 is the top option window.
	/// </summary>
	int preOptID;

	//Init
	public void Init(int isBackUp){

		touchFlag = 0;

		// Starts with every window hidden; the curtains are not touched here.
		for (int i = 0; i < OptWindows.Length; i++){
			OptWindows[i].SetActive(false);
		} 

        //自動引き継ぎできていたらボタン見えなくする
        if(isBackUp == 1){
            BackUpButton.SetActive(false);
        }
	}

	public void OpenWindow(int id){

		if (touchFlag != 0) {
			return;
		}

        touchFlag = 5;
		// Ids outside the enum fall into the default case, so they open as main windows.
		int type = getWindowType((OptWindow)id);

		if (type == 0) {
			openWindowAnim (id);
		} else {
			openPopWindowAnim (id);
		}
	}


	public void CloseOptionWindow (){

		if (touchFlag != 0) {
			return;
		}

		 touchFlag = 5;

		// Closing from a sub-window goes back to window 0 instead of closing the menu.
		if (preOptID != 0) {
			openWindowAnim (0);
		} else {
			closePreOptionWindow();
			// The fade-out callback clears onDisplayOptWin and steps the lock.
			OptCurtain.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.3f).OnComplete(isOptCurtainInActive);
		}
			
	}

	public void ClosePopWindow (){

		if (touchFlag != 0) {
			return;
		}

		touchFlag = 5;

        // Expects ten help views, each holding the HelpText component whose number is its index
        // plus one; a missing component throws before the pop-up closes.
        HelpTextViews[0].GetComponent<HelpText_1>().Open = true;
        HelpTextViews[1].GetComponent<HelpText_2>().Open = true;
        HelpTextViews[2].GetComponent<HelpText_3>().Open = true;
        HelpTextViews[3].GetComponent<HelpText_4>().Open = true;
        HelpTextViews[4].GetComponent<HelpText_5>().Open = true;
        HelpTextViews[5].GetComponent<HelpText_6>().Open = true;
        HelpTextViews[6].GetComponent<HelpText_7>().Open = true;
        HelpTextViews[7].GetComponent<HelpText_8>().Open = true;
        HelpTextViews[8].GetComponent<HelpText_9>().Open = true;
        HelpTextViews[9].GetComponent<HelpText_10>().Open = true;


        closePopOptWin();
	}


	/// <summary>
	/// Counts the lock down: 5 becomes 4 (5 XOR 1), and 4 or 1 become 0, so a lock of 5 needs two
	/// calls to clear; any other value is left unchanged.
	/// </summary>
	public void touchFlagActive(){
		if (touchFlag == 1) {
			touchFlag ^= 1;
		} else if (touchFlag == 4) {
			touchFlag ^= 4;
		}else if(touchFlag == 5){
			touchFlag ^= 1;
		}
	}


	// Private Method
	void openWindowAnim (int id){

		// When switching windows the old one animates closed and the lock steps once here, because
		// no curtain fade runs; opening from nothing fades the curtain in and steps the lock in
		// its callback.
		if (onDisplayOptWin != null) {
			closePreOptionWindow();
			touchFlagActive();
		} else {
			OptCurtain.SetActive (true);
			OptCurtain.GetComponent<UnityEngine.UI.Image>().DOFade(0.7f, 0.3f).OnComplete(isFinishCurtainFade);
		}

		OptWindows [id].GetComponent<HomeOptionWindowAnim>().OpenWindowAnim();
		onDisplayOptWin = OptWindows [id];
		preOptID = id;
	}

	void openPopWindowAnim(int id){

		// Pop-ups use their own curtain, so the main window and its curtain stay as they are
		// underneath.
		PopOptCurtain.SetActive (true);
		PopOptCurtain.GetComponent<UnityEngine.UI.Image>().DOFade(0.7f, 0.3f).OnComplete(isFinishCurtainFade);

		OptWindows [id].GetComponent<HomeOptionWindowAnim>().OpenWindowAnim();
		preDisplayPopWin = OptWindows [id];

	}
		

	void closePreOptionWindow (){
		onDisplayOptWin.GetComponent<HomeOptionWindowAnim>().CloseWindowAnim();
	}

	void closePopOptWin(){
		PopOptCurtain.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.3f).OnComplete(isPopCurtainInActive);
		preDisplayPopWin.GetComponent<HomeOptionWindowAnim>().CloseWindowAnim();
	}

	void isOptCurtainInActive(){
		touchFlagActive();
		OptCurtain.SetActive(false);
		onDisplayOptWin = null;
	}

	void isPopCurtainInActive(){
		touchFlagActive();
		PopOptCurtain.SetActive(false);
		preDisplayPopWin = null;
	}

	void isFinishCurtainFade(){
		touchFlagActive();
	}


	/// <summary>
	/// Returns 1 for the pop-up ids 6 to 11 and 0 for every other id.
	/// </summary>
	int getWindowType(OptWindow type){
		switch (type) {
		case OptWindow.PopName		:
		case OptWindow.PopBackUp	:
		case OptWindow.PopPrologue	:
		case OptWindow.PopTitle		:
		case OptWindow.PopHelp		:
		case OptWindow.PopKiyaku	:return 1;
		default						:return 0;
		}
	}
}
