using UnityEngine;
using live2d.framework;

namespace Utage
{
	/// <summary>
	/// Live2DForUtageの設定クラス
	/// </summary>
	[System.Serializable]
	public class Live2DSettings
	{
		/// <summary>
		/// Unity stores these enums as their integer values, so inserting or reordering members
		/// changes existing saved settings. The same applies to every enum in this class.
		/// </summary>
		public enum EyeBlink
		{
			Always,				//常にまばたき
			None,				//まばたきしない
			IdleOrMotionFinished, //アイドリングモーション実行中か、再生が終了してるならまばたきする
		}
		
		public enum LipSync
		{
			Always,				//常に口パク
			None,				//口パクしない
			IdleOrMotionFinished, //アイドリングモーション実行中か、再生が終了してるなら口パク
			OnlyMotionFinished,	//モーションの再生が終了してるなら口パク
		}

		//ボイスに合わせたリップシンクの設定
		public enum VoiceLipSync
		{
			Always,				//常に口パク
			None,				//口パクしない
			OnlyInPage,			//話者が自分のページのみ口パク
		}

		//モーションからの呼吸のパラメータを取得
		public enum Breath
		{
			Always,				//常に取得
			None,				//取得しない
			/// <summary>
			/// Unlike IdleOrMotionFinished, this mode does not take breath while the idle motion is
			/// playing.
			/// </summary>
			MotionFinished,		//モーションの再生が終了している場合は取得。アイドリングでは取得しない。
			IdleOrMotionFinished, //アイドリングモーション実行中か、再生が終了してるなら取得。
		}
		
		//サウンドの設定
		public enum Sound
		{
			Ignore,				//無視
			Voice,				//音声モードで設定
			Se,					//SEモードで設定
		}
		
		//レンダリング設定
		public enum RenderType
		{
			Simple, //シンプルな設定
			RenderTexture, //高品質設定(RenderTextureの使用)
		}

		/// <summary>
		/// モーション中のサウンドタイプ
		/// </summary>
		public Sound SoundType { get { return soundType; } }
		/// <summary>
		/// The fields are serialized for the inspector. The properties are read-only so code cannot
		/// change settings at runtime.
		/// </summary>
		[SerializeField]
		Sound soundType;

		/// <summary>
		/// まばたきの設定
		/// </summary>
		public EyeBlink EyeBlinkType { get { return eyeBlink; } }
		[SerializeField]
		EyeBlink eyeBlink;
		
		/// <summary>
		/// 呼吸のモーションからの設定
		/// </summary>
		public Breath BreathType { get { return breath; } }
		[SerializeField]
		Breath breath;

		/// <summary>
		/// 呼吸のフェードインの時間
		/// </summary>
		public float BreathFadeInTime { get { return breathFadeInTime; } }
		[SerializeField]
		float breathFadeInTime = 0.2f;

		/// <summary>
		/// 呼吸のフェードアウトの時間
		/// </summary>
		public float BreathFadeOutTime { get { return breathFadeOutTime; } }
		[SerializeField]
		float breathFadeOutTime = 0.2f;
		
		/// <summary>
		/// リップシンクの設定
		/// </summary>
		public LipSync LipSyncType { get { return lipSync; } }
		[SerializeField]
		LipSync lipSync;

		/// <summary>
		/// テキスト読み上げに合わせてリップシンクを行うスピード
		/// </summary>
		public float TextLipSyncSpeed { get { return textLipSyncSpeed; } }
		/// <summary>
		/// Passed as the speed to the text lip sync calls. The same value is used for default and
		/// custom lip sync.
		/// </summary>
		[SerializeField]
		float textLipSyncSpeed = 4.0f;

		/// <summary>
		/// ボイスにあわせてリップシンク行う設定
		/// </summary>
		public VoiceLipSync VoiceLipSyncType { get { return voiceLipSync; } }
		[SerializeField]
		VoiceLipSync voiceLipSync;

		/// <summary>
		/// ボイスにあわせたリップシンクのボリュームの倍率
		/// </summary>
		public float VoiceLipSyncScaleVolume { get { return voiceLipSyncScaleVolume; } }
		/// <summary>
		/// Multiplies the raw voice sample volume before it drives the mouth. See the example in
		/// Live2DObject.
		/// </summary>
		[SerializeField]
		float voiceLipSyncScaleVolume = 5.0f;

		/// <summary>
		/// ボイスにあわせたリップシンクを滑らかにするか
		/// </summary>
		public bool VoiceLipSyncSmoothing { get { return voiceLipSyncSmoothing; } }
		[SerializeField]
		bool voiceLipSyncSmoothing = true;

		/// <summary>
		/// リップシンク用のカスタマイズ設定
		/// </summary>
		CustomLipSyncInfo[] customLipSyncDataTbl = new CustomLipSyncInfo[0];
		//キーで検索
		internal CustomLipSyncInfo FindCustomLipSyncData(string key)
		{
			// Linear search. The first entry whose modelName equals the key wins, and null sends
			// the caller to the default text lip sync.
			foreach (var data in customLipSyncDataTbl)
			{
				if (data.modelName == key)
				{
					return data;
				}
			}
			return null;
		}
	}
}
