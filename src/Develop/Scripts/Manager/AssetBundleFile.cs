/*
 * Keeps downloaded Unity asset bundles in a static dictionary keyed by file name and loads single
 * assets out of them. downLoadByte fills the dictionary from a BundleFileRef. The Get methods look
 * a bundle up by key and load an asset named after that same key plus a fixed extension. Unload
 * and AllUnload release bundles and drop their entries. Because the state is static, every caller
 * in the process shares one set of bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;

namespace LoadAsset
{
    /// <summary>
    /// アセットバンドルファイル.
    /// </summary>
    public static class AssetBundleFile
    {
		/// <summary>The live2d moc file</summary>
		public static byte [] Live2dMocFile;

        /// <summary>
        /// アセットバンドル辞書.
        /// </summary>
        private static Dictionary<string, AssetBundleRef> dictAssetBundleRefs
            = new Dictionary<string, AssetBundleRef>();

		/// <summary>Gets the sprite.</summary>
		/// <returns>スプライト.</returns>
		/// <param name="keyName">生成するスプライト名.(_AppMain.xlsのキー一覧参照)</param>
		public static Sprite GetSprite(string keyName) {
			AssetBundleRef assetBundleRef;
			// Every getter follows the same pattern: the key selects the bundle and also names the
			// asset inside it. For example, GetSprite("title") loads "title.png" from the bundle
			// stored under "title", and an unknown key gives null.
			if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset <Sprite> (string.Format("{0}.png", keyName));
			}
			return null;
		}

		/// <summary>Gets the sprite JPG.</summary>
		/// <returns>スプライト.</returns>
		/// <param name="keyName">生成するスプライト名.(_AppMain.xlsのキー一覧参照)</param>
		public static Sprite GetSpriteJPG(string keyName) {
			AssetBundleRef assetBundleRef;
			if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				// Differs from GetSprite only in the .jpg extension. A bundle holding only the
				// .png version yields null here, as LoadAsset does when no asset matches.
				return assetBundleRef.assetBundle.LoadAsset <Sprite> (string.Format("{0}.jpg", keyName));
			}
			return null;
		}

		// <summary>Gets the texture.</summary>
		// <returns>The texture.</returns>
		// <param name="keyName">The key name.</param>
        public static Texture2D GetTexture(string keyName) {
            AssetBundleRef assetBundleRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
                return assetBundleRef.assetBundle.LoadAsset<Texture2D>(string.Format("{0}.png", keyName));
            }
            return null;
        }

		/// <summary>
		/// Jsonを取得.
		/// </summary>
		/// <returns>Jsonファイル.</returns>
		/// <param name="keyName">取得するファイル名.(_AppMain.xlsのキー一覧参照)</param>
        public static TextAsset GetJsonAsset(string keyName) {
            AssetBundleRef assetBundleRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset<TextAsset>(string.Format("{0}.json", keyName));
            }
            return null;
        }

		/// <summary>
		/// テキストアセットを取得.
		/// </summary>
		/// <returns>テキストアセット.</returns>
		/// <param name="keyName">取得するファイル名.(_AppMain.xlsのキー一覧参照)</param>
        public static TextAsset GetTextAsset(string keyName) {
            AssetBundleRef assetBundleRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset<TextAsset>(string.Format("{0}.txt", keyName));
            }
            return null;
        }

		/// <summary>
		/// バイナリデータを取得.
		/// </summary>
		/// <returns>バイナリデータ.</returns>
		/// <param name="keyName">取得するファイル名.(_AppMain.xlsのキー一覧参照)</param>
		public static TextAsset GetBytesTextAsset(string keyName) {
			AssetBundleRef assetBundleRef;
			if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset<TextAsset>(string.Format("{0}.bytes", keyName));
			}
			return null;
		}
		
		/// <summary>
		/// モデルファイル取得.
		/// </summary>
		/// <returns>モデルファイル.</returns>
		/// <param name="keyName">取得するファイル名.(_AppMain.xlsのキー一覧参照)</param>
		public static TextAsset GetMocBytesTextAsset(string keyName) {
			AssetBundleRef assetBundleRef;
			if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset<TextAsset>(string.Format("{0}.moc", keyName));
			}
			return null;
		}

		/// <summary>
		/// オーディオクリップ取得.	
		/// </summary>
		/// <returns>オーディオクリップ.</returns>
		/// <param name="keyName">取得するファイル名.(_AppMain.xlsのキー一覧参照)</param>
		public static AudioClip GetAudio(string keyName) {
			AssetBundleRef assetBundleRef;
			if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
				return assetBundleRef.assetBundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", keyName));
			}
			return null;
		}

        /// <summary>Gets the asset bundle.</summary>
        /// <returns>The asset bundle.</returns>
        /// <param name="keyName">The key name.</param>
        public static AssetBundle GetAssetBundle(string keyName) {
            AssetBundleRef assetBundleRef;
            if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef)) {
                // Returns the bundle itself, which lets callers load assets whose names do not
                // follow the key-plus-extension rule.
                return assetBundleRef.assetBundle;
            }
            return null;
        }

        public static IEnumerator downLoadByte(BundleFileRef bundle)
        {
            string keyName = bundle.fileName;

            while (!Caching.ready)
            {
                yield return null;
            }

            // The version number decides reuse: a cached copy with the same version is loaded from
            // disk, and a different version is downloaded again.
            using (var www = WWW.LoadFromCacheOrDownload(bundle.url, bundle.version))
            {
                yield return www;

                if (www.error != null)
                {
                    // The exception ends the coroutine, so a failed download adds no dictionary
                    // entry.
                    throw new Exception("WWW download:" + www.error);
                }

                AssetBundle assetBundle = www.assetBundle;
                // Indexer assignment replaces any existing entry for the same name instead of
                // throwing, as Add would.
                dictAssetBundleRefs[keyName] = new AssetBundleRef { assetBundle = assetBundle };
            }
        }

        /// <summary>Alls the unload.</summary>
        public static void AllUnload() {
            // Keys are copied first because Unload removes entries, and removing from a dictionary
            // while enumerating it would throw.
            foreach (var key in new List<string>(dictAssetBundleRefs.Keys))
            {
                Unload(key,false);
            }
        }

		/// <summary>Unloads the specified key name.</summary>
		/// <param name="keyName">The key name.</param>
		/// <param name="allObjects"> If set to <c>true</c> all objects.</param>
		public static void Unload(string keyName, bool allObjects)
        {
            // Dictionary.TryGetValue throws on a null key, so a null name returns here instead.
            if (keyName == null)
            {
                return;
            }

            AssetBundleRef assetBundleRef;

            if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef))
            {
                // With allObjects false, assets already loaded from the bundle stay usable; with
                // true, they are destroyed as well.
                assetBundleRef.assetBundle.Unload(allObjects);
                //実体を空にする
                assetBundleRef.assetBundle = null;
                dictAssetBundleRefs.Remove(keyName);
            }
        }


        /// <summary>アセットバンドル参照クラス.</summary>
        private class AssetBundleRef
        {
            /// <summary>The asset bundle.</summary>
            public AssetBundle assetBundle;
        }
    }
}
