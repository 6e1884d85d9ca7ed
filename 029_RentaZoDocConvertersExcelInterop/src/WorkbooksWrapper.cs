/*
 * Opens workbook files through Excel's Workbooks collection. The thirteen Open arguments go over
 * unchanged and in Excel's order, and the opened workbook is wrapped in a WorkbookWrapper.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class WorkbooksWrapper
	{
		private readonly Workbooks workbooks;

		public WorkbooksWrapper(Workbooks workbooks)
		{
			this.workbooks = workbooks;
		}

		public WorkbookWrapper Open(
			string filename,
			object updateLinks,
			object readOnly,
			object format,
			object password,
			object writeResPassword,
			object ignoreReadOnlyRecommended,
			object origin,
			object delimiter,
			object editable,
			object notify,
			object converter,
			object addToMru)
		{
			// If the open fails, the COM exception from Open propagates and no wrapper is built.
			return new WorkbookWrapper(
				workbooks.Open(
					filename,
					updateLinks,
					readOnly,
					format,
					password,
					writeResPassword,
					ignoreReadOnlyRecommended,
					origin,
					delimiter,
					editable,
					notify,
					converter,
					addToMru));
		}
	}
}
