// Build flavours and platforms a feature or setting is offered on.
namespace Pelnevia.Platforms
{
	[System.Flags]
	public enum TargetPlatform
	{
		Demo = 1,
		Release = 2,
		PC = 4,
		Everything = Demo | Release | PC
	}
}
