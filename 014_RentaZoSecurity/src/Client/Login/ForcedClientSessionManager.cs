/*
 * Holds an optional session key for the current thread only. Set rejects invalid keys and refuses
 * to overwrite an existing one, so scopes cannot nest. Clear always empties the key, and Current
 * throws when nothing is set. ForcedClientSessionScope sets the key on construction and clears it
 * on Dispose, which affects the thread that calls it.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Security.Client.Login
{
	public class ForcedClientSessionManager
	{
		[ThreadStatic]
		private static SessionKey? sessionKey;

		public static void Set(SessionKey sessionKey)
		{
			if (!sessionKey.IsValid())
			{
				throw new ArgumentException("sessionKey is invalid", "sessionKey");
			}

			if (ForcedClientSessionManager.sessionKey.HasValue)
			{
				throw new InvalidOperationException("SessionKey is already set. Clear it first.");
			}

			ForcedClientSessionManager.sessionKey = sessionKey;
		}

		public static void Clear()
		{
			sessionKey = null;
		}

		public static SessionKey Current
		{
			get
			{
				if (!sessionKey.HasValue)
				{
					throw new InvalidOperationException("SessionKey is not set. Set it first.");
				}

				return sessionKey.Value;
			}
		}

		public static bool HasCurrent
		{
			get { return sessionKey.HasValue; }
		}
	}

	public class ForcedClientSessionScope : IDisposable
	{
		public ForcedClientSessionScope(SessionKey sessionKey)
		{
			ForcedClientSessionManager.Set(sessionKey);
		}

		public void Dispose()
		{
			ForcedClientSessionManager.Clear();
		}
	}
}
