/*
 * Stand-in for the Unity engine's UI: images, buttons, toggles and the events they raise. Click
 * is the host's part: a tap on the control reaches its listeners while it is interactable and active.
 */
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { _listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in _listeners.ToArray())
				call();
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		protected bool Clickable { get { return interactable && isActiveAndEnabled; } }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();

		public void Click()
		{
			if (Clickable)
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		private bool _isOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		/// <summary>A new value calls the listeners.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
					return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void Click()
		{
			if (Clickable)
				isOn = !isOn;
		}
	}
}
