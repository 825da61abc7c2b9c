/*
 * Junkies share a static count of traffickers still to be made. Each hit from a trafficker adds
 * one, and at end of turn a junkie spends the whole count by spawning traffickers on empty in-area
 * cells far from every junkie. A distance map is built for each junkie. Candidate cells are then
 * gathered for a threshold that starts at 7 and drops by one whenever the candidates run out, and
 * the count is cleared when none are found even at 2. Because the counter is static, the first
 * junkie whose EndOfTurn runs spends it and the others see zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object
{
    public class Junkie : MoveGimmick
    {
        const int CAN_PUT_DISTANCE = 7;
        const int MINIMUT_PUT_DISTANCE = 2;

        /// <summary>
        /// Each junkie has its own generator, used only to pick among candidate cells.
        /// </summary>
        System.Random rnd = new System.Random();
        /**麻薬中毒者(1~) */
        private List<Vector3> junkies = new List<Vector3>();
        /**移動経路マス目の配列（数字はジャンキーからの距離）*/
        private List<int[]> distanceMapList = new List<int[]>();

        [SerializeField] private ParticleSystem particle;

        public Material myMaterial;
        /// <summary>
        /// Static, so hits on any junkie add to one shared total.
        /// </summary>
        internal static int makeTraffickerCounter;
        private SpriteRenderer sp;

        static Junkie()
        {
        }

        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            this.position = pos;
            this.type = data["type"].AsInt;
            sp = GetComponent<SpriteRenderer>();
            if (sp)
                sp.sharedMaterial = myMaterial;
            this.particle.Play();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
        }

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            //トラフィッカーなら、スポーン数を1ずつ増加させる。ジャンキーが増えていく。
            Debug.Log("攻撃を食らった" + statePartner + GimmickManager.MoveGimmickState.trafficker);
            if (statePartner == GimmickManager.MoveGimmickState.trafficker)
            {
                addTrafficerCounter();
            }
        }


        public override void EndOfTurn()
        {
            //ここでトラフィッカーを増やす作業。
            Debug.Log("どれだけ作るか" + Junkie.makeTraffickerCounter);
            if (Junkie.makeTraffickerCounter <= 0) return;
            rebornTrafficker();
        }

        private void rebornTrafficker()
        {
            junkies.Clear();
            GimmickManager.setGimmickPlaces(junkies, state);
            List<int> canPutPlacesList = new List<int>();

            this.setDistanceMapList();
            int dist = CAN_PUT_DISTANCE;
            // Trace: with an empty list, cells at distance 7 or more are gathered and dist becomes
            // 6. Each later pass spawns one trafficker from the list. When the list empties it is
            // refilled at 6, then 5, down to 2. If it is still empty when dist has reached 1, the
            // count is zeroed and the loop ends.
            while (makeTraffickerCounter > 0)
            {
                if (canPutPlacesList.Count == 0)
                {
                    if (dist < MINIMUT_PUT_DISTANCE)
                    {
                        makeTraffickerCounter = 0;
                        break;
                    }
                    this.setCanPutPlaces(ref canPutPlacesList, dist);
                    dist--;
                }
                else
                {
                    this.createTrafficer(ref canPutPlacesList);
                }
            }
        }

        //トラフィッカーの作成処理
        private void createTrafficer(ref List<int> canPutPlaceList)
        {
            int rndplace = rnd.Next(canPutPlaceList.Count);
            Junkie.makeTraffickerCounter--;
            Debug.Log("トラフィッカーの作成");
            GimmickManager.RegenerationGimmick(
                GimmickManager.reverseNumToVector3(canPutPlaceList[rndplace]),
                GimmickManager.CreateGimmickType.trafficker);
            // Removing the chosen cell keeps one list from yielding the same cell twice.
            canPutPlaceList.RemoveAt(rndplace);
        }

        //ジャンキーと盤面の関係をジャンキーの数だけ計算
        private void setDistanceMapList()
        {
            distanceMapList.Clear();
            for (int i = 0; i < junkies.Count; i++)
            {
                // One slot per moveGimmicks index, the same cell numbering that checkArea,
                // isGimmick and reverseNumToVector3 receive later.
                int[] distanceMap = new int[GimmickManager.moveGimmicks.Length];
                Vector3 pos = junkies[i];
                GimmickManager.setDistanceMap(ref distanceMap, (int) pos.x, (int) junkies[i].y);
                distanceMapList.Add(distanceMap);
            }
        }

        private bool setCanPutPlaces(ref List<int> canPutPlaces, int avgDistance)
        {
            setOverAvgDistancePosition(ref canPutPlaces, avgDistance);
            if (canPutPlaces.Count > 0) return true;
            return false;
        }

        //指定した距離以上の物のみ、配列に格納
        private void setOverAvgDistancePosition(ref List<int> canPutPlaces, int avgDistance)
        {
            for (int i = 0; i < GimmickManager.moveGimmicks.Length; i++)
            {
                bool canPut = true;
                //ジャンキーから見て配置できる最低距離を満たしているかを探索する処理
                for (int jun = 0; jun < distanceMapList.Count; jun++)
                {
                    // A cell fails if it is closer than the threshold to any junkie; with no
                    // junkies listed, every cell passes this test.
                    if (distanceMapList[jun][i] < avgDistance)
                    {
                        canPut = false;
                        break;
                    }
                }

                // checkArea and isGimmick then leave out cells outside the area or already holding
                // a gimmick.
                if (canPut && GimmickManager.checkArea(i) && !GimmickManager.isGimmick(i))
                    canPutPlaces.Add(i);
            }
        }

        public void addTrafficerCounter()
        {
            Junkie.makeTraffickerCounter++;
        }
    }
}
