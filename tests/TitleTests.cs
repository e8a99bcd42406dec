// Start-up and the title screen: master data to the title, the title's texts and rank, the recording
// and review popups, the total score canvas, the title buttons; and the rules they rest on (version
// flag, review interval, stage data read back).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jallavik.Data;
using Jallavik.Lobi.Ranking;
using Jallavik.Title;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	/// <summary>
	/// Starts the game through TestWorld, runs the scheduler and checks the title screen's texts,
	/// popups, buttons and saved values by object name, along with the static rules behind them.
	/// AtTitle runs the given setup before TestWorld.Restart, so those values are read back from
	/// disk as after an earlier run. It then starts the game and runs 2 s to reach the title. Some
	/// tests reload the Title scene to see what the next arrival shows. The rule tests call
	/// VersionGetter, TitleRoot.CheckReviewShow and StageModel directly.
	/// </summary>
	public class TitleTests
	{
		/// <summary>A fresh world, values saved before the start (as by an earlier run), the game at the title.</summary>
		static TestWorld AtTitle(Action before = null)
		{
			var world = new TestWorld();
			before?.Invoke();
			TestWorld.Restart();
			world.StartGame();
			Scheduler.Run(2);
			return world;
		}

		static void Tap(string name) => new Player.Commands(TextWriter.Null).Tap(name);
		/// <summary>
		/// Returns the first loaded Text with that name and throws if none is loaded.
		/// </summary>
		static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
		static GameObject Child(string path) => GameObject.Find("TitleRoot").transform.Find(path).gameObject;
		/// <summary>
		/// A substring match over the whole log, so any earlier message containing the text also
		/// counts.
		/// </summary>
		static bool Logged(TestWorld world, string text) => world.Log.Any(l => l.Text.Contains(text));

		[Fact]
		public void FirstStartDownloadsStoresAndMovesToTitle()
		{
			using var world = new TestWorld();
			world.StartGame();
			Assert.NotNull(GameObject.Find("LoadingCanvas"));
			// Waits at most 600 steps for the scene change to be logged.
			for (int i = 0; i < 600 && !Logged(world, "go Title"); i++) Scheduler.Step();
			Assert.Null(GameObject.Find("LoadingCanvas"));                 // told by the download
			Assert.Equal("PreTitle", Application.loadedLevelName);         // held until the fade is black
			Scheduler.Run(1);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.Null(GameObject.Find("PreTitleRoot"));
			Assert.NotNull(GameObject.Find("TitleRoot/Canvas/Panel(Clone)"));
			// The first start saved the served version and master data, which are read back here.
			Assert.Equal("1.0.0", OptionData.GetAppVersionFromLocalData());
			Assert.Equal(3, DataController.GetPropertyFromMasterData("Field", "AreaNum", 0));
			Assert.False(PlayerPrefs.HasKey("Field$AreaNum"));              // stored encrypted
			Assert.NotEmpty(DataController.GetAllUserTitleData());
			// Every food count starts at 0.
			Assert.All(DataController.GetAllLocalFoodData(), f => Assert.Equal(0, f.Count));
		}

		[Theory, InlineData(true), InlineData(false)]
		public void SecondStartUsesStoredData(bool server)
		{
			using var world = AtTitle();
			// A saved total of 5000 is past level 1's 3000, so the next start shows level 2.
			DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", "5000");
			TestWorld.Restart();
			using (Player.GameWorld.Start(server))
			{
				Scheduler.Run(2);
				// Loading completes once whether or not the server runs; with the server, the
				// master data flag is false because the saved version matches.
				Assert.Single(world.Log, l => l.Text.StartsWith("Loading Data Completed"));
				Assert.Equal(server, Logged(world, "GET MASTER DATA FLAG : False"));
				Assert.Equal("Title", Application.loadedLevelName);
				Assert.Equal("イケ麺Lv. 2", Text("UserLevel"));
			}
		}

		[Fact]
		public void ForcedUpdateWithAnEmptyMasterGoesOnWithStoredData()
		{
			using var world = AtTitle();
			TestWorld.Restart();
			string cwd = Environment.CurrentDirectory, json = Path.Combine(world.Folder, "served", "data", "json");
			Directory.CreateDirectory(json);
			// The served version equals the saved one but carries a force flag, so the master data
			// is fetched again, and the empty answer makes that load fail.
			File.WriteAllText(Path.Combine(json, "game-version.json"), "{\"version\":[{\"version\":\"1.0.0\",\"force_update_flag\":\"true\"}]}");
			File.WriteAllText(Path.Combine(json, "game-master.json"), "");   // the master download answers nothing
			// Points the working directory at the folder holding data/json; it is restored in
			// finally so later tests see the old directory.
			Environment.CurrentDirectory = Path.GetDirectoryName(Path.GetDirectoryName(json));
			try
			{
				using (Player.GameWorld.Start(true))
				{
					Scheduler.Run(2);
					Assert.True(Logged(world, "GET MASTER DATA FLAG : True") && Logged(world, "Loading Error"));
					Assert.Equal("Title", Application.loadedLevelName);
					Assert.Equal("Lv1.麺見習い", Text("UserTitle"));   // from the master data stored before
				}
			}
			finally { Environment.CurrentDirectory = cwd; }
		}

		[Fact]
		public void TitleTextsAndRank()
		{
			using var world = AtTitle();
			// With fresh data the score is 0, the level is 1 and there is no rank yet.
			Assert.Equal(("0", "イケ麺Lv. 1", "Lv1.麺見習い", "---位"), (Text("HighScore"), Text("UserLevel"), Text("UserTitle"), Text("RankingText")));
			Assert.Equal(("Lv. 1  麺見習い", "0", " / 3000"), (Text("Title"), Text("TotalScore"), Text("NextScore")));

			DataController.SavePropertyLocalData("GameController", "HighScore", "1234");
			DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", "5000");
			RankingWrapper.SendScore(1234);   // signed in at the first arrival
			Scheduler.Step();
			Scheduler.LoadScene("Title");     // the next arrival
			Scheduler.Run(0.5f);
			// A total of 5000 lies between 3000 and 8000, which gives level 2.
			Assert.Equal(("1234", "イケ麺Lv. 2", "Lv2.湯切り職人", "1位"), (Text("HighScore"), Text("UserLevel"), Text("UserTitle"), Text("RankingText")));
			Assert.Equal(("Lv. 2  湯切り職人", "5000", " / 8000"), (Text("Title"), Text("TotalScore"), Text("NextScore")));
			Assert.Equal("don_02", GameObject.Find("TitleRoot/Canvas/Panel(Clone)/UserTitleMain/Don").GetComponent<Image>().sprite.name);
			// The bar fill is (5000 − 3000) / (8000 − 3000) = 0.4.
			Assert.Equal(0.4f, GameObject.Find("TitleRoot/Canvas/Panel(Clone)/ProgressBar").GetComponent<Image>().fillAmount, 3);
		}

		[Fact]
		public void RecordingPopupSetsModeImageAndToggle()
		{
			// Both recording flags are off before the start, so the title opens showing only
			// RecOffImage.
			using var world = AtTitle(() => TitleRoot.IsMicActive = TitleRoot.IsWipeActive = false);
			GameObject popup = Child("PopupCanvas");
			// Lists the names of the Rec object's active children; only the current mode's image
			// should be active.
			string[] Images() => GameObject.Find("TitleRoot/Canvas/Panel(Clone)/Rec").transform.Cast<Transform>()
				.Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
			Assert.Equal(new[] { "RecOffImage" }, Images());
			// Each button sets both flags and shows the one image that matches them.
			foreach (var (button, mic, wipe, image) in new[] { ("CameraAndMicButton", true, true, "CameraAndMicImage"),
				("MicOnlyButton", true, false, "MicOnlyImage"), ("RecOffButton", false, false, "RecOffImage") })
			{
				Tap("Rec");
				Assert.True(popup.activeSelf);
				Tap(button);
				Assert.False(popup.activeSelf);
				Assert.Equal((mic, wipe), (TitleRoot.IsMicActive, TitleRoot.IsWipeActive));
				Assert.Equal(new[] { image }, Images());
			}
			Tap("Rec");
			Tap("MicOnlyButton");
			Tap("Rec");
			// The close button keeps the last choice, mic only.
			Tap("CloseButton");
			Assert.False(popup.activeSelf);
			Assert.Equal((true, false), (TitleRoot.IsMicActive, TitleRoot.IsWipeActive));

			Scheduler.LoadScene("Title");   // the next arrival shows the chosen mode
			Scheduler.Run(0.2f);
			Assert.True(Object.FindObjectOfType<Toggle>().isOn);
			Assert.Equal(new[] { "MicOnlyImage" }, Images());
			// Set back because the flag is static and outlives this test's world.
			TitleRoot.IsMicActive = false;
		}

		[Fact]
		public void ReviewPopupButtons()
		{
			// A start count of 5 is one at which the review canvas shows, as
			// ReviewShownAtIntervalOncePerCount checks.
			using var world = AtTitle(() => GameData.SetGameStartCount(5));
			GameObject canvas = Child("ReviewCanvas");
			Assert.True(canvas.activeSelf);
			Assert.Equal("レビューしてイケ麺ポイントゲット！", Text("ReviewText"));
			Tap("DontReview");                 // later: closes, asks again
			Assert.False(canvas.activeSelf);
			// Choosing later keeps the show flag on, so the popup can ask again.
			Assert.True(GameData.GetIsReviewPopupShow());

			GameData.SetGameStartCount(10);
			TitleRoot.CheckReviewShow();
			Tap("Review");
			Assert.False(canvas.activeSelf);
			Assert.False(GameData.GetIsReviewPopupShow());
			Assert.True(Logged(world, "OpenURL: https://apps.example/android/review"));
			// Reviewing turns the flag off and adds a bonus of 5000 with offset 0 to the total
			// score canvas.
			Assert.Equal((5000, 0), (TotalScoreRoot.Instance.AdditionalScore, TotalScoreRoot.Instance.OffsetScore));

			GameData.SetIsReviewPopupShow(true);
			GameData.SetGameStartCount(15);
			TitleRoot.CheckReviewShow();
			Tap("NeverDontReview");
			Assert.False(canvas.activeSelf);
			// Choosing never also turns the flag off.
			Assert.False(GameData.GetIsReviewPopupShow());

			GameData.SetIsReviewPopupShow(true);
			ReviewPopup.OpenReviewPopup();     // the same panel from its prefab
			Tap("ReviewPanel(Clone)/NeverDontReview");
			Assert.Equal("レビューしてイケ麺ポイントゲット！", GameObject.Find("ReviewPanel(Clone)/ReviewText").GetComponent<Text>().text);
			Assert.False(GameData.GetIsReviewPopupShow());
		}

		[Fact]
		public void TotalScoreCanvasAcrossLevelUps()
		{
			using var world = AtTitle(() => DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", "2000"));
			bool closed = false;
			// Adds 7000 to the 2000 saved before the start; the callback records that the close
			// ran.
			TotalScoreRoot.CreateInstance(7000, 2000, () => closed = true);
			Scheduler.Step();
			Transform panel = GameObject.Find("TotalScoreCanvas(Clone)/Panel (1)(Clone)").transform;
			Image don = panel.Find("Don (1)(Clone)").GetComponent<Image>(), bar = panel.Find("ProgressBarSet (1)(Clone)/ProgressBar").GetComponent<Image>();
			Assert.Equal(Vector3.zero, panel.localScale);   // pops in
			var dons = new List<string> { don.sprite.name };
			int emptied = 0;
			float last = bar.fillAmount, biggest = 0;
			for (int i = 0; i < 360; i++)
			{
				Scheduler.Step();
				// Records each change of the Don sprite.
				if (don.sprite.name != dons[^1]) dons.Add(don.sprite.name);
				// A drop of more than half counts as the bar emptying at a level up.
				if (bar.fillAmount < last - 0.5f) emptied++;
				last = bar.fillAmount;
				// Keeps the largest Don scale to show that it grows at a level up.
				biggest = Math.Max(biggest, don.transform.localScale.x);
			}
			Assert.Equal(Vector3.one, panel.localScale);
			Assert.Equal(new[] { "don_01", "don_02", "don_03" }, dons);   // 3000 and 8000 passed
			// Two level ups give two emptyings.
			Assert.Equal(2, emptied);
			Assert.True(biggest > 1.5f);
			// 9000 lies between 8000 and 15000, so the fill is (9000 − 8000) / (15000 − 8000) =
			// 1000/7000.
			Assert.Equal(1000f / 7000f, bar.fillAmount, 3);
			Assert.Equal(("9,000", "7,000", "15,000", "イケ麺Lv.3 スープの匠"),
				(Text("TotalScoreText"), Text("AdditionalScoreText"), Text("NextLevelScoreText"), Text("UserTitleText")));

			Tap("CloseButton(Clone)");
			Assert.True(closed);
			Assert.Null(GameObject.Find("TotalScoreCanvas(Clone)"));
			PlayerPrefs.Unload();              // read back from disk
			// The close saved 2000 + 7000 = 9000.
			Assert.Equal(9000, DataController.GetPropertyFromMasterData("GameResultRoot", "TotalScore", 0));
		}

		[Theory, InlineData("Play", "Game"), InlineData("Setting", "Setting"), InlineData("Collection", "Collections")]
		public void TitleButtons(string button, string scene)
		{
			using var world = AtTitle();
			// These three only log a view or a link, so the title stays usable for the next tap.
			Tap("OtherGame");
			Tap("Ranking");
			Tap("ShowMovie");
			Assert.True(Logged(world, "OpenURL: https://apps.example/android/developer"));
			Assert.True(Logged(world, "Lobi: ranking view"));
			Assert.True(Logged(world, "Lobi: Lobi Play view"));
			Tap(button);
			Assert.True(Logged(world, "go " + scene));
			// After a scene button every title button is disabled, so a second tap cannot act.
			Assert.All(GameObject.Find("TitleRoot/Canvas/Panel(Clone)").GetComponentsInChildren<Button>(), b => Assert.False(b.enabled));
		}

		[Theory]
		[InlineData(null, "1.0.0", "false", true)]     // first start: nothing saved
		[InlineData("1.0.0", "1.0.0", "false", false)]  // same version
		[InlineData("0.9.0", "1.0.0", "false", true)]   // another version saved
		[InlineData("1.0.0", "1.0.0", "true", true)]    // forced for this version
		[InlineData("1.0.0", "2.0.0", "true", false)]   // forced for another version only
		public void VersionFlag(string saved, string served, string force, bool fetch)
		{
			using var world = new TestWorld();
			if (saved != null) OptionData.SetAppVersionToLocalData(saved);
			var json = (Dictionary<string, object>)MiniJSON.Json.Deserialize($"{{\"version\":[{{\"version\":\"{served}\",\"force_update_flag\":\"{force}\"}}]}}");
			Assert.Equal(fetch, VersionGetter.CheckVersionAndMasterDataFlag(json));
		}

		[Fact]
		public void ConvertCompareInteger()
		{
			// Each of the first three parts is weighted by 1000: 1.2.3 gives 1·1000000 + 2·1000 +
			// 3 = 1002003; a fourth part is ignored and a missing third part counts as 0.
			Assert.Equal((1002003, 1002003, 1002000), (VersionGetter.ConvertCompareInteger("1.2.3"), VersionGetter.ConvertCompareInteger("1.2.3.4"), VersionGetter.ConvertCompareInteger("1.2")));
			// a later version gives a larger number, two-digit parts too
			Assert.True(VersionGetter.ConvertCompareInteger("1.10.0") > VersionGetter.ConvertCompareInteger("1.9.9"));
			Assert.True(VersionGetter.ConvertCompareInteger("10.0.1") > VersionGetter.ConvertCompareInteger("9.9.9"));
		}

		[Fact]
		public void ReviewShownAtIntervalOncePerCount()
		{
			using var world = AtTitle();
			GameObject canvas = Child("ReviewCanvas");
			// Hides the canvas before each check so the result shows only this call's decision.
			bool Shown(int count)
			{
				GameData.SetGameStartCount(count);
				canvas.SetActive(false);
				TitleRoot.CheckReviewShow();
				return canvas.activeSelf;
			}
			// Counts 0 and 3 do not show, while 5 and 10 do; 5 a second time does not, so each
			// count shows at most once.
			Assert.Equal(new[] { false, false, true, false, false, true }, new[] { 0, 3, 5, 5, 6, 10 }.Select(Shown));
			// With an interval of 0 the popup never shows.
			DataController.SavePropertyLocalData("GameData", "ReviewShowInterval", "0");
			Assert.False(Shown(20));
			DataController.SavePropertyLocalData("GameData", "ReviewShowInterval", "5");
			// With the show flag off nothing shows, even at a multiple of the interval.
			GameData.SetIsReviewPopupShow(false);
			Assert.False(Shown(15));
			GameData.SetIsReviewPopupShow(true);
			Assert.True(Shown(15));
		}

		[Fact]
		public void StageModelHeadersAndMapObjectsReadBack()
		{
			using var world = new TestWorld();
			// Builds a map JSON whose second layer holds one object, after an empty first layer.
			static string Map(int height, string name) => MiniJSON.Json.Serialize(new Dictionary<string, object> { ["height"] = height, ["layers"] = new List<object> {
				new Dictionary<string, object>(), new Dictionary<string, object> { ["objects"] = new List<object> {
					new Dictionary<string, object> { ["gid"] = 4, ["name"] = name, ["x"] = 60, ["y"] = 870, ["properties"] = new Dictionary<string, object> { ["speed"] = "fast" } } } } } });
			// Serialised and parsed back so the numbers have the parser's types, long and double.
			var master = (Dictionary<string, object>)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(new Dictionary<string, object> {
				["area-condition"] = new List<object> {
					new Dictionary<string, object> { ["id"] = 2, ["probability"] = 2.5, ["file_path_idx"] = 3, ["name"] = "くさや", ["bg_color"] = "ff8000" },
					new Dictionary<string, object> { ["id"] = 1, ["probability"] = 10, ["file_path_idx"] = 1, ["name"] = "マヨ", ["bg_color"] = "00000080" } },
				["area"] = new List<object> {
					new Dictionary<string, object> { ["id"] = 1, ["data"] = Map(40, "a") }, new Dictionary<string, object> { ["id"] = 2, ["data"] = Map(25, "b") } } }));
			// Stores the data, then reloads PlayerPrefs from disk, so the reads below come from
			// saved data.
			StageModel.SetMapTipData(master);
			TestWorld.Restart();

			var headers = StageModel.GetAllAreaHeaders();
			// Headers keep the master data's order, not id order.
			Assert.Equal(new long[] { 2, 1 }, headers.Select(h => h.Id));
			// A six-digit color gets alpha 1; ff8000 gives (1, 128/255, 0).
			Assert.Equal((2.5f, 3, "くさや", new Color(1f, 128 / 255f, 0f, 1f)), (headers[0].Probability, headers[0].FilePathIdx, headers[0].Name, headers[0].BackgroundColor));
			// In an eight-digit color the last pair is the alpha, so 80 gives 128/255.
			Assert.Equal(128 / 255f, headers[1].BackgroundColor.a);
			var objects = StageModel.GetMapTipData(2);
			// Reading map 2 sets StageHeight from its height of 25.
			Assert.Equal(25f, StageModel.StageHeight);
			var o = Assert.Single(objects);
			Assert.Equal((4L, "b", 60L, 870L, "fast"), ((long)o["gid"], (string)o["name"], (long)o["x"], (long)o["y"], (string)((Dictionary<string, object>)o["properties"])["speed"]));
			// Ids 1 and 2 exist; 3 does not.
			Assert.Equal((true, false), (StageModel.IsExist(1), StageModel.IsExist(3)));
		}
	}
}
