// What the bike's sound, animation and particles read about its wheels: ground contact (0..1), height above the ground, landing compression and the ground under the bike.
public interface IVehicleLifecycle
{
    float LeftContact2 { get; }
    float RightContact2 { get; }
    float LeftRayDistance { get; }
    float RightRayDistance { get; }
    float LeftSlipIntensity { get; }
    float RightSlipIntensity { get; }
    /// <summary>
    /// All members are read-only; the interface offers no way to set them.
    /// </summary>
    GroundSampler CurrentGround { get; }
}
