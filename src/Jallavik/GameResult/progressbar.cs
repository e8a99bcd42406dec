/*
 * Fills the level progress bar inside the TotalScoreRoot popup. Start only places the fill at the
 * old total's position within its level, without animating. SelfStart, sent by the popup after its
 * scale-up, animates from there toward old total plus added score, one level's range per
 * one-second pass. When the target reaches the next level, the popup's level data advances, the
 * level-up effect plays and a new pass starts from an empty bar. This repeats until the target
 * falls inside a level or no next level exists, and either case sets
 * IsFinishedProgressBarAnimation.
 */
using Jallavik.Data;
using Jallavik.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.GameResult
{
    public class ProgressBar : BaseMonoBehaviour
    {
        private const float ANIMATION_TIME = 1; 

        [SerializeField]
        private Image image_;

        private Action callBack_;

        /// スコアが変化した時にこれが働いてないと差分しか表示されないので
        /// シーンにはいたときに無理やり発動
        public void Start()
        {
            // シーンにいたら開始する
            TotalScoreRoot totalScoreRoot = transform.root.GetComponent<TotalScoreRoot>();

            var targetPoint = totalScoreRoot.AdditionalScore;
            var offsetScore = totalScoreRoot.OffsetScore;
            // Example: level points 0 and 100 with an old total of 80 give an initial fill of 0.8.
            SetOffsetRecursiveExecuteProgressBar(offsetScore + targetPoint, offsetScore, totalScoreRoot);
        }

        public void SelfStart()
        {
            // シーンにいたら開始する
            TotalScoreRoot totalScoreRoot = transform.root.GetComponent<TotalScoreRoot>();

            // At max level there is no range to animate, so the bar is shown full and finished.
            if (totalScoreRoot.NextLevelData == null)
            {
                image_.fillAmount = 1;
                totalScoreRoot.IsFinishedProgressBarAnimation = true;
                return;
            }

            var targetPoint = totalScoreRoot.AdditionalScore;
            var offsetScore = totalScoreRoot.OffsetScore;

            float maxScoreInCurrentLevel = totalScoreRoot.NextLevelData.Point;
            float minScoreInCurrentLevel = totalScoreRoot.CurrentLevelData.Point;

            Debug.Log(maxScoreInCurrentLevel + " " +  targetPoint + " " + offsetScore);

            // True only when the new total reaches the next level and a level beyond it exists.
            // The first pass's callback overwrites this.
            totalScoreRoot.IsLevelUp = (maxScoreInCurrentLevel <= offsetScore + targetPoint) && (DataController.GetNextLevelData(totalScoreRoot.NextLevelData.Point) != null);
            RecursiveExecuteProgressBar(offsetScore + targetPoint, offsetScore, totalScoreRoot);
        }

        /// <summary>
        /// 再帰的にプログレスバーを表示する
        /// </summary>
        private void RecursiveExecuteProgressBar(float targetPoint, float totalScore, TotalScoreRoot totalScoreRoot)
        {
            // Requires a non-null NextLevelData. Example with levels at 0, 100 and 300, an old
            // total of 80 and 150 added (target 230): the first pass fills from 0.8 to 1.0, capped
            // at 100. The callback then moves to levels 100 and 300 and recurses with a start of
            // 100. The second pass fills from 0 to 0.65, that is (230−100)/200, and ends below
            // 300, so the animation finishes.
            float maxScoreInCurrentLevel = totalScoreRoot.NextLevelData.Point;
            float preScore = totalScoreRoot.CurrentLevelData.Point;
            float minScoreInCurrentLevel = totalScoreRoot.CurrentLevelData.Point;
            // The target is capped at the level's top so that a single pass never fills past 1.
            ProgressStart(System.Math.Min(targetPoint, maxScoreInCurrentLevel), totalScore, maxScoreInCurrentLevel, preScore, ANIMATION_TIME, () =>
            {
                // LvUPしたかどうか
                totalScoreRoot.IsLevelUp = totalScoreRoot.NextLevelData.Point <= targetPoint;

                if (totalScoreRoot.IsLevelUp)
                {
                    totalScoreRoot.CurrentLevelData = totalScoreRoot.NextLevelData;
                    // Asks for the level after the one just reached; null means the top level has
                    // been reached.
                    totalScoreRoot.NextLevelData = DataController.GetNextLevelData(totalScoreRoot.NextLevelData.Point);

                    totalScoreRoot.LevelUpEffect();
                    // LevelUpした先にも超えていける場合は続けて実行
                    if (totalScoreRoot.NextLevelData != null)
                    {
                        // The new start is the old cap, which equals the new current level's
                        // point, so the next pass begins from an empty bar.
                        RecursiveExecuteProgressBar(totalScoreRoot.AdditionalScore + totalScoreRoot.OffsetScore, maxScoreInCurrentLevel, totalScoreRoot);
                    }
                    else
                    {
                        // The last level reached: no further pass.
                        totalScoreRoot.IsFinishedProgressBarAnimation = true;
                    }
                }
                else
                {
                    // Set when a pass ends below the cap.
                    totalScoreRoot.IsFinishedProgressBarAnimation = true;
                }
            });
        }

        /// <summary>
        /// プログレスバーの幅を変化させる
        /// </summary>
        /// <param name="targetPoint">ベースから増えるScore</param>
        /// <param name="startPoint">ベースのスコア</param>
        /// <param name="maxPoint">プログレスの最大ポイント</param>
        /// <param name="minPoint">プログレスの最小ポイント</param>
        private void ProgressStart(float targetPoint, float startPoint, float maxPoint, float minPoint, float duration, Action callBack = null)
        {
            // Held in a field that each pass replaces; passes run one after another, each started
            // from the previous pass's callback.
            callBack_ = callBack;
            // A zero-width level yields 0 instead of dividing by zero.
            float startScale = (maxPoint - minPoint) > 0 ? (startPoint - minPoint) / (maxPoint - minPoint) : 0;
            image_.fillAmount = startScale;

            Debug.Log(new {targetPoint, startPoint, maxPoint, duration, startScale, minPoint});
            StartCoroutine(Progress(targetPoint, startPoint, maxPoint, duration, minPoint, startScale));
        }

        /// <summary>
        /// プログレスバーの初期幅を設定する
        /// </summary>
        private void SetOffsetRecursiveExecuteProgressBar(float targetPoint, float totalScore, TotalScoreRoot totalScoreRoot)
        {
            float currentPoint = totalScoreRoot.CurrentLevelData.Point;
            if (totalScoreRoot.NextLevelData != null)
            {
                float maxScoreInCurrentLevel = totalScoreRoot.NextLevelData.Point;
                float minScoreInCurrentLevel = totalScoreRoot.CurrentLevelData.Point;

                SetOffsetScale(System.Math.Min(targetPoint, maxScoreInCurrentLevel), totalScore, maxScoreInCurrentLevel, minScoreInCurrentLevel);
            }
            else
            {
                image_.fillAmount = 1;
            }
        }

        /// <summary>
        /// プログレスバーの幅を変化させる
        /// </summary>
        /// <param name="targetPoint">ベースから増えるScore</param>
        /// <param name="startPoint">ベースのスコア</param>
        /// <param name="maxPoint">プログレスの最大ポイント</param>
        /// <param name="minPoint">プログレスの最小ポイント</param>
        private void SetOffsetScale(float targetPoint, float startPoint, float maxPoint, float minPoint)
        {
            // Uses the same start formula as ProgressStart, but with no animation and no callback.
            float startScale = (maxPoint - minPoint) > 0 ? (startPoint - minPoint) / (maxPoint - minPoint) : 0;
            image_.fillAmount = startScale;
        }

        public IEnumerator Progress(float targetPoint, float startPoint, float maxPoint, float duration, float minPoint, float startScale)
        {
            // Interpolates linearly from startScale to the capped target's position, driven by
            // scaled Time.time, so the fill pauses while timeScale is 0.
            float resultScale = ((targetPoint) - minPoint) / (maxPoint - minPoint) ;
            float progressScale = (resultScale) - startScale;
            float startTime = Time.time;
            float elapsedTimeRatio = (Time.time - startTime) / duration;

            while (elapsedTimeRatio < 1)
            {
                image_.fillAmount = startScale + progressScale * elapsedTimeRatio;
                elapsedTimeRatio = (Time.time - startTime) / duration;
                yield return null;
            }

            // Snaps to the exact end value, because the last step inside the loop uses a ratio
            // below 1.
            image_.fillAmount = resultScale;

            Debug.Log(startScale +" "+resultScale );

            // コールバック
            if (callBack_ != null)
            {
                callBack_();
            }
        }
    }
}
