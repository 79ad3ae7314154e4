/*
 * Contract for a camera controller driven through OnUpdate. Points and projectors come in
 * Add/Remove and Register/Unregister pairs, and modifiers, follows and shakes are applied with a
 * duration or count.
 */
using System;
using Pelnevia.Downhill.Cameras.Modifier;
using UnityEngine;

public interface ICameraController
{
    float Heading { get; set; }
    void AddOriginPoint(ITrackable point);
    void RemoveOriginPoint(ITrackable point);
    void Subscribe(Action<float> callback);
    void Register(SplineProjector projector);
    void Unregister(SplineProjector projector);
    void ApplyModifier(CameraModifierParameters parameters, float duration);
    void ApplyFollow(Transform target, float distance, float duration);
    void Shake(float strength, int count);
    void ResetBlend();
    void OnUpdate();
    void Release();
}
