/*
 * Fills the progress bar image with the share of the way from the current title's starting points
 * to the next title's points, using the stored total score. At the highest level there is no next
 * title, so the bar is full.
 */
using System.Linq.Expressions;
using Jallavik.Data;
using Jallavik.GameResult;
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : BaseMonoBehaviour
{
    public void Start()
    {
        int totalScore = DataController.GetPropertyFromMasterData<int>(typeof(GameResultRoot), () => GameResultRoot.TotalScore, 0);

        // 次のUserTitleの基準ポイント
        UserTitleData nextTitleData = DataController.GetNextLevelData(totalScore);
        // 現在のUserTitleの開始ポイント
        UserTitleData currentTitleData = DataController.GetCurrentLevelData();
        int offsetPoints = currentTitleData.Point;

        // 最大レベルなら100%
        if (nextTitleData != null)
        {
            InitProgressBar(nextTitleData.Point, totalScore, offsetPoints);
        }
        else
        {
            gameObject.GetComponent<Image>().fillAmount = 1;
        }
    }

    private void InitProgressBar(float target, float start, float offset = 0f)
    {
        // 開始点から何%進んだか
        float fillAmount = (target - offset) != 0 ? (start - offset) / (target - offset) : 0;

        gameObject.GetComponent<Image>().fillAmount = fillAmount;
    }
}
