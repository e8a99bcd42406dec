/*
 * Hides the result stars after a failed stage. After a clear, it shows as many stars as the Id of
 * the ikemen matched to the score, and leaves them unchanged when nothing matches.
 */
using UnityEngine;
using Jallavik.Data;
using Jallavik.GameResult;

namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Stars))]
    public class ResultStars : MonoBehaviour
    {
        private void Start()
        {
            if (!GameResultRoot.IsCleared)
            {
                gameObject.SetActive(false);
                return;
            }

            var ikemenData = DataController.GetIkemenDataFromHighScore(GameResultRoot.Score);

            if (ikemenData != null)
            {
                var starCount = ikemenData.Id;

                var stars = GetComponent<Stars>();
                stars.SetStar(starCount, Stars.Mode.Both);
            }
        }
    }
}
