/*
 * Caches one auth code per function number, fetched from ActivationHandler on first request and
 * fetched again once the cached entry is older than 300 seconds.
 */
using RentaZo.Common.Activation;
using System;
using System.Collections.Generic;

namespace RentaZo.Translation
{
	public class DocumentAccessorAuthCodeCache
	{
		public int GetAuthCode(int funcNum)
		{
			AuthCodeWrapper wrapper;
			if (!authCodeCache.ContainsKey(funcNum))
			{
				wrapper = new AuthCodeWrapper(funcNum);
				authCodeCache.Add(funcNum, wrapper);
				return wrapper.AuthCode;
			}
			wrapper = authCodeCache[funcNum];
			if (wrapper.IsInvalid())
			{
				// The expired entry is removed first, so the recursive call takes the missing-key
				// branch and recurses only one level.
				authCodeCache.Remove(funcNum);
				return GetAuthCode(funcNum);
			}
			return wrapper.AuthCode;
		}

		private readonly Dictionary<int, AuthCodeWrapper> authCodeCache = new Dictionary<int, AuthCodeWrapper>();

		private class AuthCodeWrapper
		{
			public int AuthCode { get; private set; }
			private static int timeoutSec = 300;
			private readonly DateTime created = DateTime.Now;

			public AuthCodeWrapper(int funcNum)
			{
				AuthCode = ActivationHandler.GetAuthCode(funcNum);
			}

			public bool IsInvalid()
			{
				// A strict comparison: at exactly 300 elapsed seconds the code is still valid, and
				// at 301 it is not.
				return (DateTime.Now - created).TotalSeconds > timeoutSec;
			}
		}
	}
}
