/*
 * Each frame, shows the point threshold of the popup root's next level, or the top level's points
 * once NextLevelData is null, so the label follows level-ups while the bar animates.
 */
using Jallavik.Data;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Text))]
    public class NextLevelScoreText : MonoBehaviour
    {
        private Text _scoreText;
        private TotalScoreRoot totalScoreRoot;

        void Start()
        {
            totalScoreRoot = transform.root.GetComponent<TotalScoreRoot>();
            _scoreText = GetComponent<Text>();
        }

        void Update()
        {
            if (totalScoreRoot.NextLevelData != null)
            {
                _scoreText.text = string.Format("{0:#,0}", totalScoreRoot.NextLevelData.Point);
            }
            else
            {
                _scoreText.text = string.Format("{0:#,0}", DataController.GetMaxLevelData().Point);
            }

        }
    }
}
