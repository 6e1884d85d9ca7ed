using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	/// <summary>
	/// Single pool of application instances; the base class receives the key "excel".
	/// </summary>
	internal class ExcelApplicationPool : OfficeApplicationPool
	{
		private static ExcelApplicationPool _instance;

		public static ExcelApplicationPool Instance
		{
			get
			{
				// The check and the assignment are not locked, so two threads starting together
				// could each build a pool.
				if (_instance == null)
				{
					_instance = new ExcelApplicationPool();
				}
				return _instance;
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
