/*
 * Two static lookups, keyed by a string, that return null whatever they are given.
 */
using UnityEngine;


public class HomeResourceManager : MonoBehaviour {

	public static AudioClip HomeBGM (string s,  ref AudioSource source)
	{
		return null;
	}

	public static Sprite EventBannerSprite (string s)
	{
		return null;
	}
}
