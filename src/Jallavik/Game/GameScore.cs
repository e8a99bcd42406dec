/*
 * Keeps the in-game score. Each frame, Score is rebuilt from the time-based points earned since
 * game start plus the accumulated bonus points, and it is written to the UI text between a prefix
 * and a suffix. Scoring rates come from master data in Awake. OnStartGame records the start time
 * and resets the totals.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Data;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine.UI;

namespace Jallavik.Game
{
	/// <summary>
	/// ゲーム中のスコア管理
	/// </summary>
    public class GameScore : BaseMonoBehaviour, GamePauseListener
	{
		[SerializeField]
		Text text_ ;

		bool isUpdate_= true;	// テキスト更新判定

		public string ScoreName_;	// スコア前の名前
		public string ScoreUnit_;	// スコアの単位名

		/// <summary>
		/// Stays 0 until OnStartGame runs, so before that, elapsed time is measured from
		/// GameTimeController's zero.
		/// </summary>
		float _gameTime;

		/// <summary>
		/// 現在のスコア
		/// </summary>
		public int Score{
			get;
			private set;
		}

		/// <summary>
		/// 秒ごとのスコア
		/// </summary>
		private int UpScorePerTime
		{
			get;
			set;
		}

		/// <summary>
		/// スコアアップのための経過時間（秒）
		/// </summary>
		private float TimeForScoreUp
		{
			get;
			set;
		}

        /// <summary>
        /// Accumulates SetBonusScore amounts; Init clears it.
        /// </summary>
        int trickScore_;

		void Awake () {

			isUpdate_ = true;

			Init();

			GameController.SetGameScoreInstance(this);

			// When master data has no value, the rate falls back to 1 point per 1.0 second.
			this.UpScorePerTime = DataController.GetPropertyFromMasterData(typeof(GameScore), () => UpScorePerTime, 1);
			this.TimeForScoreUp = DataController.GetPropertyFromMasterData(typeof(GameScore), () => TimeForScoreUp, 1.0f);

		}
			

		void Update () {

			if (isUpdate_)
			{
				// Bonus points are kept in trickScore_ because Score itself is overwritten every
				// frame.
				Score = CalcScoreFromElapsedTime() + trickScore_;
				UpdateText();
			}
		}


		/// <summary>
		/// 経過時間からスコアを計算する
		/// </summary>
		/// <returns>The score from elapsed time.</returns>
		private int CalcScoreFromElapsedTime()
		{
			var elapsedTime = GameTimeController.Time - _gameTime;
			// The score counts only whole intervals: with TimeForScoreUp 1.0 and UpScorePerTime 1,
			// an elapsed time of 3.7 s gives 3 points.
			return (int)(elapsedTime / TimeForScoreUp) * UpScorePerTime;
		}

		/// <summary>
		/// スコア表示テキストを更新する
		/// </summary>
		public void UpdateText()
		{
			// The "#,0" format adds group separators, so 12345 is shown as 12,345.
			text_.text = ScoreName_ + string.Format("{0:#,0}", Score) + ScoreUnit_;
		}

		private void AddScore(int score) {
			trickScore_ += score;
		}

		#region interface
		/// <summary>
		/// スコアを+させる
		/// </summary>
		/// <param name="score">Score mount .</param>
		public void SetBonusScore(int score)
		{
			AddScore(score);
		}

		/// <summary>
		/// スコアのテキスト
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetText(string text) 
		{
			// While isUpdate_ is true, the next Update replaces this text with the score.
			text_.text = text;
		}

	    #endregion  

		public void SetScoreName(string name)
		{
			ScoreName_ = name;
		}

		public void SetScoreUnit(string unit)
		{
			ScoreUnit_ = unit;
		}

		/// <summary>
		/// スコアを初期化
		/// </summary>
		public void Init()
		{
			trickScore_ = 0;
			Score = 0;
		}

		// ゲームスタート
		public void OnStartGame()
		{
			_gameTime = GameTimeController.Time;
			Init();
		}

		public void OnPause()
		{
				
		}

		public void OnResume()
		{

		}

	}
}
