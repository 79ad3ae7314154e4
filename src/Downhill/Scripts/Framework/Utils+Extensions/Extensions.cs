// Extension helpers for GameObject, Component, Transform, Rect and List.
using System.Collections.Generic;
using UnityEngine;

public static class Extensions {
	public static T GetComponent<T>(this GameObject obj, bool addIfMissing) where T : Component {
		T component = obj.GetComponent<T>();
		if (component == null && addIfMissing) {
			component = obj.AddComponent<T>();
		}
		return component;
	}

	public static T GetComponent<T>(this Component component, bool addIfMissing) where T : Component {
		return component.gameObject.GetComponent<T>(addIfMissing);
	}

	// Depth-first search of the whole hierarchy below parent.
	public static Transform FindInChildren(this Transform parent, string name) {
		Transform found = parent.Find(name);
		for (int i = 0; found == null && i < parent.childCount; i++) {
			found = parent.GetChild(i).FindInChildren(name);
		}
		return found;
	}

	// The smallest rect holding both rect and point.
	public static Rect encapsulated(this Rect rect, Vector2 point) {
		return Rect.MinMaxRect(Mathf.Min(rect.xMin, point.x), Mathf.Min(rect.yMin, point.y), Mathf.Max(rect.xMax, point.x), Mathf.Max(rect.yMax, point.y));
	}

	public static void Shuffle<T>(this List<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}
}
