/*
 * Steps through the lines, one per mouse-button release, while taps are on and the bubble is
 * shown. Activate restarts from the first line and shows it, and Delete hides both the bubble and
 * the character.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルのちびキャラ
/// タップごとにセリフを進め (state)、最後のセリフのあとで finished になる
/// </summary>
public class TutorialLittleCharacter : MonoBehaviour
{
	/// <summary>タップを受け付けるか</summary>
	public bool OnOff = true;

	/// <summary>いま何番目のセリフか</summary>
	public int state;

	/// <summary>セリフを言い終えた</summary>
	public bool finished;

	/// <summary>吹き出し</summary>
	public GameObject Fukidashi;
	public Text text;

	/// <summary>セリフ</summary>
	public string[] lines;

	public void Activate()
	{
		state = 0;
		finished = false;
		gameObject.SetActive(true);
		Fukidashi.SetActive(true);
		showLine();
	}

	public void Delete()
	{
		Fukidashi.SetActive(false);
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (!OnOff || !Fukidashi.activeSelf)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			state++;
			// Once the last line has been passed, state equals lines.Length, so finished is set
			// and showLine keeps the last line on screen. For example, with 3 lines the third
			// release makes state 3.
			if (state >= lines.Length)
			{
				finished = true;
			}
			showLine();
		}
	}

	void showLine()
	{
		if (state < lines.Length)
		{
			text.text = lines[state];
		}
	}
}
