/*
 * Wraps a sheet collection from a workbook or an application. Each item is cast to Worksheet as it
 * is wrapped, by the indexer, by Add and by enumeration.
 */
using System.Collections;
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class SheetsWrapper : IEnumerable
	{
		private readonly Sheets worksheets;

		public SheetsWrapper(Sheets worksheets)
		{
			this.worksheets = worksheets;
		}

		public int Count
		{
			get { return worksheets.Count; }
		}

		public WorksheetWrapper this[int index]
		{
			// A chart sheet at this index cannot be cast to Worksheet, so the cast throws
			// InvalidCastException.
			get { return new WorksheetWrapper((Worksheet)worksheets[index]); }
		}

		public WorksheetWrapper Add(object before, WorksheetWrapper after, object count, object type)
		{
			// The after argument must not be null, because its Worksheet is read. The before,
			// count and type arguments go to Excel untyped.
			return new WorksheetWrapper((Worksheet)worksheets.Add(before, after.Worksheet, count, type));
		}

		public IEnumerator GetEnumerator()
		{
			foreach (Worksheet item in worksheets)
			{
				yield return new WorksheetWrapper(item);
			}
		}
	}
}
