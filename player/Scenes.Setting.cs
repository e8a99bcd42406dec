// The scene "Setting": SettingRoot, the BGM and SE volume sliders, the close button.
using Jallavik.Game;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>
		/// Registers, under the name Setting, a builder that creates a SettingRoot object with a
		/// canvas holding two sliders and a close button.
		/// </summary>
		static partial void RegisterSetting() => Scheduler.RegisterScene("Setting", () =>
		{
			GameObject root = Go("SettingRoot");
			Add<SettingRoot>(root);
			Transform canvas = Canvas("Canvas", root.transform).transform;
			Add<BGMSlider>(Add<Slider>(Ui("BGMSlider", canvas)).gameObject);
			Add<SESlider>(Add<Slider>(Ui("SESlider", canvas)).gameObject);
			Button close = Button("CloseButton", canvas);
			// The click calls OnCloseButton on the listener component that sits on the button's
			// own object.
			close.onClick.AddListener(Add<SettingEventListener>(close.gameObject).OnCloseButton);
		});
	}
}
