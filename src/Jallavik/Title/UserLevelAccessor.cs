/*
 * At Start, writes the header string followed by the current level from DataController into the
 * assigned Text, for example the header then 12 for level 12.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;
using Jallavik.Data;

namespace Jallavik.Title
{
	public class UserLevelAccessor : BaseMonoBehaviour
	{
		[SerializeField]
		private Text _userLevelText;
		private int _userLevel;
        private string _userLevelTextHeader = "イケ麺Lv. ";
		void Start () {
			_userLevel = DataController.GetCurrentLevelData().Level;
			_userLevelText.text = _userLevelTextHeader + _userLevel.ToString();
        }

    }
}
