/*
 * Runs a menu built from ordered sub-screens, together with the sub-screens themselves.
 * GameMenuSubMenu filters its serialized list down to the globally enabled screens once, then
 * pages CurrentScreenIndex through that filtered list. Each page change hides the current screen
 * and shows the next or previous one only from the hide callback. GameMenuSubScreen supplies a
 * default synchronous show and hide, writes the shared header from its localization ID, and
 * exposes Deactivate so the menu can switch screens off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Pelnevia.Downhill.UI.Screens;

public abstract class GameMenuSubMenu : MonoBehaviour
{
	[SerializeField]
	private Sprite m_navigationIcon;
	[SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs("m_includeInBuild")]
	[UnityEngine.Serialization.FormerlySerializedAs("m_enabled")]
	private bool m_globalEnabled; // Work around for bug https://issuetracker.unity3d.com/issues/private-enable-disable-checkmarks-are-lost-after-upgrading-an-object-from-5-dot-6-to-2019-dot-3
	[SerializeField]
	private bool m_hasDarkBackground;
	/// <summary>
	/// Becomes true in Show and false in Hide or ResetScreens; calling Show or Hide again in the
	/// same state only runs the callback.
	/// </summary>
	public bool IsShowing;
	protected bool IsTransitioning;
	[SerializeField]
	private List<GameMenuSubScreen> m_subScreens = new List<GameMenuSubScreen>();
	/// <summary>
	/// Built on the first read of EnabledSubScreens and then kept, so later changes to m_subScreens
	/// or to their enabled flags are not picked up.
	/// </summary>
	private List<GameMenuSubScreen> m_globalEnabledSubScreens;
	/// <summary>
	/// Counts positions in EnabledSubScreens, not m_subScreens, so a disabled entry in the
	/// serialized list shifts the numbering.
	/// </summary>
	public int CurrentScreenIndex;

	public Sprite NavigationIcon
	{
		get { return m_navigationIcon; }
	}

	public bool IsGlobalEnabled
	{
		get { return m_globalEnabled; }
	}

	public bool HasDarkBackground
	{
		get { return m_hasDarkBackground; }
	}

	public List<GameMenuSubScreen> EnabledSubScreens
	{
		get
		{
			if (m_globalEnabledSubScreens == null)
			{
				m_globalEnabledSubScreens = m_subScreens.Where(a => a.IsGlobalEnabled).ToList();
				// The empty list is still cached and returned, so CurrentScreen, Show and Hide
				// would then index past its end and throw ArgumentOutOfRangeException.
				if (m_globalEnabledSubScreens.Count == 0)
					Debug.LogErrorFormat("GameMenuSubMenu without global enabled subscreens!", this);
			}
			return m_globalEnabledSubScreens;
		}
	}

	public bool IsLastScreen
	{
		get
		{
			// With three enabled screens this is true only at index 2.
			if (CurrentScreenIndex == EnabledSubScreens.Count - 1)
				return true;
			return false;
		}
	}

	public GameMenuSubScreen CurrentScreen
	{
		get { return EnabledSubScreens[CurrentScreenIndex]; }
	}

	public virtual void Show(Action callback)
	{
		if (!IsShowing)
		{
			IsShowing = true;
			gameObject.SetActive(true);
			EnabledSubScreens[CurrentScreenIndex].Show(callback);
		}
		else
		{
			callback.Invoke();
		}
	}

	public virtual void Hide(Action callback)
	{
		if (IsShowing)
		{
			EnabledSubScreens[CurrentScreenIndex].Hide(callback);
			// Cleared only after the sub-screen's Hide has been called, so a callback that the
			// screen runs synchronously still sees IsShowing as true.
			IsShowing = false;
		}
		else
		{
			callback.Invoke();
		}
	}

	public virtual void OnNextScreen()
	{
		// Keeps the index in range: with three screens, index 2 does nothing. The index itself
		// moves only in the Hide callback.
		if (CurrentScreenIndex + 1 < EnabledSubScreens.Count)
		{
			EnabledSubScreens[CurrentScreenIndex].Hide(NextScreen);
		}
	}

	private void NextScreen()
	{
		EnabledSubScreens[CurrentScreenIndex].Deactivate();

		CurrentScreenIndex++;

		EnabledSubScreens[CurrentScreenIndex].Show(EndTransition);
	}

	public virtual void OnPreviousScreen()
	{
		if (CurrentScreenIndex > 0)
		{
			EnabledSubScreens[CurrentScreenIndex].Hide(PreviousScreen);
		}
	}

	private void PreviousScreen()
	{
		CurrentScreenIndex--;

		EnabledSubScreens[CurrentScreenIndex].Show(EndTransition);
	}

	protected void BeginTransition()
	{
		IsTransitioning = true;
	}

	protected void EndTransition()
	{
		IsTransitioning = false;
	}

	public void ResetScreens()
	{
		IsShowing = false;
		// Walks the full serialized list, disabled screens included, and leaves CurrentScreenIndex
		// unchanged, so the next Show reopens the same screen.
		for (int i = 0; i < m_subScreens.Count; i++)
		{
			m_subScreens[i].Deactivate();
		}
	}
}

namespace Pelnevia.Downhill.UI.Screens
{
	[Serializable]
	public abstract class GameMenuSubScreen : MonoBehaviour
	{
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("m_includeInBuild")]
		private bool m_globalEnabled;
		[SerializeField]
		[LocaEnum("Screen Header Name", "")]
		private string m_locaID;

		[SerializeField]
		protected ScreenAnimations m_screenAnimations;

		public HeaderPanel m_gameMenuAnimations;

		protected bool m_isActive = false;

		public string GetLocaString
		{
			get { return Localizer.Translate(m_locaID); }
		}

		public bool IsGlobalEnabled
		{
			get { return m_globalEnabled; }
		}

		/// <summary>
		/// Starts the screen hidden and caches the HeaderPanel found on this object or a parent;
		/// ApplyScreenTitle dereferences it, so it must be set before the first Show.
		/// </summary>
		public virtual void Initialize()
		{
			gameObject.SetActive(false);
			m_gameMenuAnimations = GetComponentInParent<HeaderPanel>();
		}

		public virtual void Show(Action callback)
		{
			ApplyScreenTitle();
			if (!m_isActive)
			{
				gameObject.SetActive(true);
				callback.Invoke();
			}
			else
			{
				callback.Invoke();
			}
		}

		public virtual void Hide(Action callback)
		{
			// Completes synchronously, so when a menu passes NextScreen here, the screen switch
			// happens within the same call.
			gameObject.SetActive(false);
			m_isActive = false;
			callback.Invoke();
		}

		public virtual void OnEnter() { }

		public virtual void OnExit() { }

		public virtual void ApplyScreenTitle()
		{
			// Passes the raw localization ID rather than GetLocaString, and clears any subheader
			// left by an earlier screen.
			m_gameMenuAnimations.SetHeader(m_locaID);
			m_gameMenuAnimations.SetSubheader(string.Empty);
		}

		public void Deactivate()
		{
			m_isActive = false;
			gameObject.SetActive(false);
		}
	}
}
