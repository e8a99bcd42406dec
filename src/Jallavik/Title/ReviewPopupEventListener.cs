/*
 * Handles the three review popup buttons. Review opens the store page and shows a score award,
 * later only closes, and never clears the flag that lets TitleRoot.CheckReviewShow open the popup.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;
using Jallavik.Data;
namespace Jallavik.Title
{
	public class ReviewPopupEventListener : MonoBehaviour
	{
        private int InsentiveScore {get;set;}
        private string URL_REVIEW_PAGE_IOS = "https://apps.example/ios/developer";
        private string URL_REVIEW_PAGE_ANDROID = "https://apps.example/android/developer";
        public void OnReviewButton() {
            Debug.Log(string.Format("OnReviewButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
            // Cleared first, so after reviewing the popup stays off on later title visits.
            GameData.SetIsReviewPopupShow(false);
            // Looked up in master data on each click, which overwrites the field's initial value.
            URL_REVIEW_PAGE_ANDROID = DataController.GetPropertyFromMasterData(
                typeof(ReviewPopupEventListener).Name,
                "URL_REVIEW_PAGE_ANDROID",
                "https://www.google.co.jp/"
            );
            Application.OpenURL(URL_REVIEW_PAGE_ANDROID);
            InsentiveScore = DataController.GetPropertyFromMasterData(typeof(ReviewPopup), () => InsentiveScore, 5000);
            // Shows a TotalScoreRoot with the incentive score and the stored total score; the
            // callback only logs.
            Jallavik.Utils.TotalScoreRoot.CreateInstance(InsentiveScore, DataController.GetPropertyFromMasterData("GameResultRoot", "TotalScore", 0), () => {
                Debug.Log("totall score canvas closed @shareimageinsentive");
            });
            TitleRoot.SetReviewPopupVisible(false);
        }

		public void OnDontReviewButton() {
			Debug.Log (string.Format ("OnDontReviewButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
            // Leaves the show flag set, so the popup can reappear at the next qualifying game
            // start count.
            TitleRoot.SetReviewPopupVisible(false);
		}
		public void OnNeverDontReviewButton() {
			Debug.Log (string.Format ("OnNeverDontReviewButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
            GameData.SetIsReviewPopupShow(false);
            TitleRoot.SetReviewPopupVisible(false);
		}

	}
}
