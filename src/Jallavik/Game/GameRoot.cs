/*
 * Game scene root whose only exit is the result scene. GoResult sets GameResult as the destination
 * that GetTargetScene returns, then calls MoveScene with a callback that initialises the result
 * root. Recording and mic flags read true only where RecWrapper reports support.
 */
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik.Game.Field;
using Jallavik.Lobi;

namespace Jallavik.Game
{
	/// <summary>
	/// ゲームシーンのルートです。
	/// </summary>
	public class GameRoot : SceneRoot<GameRoot>
	{

		private SceneController.Scene _destination;
		private static bool _isMicActive;

		private static bool _isWipeActive = false;

		/// <summary>
		/// ゲームシーンの終わり(ゲームオーバー)にこのメソッドを呼び出し、リザルトへ移行
		/// </summary>
		/// <param name="score"></param>
		/// <param name="isCleared">クリア時にtrue</param>
		/// <param name="food">クリア時にnull</param>
		public static void GoResult(int score, int oldHighScore, bool isCleared, FoodData food)
		{
			
			Instance._destination = SceneController.Scene.GameResult;
			if (isCleared)
			{
				// Both branches pass the same InitScene callback. A clear gives MoveScene 0 as its
				// last argument and a game over gives .5f.
				MoveScene(false, () =>
				{
					GameResult.GameResultRoot.InitScene(score, oldHighScore, isCleared, true, food);
				}, 0);
			}
			else
			{
				MoveScene(false, () =>
				{
					 GameResult.GameResultRoot.InitScene(score, oldHighScore, isCleared, true, food);
				}, .5f);
			}

		}

		[UnityEngine.SerializeField]
		bool __isClearDebug = false;

		/// <summary>
		/// The stored value can be set freely, but it reads back false wherever RecWrapper reports
		/// no support.
		/// </summary>
		public static bool IsWipeActive
		{
			get
			{
				return RecWrapper.IsSupported() && _isWipeActive;
			}
			set
			{
				_isWipeActive = value;
			}
		}
		public static bool IsMicActive
		{
			get
			{
				return RecWrapper.IsSupported() && _isMicActive;
			}
			set
			{
				_isMicActive = value;
			}
		}

		protected override SceneController.Scene GetCurrentScene()
		{
			return SceneController.Scene.Game;
		}

		protected override bool CanMove(SceneController.Scene destination)
		{
			// Leaving the scene is never refused.
			return true;
		}

		protected override SceneController.Scene GetTargetScene()
		{
			return _destination;
		}

		private void Update()
		{
			// Inspector toggle that resets itself and jumps to the result scene as a clear, with
			// score 10000, old high score 5000 and no food.
			if (__isClearDebug)
			{
				__isClearDebug = false;
				UnityEngine.Debug.Log("aa");
				GoResult(10000, 5000, true, null);
				UnityEngine.Debug.Log("bb");
			}
		}
	}
}
