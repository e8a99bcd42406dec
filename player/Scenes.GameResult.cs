// The scene "GameResult" and the prefabs it uses: the result panel (spawned under GameResultCanvas by
// PrefabGetter), the share panel and the post popup.
using Jallavik.GameResult;
using Jallavik.Share;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>The share panel prefab (SharePopupEventListener's buttons, the screenshot).</summary>
		static GameObject _sharePanel;

		/// <summary>
		/// _sharePanel is built first because ResultPanel reads it for the listener's SharePanel
		/// field, and RegisterCollections reads it as well.
		/// </summary>
		static partial void RegisterGameResult()
		{
			_sharePanel = Scheduler.Prefab(SharePanel);
			// The path is registered spelled as it stands, PostPouupAndroid.
			Prefab("Prefabs/SharePopup/PostPouupAndroid", PostPopup);
			// The panel is made once here, and every load of the scene reuses it.
			GameObject panel = Scheduler.Prefab(ResultPanel);
			Scheduler.RegisterScene("GameResult", () =>
			{
				GameObject root = Go("GameResultRoot");
				// The total score root is loaded by path each time the scene is built, as a
				// TotalScoreRoot component.
				Add<GameResultRoot>(root, "_totalScoreRootPrefab", Resources.Load<TotalScoreRoot>("Prefabs/GameResult/TotalScoreCanvas/TotalScoreCanvas"));
				Canvas canvas = Canvas("GameResultCanvas", root.transform);
				Add<PrefabGetter>(canvas.gameObject, "childObjects", new Transform[0], "objects", new GameObject[0], "childUIObjects", new[] { panel });
				Add<LightDown2>(Image("LightDown2", canvas.transform, "Result/light_down").gameObject);
				foreach (string name in new[] { "TwitterCallbackListener", "FacebookCallbackListener" })
					Add<SNSCallbackListener>(Go(name), "_name", name);
			});
		}

		static GameObject ResultPanel()
		{
			GameObject p = Ui("Panel");
			var on = Add<GameResultEventListener>(p, "SharePanel", _sharePanel);
			// One badge prefab serves the CheckBadgeSetters of the movie, image and CM buttons.
			GameObject badge = Scheduler.Prefab(() => Image("Badge", null, "Result/badge").gameObject);
			Button("ButtonRetry(Clone)", p.transform, on.OnClickedReTryButton);
			Button("ButtonGoTitle(Clone)", p.transform, on.OnClickedTitleButton);
			GameObject movie = Button("ButtonShareMovie(Clone)", p.transform, on.OnClickedShareMovieButton).gameObject;
			Add<CheckBadgeSetter>(movie, "badgePrefab", badge);
			Add<ButtonActiveChanger>(movie);
			Add<CheckBadgeSetter>(Button("ButtonShareImage(Clone)", p.transform, on.OnClickedShareImageButton).gameObject, "badgePrefab", badge);
			GameObject cm = Button("ButtonCM(Clone)", p.transform, on.OnClickedPromotion).gameObject;
			Add<CheckBadgeSetter>(cm, "badgePrefab", badge);
			Add<APConnector>(cm);

			GameObject ikemen = Image("Imageikemen(Clone)", p.transform).gameObject;
			// The one ikemen image gets both sprite setters, with Count("ikemen") and
			// Count("food") sprites, each numbered from 01.
			Add<IkemenSpriteSetter>(ikemen, "_resources", Sprites("Ikemen/ikemen_", Count("ikemen")));
			Add<SugomenSpriteSetter>(ikemen, "_resources", Sprites("Sugomen/sugomen_", Count("food")));
			GameObject name = Text("IkemenText(Clone)", p.transform).gameObject, subtitle = Text("IkemenSubText(Clone)", p.transform).gameObject;
			Add<IkemenTextSetter>(name);
			Add<IkemenSubTextSetter>(subtitle);
			// The image, both texts and the title background all get the same scale-up animation.
			foreach (GameObject item in new[] { ikemen, name, subtitle, Image("TitleBackground(Clone)", p.transform, "Result/title_background").gameObject })
				Add<ScaleUpAnimationForRectTrans>(item);

			Add<ScoreText>(Text("ScoreText", p.transform).gameObject);
			GameObject high = Text("HighScoreText", p.transform).gameObject;
			// The high-score text is a ScoreText with isHighScore set, and it fades in after a 0.5
			// delay.
			Add<ScoreText>(high, "isHighScore", true);
			Add<FadeAnimationForText>(high, "delay_", 0.5f);
			GameObject stars = Ui("ResultStars", p.transform);
			// Arguments are evaluated left to right, so here the yellow Star images are made
			// before the BlackStar ones.
			Add<Stars>(stars, "stars_", StarImages("Star", stars.transform), "blackStars_", StarImages("BlackStar", stars.transform));
			Add<ResultStars>(stars);
			GameObject clear = Image("ClearImage", p.transform).gameObject;
			// _spriteOne is the clear sprite and _spriteTwo the failed one.
			Add<SpriteSwitcherByClear>(clear, "_spriteOne", Sprite("Result/clear"), "_spriteTwo", Sprite("Result/failed"));
			Add<FadeAnimationForImage>(clear);
			Add<SpriteSwitcherByNewBadge>(Image("NewBadge", p.transform).gameObject, "_spriteOne", Sprite("Result/new"));
			Add<VisualizerByHighScoreChanged>(Image("NewRecord", p.transform, "Result/new_record").gameObject);
			Add<ResultLight>(Image("ResultLight", p.transform, "Result/light").gameObject);
			Add<LightDown>(Ui("LightDown", p.transform));
			return p;
		}

		/// <summary>
		/// Makes eight images, Star1 to Star8 for "Star", each with sprite Common/star; "BlackStar"
		/// gives Common/blackstar.
		/// </summary>
		static GameObject[] StarImages(string name, Transform parent)
		{
			var stars = new GameObject[8];
			for (int i = 0; i < stars.Length; i++) stars[i] = Image(name + (i + 1), parent, "Common/" + name.ToLowerInvariant()).gameObject;
			return stars;
		}

		static GameObject SharePanel()
		{
			GameObject p = Ui("SharePanel");
			var on = Add<SharePopupEventListener>(p);
			// The share image is a RawImage with a ShareImageGetter on the same object.
			Add<ShareImageGetter>(Add<RawImage>(Ui("ShareImage", p.transform)).gameObject);
			Button("TweetButton", p.transform, on.OnTweetButton);
			Button("FacebookButton", p.transform, on.OnFaceBookButton);
			Button("SaveButton", p.transform, on.OnSaveButton);
			Button("ShareCloseButton", p.transform, on.OnCloseButton);
			return p;
		}

		static GameObject PostPopup()
		{
			GameObject root = Canvas("PostPouupAndroid").gameObject;
			// The post and close buttons call the popup's PostButtonController; the input field
			// gets no listener here.
			var on = Add<PostButtonController>(root);
			Add<InputField>(Ui("InputField", root.transform));
			Button("PostShareButton", root.transform, on.ShareOnSns);
			Button("PostCloseButton", root.transform, on.OnClose);
			return root;
		}
	}
}
