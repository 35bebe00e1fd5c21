// Stand-in for Unity's UnityEngine.UI (Graphic, MaskableGraphic, Text, Image, Selectable, Button, ScrollRect,
// CanvasScaler): not the engine; only the members the game's scripts call. Nothing is drawn or laid out: the
// components hold their values; a Button runs its onClick when the host clicks it (Host.Click).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color
		{
			get => m_Color;
			set => m_Color = value;
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}
	}

	public class Image : MaskableGraphic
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

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable
		{
			get => m_Interactable;
			set => m_Interactable = value;
		}

		/// <summary>Interactable, and no CanvasGroup above it (up to one that ignores its parents) turns it off.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group == null) continue;
				if (!group.interactable) return false;
				if (group.ignoreParentGroups) break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		// Not serialized: listeners added from code do not follow a copy, as in Unity.
		[NonSerialized] ButtonClickedEvent m_OnClick;

		public ButtonClickedEvent onClick
		{
			get => m_OnClick ??= new ButtonClickedEvent();
			set => m_OnClick = value;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!isActiveAndEnabled || !IsInteractable())
				return;
			onClick.Invoke();
		}
	}

	public class ScrollRect : UIBehaviour
	{
		/// <summary>Scrolling speed in units per second; nothing scrolls here, the value is kept.</summary>
		public Vector2 velocity { get; set; }
	}

	public class CanvasScaler : UIBehaviour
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
