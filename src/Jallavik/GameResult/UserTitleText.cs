/*
 * Each frame, shows the popup root's current level as header, level number and title, so it
 * switches as soon as the progress bar promotes CurrentLevelData. Nothing is written while that
 * data is null.
 */
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Text))]
    public class UserTitleText : BaseMonoBehaviour
    {
        private Text _userTitleText;
        private TotalScoreRoot totalScoreRoot;
		private string _levelTextHeader = "イケ麺Lv.";

		void Start()
        {
            totalScoreRoot = transform.root.GetComponent<TotalScoreRoot>();
            _userTitleText = GetComponent<Text>();
        }

        void Update()
        {
            if (totalScoreRoot.CurrentLevelData != null)
            {
                _userTitleText.text = _levelTextHeader + totalScoreRoot.CurrentLevelData.Level.ToString() + " " + totalScoreRoot.CurrentLevelData.Title;
            }
        }
    }
}
