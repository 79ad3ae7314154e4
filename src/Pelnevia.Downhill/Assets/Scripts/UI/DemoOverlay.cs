using UnityEngine;

// The one-minute demo's overlay: it holds the DemoTimer, which runs while the overlay is open.
public class DemoOverlay : MonoBehaviour, IActionGate
{
	[SerializeField]
	[Range(0, 3)]
	private int m_priority = 0;

	[SerializeField]
	private DemoTimer m_timer;

	public int Priority => m_priority;

	public bool IsLocked => false;

	public bool IsVisible => gameObject.activeSelf;

	private void Awake()
	{
		Close();
	}

	public void Open()
	{
		gameObject.SetActive(true);
		m_timer.enabled = true;
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
