// The result screen: a run ended on a gimmick or at the goal, recording during the run; a run's result
// handed over as the game does (GameRoot.GoResult), the panel, the total score canvas, the record, the
// ranking and the ads; retry and back to the title; the rules.
using System.Collections.Generic;
using System.Linq;
using Jallavik.Data;
using Jallavik.Game;
using Jallavik.Game.Field;
using Jallavik.GameResult;
using Jallavik.Lobi;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test builds its own TestWorld and disposes it with using. A result is reached either
	/// through a real run (Playing, then a gimmick hit or the goal) or by handing a run's outcome
	/// straight to GameRoot.GoResult. Time moves only through Scheduler steps and seconds.
	/// </summary>
	public class ResultTests
	{
		/// <summary>
		/// Starts the game and gives it three seconds to reach the title. The assert message joins
		/// the whole log, so a start that never reaches the title shows what happened instead.
		/// </summary>
		static TestWorld AtTitle()
		{
			var world = new TestWorld();
			world.StartGame();
			Scheduler.Run(3);
			Assert.True(GameObject.Find("TitleRoot") != null, string.Join("\n", world.Log.Select(l => l.Text)));
			return world;
		}

		/// <summary>The end of a run as GameController hands it over, then the result's first frames.</summary>
		static void ToResult(int score, int oldHighScore, bool cleared, FoodData food)
		{
			new GameObject("GameRoot").AddComponent<GameRoot>();
			GameRoot.GoResult(score, oldHighScore, cleared, food);
			Scheduler.Run(0.6f);
			Assert.NotNull(GameObject.Find("GameResultRoot"));
		}

		/// <summary>
		/// GameObject.Find returns null for a missing path, so tests can assert that a panel
		/// element was never made.
		/// </summary>
		static GameObject Panel(string name) => GameObject.Find("GameResultRoot/GameResultCanvas/Panel(Clone)/" + name);
		/// <summary>
		/// Unlike Panel, this throws when no Text has that name, because First finds no match.
		/// </summary>
		static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
		static string LastSE() => GameObject.Find("SEManager").GetComponent<AudioSource>().lastOneShot.name;
		/// <summary>
		/// Reads a saved property with 0 as the default. An unsaved high score therefore reads as
		/// 0, which the record rules rely on.
		/// </summary>
		static int Saved(string clazz, string property) => DataController.GetPropertyFromMasterData(clazz, property, 0);
		static Button Retry => Panel("ButtonRetry(Clone)").GetComponent<Button>();
		static void Tap(string name) => new Player.Commands(System.IO.TextWriter.Null).Tap(name);
		/// <summary>
		/// Advances one frame at a time until the condition holds, and fails after 3600 frames so a
		/// stuck scene ends the test.
		/// </summary>
		static void Until(System.Func<bool> done) { for (int i = 0; !done(); i++) { Assert.True(i < 3600, "timed out"); Scheduler.Step(); } }

		/// <summary>Title → recording setting → Play → the tutorial tapped; params "Class/Property=value" saved locally before.</summary>
		static TestWorld Playing(string rec, params string[] param)
		{
			TestWorld world = AtTitle();
			// _isTutorialShow is a private static field, and statics outlive any single TestWorld.
			// It is reset by reflection so a value left by an earlier test does not change what
			// happens after Play.
			typeof(GameController).GetField("_isTutorialShow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			// Each param splits on both '/' and '='. For example, "GameController/HighScore=9999"
			// becomes class GameController, property HighScore and value 9999, saved before Play
			// is tapped.
			foreach (string[] p in param.Select(p => p.Split('/', '='))) DataController.SavePropertyLocalData(p[0], p[1], p[2]);
			Tap("Rec");
			Tap(rec);
			Tap("Play");
			Until(() => GameObject.Find("TutorialImage") != null);
			Tap("TutorialImage");
			return world;
		}

		/// <summary>A gimmick of the course moved onto the player: the physics finds the touch.</summary>
		static Gimmick HitAGimmick()
		{
			// Takes the first gimmick found and moves it onto the player. The single Step is what
			// lets the physics detect the overlap.
			Gimmick hit = Object.FindObjectsOfType<Gimmick>().First();
			hit.transform.position = GameController.Player.transform.position;
			Scheduler.Step();
			return hit;
		}

		[Fact]
		public void GameOverOnAGimmickToResult()
		{
			// The seeded high score of 9999 is what the result's high score text must show at the
			// end.
			using var world = Playing("RecOffButton", "GameController/HighScore=9999");
			Scheduler.Run(2);
			Transform player = GameController.Player.transform;
			Vector3 at = player.position;
			// The game over count and current area are taken before the hit, so the increment and
			// the analytics label can be checked afterwards.
			int overs = GameData.GetGameOverCount(), area = Field.Instance.GetCurrentAreaId();
			// The food id comes from the hit gimmick's object name.
			int food = DataController.GetFoodIdxFromImagePath(HitAGimmick().name);
			// The run is already paused on the frame of the hit.
			Assert.Equal(GameStatus.Pause, GameController.Status);
			int score = GameController.Score;
			Until(() => GameObject.Find("Ef_GameOver(Clone)") != null);
			Transform effect = GameObject.Find("Ef_GameOver(Clone)").transform;
			float rise = effect.position.y;
			// Half a second later, the effect has risen more than 0.8 and is partly transparent.
			Scheduler.Run(0.5f);
			Assert.Equal(overs + 1, GameData.GetGameOverCount());
			Assert.True(player.eulerAngles.z != 0 && (player.position - at).magnitude > 1);   // spinning, flying off
			Assert.True(effect.position.y > rise + 0.8f && effect.GetComponent<SpriteRenderer>().color.a is > 0 and < 1);
			Assert.Equal("se_oh", LastSE());
			LocalFoodData local = DataController.GetOneLocalFoodData(food);
			// The hit food's local record becomes count 1, dated today in yyyy/MM/dd form.
			Assert.Equal((1, System.DateTime.Today.ToString("yyyy/MM/dd")), (local.Count, local.Date));
			Scheduler.Run(0.7f);
			// The game over canvas is checked mid-fade, with alpha strictly between its ends.
			Assert.InRange(GameObject.Find("GameOverCanvas").GetComponent<Image>().color.a, 0.05f, 0.95f);
			Until(() => GameObject.Find("GameResultRoot") != null);
			Assert.Contains(world.Log, l => l.Text == "GoogleAnalytics: event category=Stage action=Miss label=area " + area);
			Scheduler.Run(0.5f);
			// The score is formatted with "#,0", so 12345 shows as "12,345". A failed run shows
			// the "failed" sprite and the hit food's name.
			Assert.Equal((score.ToString("#,0"), "9,999", "failed", DataController.GetOneFoodData(food).Name),
				(Text("ScoreText"), Text("HighScoreText"), Panel("ClearImage").GetComponent<Image>().sprite.name, Text("IkemenText(Clone)")));
		}

		[Fact]
		public void ClearAtTheGoalToResult()
		{
			// With AreaNum 1, passing one area reaches the goal. UpScorePerTime 0 means no score
			// accrues over time, so the score is exactly the 2000 checked after the goal.
			using var world = Playing("RecOffButton", "Field/AreaNum=1", "GameScore/UpScorePerTime=0");
			// Removing every gimmick means the run cannot end on a hit. TimeScale 4 shortens the
			// climb.
			foreach (Gimmick g in Object.FindObjectsOfType<Gimmick>()) Object.Destroy(g.gameObject);
			GameTimeController.TimeScale = 4;
			int clears = GameData.GetGameClearCount();
			Until(() => Field.Instance.CurrentAreaNum > 1);   // the goal marker passed the top wall
			Transform player = GameController.Player.transform;
			float y = player.position.y;
			Scheduler.Run(0.3f);
			Assert.True(player.position.y < y - 1);   // the clear move
			Scheduler.Run(0.75f);
			// After the clear move, the player's sprite has faded to alpha 0.
			Assert.Equal(0f, player.GetComponentInChildren<SpriteRenderer>().color.a);
			Assert.Equal((GameStatus.Pause, 2000, "+2000"), (GameController.Status, GameController.Score, Text("ScoreText")));
			Assert.NotNull(player.Find("Goal(Clone)"));
			Assert.Contains(LastSE(), new[] { "se_goal1", "se_goal2" });
			Scheduler.Run(1);
			Assert.NotNull(GameObject.Find("UICanvas(Clone)/LightUp(Clone)"));
			// The ikemen is chosen from the final score. Its local count must be 1 once the lights
			// have played.
			IkemenData ikemen = DataController.GetIkemenDataFromHighScore(GameController.Score);
			Scheduler.Run(0.6f);
			Assert.Equal(1, DataController.GetOneLocalIkemenData(ikemen.Id).GetCount);
			Until(() => GameObject.Find("GameResultRoot") != null);
			Assert.Equal(clears + 1, GameData.GetGameClearCount());
			Assert.Contains(world.Log, l => l.Text == "GoogleAnalytics: event category=Stage action=Clear label=ikemen " + ikemen.Id);
			Scheduler.Run(0.5f);
			Assert.Equal(("clear", ikemen.Name), (Panel("ClearImage").GetComponent<Image>().sprite.name, Text("IkemenText(Clone)")));
		}

		[Fact]
		public void ClearWithNoIkemenDataStillGoesToTheResult()
		{
			using var world = Playing("RecOffButton", "Field/AreaNum=1");
			// Replaces the ikemen list with an empty one. The clear still reaches the result, and
			// the analytics label falls back to ikemen 0.
			IkemenModel.SetData(new Dictionary<string, object> { ["ikemen"] = new List<object>() });
			foreach (Gimmick g in Object.FindObjectsOfType<Gimmick>()) Object.Destroy(g.gameObject);
			GameTimeController.TimeScale = 4;
			Until(() => GameObject.Find("GameResultRoot") != null);
			Assert.Contains(world.Log, l => l.Text == "GoogleAnalytics: event category=Stage action=Clear label=ikemen 0");
		}

		[Theory]
		[InlineData("CameraAndMicButton", true, "mic on (volume 1), game sound 0.5")]
		[InlineData("RecOffButton", false, "mic off, game sound 1")]
		public void RecordingDuringARun(string rec, bool wipe, string settings)
		{
			using var world = Playing(rec);
			// Recording is on in both settings. Only the camera-and-mic setting adds the wipe
			// frame.
			Assert.True(RecWrapper.IsRecoding());
			Assert.Equal(wipe, GameObject.Find("UICanvas(Clone)/WipeFrame") != null);
			if (wipe) Assert.False(GameObject.Find("WebCamera").GetComponent<RawImage>().enabled);   // no front camera
			HitAGimmick();
			Until(() => GameObject.Find("GameResultRoot") != null);
			// Recording is still running when the result appears and stops afterwards. The total
			// score canvas already exists on the first frame it is stopped.
			Assert.True(RecWrapper.IsRecoding());
			Until(() => !RecWrapper.IsRecoding());
			Assert.NotNull(GameObject.Find("TotalScoreCanvas(Clone)"));   // made right after the stop
			Assert.Contains(world.Log, l => l.Text.StartsWith("Lobi: recording stopped") && l.Text.Contains(settings));
		}

		[Fact]
		public void ClearedResultWithNewRecordAndRanking()
		{
			using var world = AtTitle();
			// Starting the recording with true gives the stop message the mic-on settings checked
			// at the end.
			RecWrapper.StartRecoding(true);
			new GameObject("GameRoot").AddComponent<GameRoot>();
			// A cleared result, passed no food, with 4000 over an old high score of 1000.
			GameRoot.GoResult(4000, 1000, true, null);
			string[] items = { "Imageikemen(Clone)", "IkemenText(Clone)", "IkemenSubText(Clone)", "TitleBackground(Clone)" };
			int[] shown = new int[items.Length];
			int canvas = 0, enabled = 0;
			// For each panel item, records the first frame its x scale is above zero. It also
			// records when the total score canvas appears and when Retry becomes enabled after
			// that.
			for (int frame = 1; frame <= 300; frame++)
			{
				Scheduler.Step();
				// By frame 20, the BGM is ducked to 0.4, the success sound has played and Retry is
				// still disabled.
				if (frame == 20)
				{
					Assert.Equal(0.4f, GameObject.Find("BGMManager").GetComponent<AudioSource>().volume, 3);
					Assert.Equal("se_result_success", LastSE());
					Assert.False(Retry.enabled);
					Assert.InRange(GameObject.Find("LightDown2").transform.localScale.x, 0.1f, 11.9f);   // shrinking from 12×
					Assert.NotNull(Panel("LightDown"));
				}
				for (int i = 0; i < items.Length; i++)
					if (shown[i] == 0 && Panel(items[i]) is GameObject item && item.transform.localScale.x > 0) shown[i] = frame;
				if (canvas == 0 && GameObject.Find("TotalScoreCanvas(Clone)") != null) canvas = frame;
				if (canvas > 0 && enabled == 0 && Retry.enabled) enabled = frame;
			}
			// shown[0] > 1 means nothing is visible on the first frame. Equality with the sorted,
			// distinct list means each item appears on its own later frame in the listed order:
			// 5,9,14,20 passes, while 5,5,9,14 fails.
			Assert.True(shown[0] > 1 && shown.SequenceEqual(shown.OrderBy(f => f).Distinct()), string.Join(",", shown));
			// The canvas comes 60 to 100 frames after the background. Retry is enabled 60 to 62
			// frames after the canvas.
			Assert.InRange(canvas - shown[3], 60, 100);
			Assert.InRange(enabled - canvas, 60, 62);
			Assert.Equal(Vector3.zero, GameObject.Find("LightDown2").transform.localScale);
			Assert.Null(Panel("LightDown"));
			Assert.NotNull(Panel("ResultLight"));

			// A new record shows the score as the high score too, saves it, and shows NewRecord
			// but no NewBadge.
			Assert.Equal(("4,000", "4,000"), (Text("ScoreText"), Text("HighScoreText")));
			Assert.Equal(4000, Saved("GameController", "HighScore"));
			Assert.True(Panel("NewRecord").activeSelf);
			Assert.Null(Panel("NewBadge"));
			Assert.Equal(("家系イケ麺", "ikemen_05", "clear"), (Text("IkemenText(Clone)"), Panel("Imageikemen(Clone)").GetComponent<Image>().sprite.name, Panel("ClearImage").GetComponent<Image>().sprite.name));
			Assert.Equal(5, Panel("ResultStars").transform.Cast<Transform>().Count(t => t.name.StartsWith("Star") && t.gameObject.activeSelf));
			Assert.Contains(world.Log, l => l.Text == "@result  rank : 1, score : 4000");
			// No ad line is logged for this cleared result.
			Assert.DoesNotContain(world.Log, l => l.Text.StartsWith("AMoAd"));
			Assert.False(RecWrapper.IsRecoding());
			Assert.Contains(world.Log, l => l.Text.StartsWith("Lobi: recording stopped") && l.Text.Contains("mic on (volume 1), game sound 0.5"));

			Tap("CloseButton(Clone)");
			// After closing, the total score holds this result's 4000.
			Assert.Equal(4000, Saved("GameResultRoot", "TotalScore"));
		}

		[Fact]
		public void FailedResultRetryThenTitle()
		{
			using var world = AtTitle();
			// One earlier count for food 2 makes this its first time, so the result shows the new
			// badge.
			DataController.IncCountOfLocalFoodData(2);
			ToResult(1234, 0, false, DataController.GetOneFoodData(2));
			Assert.Equal("se_result_failed", LastSE());
			Assert.Equal(("くさや麺", "sugomen_02", "failed", "new"), (Text("IkemenText(Clone)"), Panel("Imageikemen(Clone)").GetComponent<Image>().sprite.name,
				Panel("ClearImage").GetComponent<Image>().sprite.name, Panel("NewBadge").GetComponent<Image>().sprite.name));
			foreach (string gone in new[] { "ResultStars", "NewRecord", "ResultLight", "LightDown" }) Assert.Null(Panel(gone));
			Assert.Null(GameObject.Find("LightDown2"));
			Assert.True(Panel("ButtonShareMovie(Clone)").GetComponent<Button>().interactable);   // IsRecActive

			// Four seconds pass before the close button is tapped and then Retry.
			Scheduler.Run(4);
			Tap("CloseButton(Clone)");
			Tap("ButtonRetry(Clone)");
			Assert.Contains(LastSE(), new[] { "se_showtime", "se_comeon" });
			// Retry is disabled right after the tap. One second later the scene has gone to Game.
			Assert.False(Retry.enabled);
			Scheduler.Run(1);
			Assert.Contains(world.Log, l => l.Text == "go Game");
			Assert.Null(GameObject.Find("GameResultRoot"));

			// The second result clears with 2000 over 1234. Back at the title, the high score is
			// 2000 and the total score is 1234 + 2000 = 3234.
			ToResult(2000, 1234, true, null);
			Scheduler.Run(4);
			Tap("CloseButton(Clone)");
			Tap("ButtonGoTitle(Clone)");
			Scheduler.Run(2);
			Assert.Equal(("2000", "イケ麺Lv. 2", "1位", "3234"), (Text("HighScore"), Text("UserLevel"), Text("RankingText"), Text("TotalScore")));
		}

		[Fact]
		public void InterstitialOnFirstFailureThenEveryIntervalPlusOne()
		{
			using var world = AtTitle();
			// The interstitial counter is static, so it is reset to 0 to count from a fresh start.
			typeof(GameResultRoot).GetField("_countInterstitial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);   // a fresh start
			Scheduler.LoadScene("GameResult");
			var shownAt = new System.Collections.Generic.List<int>();
			// F marks a failed run and C a cleared one. When an interstitial is logged, the number
			// of failures so far is recorded.
			string runs = "FCFFFFCFFFF";
			for (int i = 0; i < runs.Length; i++)
			{
				int before = world.Log.Count(l => l.Text.StartsWith("AMoAd: interstitial"));
				// InitScene is called repeatedly on the loaded GameResult scene with a score of
				// 100, an old high score of 0 and the run's cleared flag.
				GameResultRoot.InitScene(100, 0, runs[i] == 'C', true);
				if (world.Log.Count(l => l.Text.StartsWith("AMoAd: interstitial")) > before) shownAt.Add(runs.Take(i + 1).Count(r => r == 'F'));
			}
			// Traced: failure 1 shows one; clears show none and are not counted; failures 2 to 4
			// show none; failure 5 shows one; failures 6 to 8 show none; failure 9 shows one.
			Assert.Equal(new[] { 1, 5, 9 }, shownAt);   // IntervalTimesForInterstitial 3 in the master data
		}

		[Theory]
		[InlineData(1500, 1000, true, 0, 0, true, 1500, false)]
		[InlineData(1000, 1000, false, 2, 1, false, 1000, true)]    // equal is no record
		[InlineData(500, 1000, false, 2, 2, false, 1000, false)]     // the food's second time: no badge
		[InlineData(1500, 1000, false, 3, 1, true, 1500, true)]
		[InlineData(1500, 1000, true, 2, 1, true, 1500, false)]      // cleared: the food passed is not the result's
		[InlineData(500, 1000, false, 0, 0, false, 1000, false)]
		public void RecordFoodAndNewBadgeRules(int score, int old, bool cleared, int food, int count, bool changed, int high, bool badge)
		{
			using var world = AtTitle();
			// count sets how many times the food was already eaten before the result. Only a count
			// of 1 gives the badge, and only for a failed run with a food.
			for (int i = 0; i < count; i++) DataController.IncCountOfLocalFoodData(food);
			ToResult(score, old, cleared, food > 0 ? DataController.GetOneFoodData(food) : null);
			// The record changes only when the score is above the old one. An unchanged high score
			// leaves nothing saved, which reads as 0.
			Assert.Equal((changed, high), (GameResultRoot.isHighScoreChanged, GameResultRoot.HighScore));
			Assert.Equal(changed ? score : 0, Saved("GameController", "HighScore"));
			Assert.Equal(cleared ? 0 : food, GameResultRoot.GetFood()?.Id ?? 0);
			Assert.Equal(badge, Panel("NewBadge") != null);
			// NewRecord appears only for a new record on a cleared run.
			Assert.Equal(changed && cleared, Panel("NewRecord") != null);
			// A cleared run names the ikemen for its score. A failed run names its food, or shows
			// "" when there is none.
			Assert.Equal(cleared ? DataController.GetIkemenDataFromHighScore(score).Name : food == 0 ? "" : DataController.GetOneFoodData(food).Name, Text("IkemenText(Clone)"));
		}

		[Theory]
		[InlineData(2000, 14000, 4, 1f / 15, true)]      // three level-ups, ending inside level 4
		[InlineData(45000, 10000, 6, 1f, true)]          // up to the last level: the bar stays full
		[InlineData(60000, 100, 6, 1f, true)]            // already at the last level
		public void ProgressBarPassesAcrossLevelUps(int total, int add, int level, float fill, bool finished)
		{
			using var world = AtTitle();
			// The starting total is saved before the canvas is created, and the six seconds let
			// the bar animation finish.
			DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", total.ToString(), true);
			bool closed = false;
			TotalScoreRoot.CreateInstance(add, total, () => closed = true);
			Scheduler.Run(6);
			TotalScoreRoot root = TotalScoreRoot.Instance;
			Assert.Equal((level, finished), (root.CurrentLevelData.Level, root.IsFinishedProgressBarAnimation));
			// Row one ends at 2000 + 14000 = 16000, inside level 4 with the bar 1/15 full.
			Assert.Equal(fill, GameObject.Find("TotalScoreCanvas(Clone)/Panel (1)(Clone)/ProgressBarSet (1)(Clone)/ProgressBar").GetComponent<Image>().fillAmount, 3);
			// The sprite name follows the level, so level 4 shows "don_04".
			Assert.Equal("don_0" + level, GameObject.Find("Don (1)(Clone)").GetComponent<Image>().sprite.name);
			Assert.Equal(level == 6 ? "50,000" : "30,000", Text("NextLevelScoreText"));
			Tap("CloseButton(Clone)");
			// Close runs the callback and saves total + add, for example 16000 for row one.
			Assert.Equal((true, total + add), (closed, Saved("GameResultRoot", "TotalScore")));
		}
	}
}
