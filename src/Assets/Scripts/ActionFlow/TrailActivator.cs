/*
 * Activates every segment's GameObject when Start runs, including in the editor because of
 * ExecuteInEditMode; the other fields are only stored.
 */
using Pelnevia.Downhill;
using UnityEngine;

[ExecuteInEditMode]
public class TrailActivator : MonoBehaviour {
	public Mountain.MountainDetails Details;
	public string Label;
	public TrackRoute[] Segments;
	[Range(0.0f, 360.0f)] public float Rotation;

	// Start is called before the first frame update
	void Start () {
		EnableLoops ();
	}

	void EnableLoops () {
		// An unassigned array or a null entry throws here.
		for (int i = 0; i < Segments.Length; i++) {
			Segments[i].gameObject.SetActive(true);
		}
	}
}
