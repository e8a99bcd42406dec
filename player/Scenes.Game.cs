// The scene "Game" and its prefabs (Prefabs/Game/...): the controllers with the field spawned once the data
// is ready, the player, the walls, the tutorial, the UI canvas and the main camera.
using Jallavik.Game;
using Jallavik.Game.Field;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>The mock collider circle sprite that ChargeCircle gets, and `place ColliderVisualizer` too.</summary>
		internal static SpriteRenderer MockCircle;

		/// <summary>
		/// A plain object with a SpriteRenderer showing the named sprite, so "Game/goal" shows
		/// Textures/Game/goal.
		/// </summary>
		static GameObject SpriteGo(string name, string sprite, Transform parent = null)
		{
			GameObject go = Go(name, parent);
			Add<SpriteRenderer>(go).sprite = Sprite(sprite);
			return go;
		}

		/// <summary>
		/// Tags the object and adds a trigger collider of type T, returning the object so that
		/// calls can nest.
		/// </summary>
		static GameObject Trigger<T>(GameObject go, string tag) where T : Collider2D
		{
			go.tag = tag;
			Add<T>(go).isTrigger = true;
			return go;
		}

		static partial void RegisterGame()
		{
			// goal and lightUp are built but not registered by path: they reach the game only
			// through the fields set in Game.
			GameObject goal = Scheduler.Prefab(() => { GameObject g = SpriteGo("Goal", "Game/goal"); Add<Goal>(g); return g; });
			GameObject lightUp = Scheduler.Prefab(() => { GameObject l = Image("LightUp", null, "Game/light").gameObject; Add<LightUp>(l); return l; });
			Prefab("Prefabs/Game/background", () => { GameObject b = Go("background"); Add<ScaleSetterWithTilingTexture>(b); return b; });
			Prefab("Prefabs/Game/AreaChangeObj", () => { GameObject a = Trigger<BoxCollider2D>(Go("AreaChangeObj"), "Untagged"); Add<AreaChangeObj>(a); return a; });
			Gimmick<MotionRotation>("GimmickMayo");
			Gimmick<MotionRotation3D>("GimmickKusaya");
			Gimmick<MotionHorizontalOnce>("GimmickHorizontalOnce");
			Gimmick<MotionHorizontal>("GimmickInago");
			Gimmick<MotionVerticalOnce>("GimmickVerticalOnce");
			Gimmick<MotionVertical>("GimmickVertical");
			Gimmick<MotionAgent>("GimmickUdon");
			Gimmick<MotionMissile>("GimmickNasu");
			Gimmick<MotionNothing>("GimmickNothing");
			// The particle prefab is reached only through ChargeEffect's field.
			GameObject particle = Scheduler.Prefab(() => { GameObject p = Go("StarParticle"); Add<ParticleSystem>(p); Add<ParticleSystemRenderer>(p); return p; });
			Scheduler.Prefab(() =>
			{
				// Registered before its fields are set: that runs ChargeEffect's static load of this path.
				GameObject e = Go("ChargeEffect");
				Scheduler.RegisterResource("Prefabs/Game/ChargeEffect", e);
				// stars takes the textures of two sprites, star_01 and star_02.
				Add<ChargeEffect>(e, "_particleEffectPrefab", particle, "stars", new Texture[] { Sprite("Game/star_01").texture, Sprite("Game/star_02").texture });
				return e;
			});
			// Ef_Lv1 to Ef_Lv3 share one sprite, Game/ef_lv, and differ only in name and path.
			for (int level = 1; level <= 3; level++)
				Prefab("Prefabs/Game/Ef_Lv" + level, () => { GameObject e = SpriteGo("Ef_Lv" + level, "Game/ef_lv"); Add<BonusTextController>(e); return e; });
			// worldCanvas is registered by path and is also kept for GameController's field.
			GameObject worldCanvas = Prefab("Prefabs/Game/WorldCanvas", () =>
			{
				GameObject c = Canvas("WorldCanvas").gameObject;
				Add<WorldCanvas>(c);
				Add<EffectScore>(Text("ScoreText", c.transform).gameObject);
				return c;
			});
			Prefab("Prefabs/Game/Ef_GameOver", () => SpriteGo("Ef_GameOver", "Game/ef_gameover"));
			GameObject field = Scheduler.Prefab(() => { GameObject f = Go("Field"); Add<Field>(f, "_goalPrefab", goal); return f; });
			GameObject uiCanvas = Scheduler.Prefab(UICanvas);
			// MockCircle keeps the mock prefab's SpriteRenderer, which Commands.Place gives to a
			// ColliderVisualizer.
			GameObject mock = Scheduler.Prefab(() => SpriteGo("MockCircle", "Game/circle_area"));
			MockCircle = mock.GetComponent<SpriteRenderer>();
			GameObject light = Scheduler.Prefab(() => SpriteGo("LightCircle", "Game/circle_light"));
			// The prefabs are made once here; every load of "Game" runs Game with these same
			// objects.
			Scheduler.RegisterScene("Game", () => Game(field, uiCanvas, goal, worldCanvas, lightUp, mock, light));
		}

		/// <summary>
		/// Each gimmick sits on layer "Gimmick" with a SpriteRenderer, a Gimmick and one motion
		/// type; the nine prefabs differ only in that motion and their name.
		/// </summary>
		static void Gimmick<TMotion>(string name) where TMotion : GimmickMotion =>
			Prefab("Prefabs/Game/" + name, () =>
			{
				GameObject g = Go(name);
				g.layer = LayerMask.NameToLayer("Gimmick");
				Add<SpriteRenderer>(g);
				Add<Gimmick>(g);
				Add<TMotion>(g);
				return g;
			});

		static GameObject UICanvas()
		{
			Transform c = Canvas("UICanvas").transform;
			// GameScore and StageName each get the Text on their own object as text_.
			Text score = Text("GameScore", c), stage = Text("StageName", c);
			Add<GameScore>(score.gameObject, "text_", score, "ScoreName_", "SCORE ", "ScoreUnit_", "pt");
			Add<StageName>(stage.gameObject, "text_", stage);
			Add<AreaProgress>(Text("AreaProgress", c).gameObject);
			Image frame = Image("WipeFrame", c, "Game/wipe_frame");
			// The web camera's RawImage sits inside the wipe frame.
			GameObject cam = Ui("WebCamera", frame.transform);
			Add<RawImage>(cam);
			Add<WebCameraController>(cam);
			// The parameter panel: closing it resumes a paused game.
			GameObject close = Ui("CloseButton", Ui("ParameterChanger", c).transform);
			Add<Image>(close);
			// The close button's click calls the ParamterChangerController on the same button.
			Add<Button>(close).onClick.AddListener(Add<ParamterChangerController>(close).OnClickCloseButton);
			return c.gameObject;
		}

		static void Game(GameObject field, GameObject uiCanvas, GameObject goal, GameObject worldCanvas, GameObject lightUp, GameObject mock, GameObject light)
		{
			// GameRoot holds the systems, the player, the walls and the tutorial; the camera is
			// made as a separate root.
			Transform root = Go("GameRoot").transform;
			Add<GameRoot>(root.gameObject);
			Transform sys = Go("GameSystem", root).transform;
			// The field prefab goes into childObjects as a Transform, and the UI canvas into
			// objects.
			Add<PrefabGetter>(sys.gameObject, "childObjects", new[] { field.transform }, "objects", new[] { uiCanvas }, "childUIObjects", new GameObject[0]);
			GameObject gameOver = Canvas("GameOverCanvas", root).gameObject;
			Add<GameOverCanvasEvent>(gameOver);
			// The game-over canvas carries a fully transparent black image.
			Add<Image>(gameOver).color = new Color(0, 0, 0, 0);
			// GameController gets the LightUp component of its prefab, not the GameObject.
			Add<GameController>(Go("GameController", sys), "_goalPrefab", goal, "_worldCanvasPrefab", worldCanvas, "_lightUpPrefab", lightUp.GetComponent<LightUp>());
			Add<GameTimeController>(Go("GameTimeController", sys));
			Add<UIController>(Go("UIController", sys), "GameOverCanvas", gameOver);
			Add<GameOverTextController>(Go("GameOverTextController", sys));
			Add<ScrollController>(Go("ScrollController", sys));

			GameObject player = Go("Player", root);
			player.tag = "Player";
			Add<Rigidbody2D>(player);
			Add<CircleCollider2D>(player);
			Add<RigidPlayer>(player);
			Add<PlayerDragger>(player);
			Add<PlayerTrickActionTrigger>(player);
			// The player's sprite child gets Count("user-title") sprites, Game/player_01 upward,
			// with index 0 holding id 1.
			Add<PlayerSpriteSetter>(SpriteGo("PlayerSprite", "Game/player", player.transform), "resources", Sprites("Game/player_", Count("user-title")));
			// ChargeCircle gets the SpriteRenderer components of the mock and light circle
			// prefabs.
			Add<ChargeCircle>(player, "_mockCirclePrefab", mock.GetComponent<SpriteRenderer>(), "_lightCirclePrefab", light.GetComponent<SpriteRenderer>());
			GameObject origin = Go("PlayerOriginPosition", root);
			// The start position is three units below the root.
			origin.transform.localPosition = new Vector3(0, -3, 0);
			Add<PlayerOriginPosition>(origin);

			// Walls: the top one starts the gimmicks, the bottom one (below the screen) removes them.
			GameObject walls = Go("Walls", root);
			GameObject top = Trigger<BoxCollider2D>(SpriteGo("TopWall", "Game/wall", walls.transform), "TopWall");
			GameObject bottom = Trigger<BoxCollider2D>(SpriteGo("BottomWall", "Game/wall", walls.transform), "GimmickDestroyer");
			// The top and bottom walls are 12 wide; their positions are left at the origin of
			// Walls.
			top.transform.localScale = bottom.transform.localScale = new Vector3(12, 1, 1);
			foreach (int side in new[] { -1, 1 })
			{
				// The side walls sit at x = −4.6 and x = 4.6, are 20 tall and are tagged SideWall.
				GameObject wall = Trigger<BoxCollider2D>(Go(side < 0 ? "SideWallLeft" : "SideWallRight", walls.transform), "SideWall");
				wall.transform.localPosition = new Vector3(side * 4.6f, 0, 0);
				wall.transform.localScale = new Vector3(1, 20, 1);
			}
			Add<WallControl>(walls, "topWall_", top, "bottomWall_", bottom);

			Transform tutorial = Canvas("Tutorial", root).transform;
			GameObject image = Image("TutorialImage", tutorial, "Game/tutorial").gameObject;
			// Tapping the tutorial image calls TutorialImage.OnPress through its Button.
			Add<Button>(image).onClick.AddListener(Add<TutorialImage>(image).OnPress);
			// The game-over canvas is switched off only after UIController has been given it, so
			// the scene starts with it hidden.
			gameOver.SetActive(false);

			// The camera is a root object, not under GameRoot, placed at z −10 and made
			// orthographic.
			GameObject camera = Go("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Add<Camera>(camera).orthographic = true;
			Add<AspectManager1>(camera);
		}
	}
}
