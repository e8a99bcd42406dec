/*
 * Picks the Image sprite from _resources by title-level id. At Start the id comes from
 * DataController's current level data. After a level change, SetCurrentLevelImage reads the id
 * again from TotalScoreRoot's CurrentLevelData. A null level leaves the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;

namespace Jallavik.GameResult
{
    /// <summary>
    /// 名前だけ付けた。
    /// UserTitleData の値を利用して、自身の持つコンポーネント Image のSpriteを更新する。
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class IkemenSpriteManualSetter : MonoBehaviour
    {
        [SerializeField]
        Sprite[] _resources;

        void Start()
        {
            UserTitleData data = DataController.GetCurrentLevelData();
            if (data != null)
            {
                GetComponent<Image>().sprite = GetSpriteById(data.Id);
            }
        }

        /// <summary>
        /// センセーショナルスコア追加により、リザルトシーンでレベル更新後の値を再取得する必要が出た。
        /// </summary>
        public void SetCurrentLevelImage()
        {
            UserTitleData currentLevelData = TotalScoreRoot.Instance.CurrentLevelData;
            if(currentLevelData != null)
            {
                GetComponent<Image>().sprite = GetSpriteById(currentLevelData.Id);
                Debug.Log("set : " + currentLevelData);
            }
        }

        Sprite GetSpriteById(int id)
        {
            // Ids start at 1: id 1 uses _resources[0], id 3 uses _resources[2].
            var index = id - 1;
            return _resources[index];
        }
    }
}
