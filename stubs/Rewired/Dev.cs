// Stand-in for Rewired.Dev's constant-info attributes (Rewired is not on these machines): they label RewiredConsts' ids for the editor.
using System;

namespace Rewired.Dev
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ActionIdFieldInfoAttribute : Attribute
	{
		public string categoryName { get; set; }
		public string friendlyName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class PlayerIdFieldInfoAttribute : Attribute
	{
		public string friendlyName { get; set; }
	}
}
