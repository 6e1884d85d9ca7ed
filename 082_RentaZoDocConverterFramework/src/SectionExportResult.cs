using System;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Result of exporting of a section.
	/// </summary>
	public class SectionExportResult
	{
		/// <summary>
		/// Exported text
		/// </summary>
		public readonly string Text;

        /// <summary>
        /// Label mapping of the section
        /// </summary>
        public readonly FilterLabelMapping LabelMapping;

        /// <summary>
        /// Pairs the exported text with the section's label mapping.
        /// </summary>
        public SectionExportResult(FilterLabelMapping labelMapping, String text)
        {
            Text = text;
            LabelMapping = labelMapping;
        }
	}
}
