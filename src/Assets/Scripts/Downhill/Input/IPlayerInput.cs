/*
 * Polled player input over a Rewired Player. BindPlayer takes suppliers, so the car front and
 * camera transforms are fetched only when needed.
 */
using System;
using Rewired;
using UnityEngine;

public interface IPlayerInput
{
    void PollInput();
    bool IsActive { get; }
    bool GetButton(int actionId);
    float Steering { get; }
    float Throttle { get; }
    void BindPlayer(Player player, Func<Transform> carFrontSupplier, Func<Transform> cameraSupplier);
    void SetInvert(bool menuMode, bool textInputMode);
}
