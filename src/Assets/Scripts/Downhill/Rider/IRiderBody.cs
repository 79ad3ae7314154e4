/// <summary>
/// Read-only rider body view exposing only a stamina ratio.
/// </summary>
public interface IRiderBody
{
    float StaminaRatio { get; }
}
