/*
 * Writes the app version into this object's label once, then removes the component.
 */
using TMPro;
using UnityEngine;

public class VersionLabel : MonoBehaviour
{
	private void Start()
	{
		var prefix = GetComponent<TextMeshProUGUI>();
		prefix.text = "Version " + AppVersion.GetCurrentVersionString();
		Destroy(this);
	}
}
