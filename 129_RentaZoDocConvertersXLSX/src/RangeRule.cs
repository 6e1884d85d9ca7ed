using System;
using System.Xml;

namespace RentaZo.DocConverters.XLSX
{
	/// <summary>
	/// Represents a constraint that is contained in a CellRule.
	/// </summary>
    [Serializable]
	class RangeRule
	{
		internal const string Tag_Rule = "Rule";

		const string Att_Range = "range";
		const string Att_RelCol = "relcol";
		const string Att_RelRow = "relrow";

		/// <summary>
		/// String that represents a range in Excel notation
		/// </summary>
		public string RangeString { get; set; }

		/// <summary>
		/// Text-based column synifier
		/// </summary>
		public string RelativeColumn { get; set; }

		/// <summary>
		/// Number-based row synifier
		/// </summary>
		public string RelativeRow { get; set; }

		/// <summary>
		/// default ctor
		/// </summary>
		public RangeRule()
		{
			// All three strings start empty instead of null, so SaveDataContent always writes
			// every attribute.
			RelativeColumn = RelativeRow = RangeString = string.Empty;
		}

		/// <summary>
		/// Creates a clone of this instance and returns it
		/// </summary>
		/// <returns></returns>
		internal RangeRule Clone()
		{
			RangeRule rule = new RangeRule()
				{
					RangeString = RangeString,
					RelativeColumn = RelativeColumn,
					RelativeRow = RelativeRow
				};
			return rule;
		}

		/// <summary>
		/// Save object contents into XML
		/// </summary>
		/// <param name="writer"></param>
		internal void SaveDataContent(XmlTextWriter writer)
		{
			writer.WriteStartElement(Tag_Rule);
			writer.WriteAttributeString(Att_Range, RangeString);
			writer.WriteAttributeString(Att_RelCol, RelativeColumn);
			writer.WriteAttributeString(Att_RelRow, RelativeRow);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Load object contents from XML
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		internal static RangeRule LoadDataContent(XmlTextReader reader)
		{
			// Expects the reader on a Rule start element that has all three attributes; anything
			// else throws ApplicationException.
			if(reader.Name != Tag_Rule || reader.NodeType != XmlNodeType.Element)
				throw new System.ApplicationException();

			if(!reader.MoveToAttribute(Att_Range)) 
				throw new System.ApplicationException();

			RangeRule ret = new RangeRule() { RangeString = reader.Value };

			if (!reader.MoveToAttribute(Att_RelCol))
				throw new System.ApplicationException();
			ret.RelativeColumn = reader.Value;

			if (!reader.MoveToAttribute(Att_RelRow))
				throw new System.ApplicationException();
			ret.RelativeRow = reader.Value;

			return ret;
		}

		/// <summary>
		/// Determines whether a cell reference falls within the affected ranges of a rule
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="worksheetname"></param>
		/// <returns></returns>
		internal bool AppliesToCell(long row, string column, string worksheetname)
		{
			// The range string is parsed again on every call, and an invalid string throws
			// ApplicationException.
			Range range = new Range(RangeString);
			return range.Contains(worksheetname, row, column);
		}

		/// <summary>
		/// Two rules are equal if their range and relative column and row are equal
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equals is overridden without GetHashCode, so hash-based collections may not treat
			// equal rules as the same key.
			return obj is RangeRule rangeRule
				&& rangeRule.RangeString == RangeString
				&& rangeRule.RelativeColumn == RelativeColumn
				&& rangeRule.RelativeRow == RelativeRow;
		}
	}
}
