/*
 * Static helpers that map a base name to a sprite. Most append a suffix and look it up with
 * AssetBundleFile.GetSprite; SubSkillName and KizunaNumber load from Resources folders instead.
 * For example, Card("x") looks up "x_iconl".
 */
using UnityEngine;
using DataManager;

namespace PartySelectScene {
	public class ResourceManager : MonoBehaviour {
		static public Sprite CharacterName (string s) {
			return null;
		}
		
		static public Sprite CharacterIcon (string s) {
			return LoadAsset.AssetBundleFile.GetSprite(s+"_icons");
		}
		
		static public Sprite SubSkillName (string s) {
			// Resources.Load returns null when the path does not exist, and the as cast also gives
			// null for a non-sprite asset.
			return Resources.Load("SkillName/"+s+"_puzzle", typeof(Sprite)) as Sprite;
		}
		
		static public Sprite LeaderSkillName (string s) {
			return LoadAsset.AssetBundleFile.GetSprite(s);
		}
		
		static public Sprite SkillIcon (string s ) {
			return LoadAsset.AssetBundleFile.GetSprite (s);
		}
		
		static public Sprite Bigcard (string s) {
			return LoadAsset.AssetBundleFile.GetSprite(s+"_card");
		}
		
		static public Sprite Card (string s) {
			return LoadAsset.AssetBundleFile.GetSprite(s+"_iconl");
		}
		
		static public Sprite cardName (string s) {
			return LoadAsset.AssetBundleFile.GetSprite(s+"_iconl_name");
		}

		static public Sprite KizunaNumber (int i) {
			return Resources.Load("ForCardLevelNumber/"+i, typeof(Sprite)) as Sprite;
		}
	}
}
