// Stand-in for the Unity engine's UnityEngine.UI: Graphic (with the OnFillVBO hook GraphicCast overrides), Text,
// Image, RawImage, Selectable, Button, Slider, InputField and ScrollRect. Nothing is drawn; the components keep
// their state, and the events fire as in Unity (Button on a click while interactable, Slider on a change).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>The mesh of the graphic: a quad over its rect in its colour (nothing draws it here).</summary>
		protected virtual void OnFillVBO(List<UIVertex> vbo)
		{
			RectTransform rt = rectTransform;
			if (rt == null) return;
			Rect r = rt.rect;
			Color32 c = color;
			vbo.Add(new UIVertex { position = new Vector3(r.xMin, r.yMin), color = c });
			vbo.Add(new UIVertex { position = new Vector3(r.xMin, r.yMax), color = c });
			vbo.Add(new UIVertex { position = new Vector3(r.xMax, r.yMax), color = c });
			vbo.Add(new UIVertex { position = new Vector3(r.xMax, r.yMin), color = c });
		}
	}

	public class Text : Graphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;

		public virtual bool IsInteractable() { return interactable; }

		protected bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A click: onClick runs when the button is active and interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float m_MaxValue = 1f;
		bool m_WholeNumbers;
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

		/// <summary>Kept within [0, maxValue]; onValueChanged fires when it changes.</summary>
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, 0f, m_MaxValue);
			if (m_WholeNumbers) v = (float)Math.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		/// <summary>Sent with the text when editing ends (the host sends it after typing).</summary>
		public SubmitEvent onEndEdit = new SubmitEvent();

		public class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
	}

	public class ScrollRect : MonoBehaviour
	{
		float m_Horizontal;

		public RectTransform content { get; set; }

		/// <summary>0 shows the content's left end, 1 its right end; setting it moves the content (as Unity does).</summary>
		public float horizontalNormalizedPosition
		{
			get
			{
				float viewMin, viewSize, contentMin, contentSize;
				if (!Bounds(out viewMin, out viewSize, out contentMin, out contentSize)) return m_Horizontal;
				if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
				return (viewMin - contentMin) / (contentSize - viewSize);
			}
			set
			{
				m_Horizontal = value;
				float viewMin, viewSize, contentMin, contentSize;
				if (!Bounds(out viewMin, out viewSize, out contentMin, out contentSize)) return;
				float hidden = contentSize - viewSize;
				float x = content.localPosition.x + (viewMin - value * hidden) - contentMin;
				Vector3 p = content.localPosition;
				content.localPosition = new Vector3(x, p.y, p.z);
			}
		}

		// The view is this object's rect; the content's box is its rect moved by its local position.
		bool Bounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			viewMin = viewSize = contentMin = contentSize = 0f;
			RectTransform view = transform as RectTransform;
			if (content == null || view == null) return false;
			viewMin = view.rect.xMin;
			viewSize = view.rect.width;
			contentMin = content.localPosition.x + content.rect.xMin;
			contentSize = content.rect.width;
			return true;
		}
	}
}
