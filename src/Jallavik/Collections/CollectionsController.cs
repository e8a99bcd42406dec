/*
 * Fills the three collection lists when the screen starts: ikemen on the left, foods in the centre
 * and user titles on the right. Awake loads every prefab from Resources first, so that Start can
 * instantiate them. Each list builder reads master data from DataController and checks it against
 * the player's local data to pick a filled entry or a placeholder. Entries are parented under
 * scene objects found by name. Each ikemen and food entry keeps its Id, so DetailsController can
 * later look up its data and step between neighbours.
 */
using Jallavik.Data;
using Jallavik.Utils;
using UnityEngine;

namespace Jallavik.Collections
{
    public class CollectionsController : BaseMonoBehaviour
    {
        /// <summary>
        /// Prefabs loaded in Awake; the None variants are the placeholders shown for entries not
        /// yet collected or unlocked.
        /// </summary>
        GameObject _foodItemPrefab;
        GameObject _foodItemNonePrefab;
        GameObject _ikemenItemPrefab;
        GameObject _ikemenItemNonePrefab;
        GameObject _userTitleBlock;
        GameObject _userTitleBlockLeft;
        GameObject _userTitleBlockLeftNone;
        GameObject _userTitleBlockRight;
        GameObject _userTitleBlockRightNone;

        void Awake()
        {
            _foodItemPrefab = Resources.Load<GameObject>("Prefabs/Collections/FoodItem");
            _foodItemNonePrefab = Resources.Load<GameObject>("Prefabs/Collections/FoodItemNone");
            _ikemenItemPrefab = Resources.Load<GameObject>("Prefabs/Collections/IkemenItem");
            _ikemenItemNonePrefab = Resources.Load<GameObject>("Prefabs/Collections/IkemenItemNone");
            _userTitleBlock = Resources.Load<GameObject>("Prefabs/Collections/UserTitleBlock");
            _userTitleBlockLeft = Resources.Load<GameObject>("Prefabs/Collections/UserTitleBlockLeft");
            _userTitleBlockLeftNone = Resources.Load<GameObject>("Prefabs/Collections/UserTitleBlockLeftNone");
            _userTitleBlockRight = Resources.Load<GameObject>("Prefabs/Collections/UserTitleBlockRight");
            _userTitleBlockRightNone = Resources.Load<GameObject>("Prefabs/Collections/UserTitleBlockRightNone");
        }

        // Use this for initialization
        void Start()
        {
            InsertCollectionData();
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void InsertCollectionData()
        {
            InsertContentLeftData();
            InsertContentCenterData();
            InsertContentRightData();
        }

        /// <summary>
        /// A count of 0 marks an ikemen never collected: it gets the placeholder prefab with no
        /// image or name, but it still receives its stars and Id.
        /// </summary>
        private void InsertContentLeftData()
        {
            var ikemen_datas = DataController.GetAllIkemenData();
            GameObject list = GameObject.Find("ContentLeft");

            foreach (var ikemen in ikemen_datas)
            {
                GameObject item;
                if (DataController.GetOneLocalIkemenData(ikemen.Id).GetCount.Equals(0))
                {
                    item = Instantiate(_ikemenItemNonePrefab);

                }
                else
                {
                    item = Instantiate(_ikemenItemPrefab);
                    item.GetComponent<IkemenItem>().SetImage(ikemen.ThumbNail);
                    item.GetComponent<IkemenItem>().SetText(ikemen.Name);
                }
                // The ikemen's Id itself is passed as the star count, so Id 3 shows three stars,
                // in placeholder and filled entries alike.
                item.GetComponent<IkemenItem>().SetStars(ikemen.Id);
                item.GetComponent<IkemenItem>().Id = ikemen.Id;
                // worldPositionStays false keeps the prefab's local layout values under the list
                // instead of preserving its world position.
                item.transform.SetParent(list.transform, false);
            }
        }

        /// <summary>
        /// Same scheme as the left list, but here a placeholder still shows the food's zero-padded
        /// number taken from its Id.
        /// </summary>
        private void InsertContentCenterData()
        {
            var ramen_datas = DataController.GetAllFoodData();
            GameObject list = GameObject.Find("ContentCenter");

            foreach (var ramen in ramen_datas)
            {
                int count = DataController.GetOneLocalFoodData(ramen.Id).Count;
                GameObject item;
                if (count == 0)
                {
                    // unpickedItem
                    item = Instantiate(_foodItemNonePrefab);
                    item.GetComponent<FoodItem>().SetNumber(ramen.Id);
                }
                else
                {
                    item = Instantiate(_foodItemPrefab);
                    item.GetComponent<FoodItem>().SetImage(ramen.Thumbnail);
                    item.GetComponent<FoodItem>().SetNumber(ramen.Id);
                    item.GetComponent<FoodItem>().SetText(ramen.Name);
                }
                item.GetComponent<FoodItem>().Id = ramen.Id;
                item.transform.SetParent(list.transform, false);
            }
        }

        /// <summary>
        /// Titles are laid out two per row block, with even indices on the left and odd indices on
        /// the right; a title is unlocked when the current level is at least its required Level.
        /// </summary>
        private void InsertContentRightData()
        {
            int current_level = DataController.GetCurrentLevelData().Level;
            var userTitle_datas = DataController.GetAllUserTitleData();
            GameObject list = GameObject.Find("ContentRight");
            // Rounds up: 5 titles give (5 + 1) / 2 = 3 blocks, and in the last block index 5 fails
            // the bound check, so only its left half is added.
            int block_num = (userTitle_datas.Count + 1) / 2;

            for (int i = 0; i < block_num; i++)
            {
                // データを2つずつ挿入
                GameObject block = Instantiate(_userTitleBlock);

                for (int j = 0; j <= 1; j++)
                {
                    int index = (2 * i) + j;
                    if (index >= userTitle_datas.Count)
                    {
                        break;
                    }
                    var userTitle_data = userTitle_datas[index];

                    GameObject item;
                    // Four cases, from unlocked or locked combined with an even or odd index; the
                    // final else covers a locked title at an odd index.
                    if (current_level >= userTitle_data.Level && index % 2 == 0)
                    {
                        item = Instantiate(_userTitleBlockLeft);
                        item.GetComponent<UserTitleHalfBlock>().SetImage(userTitle_data.FilePath);
                        item.GetComponent<UserTitleHalfBlock>().SetTitle(userTitle_data.Title);
                        item.GetComponent<UserTitleHalfBlock>().SetLevel(userTitle_data.Level);
                    }
                    else if (current_level >= userTitle_data.Level && index % 2 == 1)
                    {
                        item = Instantiate(_userTitleBlockRight);
                        item.GetComponent<UserTitleHalfBlock>().SetImage(userTitle_data.FilePath);
                        item.GetComponent<UserTitleHalfBlock>().SetTitle(userTitle_data.Title);
                        item.GetComponent<UserTitleHalfBlock>().SetLevel(userTitle_data.Level);
                    }
                    else if (current_level < userTitle_data.Level && index % 2 == 0)
                    {
                        item = Instantiate(_userTitleBlockLeftNone);
                    } else
                    {
                        item = Instantiate(_userTitleBlockRightNone);
                    }
                    item.transform.SetParent(block.transform);
                }
                block.transform.SetParent(list.transform, false);
            }
        }
    }
}
