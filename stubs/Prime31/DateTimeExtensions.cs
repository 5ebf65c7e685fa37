// Stand-in for Prime31's DateTime extension: toEpochTime, seconds since 1970-01-01 UTC.
using System;

namespace Prime31 {
	public static class DateTimeExtensions {
		public static long toEpochTime(this DateTime self) {
			return (long)(self.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
		}
	}
}
