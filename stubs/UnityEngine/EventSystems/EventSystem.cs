// Stand-in for UnityEngine.EventSystems (Unity UI is not on these machines): the current EventSystem and its selection, which sends OnDeselect/OnSelect to the handlers on the objects; event data and EventTrigger entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public interface ICancelHandler : IEventSystemHandler
	{
		void OnCancel(BaseEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}

		/// <summary>
		/// This stub only reads selectedObject, unlike Unity, where BaseEventData.selectedObject
		/// also has a setter that selects through the event system.
		/// </summary>
		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		// Enabled event systems, the latest enabled first: that one is current.
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		GameObject m_CurrentSelected;
		internal bool m_SelectionGuard;

		public static EventSystem current
		{
			get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		void OnEnable()
		{
			// Inserting at the front makes the most recently enabled event system current, whereas
			// Unity appends in OnEnable, so there the earliest enabled one stays current until
			// current is set.
			s_EventSystems.Insert(0, this);
		}

		void OnDisable()
		{
			s_EventSystems.Remove(this);
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == m_CurrentSelected)
				return;
			m_SelectionGuard = true;
			Send<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
			m_CurrentSelected = selected;
			Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
			m_SelectionGuard = false;
		}

		// As Unity's ExecuteEvents: every enabled handler on the active object; a handler's exception is logged.
		internal static void Send<T>(GameObject target, Action<T> call)
		{
			if (target == null || !target.activeInHierarchy)
				return;
			foreach (T handler in target.GetComponents<T>())
				if (!(handler is Behaviour b) || b.isActiveAndEnabled)
				{
					try
					{
						call(handler);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
		}
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public TriggerEvent callback = new TriggerEvent();
		}
	}
}
