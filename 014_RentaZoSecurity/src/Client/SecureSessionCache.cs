/*
 * Process-wide cache, built in the static constructor, that gives each server URL one client
 * SecureSession, created on first request.
 */
using System.Collections.Concurrent;

namespace RentaZo.Security.Client
{
	public class SecureSessionCache
	{
		private static readonly SecureSessionCache theSecureSessionCache;
		private readonly ConcurrentDictionary<string, SecureSession> cache;

		public static SecureSessionCache Instance
		{
			get { return theSecureSessionCache; }
		}

		static SecureSessionCache()
		{
			theSecureSessionCache = new SecureSessionCache();
		}

		private SecureSessionCache()
		{
			cache = new ConcurrentDictionary<string, SecureSession>();
		}

		public SecureSession GetSecureSession(string serverUrl)
		{
			// Under concurrent first calls the factory may run more than once, but all callers get
			// the one stored session.
			return cache.GetOrAdd(serverUrl, key => SecureSession.CreateForClient());
		}
	}
}
