/*
 * Measures DateTime.Now against the fixed start point built in each method and returns the span as
 * whole seconds, days or milliseconds, with the casts dropping any fraction.
 */
using System;

public class Util
{
	public static int GetCurrentTime ()
	{
		TimeSpan value = DateTime.Now.Subtract (new DateTime (1970, 1, 1, 0, 0, 0));
		// An int holds up to 2,147,483,647 seconds, about 68 years past the start point.
		return (int)value.TotalSeconds;
	}

	public static int GetCurrentTimeInDays ()
	{
		TimeSpan value = DateTime.Now.Subtract (new DateTime (1970, 1, 1, 0, 0, 0));
		return (int)value.TotalDays;
	}

	public static long GetCurrentTimeInMills ()
	{
		TimeSpan value = DateTime.Now.Subtract (new DateTime (1970, 1, 1, 0, 0, 0));
		return (long)value.TotalMilliseconds;
	}
}
