using System;
using System.Threading;

namespace RentaZo.Common
{
	/// <summary>
	/// Provides a simple cache for a typed object which is valid up to given time interval and needs updating when expired.
	/// Updating is thread safe.
	/// </summary>
	/// <typeparam name="T">Value type of the data to cache</typeparam>
	public class SimpleTypedCache<T>
	{
		public delegate void UpdaterDelegate(ref T data);

		private T data;
		private readonly TimeSpan invalidationInterval;
		private DateTime lastUpdate;
		private UpdaterDelegate updater;
		private readonly object syncRoot = new object();

		/// <summary>
		/// Construct a SimpleCache class
		/// </summary>
		/// <param name="data">Contains the initial data</param>
		/// <param name="invalidationInterval">Determines after how many seconds of the last update the data should be recalculated when requested. In other word, data request will recalculate after this many seconds.</param>
		/// <param name="updater">A delegate function reference which is used to update the data when needed.</param>
		public SimpleTypedCache(T data, int invalidationInterval, UpdaterDelegate updater)
		{
			this.data = data;
			this.invalidationInterval = TimeSpan.FromSeconds(invalidationInterval);
			this.updater = updater;
			lastUpdate = DateTime.UtcNow;
		}

		/// <summary>
		/// Construct a SimpleCache class using TimeSpan for the invalidationinterval
		/// </summary>
		/// <param name="data">Contains the initial data</param>
		/// <param name="invalidationInterval">Determines after what time that passed since the last update the data should be recalculated when requested. In other word, data request will recalculate after the time span has passed since the last update.</param>
		/// <param name="updater">A delegate function reference which is used to update the data when needed.</param>
		public SimpleTypedCache(T data, TimeSpan invalidationInterval, UpdaterDelegate updater)
		{
			this.data = data;
			this.invalidationInterval = invalidationInterval;
			this.updater = updater;
			lastUpdate = DateTime.UtcNow;
		}

		/// <summary>
		/// Construct a SimpleCache class without an invalidation interval (written from its caller, 120's local
		/// finances model): the data is recalculated by the updater whenever it is requested.
		/// </summary>
		public SimpleTypedCache(T data, UpdaterDelegate updater)
			: this(data, TimeSpan.Zero, updater)
		{
		}


		/// <summary>
		/// Retrieves the cached data
		/// </summary>
		public T Data
		{
			get
			{
				if (!IsValid)
					update();

				return data;
			}
		}

		/// <summary>
		/// Validity is measured from the last update using UTC, so local clock changes do not shift
		/// expiry.
		/// </summary>
		public bool IsValid => DateTime.UtcNow < lastUpdate + invalidationInterval;

		private void update()
		{
			// With no updater the data never refreshes and every read after expiry sees the
			// initial value.
			if (updater == null)
				return;
			// A caller that cannot take the lock returns at once instead of waiting, and the
			// getter then hands back the current, possibly stale, value while another thread
			// updates.
			if (!Monitor.TryEnter(syncRoot))
				return;
			// The updater replaces data by reference; if it throws, the lock is still released and
			// lastUpdate is not advanced, so a later read tries the update again.
			try
			{
				updater(ref data);
				lastUpdate = DateTime.UtcNow;
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}
	}
}
