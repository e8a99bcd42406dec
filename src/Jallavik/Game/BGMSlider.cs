/*
 * Binds a Slider on the same object to the BGM volume setting, if the object has a Slider.
 */
using Jallavik.Utils;
using UnityEngine.UI;
using Jallavik.Data;
namespace Jallavik.Game
{
	public class BGMSlider : BaseMonoBehaviour
	{
       void Awake() {
            Slider slider = gameObject.GetComponent<Slider> ();
            if(slider != null) {
                slider.onValueChanged.AddListener(SettingEventListener.OnBGMSliderChanged);
                // Set after the listener is added, so when this changes the value it fires
                // OnBGMSliderChanged and applies the saved volume.
                slider.value = OptionData.GetBGMVolume();
            }
        }

    }
}
