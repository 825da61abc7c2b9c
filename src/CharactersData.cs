/*
 * MonoBehaviour that only exposes a public list of CharacterData for other components to use.
 */
namespace SubStorySelectScene
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CharactersData : MonoBehaviour
    {
        /// <summary>
        /// CSVファイルのキャラクタ情報
        /// </summary>
        public List<CharacterData> Characters;
    }
}
