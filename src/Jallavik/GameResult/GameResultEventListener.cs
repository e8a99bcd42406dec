/*
 * Handles the result screen's buttons. Each handler logs and plays a sound, then hands off to
 * GameResultRoot, the share popup, a recording post dialog, or a promotion movie. For movie
 * sharing, a success callback is registered before the dialog opens, so a successful post can add
 * a badge and show an incentive score.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik.Share;
using Jallavik.Lobi;
using Jallavik.Sound;
using System;

namespace Jallavik.GameResult
{
    /// <summary>
    /// ボタンのイベントリスナ
    /// </summary>
    public class GameResultEventListener : BaseMonoBehaviour
    {
        /// <summary>
        /// 親キャンパスの名前
        /// </summary>
        private static readonly string parentCanvasName_ = "GameResultCanvas";

        #region set in master
        /// <summary>
        /// These members act as keys for the master-data lookups of the post title and comment;
        /// each lookup has its own fallback text.
        /// </summary>
        public static string LobiMasterTitleText_ = string.Empty;
        public static string LobiMasterCommentText_ = string.Empty;
        #endregion

        /// <summary>
        /// シェア用ポップアップ
        /// </summary>
        public GameObject SharePanel;

        public void OnClickedTitleButton()
        {
            Debug.Log("@ OnClickedTitleButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);
            // Background music is stopped before returning to the title screen.
            SoundManager.Instance.StopBGM();
            GameResultRoot.OnClickedTitleButton();
        }

        public void OnClickedReTryButton()
        {
            Debug.Log("@ OnClickedReTryButton");
            // Range(0, 100) returns 0 to 99, so 51 to 99 (49 chances) play ShowTime and 0 to 50
            // (51 chances) play ComeOn.
            var result = UnityEngine.Random.Range(0, 100);
            if (result > 50)
            {
                SoundManager.Instance.PlaySE(SEManager.SeConst.ShowTime);
            }
            else
            {
                SoundManager.Instance.PlaySE(SEManager.SeConst.ComeOn);
            }
            GameResultRoot.OnClickedReTryButton();
        }

        public void OnClickedShareImageButton()
        {
            Debug.Log("@ OnClickedShareImageButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);
            CreateSharePopup();
        }

        /// <summary>
        /// Without a recorded movie or an active recording, this only plays the click sound.
        /// </summary>
        public void OnClickedShareMovieButton()
        {
            Debug.Log("@ OnClickedShareMovieButton");
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);

            // video が含まれていた時、movie の recording に成功したとき
            if (RecWrapper.HasMovie() && GameResultRoot.IsRecActive)
            {
                // 投稿が成功した時の設定
				RecWrapper.SetCallbackOnLobiPost((isSuccess) =>
                {
                    // Runs when the post completes, not when this handler returns.
                    Debug.Log("is post success? : " + isSuccess);
                    if (isSuccess)
                    {
                        // バッヂの追加
                        GameObject.Find("ButtonShareMovie(Clone)").SendMessage("SetBadge");
                        // On success, TotalScoreRoot receives the incentive (master data, default
                        // 3000), the stored total (default 0) and a callback that only logs.
                        TotalScoreRoot.CreateInstance(DataController.GetPropertyFromMasterData("GameResultEventListener", "InsentiveScore", 3000), DataController.GetPropertyFromMasterData("GameResultRoot", "TotalScore", 0), () => Debug.Log("delete share insevive pop up @ Share Movie"));

                    }
                });

				string titleText = DataController.GetPropertyFromMasterData(typeof(GameResultEventListener), () => LobiMasterTitleText_, "イケ麺はつくれる！！！");
				string commentText = DataController.GetPropertyFromMasterData(typeof(GameResultEventListener), () => LobiMasterCommentText_, "これが俺のイケ麺だ！！！");

                // Presents the post dialog with the title, the comment and GameResultRoot.Score,
                // after the success callback above is already registered.
                RecWrapper.PresentLobiPost(titleText, commentText, GameResultRoot.Score);
            }

        }

        public void OnClickedPromotion()
        {
            SoundManager.Instance.PlaySE(SEManager.SeConst.CommonButton);
            Debug.Log("on clicked promotion");
            APConnector.PlayMovie();
        }

        /// <summary>
        /// シェア用ポップアップを呼び出す
        /// </summary>
        public void CreateSharePopup()
        {
            // 呼び出すやつと親を決定
            GameObject SharePopup = Instantiate(SharePanel);
            // FindChild searches only the direct children of the GameResultRoot singleton; passing
            // false to SetParent keeps the popup's local layout instead of its world position.
            Transform parentCanvas = SingletonMonoBehaviour<GameResultRoot>.Instance.transform.FindChild(parentCanvasName_);

            // 親の子にしてあげます
            SharePopup.transform.SetParent(parentCanvas.transform, false);
        }

    }
}
