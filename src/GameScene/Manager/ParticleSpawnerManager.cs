/*
 * Plays pooled particle effects along a curve. ScoreGaugeToMove takes the front effect of
 * EffectBox, plays it under parent and starts its Beizer path through the piece and two waypoints.
 * It then appends the effect to the back, so the effects are used in rotation.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using GameScene.Utility;
using GameScene.Object;

namespace GameScene.Manager
{
    public class ParticleSpawnerManager : MonoBehaviour {
        public static ParticleSpawnerManager particle;
        public Transform parent;

        GameObject clashEffect;
        public List<GameObject> EffectBox = new List<GameObject>();

        void Awake () {
            particle = this;
        }
        public void ScoreGaugeToMove(GameObject piece, GameObject wayPoint, GameObject wayPoint1) {

            // When the list is empty, the effect taken last time is reused.
            if(EffectBox.Count > 0) {
                clashEffect = EffectBox[0];
                EffectBox.RemoveAt(0);
            } 

            clashEffect.GetComponent<ParticleSystem> ().Play ();
            clashEffect.transform.SetParent (parent.transform, false);
            clashEffect.GetComponent<Beizer> ().StartBeizer (piece,wayPoint,wayPoint1);

            EffectBox.Add(clashEffect);
        }
    }
}
