/*
 * Crash reason and impact point, extending IRiderController2.
 */
using Pelnevia.Downhill.Vehicle;
using UnityEngine;

public interface ICrashInfo : IRiderController2
{
    CrashReason Reason { get; }
    Vector3 ImpactPoint { get; }
}
