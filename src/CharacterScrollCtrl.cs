/*
 * Runs the horizontal character carousel every frame, but only after CharacterViewCtrl has built
 * the buttons and only while no scenario selection is in progress. On the first such frame it
 * opens the character view and plays an entry animation that centers the saved or specified
 * character and slides the row in. Once the animation ends, a specified character's scenario is
 * opened once. From then on, whenever neither the mouse button nor a touch is held, the row snaps
 * toward the button nearest the viewport center. On every active frame Infinize moves buttons from
 * one end of the row to the other so it appears endless, and CharactersReScale enlarges buttons
 * near world x 0.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using net;
using SubStorySelectScene;

public class CharacterScrollCtrl : MonoBehaviour 
{
	[SerializeField]
	private 	RectTransform 	mViewPort;
	[SerializeField]
	private		RectTransform	mParent;
	/// <summary>
	/// Set by CharacterViewCtrl.CharacterLoadFinish after the buttons are laid out; Update does
	/// nothing until then.
	/// </summary>
	public		bool			IsFinishInstanciate;
	/// <summary>
	/// Set by CharacterButton during a scenario request or selection; Update returns at once while
	/// it is true.
	/// </summary>
	public		bool			IsSelectingScenario;

	private		bool			IsStartedAnime;
	private		bool			IsFinishedAnime;
	/// <summary>
	/// Ensures OpenScenarioAtStart is started at most once, on the first frame after the animation
	/// finishes.
	/// </summary>
	private		bool			IsOpenedScenario;

	public static CharacterScrollCtrl Instance;

	private void OnEnable()
	{
		if( Instance == null )
		{
			Instance = this;
		}
	}

	void Update()
	{
		if( !IsFinishInstanciate || IsSelectingScenario )
		{
			return;
		}

		Infinize();

		if (!IsStartedAnime)
		{
			IsStartedAnime = true;

			WindowsManager.Instance.CtrlDic[0].Open();
			StartCoroutine(Animate());
		}
		
		if( IsFinishedAnime )
		{
		    if (SubstoryDataSender.characterIsSpecified && !IsOpenedScenario)
		    {
		        StartCoroutine(OpenScenarioAtStart());
		    }
		    IsOpenedScenario = true;
		    
			// Snapping runs only when mouse button 0 is up and no touch is present, so it never
			// fights a drag.
			if( !Input.GetMouseButton( 0 ) && Input.touchCount <= 0 )
			{
                AutoRefinePos();
            }
		}

		CharactersReScale();
	}

    private IEnumerator OpenScenarioAtStart()
    {
        // Keeps every button disabled and waits half a second; OpenScenarioWindow then taps the
        // specified character in code.
        CharacterObjListManager.Instance.SetInteractable(false);
        yield return new WaitForSeconds(0.5f);
        GetComponent<CharacterViewCtrl>().OpenScenarioWindow();
    }

    void CharactersReScale()
	{
		List<GameObject> charaList =  CharacterObjListManager.Instance.mCharacterList;
		for(int i = 0 ; i < charaList.Count ; i++)
		{
			// Distance is measured from world x 0, not from the viewport's position.
			float distance = Mathf.Abs( charaList[ i ].transform.position.x );
			if (0 <= distance)
			{
				if (distance <= mViewPort.rect.width)
				{
					RectTransform rect = charaList[i].GetComponent<RectTransform>();

					float coef = 0.65f;
					// With a viewport width of 900, a distance of 0 gives scale 1.15 and a
					// distance of 450 gives 0.5*0.5+0.65 = 0.9; buttons farther away than the
					// width keep their last scale.
					var percent = (1.0f - distance / mViewPort.rect.width);
					var newScale = percent * (1.15f - coef) + coef;

					rect.localScale = new Vector3 (newScale, newScale, 1);
				}
			}
		}
	}

	/// <summary>
	/// Lays the buttons out left to right in list order, one third of the viewport width apart.
	/// </summary>
	void LocalPosReset()
	{
		List<GameObject> charaList =  CharacterObjListManager.Instance.mCharacterList;

		float charaWidth = mViewPort.rect.width / 3;
		for(int i = 0 ; i < charaList.Count ; i++)
		{
			float nextPosX = charaWidth * i;
			charaList [i].transform.localPosition = new Vector3 (nextPosX, 0, 0);
		}
	}

	public void OnBackFromScenarioSelect()
	{
		// Needs a selected character in SelectedObjectManager; it moves that button back under
		// mParent, restores its "new" marker, then re-lays the whole row, because Infinize may
		// have shifted the local positions.
		Character chara = SelectedObjectManager.Instance.MCharacter.GetComponent<Character>();
		if(chara.isNew)
		{
			StartCoroutine(chara.FadeinNewImage(0.2f));
		}
        
		SelectedObjectManager.Instance.MCharacter.transform.SetParent(mParent);
		SelectedObjectManager.Instance.MCharacter.GetComponent<Character>().newImage.enabled = SelectedObjectManager.Instance.MCharacter.GetComponent<Character>().isNew;
		 
		LocalPosReset();
	}

	/// <summary>
	/// Treats the list as a ring. For each button near the viewport center, a wrapped-around
	/// neighbour is pulled to sit just beside it. Example: five buttons 300 apart at 0..1200 with
	/// the viewport centered on button 0; the previous button, index 4, is at 1200, which is right
	/// of 0, so it moves to -300.
	/// </summary>
	void Infinize()
	{
		List<GameObject> charaList = CharacterObjListManager.Instance.mCharacterList;

		float charaWidth = mViewPort.rect.width / 3;
		for(int i = 0 ; i < charaList.Count ; i++)
		{
			//ビューポートの中心座標とそれぞれのキャラの座標の差を求める
			float pos = charaList[i].transform.position.x - mViewPort.transform.position.x;
				
			//0 - charaWidth < pos つまりキャラiが右にはみ出そうならば
			if( -charaWidth < pos )
			{
				//-1するのは自分の左隣りというていで他の計算する。
				//index - 1 が負数の時はlist.Count足しておいて
				int prevIndex = ( i - 1 ) % charaList.Count;
				// In C#, -1 % Count is -1, so Count is added: with five buttons, the previous
				// button of index 0 is index 4.
				if( prevIndex < 0 )
				{
					prevIndex += charaList.Count;
				}
				if( charaList[i].transform.localPosition.x < charaList[prevIndex].transform.localPosition.x )
				{
					charaList[prevIndex].transform.localPosition = new Vector3(charaList[i].transform.localPosition.x - charaWidth,
                                                                          charaList[prevIndex].transform.localPosition.y,
                                                                          charaList[prevIndex].transform.localPosition.z);
				}
			}
				
			// pos < charaWidth つまりキャラiが左に大きくはみ出しそうならば。
			if( pos < charaWidth )
			{
			    
				// The last button's next neighbour is the first, which closes the ring.
				int nextIndex = ( i + 1 ) % charaList.Count;
				if( nextIndex < 0 )
				{
					nextIndex += charaList.Count;
				}
				if( charaList[i].transform.localPosition.x > charaList[nextIndex].transform.localPosition.x )
				{
					charaList[nextIndex].transform.localPosition = new Vector3(charaList[i].transform.localPosition.x + charaWidth,
                                                                           charaList[nextIndex].transform.localPosition.y,
                                                                           charaList[nextIndex].transform.localPosition.z);
				}
			}
		}
	}

	void AutoRefinePos()
	{
		List<GameObject> charaList = CharacterObjListManager.Instance.mCharacterList;

		// The search starts at the viewport width, so if no button is that close, index 0 is kept.
		float minDistance = mViewPort.rect.width;
		int nClosestIndex = 0;
		for (int i = 0; i < charaList.Count; i++) {
			if( Mathf.Abs( mViewPort.transform.position.x - charaList[i].transform.position.x ) < minDistance )
			{
				minDistance = Mathf.Abs(mViewPort.transform.position.x - charaList[i].transform.position.x);
				nClosestIndex = i;
			}
		}

		float maxMoveSpeed = 500;
		float autoMoveSpeed = maxMoveSpeed * Time.deltaTime;
		// Moves mParent at 500 units per second toward centering the closest button, and stops
		// once the gap is within one frame's step (about 8.3 at 60 fps) instead of overshooting.
		if( ( Mathf.Abs( mViewPort.transform.position.x - charaList[ nClosestIndex ].transform.position.x ) > autoMoveSpeed ) )
		{
			if( mViewPort.transform.position.x - charaList[nClosestIndex].transform.position.x > 0 )
			{
				mParent.transform.position += new Vector3( maxMoveSpeed * Time.deltaTime , 0, 0 );
			}
			if( mViewPort.transform.position.x - charaList[nClosestIndex].transform.position.x < 0 )
			{
				mParent.transform.position -= new Vector3( maxMoveSpeed * Time.deltaTime , 0, 0 );
			}
		}
	}

	IEnumerator Animate()
	{
		Debug.Log( "Start Animate" );
		float charaWidth = mViewPort.rect.width / 3;
		List<GameObject> charas = CharacterObjListManager.Instance.mCharacterList;
        // Falls back to the first button when no id matches; if more than one matches, the last
        // match wins.
        GameObject target = charas[0];
        Debug.Log("SubstoryDataSender.characterIsSpecified" + SubstoryDataSender.characterIsSpecified);
        if (SubstoryDataSender.characterIsSpecified)
        {
            for (int i = 0; i < charas.Count; i++)
            {
                if (charas[i].GetComponent<Character>().Id == SubstoryDataSender.characterId)
                {
                    target = charas[i];
                    Debug.Log("target id = " + charas[i].GetComponent<Character>().Id);
                }
            }
        }
        else
        {
            for (int i = 0; i < charas.Count; i++)
            {
                // The saved id defaults to 1 when nothing is stored.
                if (charas[i].GetComponent<Character>().Id == PlayerPrefs.GetInt("substoryCharacterID", 1))
                {
                    target = charas[i];
                    Debug.Log("target id = " + charas[i].GetComponent<Character>().Id);
                }
            }
        }

        // Shifts the row by the target's world x; when mParent starts at x 0, this puts the target
        // at world x 0.
        mParent.transform.position = new Vector3(-target.transform.position.x, mParent.transform.position.y, 0);

        // The start point is five button widths to the left; iTween.MoveFrom animates from there
        // back to the current position.
        Vector3 targetPos = mParent.transform.position + new Vector3 ( - charaWidth * 5 , 0 , 0 );
		
		yield return 0;

		Hashtable moveHash = new Hashtable();

		moveHash.Add("position", new Vector3 ( targetPos.x, mParent.transform.position.y , 0 ));
		moveHash.Add("time" , 1f);
		moveHash.Add("delay" , 0.1f);
		moveHash.Add("easeType", iTween.EaseType.easeAtCharacterSelect);
		moveHash.Add("oncomplete", "AnimationEnd");
		moveHash.Add("oncompletetarget", mParent.gameObject);
		iTween.MoveFrom(mParent.gameObject, moveHash);
		
		yield return null;
		
		// Waits the tween's one-second duration before marking the animation as finished.
		yield return new WaitForSeconds( 1 );

		Debug.Log ("FinishedAnime");
		IsFinishedAnime = true;
        
        // When a character was specified, the buttons stay disabled and OpenScenarioAtStart drives
        // the selection.
        if(!SubstoryDataSender.characterIsSpecified)
        {
            CharacterObjListManager.Instance.SetInteractable(true);
        }
	}
}
