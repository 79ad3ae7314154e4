using UnityEngine;

// The indicator of TouchInput's on-screen touch controls that follows the finger.
public class TouchJoystick : MonoBehaviour
{
	// Shows the indicator while touched (or always when showWhenIdle), at the finger when it follows the touch.
	public void SetTouch(bool touching, Vector2 position, bool followTouch, bool showWhenIdle, bool pointerMode) {
		if (touching && followTouch) {
			transform.position = position;
		}
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(touching || showWhenIdle);
		}
	}
}
