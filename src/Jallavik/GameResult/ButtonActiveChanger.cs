/*
 * Allows clicks on the attached button only when GameResultRoot reports recording as active,
 * checked once at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.GameResult;

namespace Jallavik.GameResult
{
    /// <summary>
    /// ボタン有効/無効切り替え
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonActiveChanger : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Button>().interactable = GameResultRoot.IsRecActive;
        }
    }
}
