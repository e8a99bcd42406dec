/*
 * Event handlers for the detail view: each one plays the common button sound and forwards to the
 * DetailsController singleton, which opens an item's details, starts a share panel or closes the
 * view.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;

namespace Jallavik.Collections
{
	public class DetailEventListener : BaseMonoBehaviour
	{
        /// <summary>
        /// obj should be the clicked list entry's GameObject, because DetailsController casts it
        /// with as and reads its IkemenItem Id.
        /// </summary>
        public void OnClickedIkemenItem(Object obj)
        {
            Debug.Log("@ clicked ikemen item.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<DetailsController>.Instance.OnClickedDetailsIkemenItem(obj);
        }

        /// <summary>
        /// Same as above, except that the entry must carry a FoodItem.
        /// </summary>
        public void OnClickedFoodItem(Object obj)
        {
            Debug.Log("@ clicked Food item.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<DetailsController>.Instance.OnClickedDetailsFoodItem(obj);
        }

        public void OnClickedSharePhotoButton()
        {
            Debug.Log("@ clicked share photo button.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<DetailsController>.Instance.OnClickedDetailsShareButton();
        }

        public void OnClickedBackButton()
        {
            Debug.Log("@ clicked back button.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<DetailsController>.Instance.OnClickedDetailsBackButton();
        }
    }
}
