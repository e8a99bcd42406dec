/*
 * At Start, writes either the round score or, when isHighScore is ticked, GameResultRoot.HighScore
 * (which already includes this round) with thousands grouping. Later changes are not picked up.
 */
using System;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Text))]
    public class ScoreText : MonoBehaviour
    {
        [SerializeField]
        private bool isHighScore;

        private Text _scoreText;

        private void Start()
        {
            _scoreText = GetComponent<Text>();
            if (isHighScore)
            {
                _scoreText.text = String.Format("{0:#,0}", GameResultRoot.HighScore);
            }
            else
            {
                _scoreText.text = String.Format("{0:#,0}", GameResultRoot.Score);
            }
        }
    }
}
