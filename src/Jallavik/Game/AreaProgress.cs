/*
 * Shows area progress as "current/total" in the attached Text, reading both numbers from the Field
 * singleton every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;

namespace Jallavik.Game
{
    /// <summary>
    /// エリアの進行度。
    /// </summary>
	[RequireComponent(typeof(Text))]
    public class AreaProgress : BaseMonoBehaviour
    {
        const string _headStringFormat = "{0}/{1}";

        private Text _text;

        void Awake()
        {
            _text = GetComponent<Text>();
        }

        void Update()
        {
            var currentAreaNum = Field.Field.Instance.CurrentAreaNum;
            var areaNum = Field.Field.Instance.AreaNum;
            
            // Once the current area number passes the total (for example 4 of 3), the text keeps
            // its last value instead of showing it.
            if (currentAreaNum <= areaNum)
            {
                _text.text = string.Format(_headStringFormat, currentAreaNum, areaNum);
            }
        }
    }
}
