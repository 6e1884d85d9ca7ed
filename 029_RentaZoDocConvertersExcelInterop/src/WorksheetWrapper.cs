/*
 * Wraps one Excel worksheet: its name, its visibility (converted through the wrapper enum), its
 * used range and shapes, and Activate and Delete. It also exposes the raw Worksheet, which
 * SheetsWrapper.Add needs.
 */
using System;
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class WorksheetWrapper
	{
		private readonly Worksheet worksheet;

		public WorksheetWrapper(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public Worksheet Worksheet
		{
			get { return worksheet; }
		}

		public string Name
		{
			get { return worksheet.Name; }
			set { worksheet.Name = value; }
		}

		public XlSheetVisibilityWrapper Visible
		{
			get { return worksheet.Visible.ToWrapper(); }
			set { worksheet.Visible = value.ToOriginal(); }
		}

		public RangeWrapper UsedRange
		{
			get { return new RangeWrapper(worksheet.UsedRange); }
		}

		public void Activate()
		{
			worksheet.Activate();
		}

		public void Delete()
		{
			worksheet.Delete();
		}

		public ShapesWrapper Shapes
		{
			get { return new ShapesWrapper(worksheet.Shapes); }
		}

		public override bool Equals(object obj)
		{
			// Equality defers to the wrapped Worksheet's Equals, applied to the other wrapper's
			// Worksheet.
			return worksheet.Equals(((WorksheetWrapper)obj).Worksheet);
		}
	}
}
