// Sharing and rewards on the result screen (and the same share panel in the Collections details): the
// screenshot taken when the result's total score canvas closes, share image by Tweet, Facebook and Save,
// share movie, the rewarded video; badges and bonuses; the rules of CheckBadgeSetter and of
// SNSCallbackListener's failure path; PostButton.
using System.IO;
using System.Linq;
using Facebook;
using Jallavik.Data;
using Jallavik.Game;
using Jallavik.GameResult;
using Jallavik.Lobi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Drives the result screen and the Collections details with taps and scheduler steps, then
	/// checks the share panel, badges, bonus texts and saved total score. Most tests reach the
	/// result through AtTitle and then ToResult. Closing the total score canvas in ToResult both
	/// writes the screenshot and leaves the share buttons usable. Share chains the panel, the
	/// chosen service, an optional text and the post. The helpers find objects by hierarchy paths
	/// under GameResultRoot, so they only work while the result scene is loaded. A bonus is checked
	/// on the total score canvas, and where that canvas is closed, on the saved total: the run's
	/// 4000 plus that bonus.
	/// </summary>
	public class ShareTests
	{
		/// <summary>
		/// Normalised with GetFullPath so it compares equal to the tweeted image path, which the
		/// tweet test also passes through GetFullPath.
		/// </summary>
		static string Shot => Path.GetFullPath(Application.persistentDataPath + "/../../../../DCIM/screenshot.png");
		static GameObject Panel(string name) => GameObject.Find("GameResultRoot/GameResultCanvas/Panel(Clone)/" + name);
		static Button ShareImage => Panel("ButtonShareImage(Clone)").GetComponent<Button>();
		static bool Badged(string button) => Panel(button).transform.Find("Badge(Clone)") != null;
		/// <summary>
		/// Null when no total score canvas is open, which is how the failure cases show that no
		/// bonus was given.
		/// </summary>
		static string Bonus => GameObject.Find("TotalScoreCanvas(Clone)")?.GetComponentsInChildren<Text>().First(t => t.name == "AdditionalScoreText").text;
		/// <summary>
		/// Read with a default of 0, so a total that was never saved reads as 0.
		/// </summary>
		static int SavedTotal => DataController.GetPropertyFromMasterData("GameResultRoot", "TotalScore", 0);
		static string LastSE() => GameObject.Find("SEManager").GetComponent<AudioSource>().lastOneShot.name;
		/// <summary>
		/// Uses a fresh command object for each tap and discards its output; the target is found by
		/// object name.
		/// </summary>
		static void Tap(string name) => new Player.Commands(TextWriter.Null).Tap(name);

		/// <summary>
		/// Three seconds of scheduler time run after the start so the title is reached before a
		/// test taps anything.
		/// </summary>
		static TestWorld AtTitle()
		{
			var world = new TestWorld();
			world.StartGame();
			Scheduler.Run(3);
			return world;
		}

		/// <summary>A cleared run of 4000 handed over as GameController does; the result's total score canvas closed.</summary>
		static void ToResult()
		{
			// A GameRoot is put in the scene first, as in a real run, and then the cleared score
			// of 4000 is handed to the result.
			new GameObject("GameRoot").AddComponent<GameRoot>();
			GameRoot.GoResult(4000, 0, true, null);
			CloseResultCanvas();
		}

		static void CloseResultCanvas()
		{
			// Four seconds pass with the canvas open and the screenshot must still be absent, so
			// its presence after the close proves the close wrote it.
			Scheduler.Run(4);
			Assert.False(File.Exists(Shot));
			Tap("CloseButton(Clone)");
			Assert.True(File.Exists(Shot));   // the canvas's close callback takes it
			// A further 1.2 s passes after the close before the tests tap the result's buttons.
			Scheduler.Run(1.2f);
		}

		static void Share(string how, string text = null)
		{
			Tap("ButtonShareImage(Clone)");
			Tap(how);
			// Only the first InputField found gets the text; a null text leaves the master data
			// default in place.
			if (text != null) Object.FindObjectOfType<InputField>().text = text;
			Tap("PostShareButton");
			// 0.2 s lets the posting finish, and its success or failure path sets the badge and
			// the bonus.
			Scheduler.Run(0.2f);
		}

		[Fact]
		public void TweetPutsBadgeAndBonus()
		{
			using var world = AtTitle();
			ToResult();
			Tap("ButtonShareImage(Clone)");
			GameObject panel = GameObject.Find("GameResultRoot/GameResultCanvas/SharePanel(Clone)");
			RawImage image = panel.GetComponentInChildren<RawImage>();
			// The preview is the screenshot at 720 by 1280, shown at that same size.
			Assert.Equal((720, 1280, new Vector2(720, 1280)), (image.texture.width, image.texture.height, image.rectTransform.sizeDelta));
			Tap("TweetButton");
			// Picking a service closes the share panel and opens the post popup; the share button
			// stays off while the popup is up.
			Assert.Null(GameObject.Find("SharePanel(Clone)"));
			Assert.Equal("ラーメンつくろうよ！！ #イケ麺", Object.FindObjectOfType<InputField>().text);   // master data
			Assert.False(ShareImage.interactable);
			Tap("PostCloseButton");
			Assert.Null(GameObject.Find("PostPouupAndroid(Clone)"));
			// Closing the popup without posting turns the button back on, with no badge and no
			// bonus.
			Assert.True(ShareImage.interactable);

			Share("TweetButton", "家系イケ麺できた");
			// Exactly one tweet is sent, carrying the typed text and the screenshot written by the
			// canvas close.
			Assert.Equal(new[] { ("家系イケ麺できた", Shot) }, AndroidDevice.Tweets.Select(t => (t.text, Path.GetFullPath(t.imagePath))));
			Assert.True(Badged("ButtonShareImage(Clone)"));
			Assert.False(ShareImage.interactable);
			// The tweet earns 5,000, and the button stays off under its badge.
			Assert.Equal("5,000", Bonus);
			Tap("CloseButton(Clone)");
			// The run's 4000 plus the tweet's 5000 gives 9000 saved.
			Assert.Equal(9000, SavedTotal);
		}

		[Theory]
		[InlineData("granted")]
		[InlineData("refused")]
		[InlineData("empty photo")]   // an empty answer
		public void FacebookLogsInAndPostsTheScreenshot(string how)
		{
			using var world = AtTitle();
			ToResult();
			// Makes the login answer refused only in the refused case.
			FB.RefuseLogin = how == "refused";
			// An emptied screenshot still logs in, but the post fails, so the failure path runs.
			if (how == "empty photo") File.WriteAllBytes(Shot, new byte[0]);
			// The size is read before posting because the post log line reports it.
			long bytes = new FileInfo(Shot).Length;
			Tap("ButtonShareImage(Clone)");
			Tap("FacebookButton");
			// Facebook opens with an empty message, unlike Tweet's master data text.
			Assert.Equal("", Object.FindObjectOfType<InputField>().text);
			Assert.False(ShareImage.interactable);
			Tap("PostShareButton");
			Scheduler.Run(0.2f);
			bool posted = how == "granted";
			Assert.Contains(world.Log, l => l.Text == "Facebook: login " + (how == "refused" ? "refused" : "granted (publish_actions)"));
			Assert.Equal(posted, world.Log.Any(l => l.Text.StartsWith("Facebook: posted to me/photos") && l.Text.EndsWith("photo screenshot.png (" + bytes + " bytes), message \"\"")));
			Assert.Equal(!posted, world.Log.Any(l => l.Text == "OnFailedShare"));
			// Success badges the button and keeps it off; failure leaves it usable, with no badge
			// and no bonus.
			Assert.Equal((posted, !posted), (Badged("ButtonShareImage(Clone)"), ShareImage.interactable));
			Assert.Equal(posted ? "5,000" : null, Bonus);
		}

		[Fact]
		public void SaveToGalleryAndClose()
		{
			using var world = AtTitle();
			ToResult();
			Tap("ButtonShareImage(Clone)");
			Tap("SaveButton");
			// Save adds the DCIM screenshot path under the device storage root to the gallery and
			// closes the panel.
			Assert.Equal(new[] { Path.Combine(AndroidDevice.StorageRoot, "DCIM", "screenshot.png") }, AndroidDevice.Gallery);
			Assert.Null(GameObject.Find("SharePanel(Clone)"));
			Tap("ButtonShareImage(Clone)");
			Tap("ShareCloseButton");
			Assert.Null(GameObject.Find("SharePanel(Clone)"));
			// Neither Save nor the close button earns a badge: there is one gallery entry, the
			// button is on and it has no badge.
			Assert.Equal((1, true, false), (AndroidDevice.Gallery.Count, ShareImage.interactable, Badged("ButtonShareImage(Clone)")));
		}

		[Theory]
		[InlineData(true, true)]
		[InlineData(false, true)]    // no movie: only the SE
		[InlineData(true, false)]    // recording off for this result: the button is off, its call plays only the SE
		public void ShareMovieAfterARecordedRun(bool recorded, bool recActive)
		{
			using var world = AtTitle();
			if (recorded) RecWrapper.StartRecoding(true);   // as GameController.StartGame does
			// With recording active the usual result path is taken; otherwise the scene is loaded
			// directly with InitScene's last argument false.
			if (recActive) ToResult();
			else
			{
				Scheduler.LoadScene("GameResult");
				GameResultRoot.InitScene(4000, 0, true, false);
				CloseResultCanvas();
			}
			Button movie = Panel("ButtonShareMovie(Clone)").GetComponent<Button>();
			Assert.Equal(recActive, movie.interactable);
			// The click is invoked directly so it also fires when the button is off; the common
			// button SE plays in every case.
			movie.onClick.Invoke();
			Assert.Equal("se_commonbtn", LastSE());
			Scheduler.Step();
			// Only a recorded run with recording on posts; recording on without a movie leaves the
			// button usable.
			bool posted = recorded && recActive;
			Assert.Equal(posted, world.Log.Any(l => l.Text.StartsWith("Lobi: posted movie #1 \"イケ麺はつくれる！！！\" (これが俺のイケ麺だ！！！), score 4000")));
			Assert.Equal((posted, !posted && recActive), (Badged("ButtonShareMovie(Clone)"), movie.interactable));
			Assert.Equal(posted ? "3,000" : null, Bonus);
			if (!posted) return;
			Tap("CloseButton(Clone)");
			// The run's 4000 plus the movie's 3000 gives 7000 saved.
			Assert.Equal(7000, SavedTotal);
		}

		[Fact]
		public void RewardedVideoPausesRewardsAndLoadsTheNext()
		{
			using var world = AtTitle();
			new GameObject("GameRoot").AddComponent<GameRoot>();
			GameRoot.GoResult(4000, 0, true, null);
			bool hidden = false;
			// Steps until the CM button appears, at most 60 times; on each step the button must
			// exist exactly when the ad load has been logged.
			for (int i = 0; i < 60 && Panel("ButtonCM(Clone)") == null; i++)
			{
				Scheduler.Step();
				Assert.Equal(Panel("ButtonCM(Clone)") != null, world.Log.Any(l => l.Text == "動画広告 Loaded."));   // shown once loaded
				// Records whether the button was ever found inactive, that is, hidden before its
				// ad loaded.
				hidden |= GameObject.Find("GameResultRoot")?.transform.Find("GameResultCanvas/Panel(Clone)/ButtonCM(Clone)") is Transform t && !t.gameObject.activeSelf;
			}
			Assert.True(hidden);
			CloseResultCanvas();

			AudioSource bgm = GameObject.Find("BGMManager").GetComponent<AudioSource>();
			Button cm = Panel("ButtonCM(Clone)").GetComponent<Button>();
			cm.Press();
			Assert.False(bgm.isPlaying);   // paused for the video
			Scheduler.Step();
			// One step later the reward is given: the badge is on, the button is off, the bonus is
			// 2,000 and the game BGM plays again.
			Assert.Equal((true, false), (Badged("ButtonCM(Clone)"), cm.interactable));
			Assert.Equal("2,000", Bonus);
			Assert.Equal(("bgm_game", true), (bgm.clip.name, bgm.isPlaying));
			Tap("CloseButton(Clone)");
			// The run's 4000 plus the video's 2000 gives 6000 saved.
			Assert.Equal(6000, SavedTotal);

			Scheduler.Run(5.1f);   // the next ad loads; hiding the button meanwhile took its badge
			Assert.Equal(2, world.Log.Count(l => l.Text == "動画広告 Loaded."));
			// After the reload the button is usable again and has no badge.
			Assert.Equal((false, true), (Badged("ButtonCM(Clone)"), cm.interactable));

			// a reload that fails tries again 5 s later
			cm.Press();
			AdstirVideoReward.Init("MEDIA-PLACEHOLDER", new int[0]);   // loads fail meanwhile
			Scheduler.Run(5.2f);
			// Exactly one failure within 5.2 s, so retries come about 5 s apart.
			Assert.Equal(1, world.Log.Count(l => l.Text == "動画広告 Failed to load."));
			AdstirVideoReward.Init("MEDIA-PLACEHOLDER", new[] { 1 });
			Scheduler.Run(5.2f);
			// Once loads work again the retry succeeds, making the third successful load overall.
			Assert.Equal(3, world.Log.Count(l => l.Text == "動画広告 Loaded."));
		}

		[Fact]
		public void BadgeKeepsItsButtonOffUntilTheObjectIsHidden()
		{
			using var world = AtTitle();
			// One collected item gives the Collections list an entry to open.
			LocalIkemenModel.IncGetCount(1);
			Tap("Collection");
			Scheduler.Run(2);
			Tap("IkemenItem(Clone)");   // the details take the screenshot a frame later
			Scheduler.Step();
			Tap("ButtonShareImage(Clone)");
			Scheduler.Step();
			Share("TweetButton");
			// The badge and the button state are kept by the CheckBadgeSetter on the share button.
			var setter = GameObject.Find("ButtonShareImage(Clone)").GetComponent<CheckBadgeSetter>();
			Button button = setter.GetComponent<Button>();
			Assert.Equal((1, "5,000"), (AndroidDevice.Tweets.Count, Bonus));
			Assert.NotNull(setter.transform.Find("CheckBadge(Clone)"));
			// SetInteractable(true) has no effect while the badge is shown.
			setter.SetInteractable(true);
			Assert.False(button.interactable);

			Tap("CloseButton(Clone)");
			Tap("ButtonBack");
			Tap("IkemenItem(Clone)");
			// Leaving and reopening the details hides the object, which removes the badge and
			// turns the button back on.
			Assert.Null(setter.transform.Find("CheckBadge(Clone)"));
			Assert.True(button.interactable);

			var bare = new GameObject("Bare").AddComponent<CheckBadgeSetter>();   // no badge prefab
			// Without a badge prefab, SetBadge still turns the button off, and SetInteractable
			// then turns it on, since no badge blocks it.
			bare.SetBadge();
			Assert.False(bare.GetComponent<Button>().interactable);
			bare.SetInteractable(true);
			Assert.True(bare.GetComponent<Button>().interactable);
		}

		[Fact]
		public void FailedTweetReenablesTheShareButton()
		{
			using var world = AtTitle();
			ToResult();
			Tap("ButtonShareImage(Clone)");
			// Deleting the screenshot after the panel opens makes the tweet fail when it is
			// posted.
			File.Delete(Shot);
			Tap("TweetButton");
			Tap("PostShareButton");
			Scheduler.Run(0.2f);
			Assert.Contains(world.Log, l => l.Text == "OnFailedShare");
			Assert.Empty(AndroidDevice.Tweets);
			// The failure turns the share button back on and gives no badge and no bonus.
			Assert.Equal((true, false, null), (ShareImage.interactable, Badged("ButtonShareImage(Clone)"), Bonus));
		}

		[Fact]
		public void PostButtonPostsItsSiblingText()
		{
			using var world = AtTitle();
			ToResult();
			// PostButton reads its message from a sibling named PostInputField that holds a Text,
			// so this row builds that layout.
			var row = new GameObject("PostRow");
			var field = new GameObject("PostInputField").AddComponent<Text>();
			field.text = "hello";
			field.transform.SetParent(row.transform);
			var post = new GameObject("PostButton").AddComponent<PostButton>();
			post.transform.SetParent(row.transform);
			// ShareOnSns opens the post popup with the sibling's text, and posting then sends it
			// through Facebook.
			post.ShareOnSns();
			Assert.Equal("hello", Object.FindObjectOfType<InputField>().text);
			Tap("PostShareButton");
			Scheduler.Run(0.2f);
			Assert.Contains(world.Log, l => l.Text.StartsWith("Facebook: posted") && l.Text.EndsWith("message \"hello\""));
		}
	}
}
