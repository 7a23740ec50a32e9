// Stand-in for Unity's UI: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>),
// UnityEngine.EventSystems (event data and the pointer/drag handler interfaces) and UnityEngine.UI
// (Graphic, Text, Image, Selectable, Button, Slider, Toggle, ScrollRect). Nothing is laid out or
// drawn and no pointer is raycast: the host's part calls the handlers and onClick.Invoke() as the
// EventSystem would. Setting a slider's value or a toggle's isOn calls no handler (that wiring
// lives in the scene, the host's part).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> calls = new List<Delegate> ();

		public void RemoveAllListeners () { calls.Clear (); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener (UnityAction call) { calls.Add (call); }

		// Listeners added or removed during the call take effect from the next Invoke.
		public void Invoke ()
		{
			foreach (UnityAction call in calls.ToArray ()) call ();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener (UnityAction<T0> call) { calls.Add (call); }

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray ()) call (arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
	}

	public interface IPointerDownHandler { void OnPointerDown (PointerEventData eventData); }

	public interface IPointerUpHandler { void OnPointerUp (PointerEventData eventData); }

	public interface IBeginDragHandler { void OnBeginDrag (PointerEventData eventData); }

	public interface IDragHandler { void OnDrag (PointerEventData eventData); }

	public interface IEndDragHandler { void OnEndDrag (PointerEventData eventData); }

	public interface IPointerEnterHandler { void OnPointerEnter (PointerEventData eventData); }

	public interface IPointerExitHandler { void OnPointerExit (PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Image : Graphic
	{
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// Read-only, so an Instantiate copy gets its own (empty) event rather than sharing this one.
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent ();
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
	}
}
