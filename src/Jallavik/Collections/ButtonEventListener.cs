/*
 * Button handler for the collections screen: plays the common button sound, then asks
 * CollectionsRoot to go back to the title scene.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Sound;

namespace Jallavik.Collections
{
	public class ButtonEventListener : BaseMonoBehaviour
	{
        public void OnClickedTitleButton()
        {
            Debug.Log("@ Clicked title button.");

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEManager.SeConst.CommonButton);
            CollectionsRoot.OnClickedTitleButton();
        }
	}
}
