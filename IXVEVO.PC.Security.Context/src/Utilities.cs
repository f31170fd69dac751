/*
 * Converts between Unix-epoch milliseconds and UTC DateTime values; for example, 1000 gives one
 * second past the epoch.
 */
using System;

namespace IXVEVO.PC.Security.Context
{
	internal static class Utilities
	{
		public static DateTime MillisToDate(long timeInMillis)
		{
			var baseNumTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
			var timeToAddTicks = timeInMillis * TimeSpan.TicksPerMillisecond + baseNumTicks;
			return new DateTime(timeToAddTicks, DateTimeKind.Utc);
		}

		public static long ToMillis(this DateTime time)
		{
			// Returns -1 for times at or before the epoch. The comparison uses ticks and ignores
			// Kind, and the division drops sub-millisecond ticks.
			var millisSince = -1L;
			var baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // Midnight of Jan 1 1970 UTC
			if (time > baseTime)
				millisSince = (time - baseTime).Ticks / TimeSpan.TicksPerMillisecond;
			return millisSince;
		}
	}
}
