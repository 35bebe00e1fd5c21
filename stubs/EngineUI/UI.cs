// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, ScrollRect,
// CanvasScaler): not the engine; only the members the game's scripts call. Nothing is drawn or laid out: the
// components hold their values; a Button runs its onClick when the host clicks it (Host.Click).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color
		{
			get => m_Color;
			set => m_Color = value;
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite
		{
			get => m_Sprite;
			set => m_Sprite = value;
		}

		/// <summary>Share of a filled image that shows, kept between 0 and 1.</summary>
		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = Mathf.Clamp01(value);
		}
	}

	public class Selectable : MonoBehaviour
	{
	}

	public class Button : Selectable, IPointerClickHandler
	{
		// Not serialized: listeners added from code do not follow a copy, as in Unity.
		[NonSerialized] UnityEvent m_OnClick;

		public UnityEvent onClick => m_OnClick ??= new UnityEvent();

		// Runs onClick unless a CanvasGroup above the button turns it off.
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled)
				return;
			for (Transform t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable) return;
			}
			onClick.Invoke();
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		/// <summary>Scrolling speed in units per second; nothing scrolls here, the value is kept.</summary>
		public Vector2 velocity { get; set; }
	}

	public class CanvasScaler : MonoBehaviour
	{
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] float m_MatchWidthOrHeight;

		public Vector2 referenceResolution
		{
			get => m_ReferenceResolution;
			set => m_ReferenceResolution = value;
		}

		/// <summary>0 matches the width, 1 the height.</summary>
		public float matchWidthOrHeight
		{
			get => m_MatchWidthOrHeight;
			set => m_MatchWidthOrHeight = value;
		}
	}
}
