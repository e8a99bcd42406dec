/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using Jallavik.Sound;
using UnityEngine.UI;
using Jallavik.Utils;
using UnityEngine;
using Jallavik.Data;
using Jallavik.Lobi;

public class RecSettingPopup : MonoBehaviour {
    
}
