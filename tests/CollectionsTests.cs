// Collections: the ikemen, food and title lists from master data and local counts, the tabs, the
// details (swipe, share, back), the way back to the title; the rules of Stars' modes and of the title
// blocks when the count of titles is odd.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jallavik.Data;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class CollectionsTests
	{
		/// <summary>
		/// Each use builds a new runner that writes to TextWriter.Null, so command output is
		/// discarded and no runner state carries between calls.
		/// </summary>
		static Player.Commands Commands => new Player.Commands(TextWriter.Null);

		/// <summary>Food 1 eaten twice, ikemen 1 met once, the total score at level 2; then Title → Collections.</summary>
		static void Open(TestWorld world, int totalScore = 3500, Action setup = null)
		{
			world.StartGame();
			// Scheduler.Run takes seconds of game time, as the 2-units-a-second scroll in
			// GameTests shows; four seconds is the time given for start-up to reach the Title
			// scene.
			Scheduler.Run(4);
			Assert.Equal("Title", Application.loadedLevelName);
			// Counting food 1 twice is what later shows as "2 回" in its details.
			LocalFoodModel.IncOneData(1);
			LocalFoodModel.IncOneData(1);
			LocalIkemenModel.IncGetCount(1);
			// The total score is stored plain under GameResultRoot/TotalScore. The default of 3500
			// is a level-2 score, which is what opens the first two titles.
			DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", totalScore.ToString(), true);
			// The setup runs before the tap, so any counts or master data it changes are already
			// stored when Collections builds its lists.
			setup?.Invoke();
			Commands.Tap("Collection");
			Scheduler.Run(2);
			Assert.Equal("Collections", Application.loadedLevelName);
		}

		/// <summary>
		/// Transform.Find also reaches inactive children, unlike GameObject.Find. That is why the
		/// hidden DetailsCanvas can still be found through CollectionsRoot.
		/// </summary>
		static Transform Find(string path) => GameObject.Find("CollectionsRoot").transform.Find(path);
		static string Text(Transform t, string path) => t.Find(path).GetComponent<Text>().text;
		/// <summary>
		/// The result is null when the Image has no sprite, because of the ?. operator.
		/// </summary>
		static string Sprite(Transform t, string path) => t.Find(path).GetComponent<Image>().sprite?.name;
		/// <summary>
		/// Joins the direct children's names with "(Clone)" removed, for example
		/// "IkemenItem,IkemenItemNone".
		/// </summary>
		static string Names(Transform t) => string.Join(",", t.Cast<Transform>().Select(c => c.name.Replace("(Clone)", "")));
		/// <summary>The stars shown: Y for a yellow one, B for a black-rimmed one, by slot.</summary>
		static string Shown(Stars stars) => new string(Enumerable.Range(1, 8).Select(i =>
			stars.transform.Find("Star" + i).gameObject.activeSelf ? 'Y' : stars.transform.Find("BlackStar" + i).gameObject.activeSelf ? 'B' : '-').ToArray());

		[Fact]
		public void ListsShowCollectedAndNotYet()
		{
			using var world = new TestWorld();
			Open(world);
			Transform left = GameObject.Find("ContentLeft").transform;
			// Six ikemen slots are shown, and only ikemen 1 has been met. Every other slot uses
			// the placeholder prefab.
			Assert.Equal("IkemenItem,IkemenItemNone,IkemenItemNone,IkemenItemNone,IkemenItemNone,IkemenItemNone", Names(left));
			Assert.Equal(("あっさり塩イケ麺", "ikemen_thumb_01"), (Text(left.GetChild(0), "Name"), Sprite(left.GetChild(0), "Image")));
			Assert.Equal("ikemen_none", Sprite(left.GetChild(1), "Image"));
			// The star counts here follow the slot position: slots 0, 1 and 5 show 1, 2 and 6
			// yellow stars, whether the item is collected or not.
			Assert.Equal(new[] { "Y-------", "YY------", "YYYYYY--" }, new[] { 0, 1, 5 }.Select(i => Shown(left.GetChild(i).GetComponentInChildren<Stars>())));

			Transform center = Find("ListCanvas(Clone)/ScrollView/ContentCenter");
			Assert.Equal(8, center.childCount);
			Assert.Equal(("FoodItem(Clone)", "001", "マヨ麺", "sugomen_thumb_01"),
				(center.GetChild(0).name, Text(center.GetChild(0), "Number"), Text(center.GetChild(0), "Name"), Sprite(center.GetChild(0), "Image")));
			// The last food slot is a placeholder, yet it still carries its zero-padded number
			// "008".
			Assert.Equal(("FoodItemNone(Clone)", "008", "food_none"), (center.GetChild(7).name, Text(center.GetChild(7), "Number"), Sprite(center.GetChild(7), "Image")));

			// Six titles, two to a block; level 2 opens the first two.
			Transform right = Find("ListCanvas(Clone)/ScrollView/ContentRight");
			// With the titles laid two to a block, six titles make three blocks, and only the
			// first block is unlocked at level 2.
			Assert.Equal(new[] { "UserTitleBlockLeft,UserTitleBlockRight", "UserTitleBlockLeftNone,UserTitleBlockRightNone", "UserTitleBlockLeftNone,UserTitleBlockRightNone" },
				right.Cast<Transform>().Select(Names));
			Transform second = right.GetChild(0).GetChild(1);
			Assert.Equal(("湯切り職人", "Lv. 2", "don_02"), (Text(second, "Title"), Text(second, "Level"), Sprite(second, "Image")));
		}

		[Fact]
		public void TabsShowOneListEach()
		{
			using var world = new TestWorld();
			Open(world);
			var scroll = GameObject.Find("ScrollView").GetComponent<ScrollRect>();
			// GameObject.Find sees only active objects, so the first part lists just the content
			// that is showing. The rest adds the ScrollRect's content name and the tab background
			// sprite, so one string checks all three parts of a tab switch.
			string State() => string.Join(" ", new[] { "ContentLeft", "ContentCenter", "ContentRight" }.Where(n => GameObject.Find(n) != null))
				+ " " + scroll.content.name + " " + GameObject.Find("TabBg").GetComponent<Image>().sprite.name;
			Assert.Equal("ContentLeft ContentLeft tab_menu_01", State());
			Commands.Tap("TabCenter");
			Assert.Equal("ContentCenter ContentCenter tab_menu_02", State());
			Commands.Tap("TabRight");
			Assert.Equal("ContentRight ContentRight tab_menu_03", State());
			Commands.Tap("TabLeft");
			Assert.Equal("ContentLeft ContentLeft tab_menu_01", State());
		}

		[Fact]
		public void IkemenDetailsSwipeShareAndBack()
		{
			using var world = new TestWorld();
			// Meeting ikemen 3 makes the collected ones 1 and 3, with 2 left as a placeholder
			// between them.
			Open(world, setup: () => LocalIkemenModel.IncGetCount(3));
			Transform details = Find("DetailsCanvas(Clone)");
			Assert.False(details.gameObject.activeSelf);
			// The screenshot path is resolved relative to persistentDataPath. The file must be
			// absent before the details open, so that its later appearance proves the details
			// wrote it.
			string shot = Path.Combine(Application.persistentDataPath, "../../../../DCIM/screenshot.png");
			Assert.False(File.Exists(shot));
			Commands.Tap("IkemenItem(Clone)");
			Transform popup = details.Find("DetailContents/BottomPopup");
			Assert.True(details.gameObject.activeSelf);
			// The detail stars use both colours: one yellow star for ikemen 1 and black stars for
			// the remaining slots.
			Assert.Equal(("あっさり塩イケ麺", "透きとおるスープのさわやか系", "1 回", DateTime.Today.ToString("yyyy/MM/dd"), "ikemen_01", "YBBBBBBB"),
				(Text(popup, "Name"), Text(popup, "Subtitle"), Text(popup, "EatCountText"), Text(popup, "DateText"), Sprite(details, "DetailContents/MainImage"), Shown(popup.GetComponentInChildren<Stars>())));
			Scheduler.Step();
			// The screenshot appears only after one more frame, not on the tap itself.
			Assert.True(File.Exists(shot));   // a frame later

			// A swipe passes over the placeholder 2 to the collected 3, and stops at either end.
			var commands = new Player.Commands(TextWriter.Null);
			// Each drag starts with the screenshot deleted and then gets one frame. A " shot"
			// suffix therefore means the drag switched to a new item and re-captured it.
			string Shows(string drag) { File.Delete(shot); commands.Run(drag); Scheduler.Step(); return Text(popup, "Name") + (File.Exists(shot) ? " shot" : ""); }
			// A 60 px drag to the right from the first item finds nothing earlier, so the item
			// stays and nothing is captured.
			Assert.Equal("あっさり塩イケ麺", Shows("drag 300 600 360 600 0.2"));
			Assert.Equal("あっさり塩イケ麺", Shows("drag 360 600 320 600 0.2"));   // 40 px: no swipe
			// A 120 px drag to the left skips the placeholder 2 and lands on 3, so a swipe needs
			// more than 40 px.
			Assert.Equal("味噌イケ麺 shot", Shows("drag 320 600 200 600 0.2"));
			// Ikemen 3 shows three yellow stars, the same count that its list slot has.
			Assert.Equal(("ikemen_03", "YYYBBBBB"), (Sprite(details, "DetailContents/MainImage"), Shown(popup.GetComponentInChildren<Stars>())));
			// There is nothing after 3, so a further left swipe keeps the item and takes no
			// screenshot.
			Assert.Equal("味噌イケ麺", Shows("drag 320 600 200 600 0.2"));
			// A 200 px drag to the right goes from 3 straight back to 1, again skipping the
			// placeholder.
			Assert.Equal("あっさり塩イケ麺 shot", Shows("drag 200 600 400 600 0.2"));

			Commands.Tap("ButtonShareImage(Clone)");
			Scheduler.Step();
			Transform panel = details.Find("SharePanel(Clone)");
			Assert.NotNull(panel);
			// The share panel is shown a frame after the tap, and its image is as wide as the
			// screen, which points to a full-screen capture.
			Assert.Equal(Screen.width, ((Texture)panel.GetComponentInChildren<RawImage>().texture).width);
			Commands.Tap("ShareCloseButton");
			Assert.Null(details.Find("SharePanel(Clone)"));

			Commands.Tap("ButtonBack");
			Assert.False(details.gameObject.activeSelf);
			// Once the details are closed, a drag no longer changes the item the popup holds.
			commands.Run("drag 400 600 200 600 0.2");   // closed: no swipe
			Assert.Equal("あっさり塩イケ麺", Text(popup, "Name"));
		}

		[Fact]
		public void FoodDetailsHaveNoStars()
		{
			using var world = new TestWorld();
			Open(world, setup: () => LocalFoodModel.IncOneData(3));
			// Opening the ikemen details first makes it write its own screenshot. That file is
			// deleted after the extra frame, so a file found later can only come from the food
			// details.
			Commands.Tap("IkemenItem(Clone)");
			Commands.Tap("ButtonBack");
			Scheduler.Step();
			string shot = Path.Combine(Application.persistentDataPath, "../../../../DCIM/screenshot.png");
			File.Delete(shot);
			Commands.Tap("TabCenter");
			Commands.Tap("FoodItem(Clone)");
			Transform details = Find("DetailsCanvas(Clone)"), popup = details.Find("DetailContents/BottomPopup");
			// GetComponentInChildren(true) includes inactive objects, so the Stars are found even
			// while hidden. All eight slots are off for food.
			Assert.Equal(("マヨ麺", "マヨネーズたっぷり、こってり濃厚", "2 回", DateTime.Today.ToString("yyyy/MM/dd"), "ra-men_01", "--------"),
				(Text(popup, "Name"), Text(popup, "Subtitle"), Text(popup, "EatCountText"), Text(popup, "DateText"), Sprite(details, "DetailContents/MainImage"), Shown(popup.GetComponentInChildren<Stars>(true))));
			Scheduler.Step();
			Assert.True(File.Exists(shot));   // the food's own screenshot, a frame later
			new Player.Commands(TextWriter.Null).Run("drag 400 600 200 600 0.2");
			// A 200 px left swipe goes from food 1 to food 3, which was counted once in setup,
			// passing over the uncollected food 2.
			Assert.Equal(("いなご麺", "1 回"), (Text(popup, "Name"), Text(popup, "EatCountText")));
		}

		[Fact]
		public void BackButtonReturnsToTitleOnce()
		{
			using var world = new TestWorld();
			Open(world);
			Commands.Tap("BackButton");
			// The first tap disables the back button, so the second tap cannot trigger a second
			// return.
			Assert.False(Find("ListCanvas(Clone)/BackButton").GetComponent<Button>().enabled);
			Commands.Tap("BackButton");
			Scheduler.Run(2);
			Assert.Equal("Title", Application.loadedLevelName);
			// Exactly one click line in the log shows that the second tap was ignored.
			Assert.Equal(1, world.Log.Count(l => l.Text == "@ Clicked title button."));
			Assert.NotNull(GameObject.Find("TitleRoot/Canvas/Panel(Clone)/Collection"));
		}

		[Fact]
		public void OddTitleCountLeavesTheLastBlockHalf()
		{
			using var world = new TestWorld();
			// Five titles (the sixth dropped), and a total score at level 5.
			Open(world, 30000, () => UserTitleModel.SetData(new Dictionary<string, object> {
				["user-title"] = Enumerable.Range(1, 5).Select(id => Json.Deserialize(UserTitleModel.GetOneData(id))).ToList() }));
			Commands.Tap("TabRight");
			Transform right = GameObject.Find("ContentRight").transform;
			// The odd fifth title gets a block of its own that holds only a left half.
			Assert.Equal(new[] { "UserTitleBlockLeft,UserTitleBlockRight", "UserTitleBlockLeft,UserTitleBlockRight", "UserTitleBlockLeft" }, right.Cast<Transform>().Select(Names));
			Assert.Equal("Lv. 5", Text(right.GetChild(2).GetChild(0), "Level"));
		}

		[Fact]
		public void StarsModes()
		{
			using var world = new TestWorld();
			world.StartGame();
			// The IkemenItem prefab is used only to get a Stars with its eight yellow and eight
			// black slots.
			Stars stars = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Collections/IkemenItem")).GetComponentInChildren<Stars>();
			var cases = new (int Count, Stars.Mode Mode, string Shown)[] {
				(3, Stars.Mode.StarOnly, "YYY-----"), (3, Stars.Mode.BlackOnly, "BBB-----"), (3, Stars.Mode.Both, "YYYBBBBB"),
				(12, Stars.Mode.Both, "YYYYYYYY"), (0, Stars.Mode.Both, "BBBBBBBB"), (-2, Stars.Mode.StarOnly, "--------"),
				(5, Stars.Mode.StarOnly, "YYYYY---"), (5, (Stars.Mode)7, "YYYYY---"), (5, Stars.Mode.None, "--------") };
			foreach (var c in cases)
			{
				stars.SetStar(c.Count, c.Mode);
				// Count and mode are part of the compared tuple, so a failure names the case that
				// broke.
				Assert.Equal((c.Count, c.Mode, c.Shown), (c.Count, c.Mode, Shown(stars)));
			}
		}
	}
}
