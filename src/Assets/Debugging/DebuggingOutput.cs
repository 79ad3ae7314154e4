// On-screen debug values by key; the player program's show command prints them.
using System.Collections.Generic;

public static class DebuggingOutput {
    private static readonly Dictionary<string, string> ms_entries = new Dictionary<string, string>();

    public static IEnumerable<KeyValuePair<string, string>> Entries {
        get { return ms_entries; }
    }

    public static void AddOutput(string key, string text) {
        ms_entries[key] = text;
    }
}
