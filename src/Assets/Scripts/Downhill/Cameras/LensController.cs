using UnityEngine;

/// <summary>
/// Lens settings of the play camera: offset added to the focus distance
/// </summary>
public class LensController : MonoBehaviour
{
    /// <summary>
    /// Only stored here; this class has no behaviour of its own.
    /// </summary>
    public float FocusOffset { get; set; }
}
