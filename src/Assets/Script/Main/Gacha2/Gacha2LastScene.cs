/*
 * Builds the result screen. Set sizes and places the character, name, rarity text and two frames
 * for the screen's aspect ratio and moves them to their slide-in start points. makeLastScene then
 * loads the character sprites, eases each piece toward its destination and finally fades in the
 * rarity word. Start must record the initial positions before Set runs, and Set must run before
 * makeLastScene so the destinations exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gacha
{
    public class Gacha2LastScene : MonoBehaviour
    {
        public GameObject character;
        public GameObject charactername;
        public GameObject rareWord;
        public GameObject rareBackGround;
        public GameObject[] frame;

        public Vector3 slideinstartposition_character;
        public Vector3 slideinstartposition_charactername;
        public Vector3 slideinstartposition_flame0;
        public Vector3 slideinstartposition_flame1;
        /// <summary>
        /// Set once and never read here.
        /// </summary>
        private Vector3[] initialWordsPos = new Vector3[4];

        private Vector3 characterdestination;
        private Vector3 characternamedestination;
        private Vector3 frame0destination;
        private Vector3 frame1destination;

        /// <summary>
        /// Width divided by height, fixed in Awake. Every layout offset in Set scales with
        /// (aspectRatio - 1.78), so at 1.78 the offsets are zero.
        /// </summary>
        private float aspectRatio; //アスペクト比(画面の縦横比)格納用
        private Vector3 initialCharacterPos;
        private Vector3 initialCharacterNamePos;
        private Vector3 initialCharacterNameScale;
        private Vector3 initialWordPos;
        /// <summary>
        /// Fraction of the remaining distance covered per slidein step.
        /// </summary>
        private float setspeed = 0.2f;

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            //アスペクト比を計算　
            aspectRatio = (float)Screen.width / Screen.height;
        }
        // Use this for initialization
        void Start()
        {
            initialCharacterPos = character.transform.position;
            initialCharacterNamePos = charactername.transform.position;
            initialCharacterNameScale = charactername.transform.localScale;
            initialWordPos = rareWord.transform.position;
        }

        /// <summary>
        /// Example at aspect 2.0 (difference 0.22): character scale 1.088, character destination
        /// offset (2.62, 0.66), name offset (1.54, 0.022), rarity scale 1.132.
        /// </summary>
        public void Set()
        {
            //キャラクター画像を拡大縮小、移動
            character.transform.localScale = new Vector3(
                1 + 0.4f * (aspectRatio - 1.78f),
                1 + 0.4f * (aspectRatio - 1.78f),
                0);

            characterdestination = initialCharacterPos + new Vector3(
                3.5f - 4f * (aspectRatio - 1.78f),
                3f * (aspectRatio - 1.78f),
                0);
            //キャラクター名を拡大縮小、移動
            characternamedestination = initialCharacterNamePos + new Vector3(
                7f * (aspectRatio - 1.78f),
                0.1f * (aspectRatio - 1.78f),
                0);

            //レアリティテロップを拡大縮小、移動
            rareWord.transform.localScale = new Vector3(
                1 + 0.6f * (aspectRatio - 1.78f),
                1 + 0.6f * (aspectRatio - 1.78f),
                0);
            rareWord.transform.position = initialWordPos + new Vector3(
                1.5f * (aspectRatio - 1.78f),
                0f * (aspectRatio - 1.78f),
                0);

            //フレームSEを移動
            frame0destination = frame[0].transform.position;
            frame1destination = frame[1].transform.position;

            //移動の始点をセット
            character.transform.position = new Vector3(
                slideinstartposition_character.x,
                slideinstartposition_character.y,
                character.transform.position.z);
            charactername.transform.position = new Vector3(
                slideinstartposition_charactername.x,
                slideinstartposition_charactername.y,
                charactername.transform.position.z);
            charactername.transform.localScale = new Vector3(
                1 + 0.1f * (aspectRatio - 1.78f),
                1 + 0.1f * (aspectRatio - 1.78f),
                0);
            frame[0].transform.position = new Vector3(
                slideinstartposition_flame0.x,
                slideinstartposition_flame0.y,
                frame[0].transform.position.z);
            frame[1].transform.position = new Vector3(
                slideinstartposition_flame1.x,
                slideinstartposition_flame1.y,
                frame[1].transform.position.z);

            // Hidden here so that wordsappear can show it later.
            rareWord.SetActive(false);
        }

        //ラストシーンを作成
        public IEnumerator makeLastScene()
        {
            character.GetComponent<Image>().sprite = Gacha2LoadManager.GetCharacterImage();
            charactername.GetComponent<Image>().sprite = Gacha2LoadManager.GetCharacterName();

            // Each one-frame yield staggers the groups. The character and name start first, the
            // frames a frame later, and the rarity word after one more second.
            yield return null;

            StartCoroutine(slidein(character, characterdestination));
            StartCoroutine(slidein(charactername, characternamedestination));

            yield return null;

            StartCoroutine(slidein(frame[0], frame0destination));
            StartCoroutine(slidein(frame[1], frame1destination));

            yield return new WaitForSeconds(1.0f);
            StartCoroutine(wordsappear());

            yield return null;
        }

        /// <summary>
        /// Eases obj toward des over 100 steps of 0.02 s. Each step keeps 80% of the remaining gap,
        /// so after 100 steps about 0.8^100 of it remains.
        /// </summary>
        IEnumerator slidein(GameObject obj, Vector3 des)
        {
            for (int i = 0; i < 100; ++i)
            {
                obj.transform.position = obj.transform.position * (1 - setspeed) + des * setspeed;
                yield return new WaitForSeconds(0.02f);
            }
        }

        IEnumerator wordsappear()
        {
            Color color = new Color(1, 1, 1, 0);
            Vector3 wordSize = Vector3.zero;


            rareWord.SetActive(true);

            rareWord.GetComponent<Image>().color = color;
            // The scale set in Set is stored and then zeroed, so the word grows back to it.
            wordSize = rareWord.transform.localScale;
            rareWord.transform.localScale = Vector3.zero;

            for (int i = 0; i < 5; ++i)
            {
                // Five steps of 0.2 take alpha from 0 to 1 and the scale from zero to wordSize.
                color.a += 0.2f;
                rareWord.GetComponent<Image>().color = color;
                rareWord.transform.localScale += wordSize / 5;
                yield return new WaitForSeconds(0.02f);
            }
        }
    }
}
