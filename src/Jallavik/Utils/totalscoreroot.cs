/*
 * Runs the total-score popup opened from the result screen. CreateInstance instantiates the
 * prefab, which is loaded from Resources once and cached. Init then stores the added score and the
 * old total, spawns the inner panel and looks up the current and next level before Unity calls
 * Start. Start pops the panel in, and when that tween ends the progress bar receives SelfStart,
 * which advances the level data and calls LevelUpEffect for each level gained. Clicking the canvas
 * saves old total plus added score, runs the creator's callback and destroys the popup.
 */
using Jallavik.Data;
using Jallavik.Game;
using Jallavik.GameResult;
using Jallavik.Share;
using Jallavik.Sound;
using System;
using System.Collections;
using UnityEngine;

namespace Jallavik.Utils
{
    public class TotalScoreRoot : BaseMonoBehaviour
    {
        /// <summary>
        /// These child paths are used with Find and must match the spawned panel's names, including
        /// the (Clone) suffixes.
        /// </summary>
        private const string donPath_ = "Panel (1)(Clone)/Don (1)(Clone)";
        private const string progressBarPath_ = "Panel (1)(Clone)/ProgressBarSet (1)(Clone)/ProgressBar";
        private const string closeButtonPath_ = "Panel (1)(Clone)/CloseButton(Clone)";
        private const string innerBackGroundPath_ = "Panel (1)(Clone)";



        public const float LEVEL_UP_ANIMATION_TIME = 0.8f;

        [SerializeField]
        private Transform _panelPrefab;
        private Action _callback;

        /// <summary>
        /// 加算スコア
        /// </summary>
        public int AdditionalScore { get; private set; }

        /// <summary>
        /// レベルデータ
        /// </summary>
        private UserTitleData _currentLevelData;
        public UserTitleData CurrentLevelData 
        {
            get
            {
                return _currentLevelData;
            }
            // Both level setters log the value being replaced before storing the new one.
            set
            {
                Debug.Log( _currentLevelData );
                _currentLevelData = value;
            }
        }

        private UserTitleData _nextLevelData;
        public UserTitleData NextLevelData
        {
            get
            {
                return _nextLevelData;
            }
            set
            {
                Debug.Log( _nextLevelData );
                _nextLevelData = value;
            }
        }

        public bool IsLevelUp { get; set; }

        private static TotalScoreRoot _totalScoreRootPrefab;
        /// <summary>
        /// Set in Awake to the most recently created popup; OnClickedTotalScoreCanvas destroys
        /// whichever object it points to.
        /// </summary>
        public static TotalScoreRoot Instance;

        /// <summary>
        /// GameControllerから受け取ったスコアを保持する
        /// </summary>
        public static void CreateInstance(int additionalScore, int OffsetScore, Action callback)
        {
            if (_totalScoreRootPrefab == null)
            {
                _totalScoreRootPrefab = Resources.Load<TotalScoreRoot>("Prefabs/GameResult/TotalScoreCanvas/TotalScoreCanvas");
            }
            // Instantiate runs Awake immediately and Init follows in the same call, so the scores
            // and level data are in place before this Start and the progress bar's Start read
            // them.
            TotalScoreRoot totalScoreCanvas = Instantiate(_totalScoreRootPrefab);
            totalScoreCanvas.Init(additionalScore, OffsetScore, callback);

        }

        public int OffsetScore { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            ScaleUpAnimationStart();
        }

        /// <summary>
        /// 現在のLevel Dataを更新する
        /// </summary>
        public void SetLevelData(int score, int totalScore)
        {
            CurrentLevelData = DataController.GetCurrentLevelData();
            // The next level is looked up from the old total. Example: an old total of 80 and a
            // score of 150 with the next level at 100 give 230 ≥ 100, so IsLevelUp is set. Nothing
            // in this method clears it.
            NextLevelData = DataController.GetNextLevelData(totalScore);

            Debug.Log(new { CurrentLevelData, NextLevelData } );
            // 次のLevelがあり、境界値を超えている場合
            if (NextLevelData != null && ((totalScore + score) >= NextLevelData.Point))
            {
                IsLevelUp = true;
            }
        }

        public bool IsFinishedProgressBarAnimation { get; set; }
        
        #region command
		public void Init(int additionalScore, int oldTotalScore, Action callback = null)
        {
            AdditionalScore = additionalScore;
            OffsetScore = oldTotalScore;
            Transform panel = Instantiate(_panelPrefab);
            // Passing false keeps the panel's authored local layout when it is parented to this
            // canvas.
            panel.SetParent(transform, false);

            SetLevelData(additionalScore, oldTotalScore);

            _callback = callback;
        }

        public void OnClickedTotalScoreCanvas()
        {
            Debug.Log("total score canvas");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);
            Debug.Log("destroy total score canvas");

            OnCompleteShowResult();
            Destroy(Instance.gameObject);
        }

        private void OnCompleteShowResult()
        {
            IsFinishedProgressBarAnimation = false;
            // Stores the new total; for example, 80 old plus 150 added saves "230".
            DataController.SavePropertyLocalData("GameResultRoot", "TotalScore", (OffsetScore + AdditionalScore).ToString(), true);
            Debug.Log("save : " + new { OffsetScore, AdditionalScore });

            // The result screen's callback runs before the popup is destroyed.
            if (_callback != null) _callback();
        }

        #endregion
        /// <summary>
        /// LevelUpした際の演出
        /// </summary>
        public void LevelUpEffect()
        {
            Debug.Log("LevelUpEffect");
            StartCoroutine(LevelUpEffectCroutine());
        }

        private IEnumerator LevelUpEffectCroutine()
        {
            Transform don = base.transform.FindChild( donPath_ );
            // Half of LEVEL_UP_ANIMATION_TIME: 0.4 s growing to twice the base size, then 0.4 s
            // shrinking back.
            float halfLevelUpAnimationTime = 0.4f;

            // Swaps the image to match the level just stored in CurrentLevelData.
            don.GetComponent<GameResult.IkemenSpriteManualSetter>().SetCurrentLevelImage();

            Vector3 baseDonScale = don.localScale;

            iTweenForGame.ScaleTo(don.gameObject, iTweenForGame.Hash(
                "scale", baseDonScale * 2,
                "time", halfLevelUpAnimationTime,
                "ignoretimescale", true
                ));

            // WaitForSeconds follows timeScale, while both tweens ignore it.
            yield return new WaitForSeconds(halfLevelUpAnimationTime);

            iTweenForGame.ScaleTo(don.gameObject, iTweenForGame.Hash(
                "scale", baseDonScale,
                "time", halfLevelUpAnimationTime,
                "ignoretimescale", true));
        }

        private void ScaleUpAnimationStart()
        {
            ScaleUpAnimationForRectTrans rectTrans = Instance.gameObject.transform.Find( innerBackGroundPath_).GetComponent<ScaleUpAnimationForRectTrans>();
            // ProgressBarStart runs as the callback after the 1 s popup wait, so the bar animates
            // only once the panel has been shown.
            rectTrans.StartAnimation(0, true, ProgressBarStart);
        }

        private void ProgressBarStart()
        {
            var progressBar = base.transform.Find(progressBarPath_);
            // SendMessage reaches the ProgressBar's SelfStart by name on that object.
            progressBar.SendMessage("SelfStart");
        }
    }
}
