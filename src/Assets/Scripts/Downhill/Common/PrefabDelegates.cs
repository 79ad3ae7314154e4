/*
 * Delegate shapes that produce a GameObject, given either a parent transform or game settings.
 */
using UnityEngine;

public delegate GameObject PrefabResolver(Transform parent);

public delegate GameObject PrefabFactory(GameSettings settings);
