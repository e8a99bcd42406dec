/*
 * At wake, hooks a Button on the same object to the mic-only recording choice; with no Button,
 * nothing is hooked.
 */
using Jallavik.Utils;
using UnityEngine.UI;
namespace Jallavik.Title
{
	public class MicOnlyButton : BaseMonoBehaviour
	{
        void Awake() {
            Button b = gameObject.GetComponent<Button> ();
            if (b != null) {
                b.onClick.AddListener (RecSettingEventListener.OnMicOnlyButton);
            }
        }
    }
}
