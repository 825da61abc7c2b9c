/*
 * Lets donut marks respawn donut eaters far from every mark. A DonutEater that eats or dies calls
 * GimmickDamage with its state, which adds to the static makeEaterCounter shared by all marks. At
 * the end of a turn, the first mark to see a positive counter places that many eaters on free
 * board cells. It chooses at random among the cells farthest from all marks and leaves the counter
 * at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using GameScene.Manager;
using SimpleJSON;
using System;

namespace GameScene.Object
{
    public class DonutMark : MoveGimmick
    {
        /// <summary>
        /// Starting minimum distance from every mark for a new eater; it is lowered by one each
        /// time no cell qualifies.
        /// </summary>
        const int CAN_PUT_DISTANCE  = 7;
        /// <summary>
        /// Lowest distance tried; below it, any remaining count is dropped.
        /// </summary>
        const int MINIMUT_PUT_DISTANCE = 2;

        public Material myMaterial;
        System.Random rnd = new System.Random();
        List<Vector3> donutMarks = new List<Vector3>();
        /// <summary>
        /// Static, so eaters reported to any mark are counted together and spawned by whichever
        /// mark's EndOfTurn runs first.
        /// </summary>
        internal static int makeEaterCounter;
        /// <summary>
        /// One distance map per mark, each covering every board cell index.
        /// </summary>
        private List<int[]> distanceMapList = new List<int[]>();
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            type = data["type"].AsInt;
            spriteRenderer = GetComponent<SpriteRenderer>();
            if(spriteRenderer){spriteRenderer.sharedMaterial = myMaterial;}
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
        }

        /// <summary>
        /// Only a donutEater partner adds to the counter; other partners have no effect.
        /// </summary>
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            if (statePartner == GimmickManager.MoveGimmickState.donutEater)
            {
                addDonuteaterCounter();
            }
        }

        /// <summary>
        /// ターン終了
        /// </summary>
        public override void EndOfTurn()
        {
            if(makeEaterCounter <= 0)
            {
                return;
            }
            rebornDonutEater();
        }
        /// <summary>
        /// Donuteater生産
        /// </summary>
        void rebornDonutEater()
        {
            // Gathers the positions of all gimmicks in this mark's state.
            donutMarks.Clear();
            GimmickManager.setGimmickPlaces(donutMarks, state);
            List<int> canPutPlaceList = new List<int>();
            setDistanceMapList();
            int avgDistance = CAN_PUT_DISTANCE;
            // Thresholds 7, 6, 5, 4, 3 and 2 are tried in turn; each empty list is refilled at the
            // current threshold, which then drops, and once it would go below 2 the counter is
            // cleared. For example, with a counter of 3 and only two free cells at distance 7 or
            // more, two eaters go there and the third goes among the free cells at distance 6 or
            // more.
            while(makeEaterCounter > 0)
            {
                if(canPutPlaceList.Count == 0)
                {
                    if(avgDistance < MINIMUT_PUT_DISTANCE)
                    {
                        makeEaterCounter = 0;
                        break;
                    }
                    setCanPutPlaces(ref canPutPlaceList, avgDistance);
                    avgDistance--;
                    continue;
                }
                createDonuteater(ref canPutPlaceList);
            }
        }

        void createDonuteater(ref List<int> cantPutPlaceList)
        {
            // Picks a random candidate and then removes it, so no cell gets two eaters from one
            // list.
            int choicePlaceIdx = rnd.Next(cantPutPlaceList.Count);
            makeEaterCounter--;
            Debug.Log("DonutEater Reborn");
            GimmickManager.RegenerationGimmick(GimmickManager.reverseNumToVector3(cantPutPlaceList[choicePlaceIdx]),
                                               GimmickManager.CreateGimmickType.dounteater, true);
            cantPutPlaceList.RemoveAt(choicePlaceIdx);
        }

        void setDistanceMapList()
        {
            distanceMapList.Clear();
            for(int i = 0; i < donutMarks.Count; ++i)
            {
                int[] distanceMap = new int[GimmickManager.moveGimmicks.Length];
                // Fills distanceMap with distances from mark i, indexed like moveGimmicks.
                GimmickManager.setDistanceMap(ref distanceMap, (int)donutMarks[i].x, (int)donutMarks[i].y);
                distanceMapList.Add(distanceMap);
            }
        }

        bool setCanPutPlaces(ref List<int> canPutPlaces, int avgDistance)
        {
            setOverAvgDistancePosition(ref canPutPlaces, avgDistance);
            if(canPutPlaces.Count > 0)
            {
                return true;
            }
            return false;
        }

        void setOverAvgDistancePosition(ref List<int> canPutPlaces, int avgDistance)
        {
            for (int i = 0; i < GimmickManager.moveGimmicks.Length; ++i)
            {
                bool canPut = true;
                for(int j = 0; j < distanceMapList.Count; ++j)
                {
                    // A cell qualifies only if it is at least avgDistance from every mark.
                    if (distanceMapList[j][i] < avgDistance)
                    {
                        canPut = false;
                        break;
                    }
                }
                // Cells that are off the board or already occupied are skipped.
                if(canPut && GimmickManager.checkArea(i) && !GimmickManager.isGimmick(i))
                {
                    canPutPlaces.Add(i);
                }
            }
        }

        /// <summary>
        /// Donuteater生産用のカウンタを足す
        /// </summary>
        public void addDonuteaterCounter()
        {
            makeEaterCounter++;
        }
    }
}
