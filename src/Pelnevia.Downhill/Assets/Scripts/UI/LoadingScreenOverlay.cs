using UnityEngine;

// The overlay shown while a scene loads: it blocks the screens below it while it is open.
public class LoadingScreenOverlay : MonoBehaviour, IActionGate
{
	[SerializeField]
	[Range(0, 3)]
	private int m_priority = 3;

	public int Priority => m_priority;

	public bool IsLocked => true;

	public bool IsVisible => gameObject.activeSelf;

	public void Open()
	{
		gameObject.SetActive(true);
		EventBus.Publish(CheatEventId.LoadingScreenOverlayShow);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		EventBus.Publish(CheatEventId.LoadingScreenOverlayHide);
	}
}
