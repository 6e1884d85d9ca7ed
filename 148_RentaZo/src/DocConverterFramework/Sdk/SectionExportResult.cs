namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Export output for one section: its label mapping and the text to write.
	/// </summary>
	public class SectionExportResult
	{
		/// <summary>
		/// Section label mapping information.
		/// </summary>
		public readonly FilterLabelMapping LabelMapping;
		/// <summary>
		/// The actual text to be stored into an output file.
		/// </summary>
		public readonly string Text;

		public SectionExportResult(FilterLabelMapping labelMapping, string text)
		{
			this.LabelMapping = labelMapping;
			this.Text = text;
		}

	}
}
