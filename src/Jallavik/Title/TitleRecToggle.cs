/*
 * Sets the child toggle once at start to the mic flag XOR its current state, so it flips when the
 * mic is active and stays as it is otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallavik.Utils;
using Jallavik.Lobi;

namespace Jallavik.Title
{
	public class TitleRecToggle : BaseMonoBehaviour
	{
		void Start()
		{
			var toggle = GetComponentInChildren<Toggle>();
			toggle.isOn = TitleRoot.IsMicActive ^ toggle.isOn;
		}
	}
}
