// Stand-in for the game engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// widgets hold their state and call their listeners; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Image : Component
	{
		public Sprite overrideSprite;
	}

	public class Button : Component
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>
	/// Setting value to a new one calls onValueChanged.
	/// </summary>
	public class Scrollbar : Component
	{
		private float current;

		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp(value, 0f, 1f);
				if (clamped != current)
				{
					current = clamped;
					onValueChanged.Invoke(current);
				}
			}
		}
	}

	/// <summary>
	/// Setting value to a new one shows that option in captionText, then calls onValueChanged.
	/// </summary>
	public class Dropdown : Component
	{
		private int current;

		public class OptionData
		{
			public string text;

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		public int value
		{
			get { return current; }
			set
			{
				// Unlike Unity's Dropdown, which clamps value into the range of its options, this
				// stub stores and announces any int that differs from the current one.
				if (value != current)
				{
					current = value;
					RefreshShownValue();
					onValueChanged.Invoke(current);
				}
			}
		}

		public void AddOptions(List<string> texts)
		{
			texts.ForEach(text => options.Add(new OptionData(text)));
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			// With no options Unity sets the caption to empty text, while this stub leaves the
			// caption as it was.
			if (captionText != null && current < options.Count)
			{
				captionText.text = options[current].text;
			}
		}
	}
}
