/*
 * Destroys its own GameObject when Unity calls Start on it.
 */
using UnityEngine;
using Pelnevia.Framework;

public class SelfDestructor : MonoBehaviour
{
    
    private void Start()
    {
        Destroy(gameObject);
    }
}
