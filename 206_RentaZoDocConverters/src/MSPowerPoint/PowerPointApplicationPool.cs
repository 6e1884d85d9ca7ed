/*
 * Provides one shared pool of PowerPoint application objects: the base pool is built with the name
 * "powerpnt", and the override creates each new interop ApplicationClass for it.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSPowerPoint
{
	public class PowerPointApplicationPool : OfficeApplicationPool
	{
		private static PowerPointApplicationPool _instance;
		private static readonly object _instanceLock = new object();

		public static PowerPointApplicationPool Instance
		{
			get
			{
				// Created on first access, under a lock, and reused after that.
				lock (_instanceLock)
				{
					if (_instance == null)
					{
						_instance = new PowerPointApplicationPool();
					}

					return _instance;
				}
			}
		}

		/// <summary>
		/// Private, so Instance is the only way to obtain the pool.
		/// </summary>
		private PowerPointApplicationPool()
			: base("powerpnt")
		{
		}

		protected override object createOfficeApplicationClass()
		{
			return new MsPPT9.Interop.ApplicationClass();
		}
	}
}
