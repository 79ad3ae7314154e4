/*
 * Removes its whole GameObject as soon as the component wakes.
 */
using UnityEngine;

public class EventManager_GUI : MonoBehaviour
{

    void Awake() {
        Destroy(gameObject);
    }
}
