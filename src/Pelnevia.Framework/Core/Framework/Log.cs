// The game's logger: writes through UnityEngine.Debug by level.
using UnityEngine;

/// <summary>
/// Routes messages to UnityEngine.Debug, formatting arguments only when some are given. Write with
/// a level sends Error to LogError, Warning and DEV_WARNING to LogWarning, and every other level to
/// Log. The Warning, Error and Exception overloads take a level but never read it, so the method
/// name alone picks the Debug call. Overloads without a context object log with none.
/// </summary>
public enum LogLevel {
	Verbose,
	Debug,
	Info,
	Warning,
	Error,
	DEV_INFO,
	DEV_WARNING,
	Analytics,
	CHECKPOINTS,
	STREAMING
}

public static class Log {
	/// <summary>
	/// With no arguments the text is logged as given, so Write("{x}") prints {x} rather than
	/// throwing FormatException, while Write("{0}", 5) prints 5.
	/// </summary>
	private static string Format(string format, object[] args) {
		return args.Length > 0 ? string.Format(format, args) : format;
	}

	public static void Write(string format, params object[] args) {
		Debug.Log(Format(format, args));
	}

	public static void Write(LogLevel level, string format, params object[] args) {
		Write(null, level, format, args);
	}

	public static void Write(Object context, LogLevel level, string format, params object[] args) {
		if (level == LogLevel.Error) {
			Debug.LogError(Format(format, args), context);
		} else if (level == LogLevel.Warning || level == LogLevel.DEV_WARNING) {
			Debug.LogWarning(Format(format, args), context);
		} else {
			Debug.Log(Format(format, args), context);
		}
	}

	public static void Warning(string format, params object[] args) {
		Debug.LogWarning(Format(format, args));
	}

	public static void Warning(LogLevel level, string format, params object[] args) {
		Debug.LogWarning(Format(format, args));
	}

	public static void Error(string format, params object[] args) {
		Debug.LogError(Format(format, args));
	}

	public static void Error(LogLevel level, string message) {
		Debug.LogError(message);
	}

	public static void Error(Object context, LogLevel level, string message) {
		Debug.LogError(message, context);
	}

	public static void Exception(System.Exception e) {
		Debug.LogException(e);
	}

	public static void Exception(LogLevel level, System.Exception e) {
		Debug.LogException(e);
	}

	public static void Exception(Object context, LogLevel level, System.Exception e) {
		Debug.LogException(e, context);
	}
}
