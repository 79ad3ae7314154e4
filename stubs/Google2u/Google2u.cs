// Stand-in for the Google2u asset's runtime interfaces (Google2u is not on these machines): the generated tables and rows implement their own members; nothing calls them through these interfaces.
namespace Google2u
{
	public interface IGoogle2uRow
	{
	}

	public interface IGoogle2uDB
	{
	}
}
