using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Document import options <seealso cref="IFilterService.ImportDocument"/>
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ImportOptions
	{
		/// <summary>
		/// Source language code
		/// </summary>
		public String SourceLangCode;

		/// <summary>
		/// Create a preview of the document
		/// </summary>
		public Boolean CreatePreview;

		/// <summary>
		/// Filter configuration; empty to detect the format from the file
		/// </summary>
		public String FilterConfig;

		/// <summary>
		/// Segmentation rules of the source language; empty for the default
		/// </summary>
		public String SourceSegmentationRules;
	};
}
