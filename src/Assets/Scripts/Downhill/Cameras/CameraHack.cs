/*
 * Each frame copies the inspector heading, limited to 0 to 360, into the game panel's rotation.
 */
using UnityEngine;
public class CameraHack : MonoBehaviour {
	[Range(0,360)]
    public float m_cameraHeading;
	private void Start () {

	}
	
	private void Update () {
		ScreenManager.GamePanel.SetRotation(m_cameraHeading);
	}
}
