using UnityEngine;

// A pedal button of TouchInput's on-screen touch controls: pressed while the finger is on it.
public class TouchButton : MonoBehaviour
{
	public bool IsPressed() {
		return TouchField.IsPointerOver(transform);
	}

	public float GetValue() {
		return IsPressed() ? 1f : 0f;
	}
}
