/*
 * Scene root for the Setting scene. Slider changes go straight to SoundManager, and the close
 * button starts the inherited MoveScene and destroys the object named SettingRoot. The static
 * volume and announce properties read and write fields of Instance, so they need a live
 * SettingRoot.
 */
using Jallavik.Utils;
using Jallavik.Sound;
using UnityEngine.UI;
using UnityEngine;
namespace Jallavik.Game
{
    public class SettingRoot : SceneRoot<SettingRoot>
    {

        private float bgmVolume_;
        private float seVolume_;
        
        private bool isAnnounce_;

        public static float BGMVolume { get { return Instance.bgmVolume_; } set { Instance.bgmVolume_ = value; } }
        public static float SEVolume { get { return Instance.seVolume_; } set { Instance.seVolume_ = value; } }
        public static bool IsAnnounce { get { return Instance.isAnnounce_; } set { Instance.isAnnounce_ = value; } }


        public static void OnBGMSliderChanged(float val)
        {
            Debug.Log("BGM:" + val);
            SoundManager.Instance.SetBGMVolume(val);
        }

        public static void OnSESliderChanged(float val)
        {
            Debug.Log("SE:" + val);
            SoundManager.Instance.SetSEVolume(val);
        }
        
		public static void OnCloseButton()
					{
						Debug.Log("閉じるボタン");
						MoveScene(false, null, 0.5f);
						// Finds the object by name, so a root with any other name is left in
						// place. Unity delays the actual destruction until after the current
						// update loop.
						Destroy (GameObject.Find ("SettingRoot"));
        }

        /// <summary>
        /// 現在のシーンを取得する
        /// </summary>
        protected override SceneController.Scene GetCurrentScene()
        {
            return SceneController.Scene.Setting;
        }

        /// <summary>
        /// 遷移可能か
        /// </summary>
        protected override bool CanMove(SceneController.Scene destination)
        {
            return true;
        }

        /// <summary>
        /// 遷移先のシーンを取得する
        /// </summary>
        protected override SceneController.Scene GetTargetScene()
        {
			// The close always returns to Title, whatever scene was shown before.
			return SceneController.Scene.Title;
        }
    }
}
