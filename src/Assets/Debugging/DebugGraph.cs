// Debug value graph: keeps each named value's latest reading among the on-screen debug values.
public static class DebugGraph {
    public static void Log(string name, float value) {
        DebuggingOutput.AddOutput(name, value.ToString());
    }
}
