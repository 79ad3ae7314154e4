public interface IOwned
{
    GroundSampler Owner { set; }
}
