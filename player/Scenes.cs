// The scenes and prefabs that the game's code looks up (the Unity project's scenes and prefabs are not
// in the repository): each is built here with just the objects, components and wiring that the code
// expects. Art and sound are blank placeholders.
using System.IO;
using System.Text.Json;
using Jallavik.Data;
using Jallavik.GameResult;
using Jallavik.PreTitle;
using Jallavik.Share;
using Jallavik.Sound;
using Jallavik.Title;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>
		/// Parsed master data. Count reads array lengths from its root, so it must be set before
		/// any builder calls Count; the first statement of Register does this.
		/// </summary>
		static JsonDocument _master;

		/// <summary>How many entries a master-data list has (levels, foods, ikemen): one placeholder sprite each.</summary>
		static int Count(string list) => _master.RootElement.GetProperty(list).GetArrayLength();

		/// <summary>
		/// Registers every prefab and scene builder. dataFolder must contain json/game-master.json.
		/// </summary>
		public static void Register(string dataFolder)
		{
			// The ??= parses the file only on the first call. A later call with a different
			// dataFolder keeps the first document.
			_master ??= JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "json", "game-master.json")));
			NoDestroyRoot();
			TotalScoreCanvas();
			// The stand-alone review prefab uses the same builder that Title uses for the panel
			// under its ReviewCanvas, here with a null parent.
			Prefab("Prefabs/Review/ReviewPanel", () => ReviewPanel(null));
			Scheduler.RegisterScene("PreTitle", PreTitle);
			Scheduler.RegisterScene("Title", Title);
			RegisterSetting();
			RegisterGame();
			RegisterGameResult();
			RegisterCollections();
		}

		// Each scene group registers its prefabs and scene in a file of its own.
		static partial void RegisterSetting();
		static partial void RegisterGame();
		static partial void RegisterGameResult();
		static partial void RegisterCollections();

		/// <summary>
		/// Prefab for the persistent root object: one object carries the scene, data and
		/// master-data controllers, and SE and BGM child objects each hold their own AudioSource.
		/// </summary>
		static void NoDestroyRoot()
		{
			Prefab("Prefabs/NoDestroy/NoDestroyRoot", () =>
			{
				GameObject root = Go("NoDestroyRoot");
				Add<NoDestroyRoot>(root);
				Add<SceneController>(root);
				Add<DataController>(root);
				Add<DataGetterFromMaster>(root);
				GameObject se = Go("SEManager", root.transform), bgm = Go("BGMManager", root.transform);
				var title = new AudioClip { name = "bgm_title" };   // the BGM source starts on the title track (BGMManager's first nowBgm_)
				// The same AudioClip object is given to the BGM AudioSource as its clip and to
				// BGMManager as bgm_title_, so both refer to one title track.
				Add<SoundManager>(root, "seManager_", Add<SEManager>(se, "audioSource_", Add<AudioSource>(se)),
					"bgmManager_", Add<BGMManager>(bgm, "audioSource_", Add<AudioSource>(bgm, "clip", title, "playOnAwake", true), "bgm_title_", title, "nowVolume_", 1f));
				Add<SNSConnector>(root);
				Add<Camera>(Go("BackgroundCamera", root.transform));
				return root;
			});
		}

		static void PreTitle()
		{
			Add<PreTitleRoot>(Go("PreTitleRoot"));
			Add<LoadingCanvas>(Canvas("LoadingCanvas").gameObject);
			// The canvas is looked up again with GameObject.Find, so this relies on no other
			// active object being named LoadingCanvas.
			Text("NowLoading", GameObject.Find("LoadingCanvas").transform, "Now Loading...");
		}

		/// <summary>
		/// The main canvas gets its panel through PrefabGetter. The recording popup and the review
		/// panel sit on canvases of their own, and both are hidden after their contents are built.
		/// </summary>
		static void Title()
		{
			GameObject root = Go("TitleRoot");
			Canvas popup = Canvas("PopupCanvas", root.transform), review = Canvas("ReviewCanvas", root.transform);
			Add<TitleRoot>(root, "_popupCanvas", popup, "_reviewCanvas", review);
			// PrefabGetter receives empty childObjects and objects arrays and a single UI object,
			// the one registered from TitlePanel.
			Add<PrefabGetter>(Canvas("Canvas", root.transform).gameObject, "childObjects", new Transform[0], "objects", new GameObject[0],
				"childUIObjects", new[] { Scheduler.Prefab(TitlePanel) });
			Add<CameraAndMicButton>(Button("CameraAndMicButton", popup.transform).gameObject);
			Add<MicOnlyButton>(Button("MicOnlyButton", popup.transform).gameObject);
			Add<RecOffButton>(Button("RecOffButton", popup.transform).gameObject);
			Add<RecPopupCloseButton>(Button("CloseButton", popup.transform).gameObject);
			popup.gameObject.SetActive(false);
			ReviewPanel(review.transform);
			review.gameObject.SetActive(false);
		}

		/// <summary>
		/// Six of the panel's buttons, plus Rec, route their clicks to the one
		/// TitleButtonEventListener on the panel. The Rec button also gets a TitleRecButton that is
		/// given its three child images.
		/// </summary>
		static GameObject TitlePanel()
		{
			GameObject panel = Ui("Panel");
			var on = Add<TitleButtonEventListener>(panel);
			Button("Play", panel.transform, on.OnClickedPlayButton);
			Button("Setting", panel.transform, on.OnClickedSettingButton);
			Button("Collection", panel.transform, on.OnClickedCollectionButton);
			Button("OtherGame", panel.transform, on.OnClickedOtherGameButton);
			Button("Ranking", panel.transform, on.OnClickedGoRankingButton);
			Button("ShowMovie", panel.transform, on.OnClickedShowMovieButton);
			Button rec = Button("Rec", panel.transform, on.OnClickedRecButtons);
			Add<TitleRecButton>(rec.gameObject, "CameraAndMicImage_", Image("CameraAndMicImage", rec.transform, "Title/rec_camera_mic").gameObject,
				"MicOnlyImage_", Image("MicOnlyImage", rec.transform, "Title/rec_mic").gameObject,
				"RecOffImage_", Image("RecOffImage", rec.transform, "Title/rec_off").gameObject);
			Add<HighScoreAccessor>(Text("HighScore", panel.transform).gameObject);
			Add<UserLevelAccessor>(panel, "_userLevelText", Text("UserLevel", panel.transform));
			Add<UserTitleAccessor>(panel, "_userTitleText", Text("UserTitle", panel.transform));
			Add<RankingAccessor>(panel, "_rankingText", Text("RankingText", panel.transform));
			GameObject main = Ui("UserTitleMain", panel.transform);
			Add<UserTitleMain>(main, "_userTitleText", Text("Title", main.transform), "_totalScoreText", Text("TotalScore", main.transform),
				"_nextScoreText", Text("NextScore", main.transform), "_image", Image("Don", main.transform));
			// global:: selects the ProgressBar declared outside any namespace, not the
			// Jallavik.GameResult.ProgressBar used in TotalScoreCanvas.
			Add<global::ProgressBar>(Image("ProgressBar", panel.transform).gameObject);
			GameObject toggle = Ui("TitleRecToggle", panel.transform);
			Add<TitleRecToggle>(toggle);
			// The Toggle is on a child of the TitleRecToggle object, not on that object itself.
			Add<Toggle>(Ui("Toggle", toggle.transform));
			return panel;
		}

		/// <summary>
		/// parent is null when the builder is called for the prefab and is the ReviewCanvas when
		/// called from Title. All three buttons call the ReviewPopupEventListener on the panel.
		/// </summary>
		static GameObject ReviewPanel(Transform parent)
		{
			GameObject panel = Ui("ReviewPanel", parent);
			var on = Add<ReviewPopupEventListener>(panel);
			Add<ReviewTextAccessor>(Text("ReviewText", panel.transform).gameObject);
			Button("Review", panel.transform, on.OnReviewButton);
			Button("DontReview", panel.transform, on.OnDontReviewButton);
			Button("NeverDontReview", panel.transform, on.OnNeverDontReviewButton);
			return panel;
		}

		/// <summary>
		/// The panel is registered separately with Scheduler.Prefab. Its transform is handed to
		/// TotalScoreRoot as _panelPrefab, so the canvas refers to the panel instead of building it
		/// as a child.
		/// </summary>
		static void TotalScoreCanvas()
		{
			GameObject panel = Scheduler.Prefab(() =>
			{
				GameObject p = Ui("Panel (1)");
				Add<ScaleUpAnimationForRectTrans>(p);
				// The number of sprites is the length of the user-title array in the master data,
				// so that data decides how many there are.
				Add<IkemenSpriteManualSetter>(Image("Don (1)(Clone)", p.transform).gameObject, "_resources", Sprites("Don2/don_", Count("user-title")));
				GameObject bar = Ui("ProgressBarSet (1)(Clone)", p.transform);
				Image fill = Image("ProgressBar", bar.transform);
				// The fill Image is both the object that hosts this ProgressBar and the value of
				// its image_ field.
				Add<Jallavik.GameResult.ProgressBar>(fill.gameObject, "image_", fill);
				Add<ButtonLisnerSetter>(Button("CloseButton(Clone)", p.transform).gameObject);
				Add<TotalScoreText>(Ui("TotalScoreText", p.transform));
				Add<AdditionalScoreText>(Ui("AdditionalScoreText", p.transform));
				Add<NextLevelScoreText>(Ui("NextLevelScoreText", p.transform));
				Add<UserTitleText>(Ui("UserTitleText", p.transform));
				return p;
			});
			Prefab("Prefabs/GameResult/TotalScoreCanvas/TotalScoreCanvas", () =>
			{
				GameObject root = Canvas("TotalScoreCanvas").gameObject;
				Add<TotalScoreRoot>(root, "_panelPrefab", panel.transform);
				return root;
			});
		}
	}
}
