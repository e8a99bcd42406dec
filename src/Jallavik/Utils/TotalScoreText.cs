/*
 * Each frame, shows the popup root's old total plus added score with thousands grouping. Both
 * values are fixed after Init, so the final total is shown from the start while the bar animates.
 */
using Jallavik.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.Utils
{
    [RequireComponent(typeof(Text))]
    public class TotalScoreText : MonoBehaviour
    {
        private Text _scoreText;
        private TotalScoreRoot totalScoreRoot;

        void Start()
        {
            _scoreText = GetComponent<Text>();
            totalScoreRoot = transform.root.GetComponent<TotalScoreRoot>();
        }

        void Update()
        {
            _scoreText.text = String.Format("{0:#,0}", totalScoreRoot.OffsetScore + totalScoreRoot.AdditionalScore);
        }
    }
}
