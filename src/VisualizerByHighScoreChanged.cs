/*
 * At start, keeps its object active only when the game was cleared and the high score changed.
 */
using UnityEngine;
using Jallavik.GameResult;

public class VisualizerByHighScoreChanged : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.SetActive(GameResultRoot.isHighScoreChanged && GameResultRoot.IsCleared);
	}
}
