/*
 * Click handlers for the title screen buttons, wired from the inspector. Each logs and plays a
 * sound effect. It then hands off to TitleRoot for scene moves and popups, to RankingWrapper for
 * rankings, or opens a URL.
 */
using UnityEngine;
using Jallavik.Sound;
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik.Lobi;
using Jallavik.Lobi.Ranking;
using UnityEngine.SceneManagement;

namespace Jallavik.Title
{
	public class TitleButtonEventListener : BaseMonoBehaviour
	{
		private const string URL_OTHER_APP_IOS = "https://apps.example/ios/developer";
		private const string URL_OTHER_APP_ANDROID = "https://apps.example/android/developer";
		void Start () {
        }

		public void OnClickedPlayButton()
		{
			Debug.Log(string.Format("@ OnClickedPlayerButton"));
			// With int bounds, Range excludes the maximum and gives 0 to 99. Values 51 to 99 (49
			// of 100) play ShowTime, and 0 to 50 (51 of 100) play ComeOn.
			int rand = Random.Range(0, 100);
			if(rand > 50) {
				SoundManager.Instance.PlaySE (SEManager.SeConst.ShowTime);
			} else {
				SoundManager.Instance.PlaySE (SEManager.SeConst.ComeOn);
			}
			// The sound starts before TitleRoot disables the buttons and starts the move.
			TitleRoot.OnClickedPlayButton();
		}

		public void OnClickedSettingButton()
		{
			Debug.Log(string.Format("@ OnClickedSettingButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);

			TitleRoot.OnClickedSettingButton();
		}

		public void OnClickedOtherGameButton()
		{
			Debug.Log(string.Format("@ OnClickedOtherGameButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			// Opens the Android address on every platform.
			Application.OpenURL(URL_OTHER_APP_ANDROID);
		}
		
		public void OnClickedGoRankingButton()
		{
			Debug.Log(string.Format("@ OnClickedGoRankingButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			RankingWrapper.GoRanking();
		}
		public void OnClickedRecButtons()
		{
			Debug.Log(string.Format("@ OnClickedRecButtons"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			// Only opens the recording popup; the buttons stay enabled, unlike with the
			// scene-moving handlers.
			TitleRoot.OnClickedRecButtons ();
		}

		public void OnClickedShowMovieButton()
		{
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			RecWrapper.PresentLobiPlay ();
		}
		
		public void OnClickedCollectionButton()
		{
			Debug.Log(string.Format("@ OnClickedCollectionButton"));
			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
			TitleRoot.OnClickedCollectionButton();
		}
	}
}
