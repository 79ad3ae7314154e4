/*
 * Locomotion model set up by Initialize with gear control, parameters and a level; it exposes
 * wheel state and accepts renderers.
 */
using System.Collections.Generic;
using Pelnevia.Downhill.Vehicle;
using UnityEngine;

public interface ILocomotionModel : IRiderController2
{
    int Level { get; }
    void Initialize(IGearControl gearControl, LocomotionParameter parameter, int level);
    void Refresh();
    void Reset();
    void Rebuild();
    void SetRenderers(List<Renderer> renderers);
    IWheelState Wheels { get; }
}
