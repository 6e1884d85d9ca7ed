/*
 * Holds a totals text value under a fresh GUID string; GetImportableContent builds a new one-item
 * list containing a TransUnitText made from that value.
 */
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX
{
	internal class TotalsTextInformation
	{
		internal readonly string Guid;
		internal readonly string Value;

		internal TotalsTextInformation(string value)
		{
			Guid = System.Guid.NewGuid().ToString();
			Value = value;
		}

		internal IEnumerable<ITransUnitObject> GetImportableContent()
		{
			var result = new List<ITransUnitObject>()
			{
                new TransUnitText(Value)
			};
			return result;
		}
	}
}
