/*
 * On a cleared result, finds the IkemenData that matches the score and loads its sprite from
 * Resources under "Textures/Ikemen/" plus its FilePath. Otherwise the component removes itself and
 * leaves the Image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;
using Jallavik.Game;

namespace Jallavik.GameResult
{
    /// <summary>
    /// スコアからイケメンの画像をセットする。
    /// IkemenDataのfilePathを使用する
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class IkemenSpriteSetter : MonoBehaviour
    {
        [SerializeField]
        Sprite[] _resources;

        void Start()
        {
            if (!GameResultRoot.IsCleared)
            {
                Destroy(this);
                return;
            }

            IkemenData data = DataController.GetIkemenDataFromHighScore(GameResultRoot.Score);
            if(data != null)
            {
                // Fetches the full record by Id to obtain its FilePath.
                var path = DataController.GetOneIkemenData(data.Id).FilePath;
                Sprite sprite = Resources.Load<Sprite>("Textures/Ikemen/" + path);
                GetComponent<Image>().sprite = sprite;
            }
        }

        Sprite GetSpriteById(int id)
        {
            var index = id - 1;
            return _resources[index];
        }
    }
}
