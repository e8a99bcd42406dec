// The game scene: a run from the title (tutorial, course, scrolling, drag, score, stages), pause and
// resume, the trick and charge bonuses, screen fitting and the debug helpers; then the rules they rest
// on: the weighted draw of areas, AreaData's coordinates, score by game time, charge times, motions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Jallavik.Data;
using Jallavik.Game;
using Jallavik.Game.Field;
using Jallavik.Lobi;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class GameTests
	{
		/// <summary>
		/// The runner is shared by every test. It writes to TextWriter.Null, so its output is
		/// discarded.
		/// </summary>
		static readonly Player.Commands Cmd = new(TextWriter.Null);
		/// <summary>
		/// These flags reach the private fields and methods, both instance and static, that the
		/// tests set or call.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		static void Until(Func<bool> done, float seconds = 10)
		{
			// Steps one frame at a time until the condition holds, and fails once the frame times
			// add up to the limit in seconds.
			for (float t = 0; !done(); t += Scheduler.FrameTime) { Assert.True(t < seconds, "timed out"); Scheduler.Step(); }
		}

		/// <summary>Title → Play on a fresh start (the tutorial shows first); params "Class/Property=value" saved locally before.</summary>
		static TestWorld Play(bool tapTutorial, params string[] param)
		{
			var world = new TestWorld();
			world.StartGame();
			// The field is static, so its value survives from earlier tests in the same process.
			// Clearing it makes this load show the tutorial.
			typeof(GameController).GetField("_isTutorialShow", Private).SetValue(null, false);
			Until(() => GameObject.Find("Play") != null);
			// "GameScore/UpScorePerTime=0" splits into class, property and value. These are saved
			// before Play so the game scene reads them when it loads.
			foreach (string[] p in param.Select(p => p.Split('/', '=')))
				DataController.SavePropertyLocalData(p[0], p[1], p[2]);
			Cmd.Tap("Play");
			Until(() => GameObject.Find("TutorialImage") != null);
			// Without the tap the game stays in Ready with the tutorial showing.
			if (tapTutorial) Cmd.Tap("TutorialImage");
			return world;
		}
		static TestWorld Play(params string[] param) => Play(true, param);

		/// <summary>Clears the course of gimmicks, so that none ends the run.</summary>
		static void NoGimmicks()
		{
			foreach (Gimmick g in Object.FindObjectsOfType<Gimmick>()) Object.Destroy(g.gameObject);
			// Object.Destroy takes effect at the end of the frame, so one step is needed before
			// the course is actually empty.
			Scheduler.Step();
		}

		/// <summary>A gimmick as Field makes one (with its trigger), outside the field.</summary>
		static GimmickMotion Spawn(string prefab, float x, float y, string moveWidth = "normal")
		{
			var m = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Game/" + prefab))).GetComponent<GimmickMotion>();
			// These properties are the ones a course gimmick gets. The trigger collider is added
			// by hand, and the object is left unparented so the field's scroll does not move it.
			m.SetProperties(new Dictionary<string, object> { ["speed"] = "normal", ["moveWidth"] = moveWidth, ["direction"] = "right", ["angle"] = 180L, ["size"] = 1.0 });
			m.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
			m.transform.position = new Vector3(x, y);
			return m;
		}

		static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
		static Transform PlayerAt => GameController.Player.transform;

		[Fact]
		public void RunFromTheTitle()
		{
			using var world = Play(false);
			Transform field = Field.Instance.transform, player = PlayerAt;
			Gimmick[] gimmicks = Object.FindObjectsOfType<Gimmick>();
			// Twelve gimmicks are counted, four in each of three areas, and each area's gimmicks
			// share one name.
			Assert.Equal(12, gimmicks.Length);
			Assert.Equal(3, gimmicks.Select(g => g.name).Distinct().Count());   // three areas, each with its food image
			Assert.All(gimmicks, g => Assert.True(g.gameObject.layer == 8 && g.GetComponent<PolygonCollider2D>().isTrigger
				&& g.GetComponent<SpriteRenderer>().sprite.name == g.name));
			Assert.Equal(4, Object.FindObjectsOfType<AreaChangeObj>().Length);
			Color[] backgrounds = Object.FindObjectsOfType<ScaleSetterWithTilingTexture>().Select(b => b.GetComponent<MeshRenderer>().material.color).ToArray();
			// Six backgrounds exist, and three of them are coloured.
			Assert.Equal((6, 3), (backgrounds.Length, backgrounds.Count(c => c != Color.white)));   // the areas' colours, the start and two fillers
			Assert.NotNull(Object.FindObjectOfType<Goal>());

			// Only the tutorial: nothing moves, no drag.
			Cmd.Run("drag 360 400 560 400 0.5");
			Scheduler.Run(1);
			Assert.Equal(GameStatus.Ready, GameController.Status);
			Assert.Null(GameObject.Find("Ef_Lv1(Clone)"));   // the bonus texts loaded at the start are gone
			// The field has not scrolled and the player is still at its start of (0, -3).
			Assert.Equal((0f, new Vector3(0, -3)), (field.position.y, player.position));

			Cmd.Tap("TutorialImage");
			Assert.Equal(GameStatus.Play, GameController.Status);
			Assert.Equal(1, GameData.GetGameStartCount());
			Assert.True(RecWrapper.IsRecoding());
			Assert.Null(GameObject.Find("Tutorial"));
			NoGimmicks();
			// The object starts at y -7 on the scrolling field, so the scroll carries it to the
			// point where it is destroyed.
			GameObject leaving = Spawn("GimmickNothing", -2, -7).gameObject;   // at the destroyer below the screen
			leaving.transform.SetParent(field);
			Scheduler.Run(2.5f);
			// At 2 units a second, 2.5 s gives -5. The range leaves room for the overshoot of one
			// frame.
			Assert.InRange(field.position.y, -5.2f, -5f);   // 2 units a second
			Assert.False(leaving);
			Assert.Equal("bgm_game", Object.FindObjectOfType<Jallavik.Sound.BGMManager>().GetComponent<AudioSource>().clip.name);
			Cmd.Run("drag 360 400 560 400 0.5");
			Assert.True(player.position.x > 1);
			Assert.True(GameController.Score >= 20);
			// The "#,0" format adds thousands separators to the score.
			Assert.Equal("SCORE " + GameController.Score.ToString("#,0") + "pt", Text("GameScore"));

			// With a time scale of 4 the run moves through the areas four times as fast.
			GameTimeController.TimeScale = 4;
			List<StageModelHeader> areas = DataController.GetAllAreaHeaders();
			Until(() => Text("AreaProgress") == "1/3");
			string first = Text("StageName");
			Until(() => Text("AreaProgress") == "2/3");
			// Area ids start at 1, so the current area's header is at index id - 1.
			Assert.Equal(areas[Field.Instance.GetCurrentAreaId() - 1].Name, Text("StageName"));
			Assert.NotEqual(first, Text("StageName"));

			// From the second load the game starts at once.
			Scheduler.LoadScene("Game");
			Scheduler.Step();
			Assert.Equal((GameStatus.Play, 2), (GameController.Status, GameData.GetGameStartCount()));
			Assert.Null(GameObject.Find("Tutorial"));
		}

		[Fact]
		public void PauseStopsTheRunAndTheCloseButtonResumes()
		{
			using var world = Play();
			NoGimmicks();
			// At the top wall the gimmick starts turning, which gives its rotation something to
			// freeze during the pause.
			GimmickMotion spin = Spawn("GimmickMayo", 2, 6.5f);   // at the top wall: turning
			Cmd.Run("drag 360 400 560 400 0.2");
			var body = GameController.Player.GetComponent<Rigidbody2D>();
			Vector2 velocity = body.velocity;
			Assert.True(velocity.x > 0);
			// The snapshot holds game time, field position, gimmick rotation, player position and
			// score, and all five must freeze during the pause.
			Func<object[]> state = () => new object[] { GameTimeController.Time, Field.Instance.transform.position, spin.transform.rotation, PlayerAt.position, GameController.Score };

			GameController.Pause();
			object[] paused = state();
			// A drag made during the pause has no effect.
			Cmd.Run("drag 360 400 160 400 0.2");
			Scheduler.Run(1);
			Assert.Equal(paused, state());
			Assert.Equal(Vector2.zero, body.velocity);

			Cmd.Tap("CloseButton");
			Assert.Equal(GameStatus.Play, GameController.Status);
			// On resume the player's velocity returns to at least 90% of its value before the
			// pause.
			Assert.True(body.velocity.x > 0.9f * velocity.x);
			Assert.Null(GameObject.Find("ParameterChanger"));
			Scheduler.Run(1);
			object[] resumed = state();
			// After resuming, each of the five values moves again.
			Assert.All(Enumerable.Range(0, 5), i => Assert.NotEqual(paused[i], resumed[i]));
		}

		[Fact]
		public void TapShakesThePlayerThenAddsFive()
		{
			// Time-based scoring is set to zero, so only bonuses change the score.
			using var world = Play("GameScore/UpScorePerTime=0");
			NoGimmicks();
			Vector3 at = PlayerAt.position;
			Cmd.Run("press 100 100");
			Cmd.Run("release");
			Scheduler.Run(0.2f);
			Assert.NotEqual(at, PlayerAt.position);
			Assert.Equal(0, GameController.Score);
			Scheduler.Run(0.4f);
			// A quick tap moves the player within 0.2 s. By 0.6 s the player is back where it was
			// and the score is 5.
			Assert.Equal((at, 5), (PlayerAt.position, GameController.Score));

			// A long press or a moved one is no tap.
			Cmd.Run("press 100 100");
			Scheduler.Run(0.2f);
			Cmd.Run("release");
			// Neither a press held for 0.2 s nor a 40 px move within 0.05 s counts as a tap.
			Cmd.Run("drag 100 100 140 100 0.05");
			Scheduler.Run(1);
			Assert.Equal(5, GameController.Score);
		}

		[Theory]
		[InlineData(0.6f, 0, "ffffff80")]
		[InlineData(1.5f, 30, "ffaaaa80")]
		[InlineData(2.5f, 50, "ff555580")]
		[InlineData(3.25f, 100, "ffffff80")]   // at level three the bonus comes at once, and a new charge starts
		public void NearPassGivesAChargeBonusByTheTimeSpent(float seconds, int bonus, string areaColor)
		{
			using var world = Play("GameScore/UpScorePerTime=0");
			NoGimmicks();
			Vector3 p = PlayerAt.position;
			// The gimmick sits 1.5 units away, inside the charge radius but not touching the
			// player.
			GimmickMotion near = Spawn("GimmickNothing", p.x + 1.5f, p.y);   // within the radius, not touching
			Scheduler.Run(seconds);
			Assert.Equal(DataPaser.ParseColor(areaColor), GameObject.Find("MockCircle(Clone)").GetComponent<SpriteRenderer>().color);
			Assert.NotNull(GameObject.Find("LightCircle(Clone)"));
			// Moving the gimmick away ends the near pass. A level-0 charge, as at 0.6 s, scores
			// nothing.
			near.transform.position = new Vector3(50, 50);
			if (bonus == 0) { Scheduler.Run(1); Assert.Equal(0, GameController.Score); return; }

			Until(() => GameController.Score == bonus);
			// The bonus tells the level: 30 is level 1, 50 is level 2 and 100 is level 3. The
			// particle counts 3, 5 and 8 and the three sounds follow the same order.
			int level = bonus == 30 ? 1 : bonus == 50 ? 2 : 3;
			Assert.NotNull(GameObject.Find("Ef_Lv" + level + "(Clone)"));
			Assert.Equal("+" + bonus, Text("ScoreText"));
			Assert.All(Object.FindObjectOfType<ChargeEffect>().GetComponentsInChildren<ParticleSystem>(),
				s => Assert.Equal(new[] { 3, 5, 8 }[level - 1], s.particleCount));
			Assert.NotEmpty(GameObject.Find("PlayerSprite").GetComponents<iTweenForGame>());   // the pulse
			Assert.Equal(new[] { "se_hot", "se_veryhot", "se_hothothot" }[level - 1],
				Object.FindObjectOfType<Jallavik.Sound.SEManager>().GetComponent<AudioSource>().lastOneShot.name);
		}

		[Fact]
		public void ScreenFittingAndDebugHelpers()
		{
			using var world = Play();
			NoGimmicks();
			Camera camera = Camera.main;
			float size = 7.2f / 720 / 0.0020316944f * 1280 / 870;
			Assert.Equal(size, camera.orthographicSize, 4);
			Assert.Equal(size - 0.5f, GameObject.Find("TopWall").transform.position.y, 4);
			Assert.Equal(-size - 0.5f, GameObject.Find("BottomWall").transform.position.y, 4);

			// A 1440 px height makes the screen taller than 720 by 1280, so AspectManager
			// letterboxes the camera. The finally block restores the height even if the
			// AddComponent throws.
			Screen.height = 1440;
			try { new GameObject().AddComponent<AspectManager>(); }
			finally { Screen.height = 1280; }
			// 1280 / 1440 gives a height of 0.8889, and (1 - 0.8889) / 2 gives an offset of
			// 0.0556.
			Assert.Equal((0f, 0.0556f, 1f, 0.8889f), (camera.rect.x, MathF.Round(camera.rect.y, 4), camera.rect.width, MathF.Round(camera.rect.height, 4)));
			camera.gameObject.AddComponent<CameraWithBanner>();
			Assert.Equal(new Rect(0, 0.1f, 1, 1), camera.rect);
			// The banner starts the viewport at 0.1 × 1280 = 128 px, so the world origin lands at
			// 128 + 640 on a 720 × 1280 screen.
			Assert.Equal(new Vector3(360, 128 + 640, 10), camera.WorldToScreenPoint(Vector3.zero));
			var wall = new GameObject("HorizontalWall");
			wall.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/wall");
			wall.AddComponent<HorizontalWall>();
			Scheduler.Step();
			Assert.Equal(0.72f, wall.transform.localScale.y, 4);
			// The horizontal wall sits 0.36 below the camera's top edge, half of its 0.72 scale.
			Assert.Equal(size - 0.36f, wall.transform.position.y, 4);

			// Debug helpers placed as the player places them: the collider circle on the player, the wire lines on
			// the camera, stars set by key Q, a cube; then a button's hit box.
			var commands = new Player.Commands(TextWriter.Null);
			commands.Run("place ColliderVisualizer Player");
			// The player has two MockCircle children, one from ChargeCircle and one from the
			// visualizer, and Last picks the visualizer's.
			Assert.Equal(0.4625f, PlayerAt.Cast<Transform>().Last(c => c.name == "MockCircle(Clone)").localScale.x, 4);   // beside ChargeCircle's
			// The gimmick is parented to the field so the wire visualizer has an outline to draw.
			Spawn("GimmickNothing", 0, 20).transform.SetParent(Field.Instance.transform);
			commands.Run("place WireColliderVisualizer Main Camera");
			Stars stars = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Collections/IkemenItem")).GetComponentInChildren<Stars>();
			commands.Run("place StarsTest count=3 mode=BlackOnly");
			commands.Run("key Q");
			// Key Q applies count 3 in BlackOnly mode, which lights black slots 1 to 3 and leaves
			// slot 4 off.
			Assert.Equal((true, true, false), (world.Log.Any(l => l.Text == "set---count:3    mode:BlackOnly"), stars.transform.Find("BlackStar3").gameObject.activeSelf, stars.transform.Find("BlackStar4").gameObject.activeSelf));
			GameObject cube = new GameObject("Cube");
			cube.AddComponent<Cube>();
			Scheduler.Run(0.5f);
			Assert.Equal(8, GL.vertexCount);   // the gimmick's four edges, two ends each
			// The cube turns 30° in 0.5 s, which is 60° a second.
			Assert.Equal(30f, cube.transform.localEulerAngles.z, 2);
			var button = new GameObject("Button", typeof(RectTransform)).AddComponent<ButtonRaycastFilter>();
			button.transform.position = new Vector3(1, 2);
			Vector3 at = camera.WorldToScreenPoint(button.transform.position);
			// Offsets of 69 and 29 px fall inside the hit box while 71 and 31 px fall outside. The
			// box therefore reaches between 69 and 71 px sideways and between 29 and 31 px up and
			// down from the button's centre.
			Assert.Equal(new[] { true, true, false, false }, new[] { new Vector2(69, 29), new Vector2(-69, -29), new Vector2(71, 0), new Vector2(0, 31) }
				.Select(d => button.IsRaycastLocationValid((Vector2)at + d, camera)));
		}
	
		[Fact]
		public void AreasAreDrawnByWeightWithoutRepeats()
		{
			using var world = new TestWorld();
			var go = new GameObject();
			// The object is inactive, so adding Field does not run its Awake, and the private
			// method can be called alone.
			go.SetActive(false);
			Field field = go.AddComponent<Field>();
			List<int> Draw(int count, params int[] weights)
			{
				field.AreaNum = count;
				var areas = weights.Select((w, i) => new StageModelHeader(new Dictionary<string, object> { ["id"] = i + 1, ["probability"] = w, ["file_path_idx"] = 1, ["name"] = "", ["bg_color"] = "ffffff" })).ToList();
				// GetRandomAreaID is private, so it is invoked through reflection with the list of
				// headers.
				return (List<int>)typeof(Field).GetMethod("GetRandomAreaID", Private).Invoke(field, new object[] { areas });
			}
			// A fixed seed makes the 400 draws repeatable.
			UnityEngine.Random.InitState(5);
			// Equal weights pick id 2 about half the time, so around 200 of the 400 draws.
			Assert.InRange(Enumerable.Range(0, 400).Count(_ => Draw(1, 1, 1)[0] == 2), 150, 250);
			// Weights of 3 to 1 pick id 1 about three draws in four, so around 300.
			Assert.InRange(Enumerable.Range(0, 400).Count(_ => Draw(1, 3, 1)[0] == 1), 260, 340);
			Assert.Equal(new[] { 1, 2, 3, 4 }, Draw(4, 10, 8, 6, 4).OrderBy(id => id));
			// Asking for six areas out of four still gives each id only once.
			Assert.Equal(4, Draw(6, 10, 8, 6, 4).Distinct().Count());
		}

		[Fact]
		public void AreaDataPlacesGimmicksByTiles()
		{
			using var world = new TestWorld();
			world.StartGame();
			Until(() => GameObject.Find("Play") != null);
			AreaData area = AreaData.Create(DataController.GetAllAreaHeaders()[0]);
			Assert.Equal((1, "sugomen_01", "マヨネーズの海", DataPaser.ParseColor("fff4c2")), (area.AreaId, area.ImagePath, area.AreaName, area.BgColor));
			// The gimmicks sit 9 units apart, at y 11, 20, 29 and 38, and their x values are -4, 0
			// or 4.
			Assert.Equal(new[] { (GimmickType.WALL, "mayo_wall", new Vector3(4, 11)), (GimmickType.ROTATION, "mayo_spin", new Vector3(-4, 20)),
				(GimmickType.HORIZONTAL, "inago_hop", new Vector3(0, 29)), (GimmickType.ROTATION, "mayo_spin_fast", new Vector3(4, 38)) },
				area.GimmickList.Select(g => (g.Type, g.Name, g.Position)));
			Assert.Equal(1.5, area.GimmickList[0].Properties["size"]);
		}

		[Fact]
		public void ScoreCountsWholeIntervalsOfGameTime()
		{
			using var world = Play("GameScore/UpScorePerTime=1000", "GameScore/TimeForScoreUp=0.5");
			NoGimmicks();
			Scheduler.Run(1.2f);
			// The score goes up 1000 for each whole 0.5 s of game time, so 1.2 s counts two
			// intervals for 2000.
			Assert.Equal("SCORE 2,000pt", Text("GameScore"));
			GameController.SetBonusScore(5);
			GameTimeController.TimeScale = 2;
			Scheduler.Run(0.5f);
			// At scale 2, 0.5 s of real time adds 1.0 of game time. The total of 2.2 counts four
			// intervals, 4000, plus the bonus of 5.
			Assert.Equal("SCORE 4,005pt", Text("GameScore"));
		}

		[Fact]
		public void ChargeLevelsAndChargeTimesFollowTheLevelTimes()
		{
			using var world = Play("ChargeCircle/LevelTwoTime=2.5", "ChargeCircle/LevelThreeTime=3");
			var charge = GameController.Player.GetComponent<ChargeCircle>();
			object Call(string method, object arg = null) => typeof(ChargeCircle).GetMethod(method, Private).Invoke(charge, arg == null ? null : new[] { arg });
			object Level(float near)
			{
				// Backdating the near pass's start time by `near` seconds makes GetLevel see that
				// much time spent near.
				typeof(ChargeCircle).GetField("_collisionStartTime", Private).SetValue(charge, GameTimeController.Time - near);
				return Call("GetLevel");
			}
			// With level times of 2.5 and 3: no time gives -1, 0.5 s gives 0, times below 2.5 give
			// 1, 2.9 gives 2 and 3.1 gives 3.
			Assert.Equal(new object[] { -1, 0, 1, 1, 2, 3 }, new[] { 0f, 0.5f, 1.5f, 2.4f, 2.9f, 3.1f }.Select(Level));
			// Level 4 gets the same 0.5 charge time as level 3.
			Assert.Equal(new object[] { 1f, 1.5f, 0.5f, 0.5f }, new[] { 1, 2, 3, 4 }.Select(l => Call("GetChargeTime", l)));
		}

		[Theory]
		[InlineData("GimmickInago", "normal", 0, -2f, 2f)]     // to the right by its width of 4 and back
		[InlineData("GimmickInago", "long", 0, -3.6f, 3.6f)]   // a long one turns at the side walls
		[InlineData("GimmickVertical", "normal", 1, 6.5f, 9.5f)]
		public void TurningMotionTurnsAtItsWidth(string prefab, string moveWidth, int axis, float min, float max)
		{
			using var world = Play();
			NoGimmicks();
			GimmickMotion motion = Spawn(prefab, -2, 10, moveWidth);
			Scheduler.Run(0.5f);
			// Spawned above the top wall at y 10, the motion stays still. It starts once it is
			// moved down to 6.5.
			Assert.Equal(new Vector3(-2, 10), motion.transform.position);   // still until it meets the top wall
			motion.transform.position = new Vector3(-2, 6.5f);
			var seen = new List<float>();
			// The positions on the one axis over 300 frames give the range the motion covers.
			for (int i = 0; i < 300; i++) { Scheduler.Step(); seen.Add(motion.transform.position[axis]); }
			Assert.Equal(min, seen.Min(), 1);
			Assert.Equal(max, seen.Max(), 1);
		}

		[Fact]
		public void OnceMotionMovesItsOwnWidthOnce()
		{
			using var world = Play("MotionVerticalOnce/MoveWidth=4", "MotionHorizontalOnce/MoveWidth=2");
			NoGimmicks();
			GimmickMotion motion = Spawn("GimmickVerticalOnce", 3, PlayerAt.position.y + 1);   // level with the player: it shakes, then goes up
			Vector3 from = motion.transform.position;
			Scheduler.Run(5);
			Vector3 moved = motion.transform.position - from;
			// The shake adds the same offset to x and y, so y - x leaves only the rise of
			// MoveWidth 4.
			Assert.Equal(4f, moved.y - moved.x, 1);   // the shake moves both axes alike
		}

		[Fact]
		public void DebugAreaRunsItsOneStageToTheGoal()
		{
			using var world = new TestWorld();
			world.StartGame();
			typeof(GameController).GetField("_isTutorialShow", Private).SetValue(null, false);
			Until(() => GameObject.Find("Play") != null);
			// Debug area 2 makes the run consist of that one area only.
			DataController.SavePropertyLocalData("Field", "DebugAreaID", "2");
			// The sprite's mesh lists its corners in no outline order; the collider's path goes round them.
			Sprite sprite = Resources.Load<Sprite>("Textures/Sugomen/" + AreaData.Create(DataController.GetAllAreaHeaders()[1]).ImagePath);
			Vector2[] mesh = sprite.vertices;
			// The mesh corners are put in a crossed order. The collider's points below must still
			// come out in outline order, and the original mesh is restored after the game starts.
			sprite.vertices = new[] { new Vector2(-0.5f, 0.5f), new Vector2(0.5f, -0.5f), new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
			Cmd.Tap("Play");
			Until(() => GameObject.Find("TutorialImage") != null);
			Cmd.Tap("TutorialImage");
			sprite.vertices = mesh;
			Gimmick[] gimmicks = Object.FindObjectsOfType<Gimmick>();
			Assert.Equal(4, gimmicks.Length);
			Assert.All(gimmicks, g => Assert.Equal(new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) },
				g.GetComponent<PolygonCollider2D>().points));

			NoGimmicks();
			GameTimeController.TimeScale = 4;
			// Even at scale 4 a whole area takes long, so the limits here are 30 and 60 seconds.
			Until(() => Text("AreaProgress") == "1/1", 30);
			Assert.Equal("くさやの干物通り", Text("StageName"));
			Until(() => GameObject.Find("GameResultRoot") != null, 60);
			Assert.Contains(world.Log, l => l.Text == "Game clear");
		}

		[Fact]
		public void MissileTurnsToThePlayerThenFlies()
		{
			using var world = Play();
			NoGimmicks();
			PlayerAt.position = new Vector3(-3, 1);
			GimmickMotion missile = Spawn("GimmickNasu", 3, 6.5f);
			// One frame with the player within reach fixes the aim at the player's position then,
			// and moving the player afterwards does not change it.
			Scheduler.Step();   // at the top wall with the player within reach: it aims
			PlayerAt.position = new Vector3(3, -6);   // the aim stays
			Scheduler.Run(0.3f);
			Assert.Equal(new Vector3(3, 6.5f), missile.transform.position);
			// Turning at 240° a second for 0.3 s gives 72°, while the missile stays at its spawn
			// point.
			Assert.Equal(72f, missile.transform.eulerAngles.z, 1);   // 240° a second
			Scheduler.Run(0.3f);
			// The line from (3, 6.5) to (-3, 1) is (-6, -5.5), at 222.51°. Subtracting 90 gives
			// 132.51, so the missile's up axis points along its flight.
			Assert.Equal(132.51f, missile.transform.eulerAngles.z, 1);   // turned to where the player was
			Vector3 from = missile.transform.position;
			Scheduler.Run(0.5f);
			Vector3 flown = missile.transform.position - from;
			// 0.5 s at 6 units a second covers 3 units along that same line.
			Assert.Equal(3f, flown.magnitude, 3);   // 6 a second
			Assert.Equal(new Vector3(-6, -5.5f).normalized.x, flown.normalized.x, 3);
		}
}
}
