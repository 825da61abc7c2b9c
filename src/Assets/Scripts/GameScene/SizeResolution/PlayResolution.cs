/*
 * On Start, shrinks x and y equally when the screen is narrower than 720:1280 at its height; wider
 * screens keep their scale.
 */
using UnityEngine;
namespace GameScene.SizeResolution
{
    public class PlayResolution : Resolution
    {
        Transform myTransform;

        #region PublicMethod

        #endregion PublicMethod

        #region UnityMethod

        // Use this for initialization
        void Start()
        {
            myTransform = transform;
            setScale();
        }

        #endregion UnityMethod

        #region PrivateMethod

        void setScale()
        {
            BaseRaito = BaseWidth / BaseHeight * Screen.height; //基準解像度から基準値算出
            percentScale = Screen.width / BaseRaito;//比率を出す。

            // For 720x1600 the reference width is 900, giving 0.8, so both axes become 80 percent;
            // a ratio of 1 or more never enlarges.
            if (percentScale < 1.0f)
            {
                myTransform.localScale = new Vector3(myTransform.localScale.x * percentScale, myTransform.localScale.y * percentScale, 1);
            }
        }

        #endregion PrivateMethod

        #region PublicMethod

        #endregion PublicMethod
    }
}
