/*
 * Base for grid gimmicks: holds the ID, hit points, target count, type and boss flag that
 * subclasses set, plus cached components and a sound-effect array. LoadSECo fills that array from
 * Resources one clip at a time and reports each index through a callback. LoadSE instead reads a
 * clip from a cached asset bundle file.
 */
using UnityEngine;
using System.Collections;
using GameScene.Controller;
using GameScene.Manager;
using GameScene.Particle;
using multi;
using torretroLib;
using SimpleJSON;
using System.Collections.Generic;
using System;
using GameScene.UI;
using GameScene.Object;
using UnityEngine.Events;

namespace GameScene.Object
{
	/* ギミックの親
	 * <param> GimmickID, GimmickType
	 * <func> LoadSECo, LoadSE
	 */
	public abstract class Gimmick : GridObject 
	{	
		protected int id;
		public int ID { get { return id; } set { id = value; } }

        public int hp { get; protected set; }	// 攻略に必要なダメージ数
        public int target { get; protected set; }	// 攻略判定。解消系はターン経過、破壊系はターゲット数にリンク

        // 持たなくてもいいけど。あると便利なやつ
        protected bool end1;	// 固定ギミック、始めの一回だけ通る処理で使う
        protected int type;
        public int Type { get { return type; } }
        protected bool boss;	// ボスかどうか
        public bool Boss { get { return boss; } set { boss = value; }} 

        // コンポーネント
        protected Animation anim;
        protected Animator animator;
        protected AudioSource audioSource;
        protected PieceController control;
        protected GridManager grid;
        protected GimmickManager gimmickMana;
        public List<Sprite> mySprites = null;
		protected SpriteRenderer spriteRenderer;

		protected AudioClip[] gimmickSE;

		// SE読み込みチェック
		public System.Collections.IEnumerator LoadSECo(string gimmickName, string[] filename, UnityAction<int> loadFinish)
		{	
			// Reallocated to the name count on each call, so clips from an earlier call are
			// dropped.
			gimmickSE = new AudioClip[filename.Length];
			for (int i = 0; i < filename.Length; i++)
			{
		        AudioClip audio = (AudioClip)Resources.Load("Audio/se/" + filename[i], typeof(AudioClip));
		        yield return audio;
				gimmickSE[i] = audio;

			    // The callback receives each index after its clip is stored, running from 0 to
			    // filename.Length - 1.
			    loadFinish(i);

			}
		}

		// SE読み込み
		private System.Collections.IEnumerator LoadSE(string filename, string gimmickName = "")
		{	
			AudioClip se = null;		            
			// Loads the asset named filename plus .mp3 from the cached bundle, then unloads the
			// bundle with false so the clip stays usable. The final yielded value is the clip, or
			// null if the bundle failed to load.
			using (WWW www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + filename))
        	{
            	yield return www;
            	AssetBundle bundle = www.assetBundle;
            	if (bundle != null)
            	{
                	se = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3",filename));
                	bundle.Unload(false);

        			Debug.Log("<color=\"green\">" + gimmickName + ": SE Load Succeed</color>");
            	}
            	else
            	{
                	Debug.LogError(gimmickName + ": SE Load Failed :" + filename);
            	};
            	yield return se;
        	}
		}
	}
}
