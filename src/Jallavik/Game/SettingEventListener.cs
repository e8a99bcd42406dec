/*
 * Receives setting-screen UI events, logs them and forwards them to SettingRoot. The slider
 * handlers are static so that slider components can register them in code.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;
namespace Jallavik.Game
{
	public class SettingEventListener : BaseMonoBehaviour
	{
        public static void OnBGMSliderChanged(float val)
        {
            Debug.Log(string.Format("@ OnBGMSliderChanged"));
            SettingRoot.OnBGMSliderChanged(val);
        }

        public static void OnSESliderChanged(float val)
        {
			Debug.Log(string.Format("@ OnSESliderChanged"));
            SettingRoot.OnSESliderChanged(val);
        }

        public void OnCloseButton()
        {
			Debug.Log(string.Format("@ OnCloseButton"));
			// The click sound plays before the close starts the scene move.
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
            SettingRoot.OnCloseButton();
        }
	}
}
