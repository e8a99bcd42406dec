/*
 * Fills the Text with a subtitle: from the IkemenData that matches the score when the result is
 * cleared, and otherwise from GameResultRoot's food data.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;

namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Text))]
    public class IkemenSubTextSetter : MonoBehaviour
    {
        void Start()
        {
            // Stays empty when the lookup returns null, which clears the text.
            string subtitle = string.Empty;

            if (GameResultRoot.IsCleared)
            {
                IkemenData data = DataController.GetIkemenDataFromHighScore(GameResultRoot.Score);
                Debug.Log(data);
                if(data != null)
                {
                    subtitle = data.Subtitle;
                }
            }
            else
            {
                FoodData data = GameResultRoot.GetFood();
                if(data != null)
                {
                    subtitle = data.Subtitle;
                }
            }

            GetComponent<Text>().text = subtitle;
        }
    }
}
