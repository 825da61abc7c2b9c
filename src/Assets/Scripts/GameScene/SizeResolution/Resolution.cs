/*
 * Shared design size plus the reference width and ratio that subclasses compute in Start.
 */
using UnityEngine;
namespace GameScene.SizeResolution
{
    public abstract class Resolution : MonoBehaviour
    {
        protected float BaseWidth = 720;   //デザインの基準値
        protected float BaseHeight = 1280;

        protected float BaseRaito;          //算出した基準値
        protected float percentScale;       //作られた比率
    }
}
