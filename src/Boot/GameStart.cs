/*
 * Boots the program. Main calls Setup, which registers each scene family's builders and passes
 * BuildPersistent to Engine.Build. Main then routes typed scene commands through Load, loads the
 * first scene and hands the console streams to Player.Run. Load treats a second word as a stage
 * number, written into the shared stage data before the scene name is loaded. BuildPersistent and
 * BuildErrorWindow assemble the data manager, the audio groups, the loading and error windows, the
 * load cover and the number renderer as object trees. They use Obj, AddButton and SetField, which
 * the other builders call too.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.StandIn;
using multi;
using home;
using LoadAsset;

namespace Boot
{
	/// <summary>The start: what the first scene holds (the persistent objects), the scenes' builders, then the player.</summary>
	public static class GameStart
	{
		static void Main(string[] args)
		{
			// Setup comes first so the scene builders are registered before the first Load names a
			// scene.
			Setup();
			// Each typed line is split on spaces and goes through the same Load as the command
			// line, so the command Game 3 does what the arguments Game 3 do.
			Engine.SceneCommand = line => Load(line.Split(' '));
			// With no arguments the program starts at Splash; with the arguments Game 4 it sets
			// stage 4 and then loads Game.
			Load(args.Length > 0 ? args : new[] { "Splash" });
			Player.Run(Console.In, Console.Out);
		}

		/// <summary>`Game N` plays stage N, entered as from the map; any other name loads that scene.</summary>
		static void Load(string[] words)
		{
			if (words.Length > 1)
			{
				// int.Parse throws a FormatException when the second word is not a number, so a
				// malformed command stops here before any scene loads.
				SceneDataManager.Instance.StageData.stageID = int.Parse(words[1]);
				// Puzzle data left from an earlier stage is cleared together with setting the new
				// stage number.
				SceneDataManager.Instance.StageData.puzzleData = null;
			}
			Engine.LoadScene(words[0]);
		}

		/// <summary>Registers the scenes and prefabs and makes the persistent objects (tests call it after Engine.Reset).</summary>
		public static void Setup()
		{
			SplashScenes.Register();
			HomeScenes.Register();
			GachaScenes.Register();
			MapScenes.Register();
			PartySelectScenes.Register();
			StoryScenes.Register();
			GameScenes.Register();
			Engine.Build(BuildPersistent);
		}

		/// <summary>A new GameObject under parent.</summary>
		public static GameObject Obj(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name);
			// A null parent leaves the object at the scene root; passing false to SetParent keeps
			// its local position, rotation and scale rather than its world ones.
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>A UI button under parent whose click calls onClick (an inspector binding).</summary>
		public static Button AddButton(string name, Transform parent, params UnityEngine.Events.UnityAction[] onClick)
		{
			Button button = Obj(name, parent).AddComponent<Button>();
			// Listeners are added in the order given, so a click runs them in that order; with no
			// actions the button does nothing.
			foreach (UnityEngine.Events.UnityAction action in onClick) button.onClick.AddListener(action);
			return button;
		}

		static void BuildPersistent()
		{
			// The data manager's object is the parent of the persistent windows and the audio
			// manager below, while the load manager and number renderer are separate top-level
			// objects.
			SceneDataManager sdm = Obj("SceneDataManager", null).AddComponent<SceneDataManager>();
			Transform root = sdm.transform;
			sdm.GameData = ScriptableObject.CreateInstance<GameDataManager>();
			sdm.GameData.Path = NetworkManager.ServerURL + "assets/";
			// the download list: every bundle the server has (its index, one name a line); none when it does not answer
			WWW list = new WWW(sdm.GameData.Path);
			// SpinUntil blocks for at most 2000 ms; if the request is not done by then or reports
			// an error, no bundle is added, and otherwise each line becomes one entry with version
			// 1 and the line as both file name and path.
			if (System.Threading.SpinWait.SpinUntil(() => list.isDone, 2000) && list.error == null)
				foreach (string name in list.text.Split('\n')) sdm.GameData.BundleFile.Add(new BundleFileRef { version = 1, fileName = name, filePath = name });
			sdm.AudioMaster = new AudioMixer("AudioMaster", "BGM", "SE", "Voice");
			// Each lookup takes the first match among the groups the mixer was created with on the
			// line above.
			sdm.BGMMix = sdm.AudioMaster.FindMatchingGroups("BGM")[0];
			sdm.SEMix = sdm.AudioMaster.FindMatchingGroups("SE")[0];
			sdm.VoiceMix = sdm.AudioMaster.FindMatchingGroups("Voice")[0];
			sdm.nowloadWin = Obj("NowLoading", root).AddComponent<NowLoadingCtrl>();
			sdm.downloadWin = Obj("DownLoading", root).AddComponent<NowLoadingCtrl>();
			// Only the download window gets these three frames; the loading window's content is
			// not set here.
			sdm.downloadWin.nowLoadingContent = new string[] { "Downloading.", "Downloading..", "Downloading..." };
			sdm.checkError = Obj("GameErrorProcess", root).AddComponent<GameErrorProcess>();
			sdm.ErrorWindow = BuildErrorWindow(root);
			// The quit window and its inner panel both start inactive, and the two buttons sit on
			// the panel.
			sdm.QuitWindow = Obj("QuitWindow", root, false).AddComponent<ApplicationQuitWin>();
			sdm.QuitWindow.win = Obj("win", sdm.QuitWindow.transform, false).AddComponent<WindowAnimation>();
			AddButton("QuitYes", sdm.QuitWindow.win.transform, sdm.QuitWindow.QuitButton);
			AddButton("QuitNo", sdm.QuitWindow.win.transform, sdm.QuitWindow.CancelButton);

			SceneLoadManager loader = Obj("SceneLoadManager", null).AddComponent<SceneLoadManager>();
			loader.loadingCover = Obj("LoadingCover", loader.transform).AddComponent<CanvasGroup>();
			// The cover starts fully opaque.
			loader.loadingCover.alpha = 1f;
			Transform cover = loader.loadingCover.transform;
			// Six loading components sit under the cover, one of each type.
			Obj("Yui", cover).AddComponent<YuiLoading>();
			Obj("Imaoji", cover).AddComponent<ImaojiLoading>();
			Obj("Seki", cover).AddComponent<SekiLoading>();
			Obj("Watabe", cover).AddComponent<WatabeLoading>();
			Obj("Natsume", cover).AddComponent<NatsumeLoading>();
			Obj("Aoyama", cover).AddComponent<AoyamaLoading>();

			Obj("GameAudioManager", root).AddComponent<GameAudioManager>();

			NumberImageRender numbers = Obj("NumberImageRender", null).AddComponent<NumberImageRender>();
			// Each field gets ten sprites loaded as number/<kind>_<digit>, set by name through
			// SetField.
			SetField(numbers, "costNumber", Digits("cost"));
			SetField(numbers, "countNumber", Digits("count"));
			SetField(numbers, "heartNumber", Digits("heart"));
		}

		/// <summary>
		/// Builds the error window with six panels (win, apiWin, netWin, mainteWin, seriousWin and
		/// timeoutWin), each created inactive while the window object itself stays active; texts
		/// and buttons go under their own panel, and the retry and quit buttons call ErrorWindow's
		/// methods directly.
		/// </summary>
		static ErrorWindow BuildErrorWindow(Transform parent)
		{
			ErrorWindow ew = Obj("ErrorWindow", parent).AddComponent<ErrorWindow>();
			Transform t = ew.transform;
			ew.win = Obj("win", t, false).AddComponent<WindowAnimation>();
			ew.errorText = Obj("errorText", ew.win.transform).AddComponent<Text>();
			ew.OKButton = Obj("OKButton", ew.win.transform).AddComponent<ButtonAnimation>();
			ew.apiWin = Obj("apiWin", t, false).AddComponent<WindowAnimation>();
			ew.apiText = Obj("apiText", ew.apiWin.transform).AddComponent<Text>();
			ew.apiBackButton = Obj("apiBackButton", ew.apiWin.transform).AddComponent<ButtonAnimation>();
			AddButton("apiRetryButton", ew.apiWin.transform, ew.APIErrorRetryButton);
			ew.netWin = Obj("netWin", t, false).AddComponent<WindowAnimation>();
			ew.netErrorText = Obj("netErrorText", ew.netWin.transform).AddComponent<Text>();
			ew.NetBackButton = Obj("NetBackButton", ew.netWin.transform).AddComponent<ButtonAnimation>();
			AddButton("NetRetryButton", ew.netWin.transform, ew.NetWorkRetryButton);
			ew.mainteWin = Obj("mainteWin", t, false).AddComponent<WindowAnimation>();
			Obj("mainteText", ew.mainteWin.transform).AddComponent<Text>().text = "メンテナンス中です";
			AddButton("mainteQuitButton", ew.mainteWin.transform, ew.QuitAction);
			ew.seriousWin = Obj("seriousWin", t, false).AddComponent<WindowAnimation>();
			AddButton("seriousQuitButton", ew.seriousWin.transform, ew.QuitAction);
			ew.timeoutWin = Obj("timeoutWin", t, false).AddComponent<WindowAnimation>();
			Obj("timeoutText", ew.timeoutWin.transform).AddComponent<Text>().text = "通信がタイムアウトしました";
			// The timeout retry first runs the panel's close animation and then the network retry,
			// in listener order.
			AddButton("TimeOutRetryButton", ew.timeoutWin.transform, ew.timeoutWin.WindowCloseAnimation, ew.NetWorkRetryButton);
			return ew;
		}

		/// <summary>Ten blank digit sprites (missing art).</summary>
		static Sprite[] Digits(string kind)
		{
			Sprite[] digits = new Sprite[10];
			// For kind cost the paths are number/cost_0 to number/cost_9, so index i holds digit
			// i.
			for (int i = 0; i < 10; i++) digits[i] = Resources.Load<Sprite>("number/" + kind + "_" + i);
			return digits;
		}

		/// <summary>Sets a private serialized field, as the scene file would.</summary>
		public static void SetField(object target, string field, object value)
		{
			// Only instance fields are searched, public or not. GetField returns null for a wrong
			// name or for a private field declared on a base class, and SetValue on that null
			// throws a NullReferenceException. A value of the wrong type makes SetValue throw an
			// ArgumentException.
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
		}
	}
}
