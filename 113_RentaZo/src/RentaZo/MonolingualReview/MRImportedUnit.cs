using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.MonolingualReview
{
	/// <summary>
	/// One imported unit (paragraph) of MRImportResult, segmented into rows; SrcRowInfo is the original
	/// source row of a translation unit (review units have none).
	/// </summary>
	public class MRImportedUnit
	{
		public List<MRImportedRow> Rows = new List<MRImportedRow>();
		public SourceRowInfo SrcRowInfo;
	}
}
