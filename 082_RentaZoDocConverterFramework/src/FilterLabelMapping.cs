using System.Xml;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Mapping between structural label identifiers from import to export.
	/// </summary>
	public class FilterLabelMapping
	{
		#region DataContent-related fields and functions
		internal const string Tag_FilterLabelMapping = "FilterLabelMapping";
		private const string Att_MainFilterLabel = "mfl";
		private const string Att_SectionLabel = "sl";
		private const string Att_FirstSubFilterLabel = "sfl";

		/// <summary>
		/// Writes the three labels as attributes on a single element. LoadDataContent reads those
		/// attribute names back.
		/// </summary>
		internal void SaveDataContent(XmlWriter dest)
		{
            dest.WriteStartElement(Tag_FilterLabelMapping);
            dest.WriteAttributeString(Att_MainFilterLabel, this.MainFilterLabel.ToString());
            dest.WriteAttributeString(Att_SectionLabel, this.FirstSectionLabel.ToString());
            dest.WriteAttributeString(Att_FirstSubFilterLabel, this.FirstSubFilterLabel.ToString());
            dest.WriteEndElement();
		}

		/// <summary>
		/// The reader must sit on the FilterLabelMapping element. A missing attribute throws, while
		/// an unparsable value becomes 0 because TryParse fails.
		/// </summary>
		internal static FilterLabelMapping LoadDataContent(XmlReader orig)
		{
            if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_FilterLabelMapping)
                throw new System.ApplicationException();
            int mainFilterLabel;
            if (orig.MoveToAttribute(Att_MainFilterLabel))
			{
                int.TryParse(orig.Value, out mainFilterLabel);
			}
			else
				throw new System.ApplicationException();
			int sectionLabel;
			if (orig.MoveToAttribute(Att_SectionLabel))
				int.TryParse(orig.Value, out sectionLabel);
			else
				throw new System.ApplicationException();
			int firstSubFilterLabel;
			if (orig.MoveToAttribute(Att_FirstSubFilterLabel))
				int.TryParse(orig.Value, out firstSubFilterLabel);
			else
				throw new System.ApplicationException();

			return new FilterLabelMapping(mainFilterLabel, sectionLabel, firstSubFilterLabel);
		}
		#endregion

		public FilterLabelMapping(int mainFilterLabel, int sectionLabel, int firstSubFilterLabel)
		{
            MainFilterLabel = mainFilterLabel;
            FirstSectionLabel = sectionLabel;
            FirstSubFilterLabel = firstSubFilterLabel;
		}

		/// <summary>
		/// Label ID of the main filter. This ID can be attached to the document importresult and section.
		/// </summary>
		public readonly int MainFilterLabel = -1;

		/// <summary>
		/// First section label id. This label id need to be intact during the export so the structures
		/// can be re-wound during export.
		/// </summary>
		public int FirstSectionLabel = -1;

		/// <summary>
		/// First subfilter label id. This information is needed in the export to map subfilter labels
		/// to the main filter label.
		/// </summary>
		public readonly int FirstSubFilterLabel = -1;
	}
}
