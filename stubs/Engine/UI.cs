// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): graphics keep their state,
// buttons and toggles run their listeners when clicked, sliders fire onValueChanged on a new value.
// Persistent listeners set on a prefab follow Instantiate to the cloned targets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> listeners = new List<Delegate>();
		protected void Call(params object[] args)
		{
			foreach (Delegate d in listeners.ToList())
			{
				try { d.DynamicInvoke(args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
		}
		/// <summary>A copy whose listeners on objects that were cloned call the clones.</summary>
		internal UnityEventBase CloneFor(Func<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (Delegate d in listeners)
			{
				object target = d.Target == null ? null : map(d.Target);
				copy.listeners.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() => Call();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void Invoke(T0 arg0) => Call(arg0);
	}
}

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}

namespace UnityEngine.UI
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public void SetNativeSize()
		{
			if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public bool IsInteractable() => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>What a tap does: the listeners run when the button can be pressed.</summary>
		public void Press() { if (IsInteractable()) onClick.Invoke(); }
	}

	public class ToggleGroup : UIBehaviour { }

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool _isOn;
		public ToggleGroup group { get; set; }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>
		/// The group is ignored: turning this on does not turn off the group's other toggles, as
		/// Unity's ToggleGroup does.
		/// </summary>
		public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
		public void Press() { if (IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float _value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get => _value;
			set
			{
				// Always clamped to 0..1, as there are no minValue, maxValue or wholeNumbers;
				// Unity clamps to the slider's own range, which only defaults to 0..1.
				float v = Mathf.Clamp01(value);
				if (v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
	}
}
