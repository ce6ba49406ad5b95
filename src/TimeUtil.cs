/*
 * Converts a DateTime to whole Unix seconds, first taking it to UTC and truncating any fractional
 * part.
 */
using System;

public class TimeUtil {

	static readonly DateTime unixEpoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static long GetUnixTime(DateTime dateTime)
	{
		return (long)(dateTime.ToUniversalTime () - unixEpoch).TotalSeconds;
	}
}
