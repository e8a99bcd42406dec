/*
 * Singleton holding the game-over canvas. GameOverFadeOut activates the canvas and runs its
 * BlackFade coroutine on this controller, and GameController polls the canvas's isFadeComplete_
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;

namespace Jallavik.Game
{
	public class UIController : SingletonMonoBehaviour<UIController>
	{
		public GameObject GameOverCanvas;

		/// <summary>
		/// ゲームオーバーのフェードアウトを開始します
		/// </summary>
		public static void GameOverFadeOut()
		{
			Instance.GameOverCanvas.SetActive(true);
			Instance.StartCoroutine(Instance.GameOverCanvas.GetComponent<GameOverCanvasEvent>().BlackFade());
		}
	}
}
