// A pooled StringBuilder for building log messages: fetch it, append, then take the string.
using System.Text;

public static class Diagnostics2 {
	private static readonly StringBuilder ms_builder = new StringBuilder();

	public static StringBuilder AcquireBuilder() {
		// Acquiring again discards any text that has not been taken yet.
		ms_builder.Length = 0;
		return ms_builder;
	}

	public static string TakeString() {
		string text = ms_builder.ToString();
		// Leaves the builder empty for the next caller.
		ms_builder.Length = 0;
		return text;
	}
}
