/*
 * Fills the Text with a name: from the IkemenData that matches the score when the result is
 * cleared, and otherwise from GameResultRoot's food data.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;

namespace Jallavik.GameResult
{
    [RequireComponent(typeof(Text))]
    public class IkemenTextSetter : MonoBehaviour
    {
        void Start()
        {
            // Stays empty when the lookup returns null, which clears the text.
            string name = string.Empty;

            if (GameResultRoot.IsCleared)
            {
                IkemenData data = DataController.GetIkemenDataFromHighScore(GameResultRoot.Score);
                Debug.Log(data);
                if(data != null)
                {
                    name = data.Name;
                }
            }
            else
            {
                FoodData data = GameResultRoot.GetFood();
                if(data != null)
                {
                    name = data.Name;
                }
            }

            GetComponent<Text>().text = name;
        }
    }
}
