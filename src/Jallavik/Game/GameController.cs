/*
 * Runs one game session through a singleton whose static members forward to instance fields, so
 * they need Instance to exist. Start loads the goal bonus and the stored high score, then either
 * leaves starting to the tutorial image or starts at once. Play ends along one of two coroutine
 * paths. A gimmick collision pauses the game and runs GameOver, while GameClear runs Goal and
 * AfterClearEffect side by side. Both paths wait for the game-over canvas fade, set IsCleared and
 * call GoResult, which sends an analytics event and hands the results to GameRoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik.Lobi;
using Jallavik.Sound;
using Jallavik.Game.Field;
using System.Linq;
using UnityEngine.UI;
using System;

namespace Jallavik.Game {

	/// <summary>
	/// ゲーム自体を管理するクラスです。
	/// </summary>
	public class GameController : SingletonMonoBehaviour<GameController> {
		private RigidPlayer _rigidPlayer;
		private GameScore _gameScore;
		private bool _isCleared;
		private int _highScoreOnStartGame;
		private GameStatus _gameStatus;
		/// <summary>
		/// Stays null unless a game-over records the food that was hit, so a clear passes null to
		/// the result scene.
		/// </summary>
		private FoodData _hitFood = null;

		/// <summary>
		/// Per-instance guard for GameClear; a new controller in a reloaded scene starts with it
		/// false again.
		/// </summary>
		private bool isClearEffect = false;

		[SerializeField]
		GameObject _goalPrefab;
		[SerializeField]
		GameObject _worldCanvasPrefab;
		[SerializeField]
		LightUp _lightUpPrefab;

		[SerializeField]
		bool _isClearDebug = false;

		private static int GoalBonus { get; set; }
		public GameController() {
		}

		private void Start() {
			BonusTextController.ResourcesLoad();
			GoalBonus = DataController.GetPropertyFromMasterData<int>(
				typeof(GameController),
				() => GoalBonus,
				2000);
			// Read before play, so HighScore can later compare this run's score with the record as
			// it stood beforehand.
			HighScoreOnStartGame = DataController.GetPropertyFromMasterData<int>(
				typeof(GameController),
				() => HighScore,
				0);
			// _isTutorialShow is static and survives scene reloads. The first Start only marks the
			// tutorial as shown and lets TutorialImage.OnPress call StartGame. Later Starts begin
			// play at once and remove the tutorial overlay, which must then exist under GameRoot.
			if (!_isTutorialShow)
			{
				Debug.Log("チュートリアル表示中");
				_isTutorialShow = true;
			}
			else
			{
				StartGame();
				Debug.Log("ゲームすたーと！ : High Score : " + HighScore);
				Destroy(GameRoot.Instance.GetComponentInChildren<TutorialImage>().transform.parent.gameObject);
			}
		}

		private static bool _isTutorialShow = false;

		/// <summary>
		/// ギミックに衝突した時にそのギミックが呼ぶメソッドです。
		/// </summary>
		/// <param name="gimmick">衝突したギミックオブジェクト</param>
		public static void OnCollisionWithGimmick(Gimmick gimmick) {

			Debug.Log("-----OnCollisionWithGimmick");

			// Pausing first tells every GamePauseListener to stop before the multi-frame game-over
			// sequence runs.
			Pause(); // ゲーム停止

			Instance.StartCoroutine(Instance.GameOver(gimmick));
		}

		public static RigidPlayer Player {
			get {
				return Instance._rigidPlayer;
			}
		}

		public static void SetPlayer(RigidPlayer rigidPlayer) {
			Instance._rigidPlayer = rigidPlayer;
		}

		private static GameScore GameScoreInstance {
			get {
				return Instance._gameScore;
			}
			set {
				Instance._gameScore = value;
			}
		}

		public static int Score {
			get {
				// Needs SetGameScoreInstance to have been called first, or GameScoreInstance is
				// null.
				return GameScoreInstance.Score;
			}
		}

		/// <summary>
		/// Setter is in own class
		/// </summary>
		/// <param name="score"></param>
		public static void SetBonusScore(int score) {

			Instance._gameScore.SetBonusScore(score);
		}

		public static bool IsCleared {
			get {
				return Instance._isCleared;
			}
			private set {
				Instance._isCleared = value;
			}
		}

		public static void SuccessBonus(int bonusPoint) {
			SetBonusScore(bonusPoint);
		}

		public static void SetGameScoreInstance(GameScore gameScore) {
			GameScoreInstance = gameScore;
		}
     
		/// <summary>
		/// 記録更新時はScoreと一致し、更新できなかったとき
		/// 今回の結果ではない記録更新前の過去最高記録を返します。
		/// </summary>
		public static int HighScore {
			get {
				// For example, a score of 1200 against a stored 1500 returns 1500, and a score of
				// 1800 returns 1800.
				return Mathf.Max(Score, HighScoreOnStartGame);
			}
		}

		public static int HighScoreOnStartGame {
			get {
				return Instance._highScoreOnStartGame;
			}
			private set {
				Instance._highScoreOnStartGame = value;
			}
		}

		public static GameStatus Status {
			get {
				return Instance._gameStatus;
			}
			private set {
				Instance._gameStatus = value;
			}
		}

		private static FoodData HitFood {
			get {
				return Instance._hitFood;
			}
			set {
				Instance._hitFood = value;
			}
		}

		/// <summary>
		/// Spreads its steps over separate frames with yield return null. It bumps the game-over
		/// count, shows the game-over text, counts the hit food and starts the fade.
		/// </summary>
		private IEnumerator GameOver(Gimmick gimmick) {
			Debug.Log("Game Over by " + gimmick.name);
			Instance._rigidPlayer.GameOverAction();
			yield return null; // wait to update player image by animation

			GameData.SetGameOverCount(GameData.GetGameOverCount() + 1);
			yield return null;


			Debug.Log("^^^^^^^^^^^^^^GO:Execute");
			GameOverTextController.Execute();

			yield return null;

			Debug.Log("^^^^^^^^^^^^^^^GO:Add hit count.");
			// The gimmick's GameObject name is looked up as an image path to find the food index,
			// and that food becomes HitFood.
			int hitFoodId = DataController.GetFoodIdxFromImagePath(gimmick.name);
			DataController.IncCountOfLocalFoodData(hitFoodId);
			HitFood = DataController.GetOneFoodData(hitFoodId);

			yield return null;

			// ui processes
			UIController.GameOverFadeOut();

			// wait to complete fadeout
			while (!UIController.Instance.GameOverCanvas.GetComponent<GameOverCanvasEvent>().isFadeComplete_)
			{
				yield return null;
			}

			// Must come before GoResult, which reads IsCleared to choose the analytics event and
			// the result data.
			Instance.EndGame(false);
			GoResult();
			yield break;
		}

        /// <summary>
        /// The count, the effect and the coroutines run only once per controller because of the
        /// flag.
        /// </summary>
        public static void GameClear() {
			if (Instance.isClearEffect) return;
			GameData.SetGameClearCount(GameData.GetGameClearCount() + 1);

			Instance.isClearEffect = true;
			ClearEffect();

			// Both coroutines wait one second from the same frame. Goal adds the bonus while
			// AfterClearEffect pauses, so the bonus is in Score before the ikemen lookup about 1.5
			// seconds later.
			Instance.StartCoroutine(Instance.AfterClearEffect());
			Instance.StartCoroutine(Instance.Goal());
        }

		static void ClearEffect() {
			// エフェクト
			Vector3 pos = Field.Field.Instance.GetGoalPosition(RigidPlayer.CLEAR_MOVE_EFFECT_TIME);
			pos.y -= 3.4f;
			Player.ExecClearEffect(pos);
		}


		IEnumerator Goal() {
			yield return new WaitForSeconds(1);
			// ゴール
			GameObject goalObj = Instantiate(_goalPrefab);
			// Passing false keeps the prefab's local offset, so the goal object appears relative
			// to the player.
			goalObj.transform.SetParent(Player.transform, false);

			// スコア表示
			GameObject worldCanvas = Instantiate(_worldCanvasPrefab);
			worldCanvas.transform.SetParent(GameRoot.Instance.transform);

			EffectScore scoreText = worldCanvas.GetComponentInChildren<EffectScore>();
			// The "+bonus" text follows the goal object 1.3 units below it.
			scoreText.SetTracingTarget(goalObj.transform, Vector3.down * 1.3f, 1f);
			scoreText.GetComponent<Text>().text = "+" + GoalBonus;

			SetBonusScore(GoalBonus);
			Debug.Log("AddGoalBonus");

			// 歓声
			int ran = UnityEngine.Random.Range(0, 100);
			// Range(0, 100) yields 0 to 99, so values 51 to 99 pick Goal1 (49%) and 0 to 50 pick
			// Goal2 (51%).
			if (ran > 50)
			{
				SoundManager.Instance.PlaySE(SEManager.SeConst.Goal1);

			}
			else {
				SoundManager.Instance.PlaySE(SEManager.SeConst.Goal2);

			}
		}

		IEnumerator AfterClearEffect() {
			yield return new WaitForSeconds(1);
			Pause();

			Debug.Log("Game clear");


			// ライトアップ
			yield return new WaitForSeconds(1);
			LightUp lightup = Instantiate(_lightUpPrefab);
			lightup.Init(0.5f);
			// Finds the UI canvas by Unity's clone name, so it depends on that canvas having been
			// instantiated under that name.
			lightup.transform.SetParent(GameObject.Find("UICanvas(Clone)").transform, false);
			yield return new WaitForSeconds(0.5f);

			// イケメン登録
			IkemenData ikemenData = DataController.GetIkemenDataFromHighScore(Score);
			if (ikemenData != null)
			{
				Debug.Log("ikemen id : " + ikemenData.Id);
				// Hit回数更新
				DataController.IncHitCountLocalIkemenData(ikemenData.Id);
			}

			Instance.EndGame(true);
			UIController.GameOverFadeOut();

            // wait to complete fadeout
            while (!UIController.Instance.GameOverCanvas.GetComponent<GameOverCanvasEvent>().isFadeComplete_) {
                yield return null;
            }

            GoResult();
			yield break;

		}

		private void EndGame(bool isCleared) {
			IsCleared = isCleared;
		}

		/// <summary>
		/// ゲームを開始し、各リスナーに開始を通知します。
		/// </summary>
		public static void StartGame() {
			// Listeners are notified last, after Status is Play and timing, counters, BGM and
			// recording are set up.
			GameTimeController.Instance.Init();

			Status = GameStatus.Play;
			Debug.Log("start game");

			// ゲームスタートのカウント
			GameData.SetGameStartCount(GameData.GetGameStartCount() + 1);

			// BGMの再生
			SoundManager.Instance.BGMFadeOut(BGMManager.BgmConst.Game);

			// 録音開始
			RecWrapper.StartRecoding(GameRoot.IsMicActive);
			Debug.Log("Recoding start.");


			// addlis
			List<GamePauseListener> listeners =
				BaseMonoBehaviour.FindObjectsOfInterface<GamePauseListener>();
			// The interface search runs on every call, so listeners created since the last start,
			// pause or resume are included.
			foreach (GamePauseListener listener in listeners)
			{
				listener.OnStartGame();
			}
		}

		public static void GoResult() {
			// With no matching ikemen data, the clear event is sent with id 0.
			if (IsCleared)
			{
				// With no ikemen data at all, the clear is sent with ikemen 0.
				IkemenData ikemenData = DataController.GetIkemenDataFromHighScore(Score);
				GoogleAnalyticsConnector.SendEventOnClearStage(
					ikemenData != null ? ikemenData.Id : 0);
			}
			else
			{
				GoogleAnalyticsConnector.SendEventOnMissStage(
					Field.Field.Instance.GetCurrentAreaId()
				);
			}

			// The pre-game record is passed as the old high score, so the result screen can tell
			// whether it was beaten.
			GameRoot.GoResult(Score, HighScoreOnStartGame, IsCleared, HitFood);
		}

		public static void Pause() {
			// Status changes before listeners hear OnPause, so they see the new state when
			// notified.
			Status = GameStatus.Pause;

			List<GamePauseListener> listeners =
				BaseMonoBehaviour.FindObjectsOfInterface<GamePauseListener>();
			foreach (GamePauseListener listener in listeners)
			{
				listener.OnPause();
			}
		}

		public static void Resume() {
			Status = GameStatus.Play;

			List<GamePauseListener> listeners =
				BaseMonoBehaviour.FindObjectsOfInterface<GamePauseListener>();
			foreach (GamePauseListener listener in listeners)
			{
				listener.OnResume();
			}
		}

	    void Update () {
		    // The inspector toggle resets itself, so each tick runs once. It adds 150000 bonus
		    // points and starts the two clear coroutines, without GameClear's count, guard flag or
		    // ClearEffect.
		    if (_isClearDebug)
		    {
			    _isClearDebug = false;
			    SetBonusScore(150000);
			    Instance.StartCoroutine(Instance.AfterClearEffect());
			    Instance.StartCoroutine(Instance.Goal());
		    }
	    }
	}
}
