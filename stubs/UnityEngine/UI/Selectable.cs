// Stand-in for UnityEngine.UI's Selectable, Navigation and ColorBlock (Unity UI is not on these machines): interactable state (with parent CanvasGroups), selection through the EventSystem (a pointer press selects), and navigation: explicit targets, or else the nearest selectable in that direction.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4
		}

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp;
		[SerializeField] Selectable m_SelectOnDown;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor;
		[SerializeField] Color m_HighlightedColor;
		[SerializeField] Color m_PressedColor;
		[SerializeField] float m_ColorMultiplier;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		[SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f), pressedColor = new Color(0.784f, 0.784f, 0.784f, 1f), colorMultiplier = 1f };
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				EventSystem es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject)
					es.SetSelectedGameObject(null);
			}
		}

		// Interactable unless turned off here or by an enabled CanvasGroup above.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
					if (group.enabled && !group.interactable)
						return false;
			return true;
		}

		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es != null && !es.m_SelectionGuard)
				es.SetSelectedGameObject(gameObject);
		}

		// A pointer press selects what it presses, as in Unity.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			EventSystem es = EventSystem.current;
			// Any pointer button selects here, while Unity's Selectable ignores presses of any
			// button but the left one.
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && es != null)
				es.SetSelectedGameObject(gameObject, eventData);
		}

		public Selectable FindSelectableOnUp() { return Find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
		public Selectable FindSelectableOnDown() { return Find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }
		public Selectable FindSelectableOnLeft() { return Find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
		public Selectable FindSelectableOnRight() { return Find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }

		Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return explicitTarget;
			if ((m_Navigation.mode & axis) == 0)
				return null;
			// Automatic: the active, interactable selectable most nearly ahead and closest, by position.
			Vector3 dir = transform.rotation * direction;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable other in FindObjectsOfType<Selectable>())
			{
				if (other == this || !other.IsActive() || !other.IsInteractable() || other.m_Navigation.mode == Navigation.Mode.None)
					continue;
				// Offsets run from this object's center here. Unity measures from the edge of its
				// rect in the search direction, so wide or tall controls can pick a different
				// neighbour.
				Vector3 offset = other.transform.position - transform.position;
				float ahead = Vector3.Dot(dir, offset);
				if (ahead <= 0f)
					continue;
				float score = ahead / offset.sqrMagnitude;
				if (score > bestScore)
				{
					bestScore = score;
					best = other;
				}
			}
			return best;
		}
	}
}
