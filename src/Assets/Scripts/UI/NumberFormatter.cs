// Integer to text with leading zeros.
using System;

public static class NumberFormatter
{
	public static string Format(long value, int minDigits)
	{
		// A custom format of minDigits zeros: Format(7, 3) gives "007". Longer values are not cut:
		// Format(12345, 3) gives "12345".
		return value.ToString(new string('0', minDigits));
	}

	// As Format, capped at the largest number of maxDigits digits.
	public static string ZeroPad(long value, int minDigits, int maxDigits)
	{
		// Example: ZeroPad(12345, 2, 3) caps at 10^3 − 1 and gives "999".
		return Format(Math.Min(value, (long)Math.Pow(10, maxDigits) - 1), minDigits);
	}
}
