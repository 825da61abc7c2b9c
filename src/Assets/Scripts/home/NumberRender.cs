/*
 * Draws an integer with one sprite per digit, using the objects in obj as digit slots and the
 * NumberState sprite set from NumberImageRender. RenderSpriteNum hides the previous digits, splits
 * the number least significant digit first, gives slot i that digit's sprite and scale, and then
 * positions the slots by alignment. Awake caches each slot's RectTransform and Image, reads scale
 * and width from the first slot, and renders 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using torretroLib;

namespace home
{
    //何か所かで使う数字の画像を順番に表示するやつ
    public class NumberRender : MonoBehaviour
    {
        [SerializeField]
        private NumberState numberState;

        [SerializeField]
        private RenderAdjustment adjustState = RenderAdjustment.Center;

        [SerializeField]
        private Transform parent = null;

        [SerializeField]
        private GameObject[] obj = null;

        /// <summary>
        /// Indexed by digit value, so the set needs ten sprites.
        /// </summary>
        Sprite[] sp = new Sprite[10];

        private List<RectTransform> rectTrans = new List<RectTransform>();

        private List<Image> imageNum = new List<Image>();

        private List<int> num = new List<int>();

        /// <summary>
        /// X position of each digit currently shown, kept so init can reset those slots before the
        /// next render.
        /// </summary>
        private List<float> digitPos = new List<float>();

        private float numScale;

        private float width;

        private float harfWidth;

        private int digits;

        private int objCount;

        void Awake()
        {
            sp = NumberImageRender.Instance.GetSprites(numberState);
            objCount = obj.Length;

            if (rectTrans.Count == 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    obj[i].transform.SetParent(parent);

                    rectTrans.Add(obj[i].GetComponent<RectTransform>());

                    imageNum.Add(obj[i].GetComponent<Image>());

                    if (i != 0)
                    {
                        rectTrans[i].localScale = Vector2.zero;
                    }
                }

                numScale = rectTrans[0].localScale.x;

                width = rectTrans[0].rect.width;

                harfWidth = width / 2;
            }

            RenderSpriteNum(0);
        }

        // Use this for initialization
        void Start()
        {
 
        }
        
        /// <summary>
        /// Needs at least as many objects in obj as the number has digits.
        /// </summary>
        public void RenderSpriteNum(int num)
        {
            init();
            ImageNum(num);
            createData();
        }

        void init()
        {
            num.Clear();
            for (int i = 0 ; i < digits; i++)
            {
                    rectTrans[i].localScale = Vector2.zero;
                rectTrans[i].anchoredPosition3D = new Vector3(-digitPos[i], 0, 0);
            }
            digitPos.Clear();
        }

        void ImageNum(int num)
        {
            digits = 0;

            // Zero still gets one digit. Example: 305 gives num [5, 0, 3] with digits 3.
            if (num == 0)
            {
                digits++;
                this.num.Add(0);
            }
            while (num != 0)
            {
                int digit = num % 10;
                this.num.Add(digit);
                num = num / 10;

                digits++;
            }
        }

        void createData()
        {
            // These one-element arrays act as mutable cells that centerAdjust and adjust update
            // across iterations.
            float[] cnt = new float[1] { 0 };
            float[] digitsPosMax = new float[1] { ( digits - 1 ) * harfWidth };

            for (int i = 0; i < digits; i++)
            {
                // Digit 1 is drawn 0.2 narrower than the other digits.
                if (num[i] == 1)
                {
                    rectTrans[i].localScale = new Vector2(numScale - 0.2f, numScale);
                }
                else
                {
                    rectTrans[i].localScale = new Vector2(numScale, numScale);
                }
                imageNum[i].sprite = sp[num[i]];
                if (adjustState == RenderAdjustment.Center)
                {
                    centerAdjust(digitsPosMax, cnt, i);
                }
                else
                {
                    adjust(digitsPosMax, cnt, i, adjustState);
                }

                digitPos.Add(digitsPosMax[0]);
            }
            setTransform();
        }

        void adjust(float[] digitsPosMax, float[] cnt, int i, RenderAdjustment state)
        {
            if (state == RenderAdjustment.Left)
            {
                // Left places the most significant digit at 0 with the lower digits to its right,
                // so with width w and 3 digits the slots go to 2w, w, 0. Any other state places
                // the least significant digit at 0 with the higher digits to its left: 0, -w, -2w.
                digitsPosMax[0] = width * (digits - i - 1);
            }
            else
            {
                digitsPosMax[0] = -width * i;
            }
        }

        void centerAdjust(float[] digitsPosMax, float[] cnt, int i)
        {
            // Starts at (digits-1) half-widths and moves one width per digit after the first,
            // which centres the row; with 3 digits the positions are w, 0, -w. The guard skips the
            // modulo for a single digit, which would otherwise divide by zero.
            digitsPosMax[0] -= cnt[0] * width;

            if (digits - 1 != 0)
            {
                cnt[0] += (i % (digits - 1) == 0 ? 1 : 0);
            }
        }

        void setTransform()
        {
                for (int i = 0; i < digits; i++)
                {
                    rectTrans[i].anchoredPosition3D = new Vector3(digitPos[i], 0, 0);
                }
            
        }

    }
}
