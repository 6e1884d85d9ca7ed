/*
 * Stores the main filter label, the first section label and the first sub-filter label of one
 * section, and writes them to or reads them from a single XML element whose three attributes hold
 * the numbers. SaveDataContent and LoadDataContent share the tag and attribute names, so the two
 * must change together.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Label mapping information of a section.
	/// </summary>
	public class FilterLabelMapping
	{
		internal const string Tag_FilterLabelMapping = "FilterLabelMapping";
		private const string Att_MainFilterLabel = "mfl";
		private const string Att_SectionLabel = "sl";
		private const string Att_FirstSubFilterLabel = "sfl";

		public readonly int MainFilterLabel = -1;
		public int FirstSectionLabel = -1;
		public readonly int FirstSubFilterLabel = -1;

		public FilterLabelMapping(int mainFilterLabel, int sectionLabel, int firstSubFilterLabel)
		{
			MainFilterLabel = mainFilterLabel;
			FirstSectionLabel = sectionLabel;
			FirstSubFilterLabel = firstSubFilterLabel;
		}

		internal void SaveDataContent(XmlWriter dest)
		{
			dest.WriteStartElement(Tag_FilterLabelMapping);
			dest.WriteAttributeString(Att_MainFilterLabel, MainFilterLabel.ToString());
			dest.WriteAttributeString(Att_SectionLabel, FirstSectionLabel.ToString());
			dest.WriteAttributeString(Att_FirstSubFilterLabel, FirstSubFilterLabel.ToString());
			dest.WriteEndElement();
		}

		internal static FilterLabelMapping LoadDataContent(XmlReader orig)
		{
			// The reader must already be on the FilterLabelMapping element, and each of the three
			// attributes is required; a value that fails to parse as an int becomes 0 because the
			// TryParse result is ignored, and the reader is left on the last attribute it read.
			if (orig.NodeType!=XmlNodeType.Element || orig.Name!=Tag_FilterLabelMapping) 
				throw new System.ApplicationException();

			int mainFilterLabel;
			if (orig.MoveToAttribute(Att_MainFilterLabel))
				int.TryParse(orig.Value,out mainFilterLabel);
			else
				throw new System.ApplicationException();

			int sectionLabel;
			if (orig.MoveToAttribute(Att_SectionLabel))
				int.TryParse(orig.Value,out sectionLabel);
			else
				throw new System.ApplicationException();

			int firstSubFilterLabel;
			if (orig.MoveToAttribute(Att_FirstSubFilterLabel))
				int.TryParse(orig.Value, out firstSubFilterLabel);
			else
				throw new System.ApplicationException();

			return new FilterLabelMapping(mainFilterLabel, sectionLabel, firstSubFilterLabel);
		}
	}
}
