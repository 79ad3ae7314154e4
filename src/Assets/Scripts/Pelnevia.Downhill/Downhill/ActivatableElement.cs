using UnityEngine;
using UnityEngine.UI;

// UI element that only takes input while its screen is fully shown.
public class ActivatableElement : MonoBehaviour
{
    public void SetActivated(bool activated)
    {
        foreach (Selectable selectable in GetComponents<Selectable>())
        {
            selectable.interactable = activated;
        }
    }
}
