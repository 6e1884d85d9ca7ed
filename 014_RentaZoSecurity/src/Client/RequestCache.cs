/*
 * Limits calls per URL: a call is allowed only when the last allowed call for that URL was at
 * least expirationSpan ago, and each allowed call resets the time.
 */
namespace RentaZo.Security.Client
{
	using System;
	using System.Collections.Concurrent;

	class RequestCache
	{
		readonly TimeSpan expirationSpan;
		readonly ConcurrentDictionary<string, DateTime> requestTimeStamps = new ConcurrentDictionary<string, DateTime>();

		public RequestCache(TimeSpan expirationSpan)
		{
			this.expirationSpan = expirationSpan;
		}

		public bool CheckCall_UpdateTimestampIfYes(string url)
		{
			// Unknown URLs start at DateTime.MinValue, so their first call always passes.
			DateTime lastCall = requestTimeStamps.GetOrAdd(url, DateTime.MinValue);

			if (DateTime.UtcNow - lastCall < expirationSpan)
			{
				return false;
			}

			requestTimeStamps[url] = DateTime.UtcNow;
			return true;
		}
	}
}
