/*
 * Base for screen show and hide animations, each given a completion callback.
 */
using System;
using UnityEngine;

public abstract class ScreenAnimations : MonoBehaviour
{
	public abstract void Show(Action callback);

	public abstract void Hide(Action callback);
}
