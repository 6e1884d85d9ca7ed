/*
 * Keeps one process-wide ApplicationClassWrapper slot, initially null, plus a lock object. The
 * setter takes no lock, so callers that share App must lock AppLock themselves.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public static class ExcelComAppHolder
	{
		public static ApplicationClassWrapper App
		{
			get
			{
				return ExcelComAppHolder.app;
			}
			set
			{
				ExcelComAppHolder.app = value;
			}
		}

		public static object AppLock
		{
			get
			{
				return ExcelComAppHolder.appLock;
			}
		}

		private static ApplicationClassWrapper app = null;
		private static readonly object appLock = new object();
	}
}
