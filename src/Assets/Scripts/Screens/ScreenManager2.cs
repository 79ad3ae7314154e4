/*
 * Shows one screen at a time in response to screen-state events. At startup, each enum value
 * except Previous is matched to a class of the same name in SplashScreen's namespace. Each match
 * gets a listener that records the event and shows that type, and values without a class are
 * logged and skipped. Showing goes through reflection to ShowScreen<T>. That method first hides a
 * current screen of another type, then reuses a cached instance or instantiates its prefab from
 * Resources.
 */
using Pelnevia.Downhill.UI;
using System.Collections.Generic;
using UnityEngine;
using EventTypeScreenState = Pelnevia.Framework.EventSystem.EventType_ScreenState;

public class ScreenManager2 : Singleton<ScreenManager2>
{
	private List<BaseScreen> screens;
	private BaseScreen currentScreen;
	private EventTypeScreenState prevEventType;
	/// <summary>
	/// These hold the last two screen events. After PlayScreen then PauseScreen, Previous
	/// republishes PlayScreen, which swaps them, so repeated Previous toggles between the two
	/// screens.
	/// </summary>
	private EventTypeScreenState nextEventType;
	
	protected override void Initialize()
	{
		screens = new List<BaseScreen>();

		System.Array enumArray = System.Enum.GetValues(typeof(Pelnevia.Framework.EventSystem.EventType_ScreenState));
		string namespaceDirectory = string.Empty;
		// If the namespace is empty, screen names are resolved without a prefix.
		if(!string.IsNullOrEmpty(typeof(Pelnevia.Downhill.UI.Screens.SplashScreen).Namespace))
		{
			namespaceDirectory = typeof(Pelnevia.Downhill.UI.Screens.SplashScreen).Namespace + ".";
		}

		for (int i = 0; i < enumArray.Length; i++)
		{
			EventTypeScreenState currentEventType = (EventTypeScreenState)enumArray.GetValue(i);

			if (currentEventType == EventTypeScreenState.Previous) continue;

			string screenClassName = currentEventType.ToString();
			System.Type screenType = null;

			try 
			{
				// Passing true makes GetType throw TypeLoadException when the type is not found,
				// which the catch below handles.
				screenType = System.Type.GetType(namespaceDirectory + screenClassName, true);
			}
			catch(System.TypeLoadException)
			{
				Log.Error("Error: Missing class for Screen type {0} (Full: {1}).", screenClassName, namespaceDirectory + screenClassName);
				continue;
			}
			
			// currentEventType and screenType are declared inside the loop, so each listener
			// captures its own values.
			EventBus.AddListener(currentEventType, () => 
			{ 
				prevEventType = nextEventType;
				nextEventType = currentEventType;
				ShowScreen(screenType);
			});
		}

		EventBus.AddListener(EventTypeScreenState.Previous, ShowPreviousScreen);

		currentScreen = null;
	}

	private void ShowScreen(System.Type t)
	{
		// Closes the generic definition of ShowScreen<T> over the runtime type t.
		// MakeGenericMethod throws if t does not derive from BaseScreen.
		System.Action action = this.ShowScreen<BaseScreen>;
		System.Reflection.MethodInfo mgMethodInfo = action.Method;

		System.Reflection.MethodInfo targetMethod = mgMethodInfo.GetGenericMethodDefinition();
		System.Reflection.MethodInfo genMethod = targetMethod.MakeGenericMethod(t);
		genMethod.Invoke(this, null);
	}

	private void ShowScreen<T>() where T : BaseScreen
	{
		// currentScreen is cleared before Hide, so the call from Hide's callback skips this branch
		// and shows T.
		if(currentScreen != null && !currentScreen.GetType().Equals(typeof(T))) 
		{
			BaseScreen oldOne = currentScreen;
			currentScreen = null;
			oldOne.Hide(() => ShowScreen<T>());
			return;
		}

		BaseScreen foundOne = null;
		if(screens != null)
		{
			foundOne = screens.Find(DetermineType<T>);
		}
		// A new screen or an inactive cached screen counts as deactivated. Analytics tracks only
		// those cases, not re-showing an active screen.
		bool wasDeactivated = foundOne == null || !foundOne.gameObject.activeSelf;

		if(foundOne != null) foundOne.gameObject.SetActive(true);
		else foundOne = CreateScreen<T>();
		foundOne.Show(HandleScreenReset<T>);

		if(wasDeactivated)
		{
			AnalyticsTracker.TrackMessage(typeof(T).Name);
		}
		
		currentScreen = foundOne;
	}

	private T CreateScreen<T>() where T : BaseScreen
	{
		var resourcePath = Pelnevia.Downhill.ResourceCollection.UI.Screens.GenericScreen<T>();
		GameObject resource = Resources.Load<GameObject>(resourcePath);
		if(resource == null)
		{
			Log.Exception(new System.NullReferenceException(string.Format("{0} could not be created, not found in Resources. Check path in [ResourceCollection.UI.Screens] and asset.", typeof(T).Name)));
		}
		GameObject newScreen = MonoBehaviour.Instantiate(resource);
		Transform screenTransform = newScreen.transform;
		// Passing false to SetParent keeps local coordinates under the overlay root, and the
		// sibling index places the screen at the placeholder slot.
		screenTransform.SetParent(OverlayManager.MasterTransform, false);
		screenTransform.SetSiblingIndex(OverlayManager.PlaceholderIndex);
		T newScreenScript = newScreen.GetComponent<T>();
		if(newScreenScript == null)
		{
			throw new System.NullReferenceException(string.Format("Could not get {0} component on screen prefab, it needs a ScreenBase-derived-script attached!", typeof(T).Name));
		}
		// Initialize runs once, at creation. After that the screen is cached in screens and
		// reused.
		newScreenScript.Initialize();
		screens.Add(newScreenScript);
		return newScreenScript;
	} 
	private void ShowPreviousScreen()
	{
		EventBus.Publish(prevEventType);
	}

	private static bool DetermineType<T>(BaseScreen t) where T : BaseScreen
	{
		// Requires an exact type match, so a subclass of T does not match.
		return t.GetType().Equals(typeof(T));
	}

	private static void HandleScreenReset<T>() where T : BaseScreen
	{
	}
}
