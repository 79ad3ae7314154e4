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
}
