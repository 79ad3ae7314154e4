/*
 * Loads one sprite for every UserLeaderboardIcon value from Resources and hands them out through
 * callbacks. The first Request creates the provider's GameObject and starts the LoadIcons
 * coroutine. Requests made before loading ends are queued on m_onLoaded and all run once it
 * finishes. Later requests are answered at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Framework.Social;
using UnityEngine;

internal class LeaderboardIconProvider : MonoBehaviour
{
	private static LeaderboardIconProvider s_instance;

	private bool m_loaded;

	private Dictionary<UserLeaderboardIcon, Sprite> m_icons;

	private Action m_onLoaded;

	public static void Request(UserLeaderboardIcon icon, Action<Sprite> callback)
	{
		if (LeaderboardIconProvider.s_instance == null)
		{
			GameObject gameObject = new GameObject("LeaderboardIconProvider");
			LeaderboardIconProvider.s_instance = gameObject.AddComponent<LeaderboardIconProvider>();
			// The callback is queued before StartCoroutine because a coroutine runs synchronously
			// up to its first yield. With no enum names, it would finish and fire m_onLoaded right
			// there.
			LeaderboardIconProvider.s_instance.m_onLoaded += () => callback(LeaderboardIconProvider.s_instance.GetIcon(icon));
			LeaderboardIconProvider.s_instance.StartCoroutine(LeaderboardIconProvider.s_instance.LoadIcons());
		}
		else if (!LeaderboardIconProvider.s_instance.m_loaded)
		{
			LeaderboardIconProvider.s_instance.m_onLoaded += () => callback(LeaderboardIconProvider.s_instance.GetIcon(icon));
		}
		else
		{
			callback(LeaderboardIconProvider.s_instance.GetIcon(icon));
		}
	}

	private Sprite GetIcon(UserLeaderboardIcon icon)
	{
		Sprite result = null;
		// An icon whose sprite did not load has no entry, so the result stays null.
		LeaderboardIconProvider.s_instance.m_icons.TryGetValue(icon, out result);
		return result;
	}

	private IEnumerator LoadIcons()
	{
		string[] names = Enum.GetNames(typeof(UserLeaderboardIcon));
		ResourceRequest[] requests = new ResourceRequest[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			requests[i] = Resources.LoadAsync<Sprite>(SpritePaths.LeaderboardIconsPath + names[i]);
		}
		m_icons = new Dictionary<UserLeaderboardIcon, Sprite>(names.Length);
		// All loads were started above before any is awaited, so they run together. This loop then
		// waits on each one in enum order.
		for (int j = 0; j < requests.Length; j++)
		{
			yield return requests[j];
			if (requests[j].asset != null)
			{
				m_icons.Add((UserLeaderboardIcon)Enum.Parse(typeof(UserLeaderboardIcon), names[j]), (Sprite)requests[j].asset);
			}
		}
		// m_loaded is set before the queued callbacks run. A Request made from inside a callback
		// is then answered directly, instead of being added to a list that is about to be cleared.
		m_loaded = true;
		if (m_onLoaded != null)
		{
			m_onLoaded();
		}
		m_onLoaded = null;
	}
}
