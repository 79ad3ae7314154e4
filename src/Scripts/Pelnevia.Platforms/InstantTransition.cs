/*
 * Completes both transitions immediately by invoking the callback synchronously, with no animation
 * or delay.
 */
using Pelnevia.Platforms;
using System;
using UnityEngine;

public class InstantTransition : MonoBehaviour, IActionSubscriber
{
    public void Unsubscribe(Action callback)
    {
        callback();
    }
    public void Subscribe(Action callback)
    {
        callback();
    }
}
