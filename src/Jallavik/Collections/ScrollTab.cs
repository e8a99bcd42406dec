/*
 * Tab handlers for the collections screen: each of the left, centre and right tabs plays the
 * common button sound, then passes the click to the matching method on the TabController
 * singleton.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;

namespace Jallavik.Collections
{
	public class ScrollTab : BaseMonoBehaviour
	{
        public void OnClickedTabLeft()
        {
            Debug.Log("@ clicked left-tab.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<TabController>.Instance.OnClickedTabLeft();
        }

        public void OnClickedTabCenter()
        {
            Debug.Log("@ clicked center-tab.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<TabController>.Instance.OnClickedTabCenter();
        }

        public void OnClickedTabRight()
        {
            Debug.Log("@ clicked right-tab.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            SingletonMonoBehaviour<TabController>.Instance.OnClickedTabRight();
        }
	}
}
