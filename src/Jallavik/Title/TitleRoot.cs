/*
 * Scene root for the title screen. Start checks whether the review popup is due. Play, collection
 * and setting clicks disable the title buttons, store the destination and start the inherited
 * scene move. The recording and review popups are shown by toggling their canvases. The static
 * IsMicActive and IsWipeActive flags carry the recording choice into GameRoot when Game is
 * entered.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;
using Jallavik.Sound;
using Jallavik.Lobi;
using System;

namespace Jallavik.Title
{
    public class TitleRoot : SceneRoot<TitleRoot>
    {
        /// <summary>
        /// Set by the private MoveScene before each move; GetTargetScene returns it.
        /// </summary>
        private SceneController.Scene _destinationScene;
		[SerializeField]
		private Canvas _popupCanvas;
		
        [SerializeField]
        private Canvas _reviewCanvas;
        void Start () {
            Debug.Log("TitleStart");
            CheckReviewShow();
        }

		private void MoveScene(SceneController.Scene destination, Action callback = null)
        {
            _destinationScene = destination;
            MoveScene(false, callback, 0.5f);
        }

		/** titlebuttonevent*/
		public static void OnClickedPlayButton()
		{
			SetAllButtonEnable(false);
			Instance.MoveScene(SceneController.Scene.Game, () => {
                // Copies the recording choice into GameRoot when the move runs its callback.
                Jallavik.Game.GameRoot.IsMicActive = TitleRoot.IsMicActive;
                Jallavik.Game.GameRoot.IsWipeActive = TitleRoot.IsWipeActive;
                Debug.Log(new {
                    isMicActive = IsMicActive,
                    isWipeActive = IsWipeActive
                });
            });
		}

        /// <summary>
        /// Static, so the values survive scene changes. Both start false until a recording popup
        /// button sets them.
        /// </summary>
        public static bool IsMicActive { get; set; }
        public static bool IsWipeActive { get; set; }

		public static void OnClickedCollectionButton()
		{
			SetAllButtonEnable(false);
			Instance.MoveScene(SceneController.Scene.Collections);
		}

		public static void OnClickedSettingButton()
		{
			SetAllButtonEnable(false);
			Instance.MoveScene(SceneController.Scene.Setting);
		}
		public static void OnClickedRecButtons()
		{
			Debug.Log ("録画設定ポップアップ開く");
			SetPopupVisible (true);
		}
		public static void SetPopupVisible(bool visible) {
			if (Instance._popupCanvas != null) {
				Instance._popupCanvas.gameObject.SetActive (visible);
			}
		}
		public static void SetPopupImage(TitleRecButton.RecMode mode) {
			// Uses the first active TitleRecButton under this root.
			Instance.GetComponentInChildren<TitleRecButton> ().SetRecImage (mode);
		}

		public static void SetReviewPopupVisible(bool visible) {
			if (Instance._reviewCanvas != null) {
				Instance._reviewCanvas.gameObject.SetActive (visible);
			}
		}

        /// <summary>
        /// Shows the review popup only when all of these hold: the flag is set, the game start
        /// count and interval are both positive, the count differs from the one last shown, and the
        /// count is a multiple of the interval. For example, count 10, interval 5 and last 5 shows
        /// it and records 10; a second Start at count 10 returns early.
        /// </summary>
        public static void CheckReviewShow() {
            var flag = GameData.GetIsReviewPopupShow();
            Debug.Log("gameStartCount" + flag);
            if(!flag) return;
            var gameStartCount = GameData.GetGameStartCount();
            Debug.Log("gameStartCount" + gameStartCount);
            if(gameStartCount <= 0) return;
            var reviewShowInterval = GameData.GetReviewShowInterval();
            Debug.Log("reviewShowInterval" + reviewShowInterval);
            // This guard also keeps the modulo below from dividing by zero.
            if(reviewShowInterval <= 0) return;
            var lastCount = GameData.GetLastShowPopupTargetCount();
            if(lastCount == gameStartCount) {
                return;
            }
            if(gameStartCount % reviewShowInterval == 0) {
                Debug.Log("レビューポップアップ開く");
                // Recorded before showing, so returning to the title without a new game start does
                // not reopen it.
                GameData.SetLastShowPopupTargetCount(gameStartCount);
                SetReviewPopupVisible(true);
            } else {
                Debug.Log("レビューポップアップ開かない");
            }
        }

        /// <summary>
        /// 現在のシーンを取得する
        /// </summary>
        protected override SceneController.Scene GetCurrentScene()
        {
            return SceneController.Scene.Title;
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
            return _destinationScene;
        }

		public static void SetAllButtonEnable(bool enable = true)
		{
			// Expects the child path Canvas/Panel(Clone); Find returns null if it is absent.
			var btuObjParentTransform = Instance.transform.Find ("Canvas/Panel(Clone)");
			var btuObj = btuObjParentTransform.GetComponentsInChildren<Button>();

			Debug.Log("objs:" + btuObj.Length);

			for (int i = 0; i < btuObj.Length; i++)
			{
				// Disabling the component stops the button from reacting without hiding it. Only
				// Buttons on active objects are collected.
				btuObj[i].enabled = enable;
			}
		}
    }
}
