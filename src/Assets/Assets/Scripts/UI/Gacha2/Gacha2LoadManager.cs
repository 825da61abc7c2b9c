/*
 * Static name-keyed tables hold the sprites and voice clips for the gacha screens. Most getters
 * build a key from the current character name or a card's system name plus a fixed suffix and
 * index a table, so the tables must be filled before those getters run. The sound-effect and
 * prefab getters instead load from Resources on each call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    public class Gacha2LoadManager : MonoBehaviour
    {
        /// <summary>
        /// The tables are static, so their contents outlive any single instance; a key that is
        /// absent makes the matching getter throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Sprite> CardIconl = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> CardIconlName = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> CardCutin = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> CutinName = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> CharaLine = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> KikyuImg = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> GachaTamaImg = new Dictionary<string, Sprite>();
        public static Dictionary<string, AudioClip> WaveFile = new Dictionary<string, AudioClip>();

        public static Sprite GetCharacterImage()
        {
            // A current name "abc" reads the key "abc_cutin".
            return CardCutin[Gacha2Manager.currentCharacterName + "_cutin"];
        }

        public static Sprite GetCharacterName()
        {
            return CutinName[Gacha2Manager.currentCharacterName + "_name"];
        }

        public static Sprite GetCharacterLine(string fileName)
        {
            return CharaLine[fileName + "_lines"];
        }

        public static Sprite GetPartySprite(int id)
        {
            // The card is looked up by id, and its SystemName plus "_iconl" forms the key.
            return CardIconl[Gacha2PartyManager.GetCardFromId(id).SystemName + "_iconl"];
        }

        public static Sprite GetPartyNameSprite(int id)
        {
            return CardIconlName[Gacha2PartyManager.GetCardFromId(id).SystemName + "_iconl_name"];
        }

        public static Sprite GetGachaTama(string fileName)
        {
            return GachaTamaImg[fileName];
        }

        public static AudioClip GetCharacterVoice(string waveFileName)
        {
            return WaveFile[waveFileName];
        }

        public static AudioClip GetSystemSE(string fileName)
        {
            // Resources.Load returns null when no clip exists at this path.
            return Resources.Load<AudioClip>("Audio/Gacha/" + fileName);
        }

        public static Sprite GetKikyuu() 
        {
            // The integer overload excludes the upper bound, so rand is 0 to 5 and kikyuID needs
            // at least six entries.
            int rand = Random.Range(0, 6);
            return KikyuImg[Gacha2Manager.kikyuID[rand]];
        }

        public static GameObject GetPrefab(string name)
        {
            return (GameObject)Resources.Load("Prefabs/" + name);
        }
    }
}
