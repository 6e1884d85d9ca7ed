/*
 * Wraps an Excel Range. Values and formulas pass through as untyped objects, and related objects
 * (rows, areas, the owning worksheet and application, character spans) come back as new wrappers
 * on every read.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class RangeWrapper
	{
		private readonly Range range;

		public RangeWrapper(Range range)
		{
			this.range = range;
		}

		public RangeWrapper Rows
		{
			get { return new RangeWrapper(range.Rows); }
		}

		public int Count
		{
			// This counts rows only: a range of 3 rows by 4 columns gives 3, not 12.
			get { return range.Rows.Count; }
		}

		public object Value
		{
			get { return range.Value; }
			set { range.Value = value; }
		}

		public object Text
		{
			get { return range.Text; }
		}

		public int Row
		{
			get { return range.Row; }
		}

		public int Column
		{
			get { return range.Column; }
		}

		public object HasFormula
		{
			get { return range.HasFormula; }
		}

		public object Formula
		{
			get { return range.Formula; }
			set { range.Formula = value; }
		}

		public string GetAddress(object rowAbsolute, object columnAbsolute, XlReferenceStyleWrapper xlReferenceStyleWrapper, object external, object relativeTo)
		{
			// Only the reference style is converted, through ToOriginal; the other four arguments
			// reach get_Address unchanged.
			return range.get_Address(
				rowAbsolute,
				columnAbsolute,
				xlReferenceStyleWrapper.ToOriginal(),
				external,
				relativeTo);
		}

		public WorksheetWrapper Worksheet
		{
			get { return new WorksheetWrapper(range.Worksheet); }
		}

		public AreasWrapper Areas
		{
			get { return new AreasWrapper(range.Areas); }
		}

		public ApplicationWrapper Application
		{
			get { return new ApplicationWrapper(range.Application); }
		}

		public CharactersWrapper GetCharacters(int row, int column)
		{
			return new CharactersWrapper(range.get_Characters(row, column));
		}
	}
}
