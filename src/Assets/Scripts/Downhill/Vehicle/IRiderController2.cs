/// <summary>
/// Declares no members; implementers take on no obligations.
/// </summary>
public interface IRiderController2
{
}
