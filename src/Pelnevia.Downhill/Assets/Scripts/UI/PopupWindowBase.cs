/*
 * Base for popup windows that hide and show by toggling a CanvasGroup. Alpha, raycast blocking and
 * interactability are set together, so a hidden window is invisible and ignores input. Windows
 * start closed in Start.
 */
using UnityEngine;

public partial class PopupWindowBase : MonoBehaviour
{
	// Serialized

	[SerializeField]
	protected CanvasGroup m_windowGroup = null;

	// Protected

	protected bool isOpen = false;

	// Private

	private bool m_waitingForFancyThings = false;

	// Mono

	private void Start()
	{
		InitializeWindow();
	}

	// Window state

	protected void InitializeWindow()
	{
		isOpen = false;
		SetWindowVisible(false);
	}

	protected void OpenWindow()
	{
		isOpen = true;
		SetWindowVisible(true);
	}

	private void SetWindowVisible(bool visible)
	{
		m_windowGroup.alpha = visible ? 1f : 0f;
		m_windowGroup.blocksRaycasts = visible;
		m_windowGroup.interactable = visible;
	}
}
