/*
 * Registers the BundleFileManager prefab builder and the Splash, DLSplash and Movie scene
 * builders; each scene lambda creates its root object and components only when invoked. DLSplash
 * loads "BundleFileManager" through Resources.Load, the name the prefab builder is registered
 * under, and instantiates it.
 */
using UnityEngine;
using UnityEngine.StandIn;
using multi;
using LoadAsset;

namespace Boot
{
	/// <summary>The Splash, DLSplash and Movie scenes, and the BundleFileManager prefab.</summary>
	public static class SplashScenes
	{
		public static void Register()
		{
			Engine.Prefab("BundleFileManager", go => go.AddComponent<BundleFileManager>());
			Engine.RegisterScene("Splash", () =>
			{
				GameObject splash = GameStart.Obj("Splash", null);
				splash.AddComponent<AudioSource>();
				// Two voice clips, splash_0 and splash_1.
				GameStart.SetField(splash.AddComponent<Splash>(), "Voice", new AudioClip[] {
					Resources.Load<AudioClip>("Audio/voice/splash_0"), Resources.Load<AudioClip>("Audio/voice/splash_1") });
			});
			Engine.RegisterScene("DLSplash", () =>
			{
				GameStart.Obj("DLSplash", null).AddComponent<DLSplash>();
				Object.Instantiate(Resources.Load<GameObject>("BundleFileManager"));
			});
			Engine.RegisterScene("Movie", () =>
			{
				GameObject movie = GameStart.Obj("Movie", null);
				MediaPlayerCtrl media = movie.AddComponent<MediaPlayerCtrl>();
				MovieManager manager = movie.AddComponent<MovieManager>();
				// The movie manager gets the MediaPlayerCtrl on the same object.
				GameStart.SetField(manager, "scrMedia", media);
				GameStart.AddButton("MovieStartButton", movie.transform, manager.StartMovie);
			});
		}
	}
}
