/*
 * At Start, shows the high score from master data, under GameController and HighScore, as plain
 * digits in the required Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;
using Jallavik.Data;

namespace Jallavik.Title
{
	[RequireComponent(typeof(Text))]
	public class HighScoreAccessor : BaseMonoBehaviour
	{
       
        void Start () {
            int highScore = DataController.GetPropertyFromMasterData("GameController", "HighScore", 0);
            string highScoreText = highScore.ToString();
            Debug.Log("HighScoreAccessor:HighScore:" + highScoreText);
            GetComponent<Text>().text = highScoreText;
        }

    }
}
