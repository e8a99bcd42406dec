/*
 * At Start, shows the current level data as Lv, the level, a dot and the title. For example, level
 * 3 with title Rookie gives Lv3.Rookie, which replaces the Default initial title.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;
using Jallavik.Data;

namespace Jallavik.Title
{
	public class UserTitleAccessor : BaseMonoBehaviour
	{
		[SerializeField]
		private Text _userTitleText;
		private string _userTitle = "Default";
		private int _userLevel;
        private string _userLevelHeader = "Lv";

		void Start () {
			_userTitle = DataController.GetCurrentLevelData().Title;
			_userLevel = DataController.GetCurrentLevelData().Level;
			_userTitleText.text = _userLevelHeader + _userLevel.ToString() + "." + _userTitle;
        }

    }
}
