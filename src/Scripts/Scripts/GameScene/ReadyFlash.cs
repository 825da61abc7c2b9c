/*
 * Pulses the attached Image's alpha between 0.5 and 1 by stepping an angle 3 degrees per frame; at
 * 90 degrees alpha is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyFlash : MonoBehaviour 
{
	float angle;
	Image img;
	
	
	void Awake()
	{
		angle=0;
		img=this.GetComponent<Image>();
	}
	
	void Update () 
	{
		if(!img){return;}
		angle+=3f;
		if(angle>360){angle=0;}
		float alpha=Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad*angle)*0.5f)+0.5f;
		Color color=new Color(1f,1f,1f,alpha);
		img.color=color;
	}
}
