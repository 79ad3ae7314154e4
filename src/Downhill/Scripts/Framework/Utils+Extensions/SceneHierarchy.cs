using UnityEngine;

// The persistent scene root that spawned riders live under, so scene loads leave them alone.
public static class SceneHierarchy
{
	private static Transform s_root;

	public static void Attach(Transform child)
	{
		if (s_root == null)
		{
			GameObject root = new GameObject("SceneHierarchy");
			Object.DontDestroyOnLoad(root);
			s_root = root.transform;
		}
		child.SetParent(s_root, true);
	}
}
