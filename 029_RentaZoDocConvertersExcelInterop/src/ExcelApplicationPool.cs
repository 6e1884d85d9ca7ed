using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	/// <summary>
	/// Single pool of application instances; the base class receives the key "excel".
	/// </summary>
	internal class ExcelApplicationPool : OfficeApplicationPool
	{
		private static ExcelApplicationPool _instance;
		private static readonly object _instanceLock = new object();

		public static ExcelApplicationPool Instance
		{
			get
			{
				// The check and the assignment are locked, so threads starting together
				// share a single pool.
				lock (_instanceLock)
				{
					if (_instance == null)
					{
						_instance = new ExcelApplicationPool();
					}
					return _instance;
				}
			}
		}

		private ExcelApplicationPool()
			: base("excel")
		{
		}

		/// <summary>
		/// The pool stores these wrappers, so callers cast the result back to
		/// ApplicationClassWrapper.
		/// </summary>
		protected override object createOfficeApplicationClass()
		{
			return new ApplicationClassWrapper(new Excel9.Interop.ApplicationClass());
		}
	}
}
