/*
 * Serializable record of one gacha draw result, read from a JSON node. The constructor fills the
 * id, rarity, the line and wave file names, and the overlap flag.
 */
using SimpleJSON;
using System;

namespace Gacha
{
    [Serializable]
    public class Result
    {
        public int    ID;
        public int    Rarity;
        public string LinesFile;
        public string WaveFile;
        public int IsOverlap;
        /// <summary>
        /// Not read from the JSON; it stays 0 until a caller sets it.
        /// </summary>
        public int indexOfCardList;

        public Result(JSONNode data)
        {
            ID   = data["id"].AsInt;
            Rarity = data["rarity"].AsInt;
            // The JSON node is converted to a string here; the file name fields have no
            // AsInt-style accessor.
            LinesFile = data["linesFile"];
            WaveFile = data["waveFile"];
            IsOverlap = data["isOverlap"].AsInt;

        }
    }
}
