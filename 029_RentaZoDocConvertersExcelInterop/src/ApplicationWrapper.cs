/*
 * Wraps an Excel Application reached from a range and exposes only its worksheets, as a new
 * SheetsWrapper on each read.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class ApplicationWrapper
	{
		private readonly Application application;

		public ApplicationWrapper(Application application)
		{
			this.application = application;
		}

		public SheetsWrapper Worksheets
		{
			get { return new SheetsWrapper(application.Worksheets); }
		}
	}
}
