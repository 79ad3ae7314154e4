using UnityEngine;
public class CameraHack : MonoBehaviour {
	[Range(0,360)]
    public float m_cameraHeading;
	private void Start () {

	}
	
	private void Update () {
		ScreenManager.CullingMath.SetCameraHeading(m_cameraHeading);
	}
}
