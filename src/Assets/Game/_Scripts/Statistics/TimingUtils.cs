public static class TimeConversion
{
    /// <summary>
    /// Converts time from seconds to milliseconds, rounded up.
    /// </summary>
    /// <returns>Time in milliseconds</returns>
    public static int ToMilliseconds(float s)
    {
        // Rounds up, so 1.2341 s gives 1235 ms. Because of this rounding, converting back to
        // seconds can exceed the input.
        return UnityEngine.Mathf.CeilToInt(s * 1000);
    }

    /// <summary>
    /// Converts from milliseconds to seconds.
    /// </summary>
    public static float ToSeconds(long ms)
    {
        // For example, 1234 ms gives 1.234 s.
        return ms * 0.001f;
    }

    /// <summary>
    /// Converts time(being a float in seconds) to a long(being milliseconds).
    /// </summary>
    public static long[] ToMilliseconds(float[] s)
    {
        long[] ret = new long[s.Length];

        for (int i = 0; i < ret.Length; i++)
        {
            // Same rounding up as the single-value overload. The int result is widened to long.
            ret[i] = UnityEngine.Mathf.CeilToInt(s[i] * 1000);
        }

        return ret;
    }

    /// <summary>
    /// Converts time(being a long in milliseconds) to a float(being seconds). 
    /// </summary>
    public static float[] ToSeconds(long[] ms)
    {
        float[] ret = new float[ms.Length];

        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = ms[i] * 0.001f;
        }

        return ret;
    }
}
