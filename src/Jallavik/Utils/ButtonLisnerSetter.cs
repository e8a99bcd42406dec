/*
 * At start, makes a click on this button call OnClickedTotalScoreCanvas on the root's
 * TotalScoreRoot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.Utils
{
    public class ButtonLisnerSetter : MonoBehaviour
    {
        void Start()
        {
            Button button = GetComponent<Button>();
            button.onClick.AddListener(() => { transform.root.GetComponent<TotalScoreRoot>().OnClickedTotalScoreCanvas();});
        }
    }
}
