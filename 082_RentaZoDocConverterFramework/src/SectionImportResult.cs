/*
 * Pairs a TranslatableSection with its FilterLabelMapping and writes them as a SectionImportResult
 * element that holds the mapping element followed by the section's XML. LoadDataContent expects
 * the reader to be on that element and reads the two children back in the same order.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Result of importing a section.
	/// </summary>
	public class SectionImportResult
	{
		/// <summary>
		/// Label mapping of the section
		/// </summary>
		public readonly FilterLabelMapping LabelMapping;

		/// <summary>
		/// Imported translatable section.
		/// </summary>
		public readonly TranslatableSection Section;

		public SectionImportResult(FilterLabelMapping labelMapping, TranslatableSection section)
		{
			LabelMapping = labelMapping;
			Section = section;
		}

        #region Serialization to XML
        internal const string Tag_SectionImportResult = "SectionImportResult";
        /// <summary>
        /// The mapping must be written before the section, because the loader seeks each of them
        /// forward in that order.
        /// </summary>
        internal void SaveDataContent(XmlWriter dest)
        {
            dest.WriteStartElement(Tag_SectionImportResult);
            LabelMapping.SaveDataContent(dest);
            Section.SaveDataContent(dest);
            dest.WriteEndElement();
        }

        internal static SectionImportResult LoadDataContent(XmlReader orig)
        {
            // Throws ApplicationException unless the reader is positioned on a SectionImportResult
            // element.
            if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionImportResult)
                throw new ApplicationException();
            // ReadToFollowing searches the rest of the document, not only this element's children,
            // so a missing mapping here would pick up a later one.
            orig.ReadToFollowing(FilterLabelMapping.Tag_FilterLabelMapping);
            FilterLabelMapping fmap = FilterLabelMapping.LoadDataContent(orig);
            orig.ReadToFollowing(TranslatableSection.Tag_TranslatableSection);
            TranslatableSection sec = TranslatableSection.LoadDataContent(orig);
            return new SectionImportResult(fmap, sec);
        }
        #endregion
	}
}
