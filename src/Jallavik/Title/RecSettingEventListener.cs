/*
 * Static click handlers for the recording-setting popup on the title screen. Each plays the button
 * sound. The three mode choices set TitleRoot's mic and wipe flags, update the recording button
 * image, then hide the popup.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;
namespace Jallavik.Title
{
	public class RecSettingEventListener : BaseMonoBehaviour
	{
        /// <summary>
        /// Closes without touching the flags, so the previous choice stays.
        /// </summary>
        public static void OnRecPopupCloseButton() {
			Debug.Log (string.Format ("@ OnRecSetCloseButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			TitleRoot.SetPopupVisible (false);
        }

		public static void OnCameraAndMicButton() {
			Debug.Log (string.Format ("@ OnCameraAndMicButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			// Camera and mic sets both flags to true. Mic only sets wipe to false, and rec off
			// sets both to false.
			TitleRoot.IsMicActive = true;
			TitleRoot.IsWipeActive = true;
			TitleRoot.SetPopupImage (TitleRecButton.RecMode.CameraAndMic);
			TitleRoot.SetPopupVisible (false);
        }

		public static void OnMicOnlyButton() {
			Debug.Log (string.Format ("@ OnMicOnlyButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			TitleRoot.IsMicActive = true;
			TitleRoot.IsWipeActive = false;
			TitleRoot.SetPopupImage (TitleRecButton.RecMode.MicOnly);
			TitleRoot.SetPopupVisible (false);
        }

		public static void OnRecOffButton() {
			Debug.Log (string.Format ("@ OnRecOffButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			TitleRoot.IsMicActive = false;
			TitleRoot.IsWipeActive = false;
			TitleRoot.SetPopupImage (TitleRecButton.RecMode.RecOff);
			TitleRoot.SetPopupVisible (false);
        }
		    
	}
}
