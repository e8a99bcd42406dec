/*
 * Handles the share popup's buttons. Each plays the click sound, posts through SNSConnector where
 * needed, then destroys the popup found by its clone name. The two network posts also disable the
 * image-share button; saving and closing leave it enabled.
 */
using UnityEngine;
using Jallavik.Sound;
using Jallavik.Utils;
using Jallavik.Data;

namespace Jallavik.Share
{
    /// <summary>
    /// ボタンのイベントリスナ
    /// </summary>
    public class SharePopupEventListener : BaseMonoBehaviour
    {

        private const string _defaultText = "ラーメンつくろうよ！！";
        private string _shareText;
        private string ShareText
        {
            get
            {
                // The text is looked up once and cached; the master-data key is this property,
                // with _defaultText as the fallback.
                if (_shareText == null)
                {
                    _shareText =
						DataController.GetPropertyFromMasterData(typeof(SharePopupEventListener), () => ShareText, _defaultText);
                }
                return _shareText;

            }
        }

        public void OnFaceBookButton()
        {
            Debug.Log("OnFaceBookButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);
            Debug.Log(ShareText);
            // An empty string is posted here; ShareText is only logged.
            SNSConnector.Post(string.Empty, SNSConnector.SNSType.FACEBOOK);
            // GameObject.Find matches only active objects and finds the popup by its instantiated
            // name "SharePanel(Clone)".
            Destroy(GameObject.Find("SharePanel(Clone)"));
            SetButtonInteractive(false);
        }

        public void OnTweetButton()
        {
            Debug.Log("OnTweetButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);

			SNSConnector.Post(ShareText, SNSConnector.SNSType.TWITTER);
			Destroy(GameObject.Find("SharePanel(Clone)"));
			SetButtonInteractive(false);
        }

        public void OnSaveButton()
        {
            Debug.Log("OnSaveButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);

			SNSConnector.Post(ShareText, SNSConnector.SNSType.ME);
			Destroy(GameObject.Find("SharePanel(Clone)"));
        }

        public void OnCloseButton()
        {
            Debug.Log("OnCloseButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);

            Destroy(GameObject.Find("SharePanel(Clone)"));
        }

        private void SetButtonInteractive(bool isActive)
        {
            // Finds the image-share button by its clone name and toggles it through its
            // CheckBadgeSetter.
            GameObject.Find("ButtonShareImage(Clone)").GetComponent<CheckBadgeSetter>().SetInteractable(isActive);
        }
    }
}
