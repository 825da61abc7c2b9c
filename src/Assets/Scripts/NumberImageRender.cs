/*
 * Scene-persistent singleton holding the digit sprite sets for cost, count and heart numbers,
 * looked up by NumberState.
 */
using UnityEngine;
using System.Collections.Generic;
using torretroLib;

namespace home
{
    //数ヶ所で使う数字の画像すべて
    public class NumberImageRender : SingletonMonoBehaviour<NumberImageRender>
    {
        [SerializeField]
        private Sprite[] costNumber;  //hintを使うために必要なクリスタルの数

        [SerializeField]
        private Sprite[] countNumber;
       
        [SerializeField]
        private Sprite[] heartNumber;

        private Dictionary<NumberState, Sprite[]> number = new Dictionary<NumberState, Sprite[]>();

        void Awake()
        {
            if (this != SingletonMonoBehaviour<NumberImageRender>.Instance)
            {
                // A second copy removes only this component, not its GameObject.
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);

            number.Add(NumberState.Cost, costNumber);
            number.Add(NumberState.Count, countNumber);
            number.Add(NumberState.Heart, heartNumber);
        }

        public Sprite[] GetSprites(NumberState sprites)
        {
            // Throws KeyNotFoundException until Awake has filled the dictionary, so callers
            // reading it from their own Awake need this Awake to run first.
            return number[sprites];
        }
    }
}
