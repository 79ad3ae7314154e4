/*
 * Two seconds after start, finds the play camera, turns off its rig controller and orbit camera,
 * and parents it to this object at zero local position and rotation.
 */
using UnityEngine;

public class PlayCameraAttacher : MonoBehaviour
{
	private System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);
		GameObject playCamera = GameObject.Find("PlayCamera(Clone)");
		playCamera.GetComponent<CameraRigController>().enabled = false;
		playCamera.GetComponent<DynamicOrbitCamera>().enabled = false;
		playCamera.transform.SetParent(base.transform);
		playCamera.transform.localPosition = Vector3.zero;
		playCamera.transform.localRotation = Quaternion.identity;
	}
}
