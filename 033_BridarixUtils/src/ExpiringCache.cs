using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// A value computed by a factory and kept for a lifetime (Timeout.InfiniteTimeSpan: until
	/// invalidated); Value computes it again when it is missing or expired.
	/// </summary>
	public class ExpiringCache<T>
	{
		private readonly TimeSpan lifetime;
		private readonly Func<T> factory;
		private readonly object sync = new object();
		private bool hasValue;
		private T value;
		private DateTime expiresUtc;

		public ExpiringCache(TimeSpan lifetime, Func<T> factory)
		{
			this.lifetime = lifetime;
			this.factory = factory;
		}

		public T Value
		{
			get
			{
				T cached;
				if (TryGetValue(out cached))
					return cached;
				T fresh = factory();
				lock (sync)
				{
					value = fresh;
					hasValue = true;
					expiresUtc = lifetime < TimeSpan.Zero ? DateTime.MaxValue : DateTime.UtcNow + lifetime;
				}
				return fresh;
			}
		}

		/// <summary>
		/// Gives the cached value without computing it; false when missing or expired.
		/// </summary>
		public bool TryGetValue(out T cached)
		{
			lock (sync)
			{
				bool valid = hasValue && DateTime.UtcNow < expiresUtc;
				cached = valid ? value : default(T);
				return valid;
			}
		}

		public void Invalidate()
		{
			lock (sync)
			{
				hasValue = false;
				value = default(T);
			}
		}
	}
}
