/*
 * Runs the result screen after a round. InitScene stores the round's score, old high score, clear
 * flag and food on the single persistent instance, which the static properties read and write. It
 * then plays the intro effects, saves a beaten high score, submits the score to the ranking and
 * paces interstitial ads on failed rounds. Start plays a success or failure sound and disables the
 * panel's buttons. ScaleUpAnimationStart pops four panel elements in turn, then opens the
 * TotalScoreRoot popup and re-enables the buttons, and the title and retry handlers set the
 * destination that GetTargetScene hands to the scene change.
 */
using Jallavik.Data;
using Jallavik.Game;
using Jallavik.Lobi;
using Jallavik.Lobi.Ranking;
using Jallavik.Share;
using Jallavik.Sound;
using Jallavik.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jallavik.GameResult
{
	public class GameResultRoot : SceneRoot<GameResultRoot>
	{
        /// <summary>
        /// These paths are resolved with transform.Find under this root, so they must match the
        /// spawned hierarchy, including the (Clone) suffix Unity gives instantiated objects.
        /// </summary>
        private const string reTryButtonPath_ = "GameResultCanvas/Panel(Clone)/ButtonRetry(Clone)";
        private const string titleButtonPath_ = "GameResultCanvas/Panel(Clone)/ButtonGoTitle(Clone)";
        private const string postMovieButtonPath_ = "GameResultCanvas/Panel(Clone)/ButtonShareMovie(Clone)";
        private const string imageIkemenPath_ = "GameResultCanvas/Panel(Clone)/Imageikemen(Clone)";
        private const string ikemenTextPath_ = "GameResultCanvas/Panel(Clone)/IkemenText(Clone)";
        private const string ikemenSubTextPath_ = "GameResultCanvas/Panel(Clone)/IkemenSubText(Clone)";
        private const string titleBackgroundPath_ = "GameResultCanvas/Panel(Clone)/TitleBackground(Clone)";

        // not variable
        [SerializeField]
        private TotalScoreRoot _totalScoreRootPrefab;

        // variable
        private SceneController.Scene _destinationScene;

        private int _score;
        /// <summary>
        /// The static accessors forward to the singleton instance, so they only work once that
        /// instance exists.
        /// </summary>
        public static int Score
        {
            get { return SingletonMonoBehaviour<GameResultRoot>.Instance._score; }
            private set { SingletonMonoBehaviour<GameResultRoot>.Instance._score = value; }
        }

        private int _oldHighScore;
        public static int HighScore
        {
            // This is never lower than the current round's score: with an old high score of 500
            // and a Score of 620 it returns 620, so the displayed value already includes this
            // round.
            get { return Mathf.Max(SingletonMonoBehaviour<GameResultRoot>.Instance._oldHighScore, Score); }
            set { SingletonMonoBehaviour<GameResultRoot>.Instance._oldHighScore = value; }
        }

        private int _totalScore;
		public static int TotalScore
		{
			get { return SingletonMonoBehaviour<GameResultRoot>.Instance._totalScore; }
			set { SingletonMonoBehaviour<GameResultRoot>.Instance._totalScore = value; }
		}

        private int _limitScore;
        private int _nextLevelScore;

        private bool _isRecActive;
        public static bool IsRecActive
        {
            get { return SingletonMonoBehaviour<GameResultRoot>.Instance._isRecActive; }
            private set { SingletonMonoBehaviour<GameResultRoot>.Instance._isRecActive = value; }
        }

        private bool _isCleared;
        public static bool IsCleared
        {
            get { return SingletonMonoBehaviour<GameResultRoot>.Instance._isCleared; }
            private set { SingletonMonoBehaviour<GameResultRoot>.Instance._isCleared = value; }
        }

        private FoodData _food;
		/// <summary>
		/// Returns null for a cleared round, so the stored food is only handed out after a failure.
		/// </summary>
		public static FoodData GetFood()
		{
			if (IsCleared)
			{
				return null;
			}
			return SingletonMonoBehaviour<GameResultRoot>.Instance._food;
		}

		private bool _isFinishedProgressBarAnimation;
		
		private bool _isLevelUp;

        private UserTitleData _currentLevelData;
        private UserTitleData _nextLevelData;

		void Awake()
		{
			base.Awake();

			SingletonMonoBehaviour<SceneController>.Instance.SetSceneRoot(SceneController.Scene.GameResult, gameObject);
            // Reads the ad interval through DataController with 3 as the fallback; InitScene reads
            // it when counting interstitials.
            IntervalTimesForInterstitial = DataController.GetPropertyFromMasterData(typeof(GameResultRoot), () => IntervalTimesForInterstitial, 3);
            // Keeps the root alive across scene loads, so the static properties still answer after
            // the scene changes.
            DontDestroyOnLoad(gameObject);
		}

		// Use this for initialization
		private void Start()
		{
			// 効果音切り替え
			if (IsCleared)
			{
				SoundManager.Instance.PlaySE(SEManager.SeConst.Success);
			}
			else
			{
				SoundManager.Instance.PlaySE(SEManager.SeConst.Failed);
			}
			// Buttons start disabled. The coroutine waits until the panel exists, and
			// CreateTotalScoreCanvas later runs it again with true.
			StartCoroutine(SetAllButtonEnable(false));
		}


		/// <summary>
		/// Disables the clicked button before the scene change so that a second tap cannot start
		/// another move.
		/// </summary>
		public static void OnClickedTitleButton()
		{
            var titleButton = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.Find(titleButtonPath_).gameObject;
			if (titleButton != null)
			{
				titleButton.GetComponent<Button>().enabled = false;
			}
			SingletonMonoBehaviour<GameResultRoot>.Instance._destinationScene = SceneController.Scene.Title;
			MoveScene();
		}

        public static void OnClickedReTryButton()
        {
            var retryButton = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.Find(reTryButtonPath_).gameObject;
            if (retryButton != null)
            {
                retryButton.GetComponent<Button>().enabled = false;
            }
            SingletonMonoBehaviour<GameResultRoot>.Instance._destinationScene = SceneController.Scene.Game;
            MoveScene();
        }

        protected override SceneController.Scene GetCurrentScene()
        {
            return SceneController.Scene.GameResult;
        }

        protected override bool CanMove(SceneController.Scene destination)
        {
            // Leaving the result screen is never blocked, whatever the destination.
            return true;
        }

        protected override SceneController.Scene GetTargetScene()
        {
            return _destinationScene;
        }

        /// <summary>
        /// Must run after the instance exists, because the static setters write into it.
        /// HighScore's setter stores the old value, which isHighScoreChanged compares Score against
        /// below.
        /// </summary>
        public static void InitScene(int score, int oldHighScore, bool isCleared, bool isRecActive, FoodData food = null)
		{
			Score = score;
			HighScore = oldHighScore;
			IsRecActive = isRecActive;
			IsCleared = isCleared;
			SingletonMonoBehaviour<GameResultRoot>.Instance._food = food;

			// Loads the stored total with 0 as the fallback; it becomes the popup's starting
			// offset.
			TotalScore = DataController.GetPropertyFromMasterData(typeof(GameResultRoot), () => TotalScore, 0);

            SoundManager.Instance.BGMHalfDown();
            SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(ScaleUpAnimationStart());
            // Expects an object named LightDown2 in the loaded scenes that carries a LightDown2
            // component.
            LightDown2 lightDown = GameObject.Find("LightDown2").GetComponent<LightDown2>();
            lightDown.EffectExec();

			// ハイスコア更新
			if (isHighScoreChanged)
            {
                // Saves HighScore, which here equals Score because Score has just beaten the old
                // value.
                DataController.SavePropertyLocalData("GameController", "HighScore", HighScore.ToString(), true);
			}

            // ランキング送信
            RankingWrapper.SendScore(Score, (bool isSuccess) =>
            {
                if (isSuccess)
                {
                    Debug.Log("score 送信に成功しました");
                }
                else
                {
                    Debug.Log("score 送信に失敗しました");
                }


                // The ranking is fetched only after the send attempt has reported back, whether or
                // not it succeeded, and the result is only logged.
                RankingWrapper.GetRanking((Dictionary<LobiRankingCallbackListener.RankingCallbackType, int> data) =>
                {
                    Debug.Log("@result  rank : " + data[LobiRankingCallbackListener.RankingCallbackType.Rank] + ", score : " + data[LobiRankingCallbackListener.RankingCallbackType.Score]);
                }
                );
            }
            );

            // インタースティシャル
            if (!IsCleared)
            {
                // Only failed rounds count. With the default interval of 3: the first failure
                // finds 0, shows an ad, resets to 4 and decrements to 3; the next three failures
                // step it to 2, 1 and 0; so ads appear on the 1st, 5th, 9th and later failures.
                if (_countInterstitial == 0)
                {
                    AmoAdConnector.ShowInterstitial();
                    _countInterstitial = SingletonMonoBehaviour<GameResultRoot>.Instance.IntervalTimesForInterstitial + 1;
                }
                --_countInterstitial;
            }
        }

        /// <summary>
        /// Static, so the count carries over from one result screen to the next.
        /// </summary>
        private static int _countInterstitial = 0;
        private int IntervalTimesForInterstitial { get; set; }

        private IEnumerator CreateTotalScoreCanvas(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (RecWrapper.IsRecoding())
            {
                RecWrapper.StopRecoding();
            }

            // This round's Score becomes the added amount and the stored TotalScore the starting
            // offset. The callback runs when the popup is clicked closed and takes a screenshot.
            TotalScoreRoot.CreateInstance(Score, TotalScore, () =>{ SNSConnector.TakeScreenShot(); });

            // シェアボタンに時間差をつけます
            yield return new WaitForSeconds(1.0f);

			// Re-enables the panel's buttons and sets the share-movie button's visibility.
			StartCoroutine(SetAllButtonEnable(true));
        }

        /// <summary>
        /// ハイスコアが更新されたかどうか
        /// </summary>
        public static bool isHighScoreChanged
        {
            get
            {
                // Compares against the stored old value rather than HighScore, because HighScore
                // already folds in Score and could never be exceeded.
                return Score > SingletonMonoBehaviour<GameResultRoot>.Instance._oldHighScore;
            }
        }

        /// <summary>
        /// Each element's coroutine is awaited, but it ends as soon as the element is found and its
        /// tween is started. The four pops therefore begin about a frame apart instead of waiting
        /// for each other, and the popup follows 1.5 s after the last.
        /// </summary>
        private static IEnumerator ScaleUpAnimationStart()
        {
            Debug.LogWarning("svale up animation");
            yield return SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(TryExecStartAnimation(imageIkemenPath_));   // イケメン
            yield return SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(TryExecStartAnimation(ikemenTextPath_));    // イケメンテキスト
            yield return SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(TryExecStartAnimation(ikemenSubTextPath_));    // イケメンサブテキスト
            yield return SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(TryExecStartAnimation(titleBackgroundPath_));   // TITLE背景

            SingletonMonoBehaviour<GameResultRoot>.Instance.StartCoroutine(SingletonMonoBehaviour<GameResultRoot>.Instance.CreateTotalScoreCanvas(1.5f));

        }

        /// <summary>
        /// 対象が見つかるまでリトライしてから
        /// ScaleUpAnimationForRectTransを起動する処理
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static IEnumerator TryExecStartAnimation(string path)
        {
            // Polls once per frame because the panel's children may not be spawned yet; if the
            // path never matches, it keeps polling.
            Transform t = null;
            while (t == null)
            {
                t = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.Find(path);
                yield return null;
                Debug.LogWarning("not find " + path);
            }
            // The 0.3 s delay and the false flag select the 0.5 s easeOutBack tween in
            // ScaleUpAnimationForRectTrans.
            t.GetComponent<ScaleUpAnimationForRectTrans>().StartAnimation(0.3f, false);
        }

        /// <summary>
        /// ボタンのオン、オフを切り替える
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        private static IEnumerator SetAllButtonEnable(bool enable = true)
        {
            // total score canvasを待ってから
            Transform targetPanel = null;
            while (targetPanel == null)
            {
                targetPanel = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.Find("GameResultCanvas/Panel(Clone)");
                yield return null;
            }
            // GetComponentsInChildren without arguments skips inactive objects, so buttons that
            // are inactive at this moment keep their previous enabled state.
            Button[] objs = targetPanel.GetComponentsInChildren<Button>();
            Debug.Log("objs:" + objs.Length);
            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].enabled = enable;
            }

            GameObject postMovieBtn = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.Find(postMovieButtonPath_).gameObject;
            if (postMovieBtn != null)
            {
                // The share-movie button's visibility depends only on whether RecWrapper reports
                // recording support, not on the enable flag.
                if(RecWrapper.IsSupported())
                {
                    postMovieBtn.SetActive(true);
                }
                else
                {
                    postMovieBtn.SetActive(false);
                }
            }
        }
    }
}
