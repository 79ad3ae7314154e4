// Global event bus: argument-less listeners keyed on any enum value (type and value).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventBus {

	/// <summary>
	/// Names sharing one value of the same enum are a single key here, so GameEvent.GamePaused and
	/// GameEvent.MenuOpened share one delegate.
	/// </summary>
	private static readonly Dictionary<Enum, UnityAction> m_listeners = new Dictionary<Enum, UnityAction>();

	public static void AddListener(Enum evt, UnityAction listener) {
		m_listeners.TryGetValue(evt, out UnityAction current);
		// A listener already present is skipped, so registering it twice still runs it only once
		// per Publish.
		if (current != null && Array.IndexOf(current.GetInvocationList(), listener) >= 0) {
			return;
		}
		m_listeners[evt] = current + listener;
	}

	public static void RemoveListener(Enum evt, UnityAction listener) {
		if (m_listeners.TryGetValue(evt, out UnityAction current)) {
			// Removing the last listener stores null, which Publish skips.
			m_listeners[evt] = current - listener;
		}
	}

	public static void Publish(Enum evt) {
		if (m_listeners.TryGetValue(evt, out UnityAction current) && current != null) {
			// Listeners run synchronously in the order they were added; one that throws stops
			// those after it.
			current();
		}
	}
}
