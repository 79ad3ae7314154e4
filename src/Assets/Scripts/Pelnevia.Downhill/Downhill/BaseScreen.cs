/*
 * Base for a UI screen that collects its activatable child elements and action prompts, builds
 * child screens from prefabs, and runs show and hide through an animation component. Initialize
 * must run first, because it creates the lists and sub-screens that Show and Hide loop over. Show
 * gives the animation component a callback that enables input and selects the default object, and
 * it registers three input-device handlers. Hide clears IsShown, hands over a closing callback,
 * disables input and unregisters the same three handlers. Between those calls the handlers
 * remember the selected object when input moves to the mouse and restore it when input leaves the
 * mouse.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Downhill.Input;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseScreen : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_defaultSelection;
    /// <summary>
    /// Selection recorded when the input device switched to mouse, or set by a subclass through
    /// SetLastSelected. CurrentSelection prefers it over m_defaultSelection.
    /// </summary>
    private GameObject m_lastSelection;

    [SerializeField]
    protected IActionSubscriber m_showHideAnimations;
    [SerializeField]
    protected bool m_deleteAfterHide;
    [SerializeField]
    private List<GameObject> m_subScreenPrefabs;
    private List<IPanelTransition> m_subScreens;
    private List<ActivatableElement> m_activatables;
    private List<LocalizedActionPrompt> m_actionPrompts;

    protected bool IsShown { get; private set; }

    /// <summary>
    /// Cleared by mouse input and set by navigation input. While it is false, leaving the mouse
    /// does not restore a selection.
    /// </summary>
    private bool shouldSearch = true;
    private int m_counter;

    protected abstract void OnInitialize();
    protected abstract void OnBeginShow();
    protected abstract void OnBeginHide();

    /// <summary>
    /// Returns the remembered selection first, then the default, and null when neither is set.
    /// </summary>
    private GameObject CurrentSelection
    {
        get
        {
            if (m_lastSelection != null)
                return m_lastSelection;
            if (m_defaultSelection != null)
                return m_defaultSelection;
            return null;
        }
    }

    /// <summary>
    /// Children are gathered with includeInactive set to true, so hidden elements are switched off
    /// here as well. They stay disabled until OnPostShow runs.
    /// </summary>
    public void Initialize()
    {
        m_activatables = new List<ActivatableElement>();
        m_actionPrompts = new List<LocalizedActionPrompt>();
        GetComponentsInChildren<ActivatableElement>(true, m_activatables);
        GetComponentsInChildren<LocalizedActionPrompt>(true, m_actionPrompts);

        SetInteractable(false);
        // The subclass hook runs before the animation fallback below, so OnInitialize may assign
        // m_showHideAnimations itself.
        OnInitialize();
        if (m_showHideAnimations == null)
        {
            // Falls back to an IActionSubscriber on the same object. If there is none, an
            // InstantTransition component is added.
            m_showHideAnimations = GetComponent<IActionSubscriber>();
            if (m_showHideAnimations == null)
                m_showHideAnimations = gameObject.AddComponent<InstantTransition>();
        }
        InitSubScreens();
    }
    /// <summary>
    /// ウィンドウを使用状態
    /// </summary>
    /// <param name="interactable"></param>
    void SetInteractable(bool interactable)
    {
        for (int i = 0; i < m_activatables.Count; i++)
        {
            m_activatables[i].SetActivated(interactable);
        }
        for (int i = 0; i < m_actionPrompts.Count; i++)
        {
            m_actionPrompts[i].SetInputEnabled(interactable);
        }
    }
    void InitSubScreens()
    {
        m_subScreens = new List<IPanelTransition>();
        // m_subScreenPrefabs must be assigned. Each instance is parented under this screen without
        // keeping its world position and is placed last among its siblings.
        for (int i = 0; i < m_subScreenPrefabs.Count; i++)
        {
            GameObject screen = GameObject.Instantiate(m_subScreenPrefabs[i]);
            screen.transform.SetParent(transform, false);
            screen.transform.SetAsLastSibling();

            var subScreen = screen.GetComponent<IPanelTransition>();
            m_subScreens.Add(subScreen);
        }

        // Every sub-screen is instantiated before any of them is initialized.
        for (int i = 0; i < m_subScreens.Count; i++)
        {
            m_subScreens[i].Initialize();
        }
    }

    //このウィンドウを開ける時に呼ばれる実際の所
    public void Show(System.Action onShow)
    {
        // Drops whatever object held focus before this screen opened. The default selection is
        // chosen later, in OnPostShow.
        EventSystem.current.SetSelectedGameObject(null);
        OnBeginShow();
        // The callback enables the elements, selects the default and sets IsShown, in that order,
        // before calling the caller's onShow.
        m_showHideAnimations.Subscribe(() =>
        {
            OnPostShow();
            onShow();
        });

        for (int i = 0; i < m_subScreens.Count; i++)
        {
            m_subScreens[i].Show();
        }

        // Each listener added here is removed in Hide, so calls to Show and Hide are expected to
        // alternate.
        EventBus.AddListener(GameEvent.InputDeviceChanged, OnCursorChanged);
        EventBus.AddListener(GameEvent.MouseInputDetected, OnMouseInput);
        EventBus.AddListener(GameEvent.NavigationInputDetected, OnKeyboardInput);
    }

    //ウィンドウ開ける時に
    //やるべきこと
    private void OnPostShow()
    {
        SetInteractable(true);
        SelectDefault();
        IsShown = true;
    }

    //このウィンドウを閉じるときに呼ばれる実際の所
    public void Hide(System.Action onHide)
    {
        // IsShown is cleared before the hide callback can run. If a later show has completed by
        // the time the callback fires, IsShown is true again and OnHide leaves the object active.
        IsShown = false;
        m_showHideAnimations.Unsubscribe(() =>
        {
            OnHide();
            onHide();
        });
        OnBeginHide();
        for (int i = 0; i < m_subScreens.Count; i++)
        {
            m_subScreens[i].Hide();
        }
        SetInteractable(false);

        EventBus.RemoveListener(GameEvent.InputDeviceChanged, OnCursorChanged);
        EventBus.RemoveListener(GameEvent.MouseInputDetected, OnMouseInput);
        EventBus.RemoveListener(GameEvent.NavigationInputDetected, OnKeyboardInput);
    }

    //Windowを閉じるための関数
    private void OnHide()
    {
        // Deactivates the object, and destroys it when m_deleteAfterHide is set, only if no show
        // has completed in the meantime.
        if (!IsShown)
        {
            gameObject.SetActive(false);
            if (m_deleteAfterHide)
                Destroy(gameObject);
        }
    }

    protected void SelectDefault()
    {
        if (m_defaultSelection != null)
        {
            StartCoroutine(StartSelectionCo());
        }
    }

    /// <summary>
    /// Keeps nothing selected for two frames, then selects the default. The coroutine belongs to
    /// this MonoBehaviour, so it stops if the object is deactivated first.
    /// </summary>
    IEnumerator StartSelectionCo()
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        yield return null;
        EventSystem.current.SetSelectedGameObject(m_defaultSelection);
    }

    /// <summary>
    /// 入力デバイス変更時の選択の保持・復元
    /// </summary>
    void OnCursorChanged()
    {
        // Switching to the mouse stores the current selection. Switching to any other device
        // restores the stored selection, or the default, unless shouldSearch is false.
        if (InputManager.FirstInput.InputDevice == InputDevice.Mouse)
        {
            m_lastSelection = EventSystem.current.currentSelectedGameObject;
        }
        else if (shouldSearch && CurrentSelection != null)
        {
            EventSystem.current.SetSelectedGameObject(CurrentSelection);
        }
    }

    /// <summary>
    /// Lets a subclass choose which object is restored when input leaves the mouse.
    /// </summary>
    protected void SetLastSelected(GameObject selection)
    {
        m_lastSelection = selection;
    }

    //キーボード使用可能に
    private void OnKeyboardInput()
    {
        shouldSearch = true;
    }
    //キーボード使用禁止に
    private void OnMouseInput()
    {
        shouldSearch = false;
    }
}
