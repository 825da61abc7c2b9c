/*
 * Component that loads one Live2D character model, animates it each frame and hooks it into the
 * Utage engine. Load must run first, because until ModelData is set Update and the gizmos do
 * nothing. Each Update copies the transform into the model matrix, then applies motion, blink, lip
 * sync, expression, breath, pose and physics in a fixed order before drawing; in edit mode it only
 * samples and draws. Lip sync prefers the playing voice and falls back to text display. Once voice
 * has been used, isVoiceLypSynced blocks the text path until the next page text change clears it.
 */
using live2d;
using live2d.framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
	/// <summary>
	/// Live2Dオブジェクト
	/// </summary>
	[AddComponentMenu("Utage/Live2D/Internal/Live2DObject")]
	[RequireComponent(typeof(FadeInOut))]
	public class Live2DObject : MonoBehaviour
	{
		/// <summary>
		/// キャラクターラベルの名前を取得
		/// </summary>
		public string CharcterLabel { get; private set; }
		/// <summary>
		/// Live2Dモデル
		/// </summary>
		public Live2DModelData ModelData { get; private set; }
		public Live2DModelUnity Live2DModel { get { return ModelData.Live2DModel; } }
		public L2DEyeBlink EyeBlink { get; private set; }
		public Live2DModelLipSync LipSync { get; private set; }
		public Live2DModelBreath Breath { get; private set; }

		//キャッシュしているトランスフォーム
		public Transform CachedTransform { get; private set; }
		
		//フェードイン・フェードアウト
		FadeInOut fadeInOut;
		public FadeInOut FadeInOut { get { return fadeInOut ?? (fadeInOut = GetComponent<FadeInOut>()); } }

		//ボイスのリップシンクをしている
		bool isVoiceLypSynced = false;

		//リップシンクや、まばたきなどの設定
		Live2DSettings Settings { get { return Live2DForUtage.GetInstance().Settings; } }

		//Utage連携
		public AdvEngine Engine { get; private set; }

		//初期化（アタッチした直後）
		void Start()
		{
			FadeInOut.OnValueChanged.AddListener(OnUpdateFadeInOut);
		}

		//Live2Dモデル初期化
		internal void Load(string charcterLabel, AdvEngine engine, GraphicInfoList graphic, float pixelsToUnits)
		{
			CharcterLabel = charcterLabel;
			//UTAGEと連動
			Engine = engine;
			// Subscribing here lets OnPageTextChanged clear the voice lip sync flag for every new
			// page.
			Engine.OnPageTextChange.AddListener(OnPageTextChanged);

			ModelData = new Live2DModelData(graphic, gameObject.layer, pixelsToUnits);
			// Sounds attached to motions are routed through OnPlayMotionSound according to
			// Settings.SoundType.
			ModelData.CallbackPlaySound = OnPlayMotionSound;

			//瞬き初期化
			EyeBlink = new L2DEyeBlink();
			//リップシンク
			LipSync = new Live2DModelLipSync();
			//呼吸
			Breath = new Live2DModelBreath();


			//キャッシュしているトランスフォーム
			CachedTransform = transform;

			//最初のアイドリングのモーションをセット
			ModelData.ChangeRandomMotion(ModelData.MotionGroupNameIdle,true);
		}

		//フェードイン
		internal void FadeIn(float fadeTime)
		{
			FadeInOut.FadeIn(fadeTime);
		}

		//フェードアウト
		internal void FadeOut(float fadeTime)
		{
			FadeInOut.FadeOut(fadeTime, false);
		}


		//フェードインアウトが更新された際の処理
		void OnUpdateFadeInOut(float alpha)
		{
			Debug.LogError("Not Support");
		}

		//エフェクト用の色を設定
		internal void SetEffectColor(Color color)
		{
			if (ModelData != null)
			{
				ModelData.SetColor(color);
			}
		}

		//更新処理
		void Update()
		{
			if (ModelData == null) return;

			//ローカル座標を反映
			Live2DModel.setMatrix(CachedTransform.localToWorldMatrix  * ModelData.ModelMatrix);

			// Outside play mode the model is only sampled and drawn, so motions, blinking and lip
			// sync do not run.
			if (!UnityEngine.Application.isPlaying)
			{
				//サンプリング
				Live2DModel.update();
				//描画そのものはやる。テスト用
				Live2DModel.draw();
				return;
			}

			//モーションが終了しているか
			ModelData.UpdateMotionFinished();

			//モデル初期化
			if (ModelData.IsInit)
			{
				// Restores the parameters saved by saveParam in the previous frame before this
				// frame's motion is applied; this is skipped on the first frame.
				Live2DModel.loadParam();
			}
			// On the first frame, while IsInit is still false, the pose sets part opacities
			// without fading.
			if (ModelData.Pose != null && !ModelData.IsInit)
			{
				ModelData.Pose.initModel(Live2DModel);
			}

			//モーション更新
			ModelData.MainMotionManager.updateParam(Live2DModel);

			//モーションが終了しているか
			bool isMotionFinished = ModelData.MainMotionManager.isFinished();
			//現在のモーションはアイドルか
			bool isIdeleMotion = ModelData.IsCurrentMotionIdle;

			//まばたき
			UpdateEyeBlink(isMotionFinished, isIdeleMotion);

			//リップシンク
			UpdateLypSync(isMotionFinished, isIdeleMotion);

			//リップの更新などをModelに書き出し
			Live2DModel.saveParam();

			//モーションの設定を解除から戻す。リップシンク以上
			ModelData.ExpressionManager.updateParam(Live2DModel);							
			
			//呼吸の更新
			Breath.Update(Live2DModel, Settings, isMotionFinished,isIdeleMotion);
			
			//パーツ切り替え
			if (ModelData.Pose != null)
			{
				// The first frame uses the no-fade update so parts snap straight to their state;
				// later frames fade.
				if (!ModelData.IsInit)
				{
					ModelData.Pose.updateParamNoFade(Live2DModel);
				}
				else
				{
					ModelData.Pose.updateParamCustom(Live2DModel);
				}
			}

			//物理演算
			if (ModelData.Physics != null)
			{
				ModelData.Physics.updateParam(Live2DModel);
			}


			//更新
			Live2DModel.update();
			//描画
			Live2DModel.draw();

			// Set only after the first full frame, which switches the branches above to their
			// steady-state paths.
			ModelData.IsInit = true;
		}

		//瞬きの更新
		void UpdateEyeBlink(bool isMotionFinished, bool isIdeleMotion)
		{
			switch (Settings.EyeBlinkType)
			{
				case Live2DSettings.EyeBlink.Always:
					break;
				case Live2DSettings.EyeBlink.None:
					return;
				case Live2DSettings.EyeBlink.IdleOrMotionFinished:
					// In this mode blinking pauses only while a non-idle motion is still playing.
					if (!isMotionFinished && !isIdeleMotion) return;
					break;
				default:
					break;
			}	
			EyeBlink.updateParam(Live2DModel);
		}
		//リップシンクの更新
		void UpdateLypSync(bool isMotionFinished, bool isIdeleMotion)
		{
			if (Settings.LipSyncType == Live2DSettings.LipSync.None) return;

			//更新するか
			bool isUpdateLipSync = false;
			switch (Settings.LipSyncType)
			{
				case Live2DSettings.LipSync.Always:
					isUpdateLipSync = true;
					break;
				case Live2DSettings.LipSync.IdleOrMotionFinished:
					if (isMotionFinished || isIdeleMotion)
					{
						isUpdateLipSync = true;
					}
					break;
				case Live2DSettings.LipSync.OnlyMotionFinished:
					if (isMotionFinished)
					{
						isUpdateLipSync = true;
					}					
					break;
				default:
					break;
			}	
			if (isUpdateLipSync)
			{
				//ボイスからリップシンクを試み、だめならテキストから試みる
				if (!TryUpdateVoiceLypSync())
				{
					// Text lip sync runs only when voice lip sync did not; if it also fails, the
					// mouth is stopped below.
					isUpdateLipSync = TryUpdateTextLypSync();
				}
			}
			// Also reached when the setting's conditions on motion state are not met.
			if (!isUpdateLipSync)
			{
				//リップシンクを解除
				LipSync.StopLipSync(Live2DModel);
			}
		}

		//ボイスからのリップシンク
		bool TryUpdateVoiceLypSync()
		{
			if (!SoundManager.GetInstance().IsPlayingVoice(CharcterLabel)) return false;

			//表示していた場合のみリップシンクを行う設定だが、話しているメッセージウィンドウが別のキャラのため、切る
			switch (Settings.VoiceLipSyncType)
			{
				case Live2DSettings.VoiceLipSync.None:
					return false;
				case Live2DSettings.VoiceLipSync.OnlyInPage:
					// OnlyInPage drops lip sync while the current page belongs to another speaker,
					// even if this character's voice is playing.
					if ( Engine.Page.CharacterLabel != CharcterLabel) return false;
					break;
				default:
					break;
			}
			
			// Stays set until the next page text change, which keeps TryUpdateTextLypSync from
			// taking over when the voice ends mid-page.
			isVoiceLypSynced = true;
			// Example: a sample volume of 0.1 with the scale 5.0 gives 0.5.
			float voiceVolume = SoundManager.GetInstance().GetVoiceCurrentSamplesVolume() * Settings.VoiceLipSyncScaleVolume;
			LipSync.UpdateVoiceLipSyncParam(Live2DModel, voiceVolume, Settings.VoiceLipSyncSmoothing);
			return true;
		}

		//テキストからのリップシンク
		bool TryUpdateTextLypSync()
		{
			//ボイスでリップシンクしているなら、しない
			if (isVoiceLypSynced) return false;
			
			//話者が自分なら、テキスト表示に合わせて口パク
			if (Engine.Page.CharacterLabel == CharcterLabel && Engine.Page.IsSendChar)
			{
				// Characters with custom settings use the current lip sync word; others get the
				// generic text mouth movement at TextLipSyncSpeed.
				CustomLipSyncInfo custom = Settings.FindCustomLipSyncData(CharcterLabel);
				if (custom != null)
				{
					LipSync.UpdateTextCustomLypSyncParam(Live2DModel, Engine.Page.CurrenLipiSyncWord, custom, Settings.TextLipSyncSpeed);
				}
				else
				{
					LipSync.UpdateTextLypSyncParam(Live2DModel, Settings.TextLipSyncSpeed);
				}
				return true;
			}
			return false;
		}

		//モーション中のサウンド再生
		void OnPlayMotionSound(AssetFile sound)
		{
			if (sound == null) return;
			
			switch (Settings.SoundType)
			{
				case Live2DSettings.Sound.Voice:
					SoundManager.GetInstance().PlayVoice(CharcterLabel, sound);
					break;
				case Live2DSettings.Sound.Se:
					SoundManager.GetInstance().PlaySe(sound);
					break;
				// Ignore plays nothing.
				case Live2DSettings.Sound.Ignore:
					break;
			}
		}

		//ページのテキスト更新
		void OnPageTextChanged(AdvEngine engine)
		{
			isVoiceLypSynced = false;
		}

		//ギズモ描画
		void OnDrawGizmos()
		{
			if (ModelData == null) return;

			Gizmos.color = Color.blue;
			// The model's size is scaled by the transform's world scale so the blue box matches
			// the drawn size.
			float w = ModelData.Width * CachedTransform.lossyScale.x;
			float h = ModelData.Height * CachedTransform.lossyScale.y;
			Gizmos.DrawWireCube(CachedTransform.position, new Vector3(w,h,1));

			// Each hit area is drawn in yellow at the model's z position.
			List<Rect> rectList = ModelData.GetAllHitRects(CachedTransform.localToWorldMatrix);
			foreach (Rect r in rectList)
			{
				Gizmos.color = Color.yellow;
				Vector3 pos = new Vector3(r.center.x, r.center.y, transform.position.z);
				Vector3 size = new Vector3(r.width, r.height, 0.1f);
				Gizmos.DrawWireCube(pos, size);
			}
		}
		
		//ヒットテスト用の矩形を取得
		public bool TryGetTotalHitRect(out Rect rect)
		{
			return ModelData.TryGetTotalHitRect(CachedTransform.localToWorldMatrix,out rect);
		}

		internal bool HitTest(string partsName, Vector3 point)
		{
			return ModelData.HitTest(partsName, point, CachedTransform.localToWorldMatrix);
		}
	}
}
