using System;
using System.Xml;


namespace RentaZo.DocConverterFramework.Sdk
{
	public class SectionImportResult
	{
		#region -- Constants --
		internal const string Tag_SectionImportResult = "SectionImportResult";
		#endregion

		#region --- Readonly fields ---
		/// <summary>
		/// Section label mapping information.
		/// </summary>
		public readonly FilterLabelMapping LabelMapping;
		/// <summary>
		/// Section importing information.
		/// </summary>
		public readonly TranslatableSection Section;
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="labelMapping">Filter label mapping information.</param>
		/// <param name="section">Imported section information.</param>
		public SectionImportResult(FilterLabelMapping labelMapping, TranslatableSection section)
		{
			LabelMapping = labelMapping;
			Section = section;
		}

		#region --- Helper methods ---

		/// <summary>
		/// Saves a section import result.
		/// </summary>
		/// <param name="dest">XML writer to save content.</param>
		internal void SaveDataContent(XmlWriter dest)
		{
			dest.WriteStartElement(Tag_SectionImportResult);
			LabelMapping.SaveDataContent(dest);
			Section.SaveDataContent(dest);
			dest.WriteEndElement();
		}

		/// <summary>
		/// Loads a section import result.
		/// </summary>
		/// <param name="orig">XML reader to load content.</param>
		/// <returns>A section import result.</returns>
		internal static SectionImportResult LoadDataContent(XmlReader orig)
		{
			if (orig.NodeType != XmlNodeType.Element || orig.Name != Tag_SectionImportResult)
				throw new ApplicationException();

			// The order of the child elements matters. The label mapping must come before
			// TranslatableSection, because ReadToFollowing only moves forward.
			orig.ReadToFollowing(FilterLabelMapping.Tag_FilterLabelMapping);
			// filter label mapping will be read from xml
			var filterLabelMapping = FilterLabelMapping.LoadDataContent(orig);
			orig.ReadToFollowing("TranslatableSection");
			var section = TranslatableSection.LoadDataContent(orig);
			return new SectionImportResult(filterLabelMapping, section);
		}
		#endregion

	}
}
