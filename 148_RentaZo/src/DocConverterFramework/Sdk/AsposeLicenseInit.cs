using Aspose.Diagram;
using Aspose.Words;
using Aspose.Cells;
using Aspose.Pdf;
using Aspose.Slides;
using Aspose.Email;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Static class to fence license file exceptions at one place.
	/// </summary>
	public static class AsposeLicenseInit
	{
		/// <summary>
		/// Static constructor to init all license files at once.
		/// </summary>
		static AsposeLicenseInit()
		{
			// Configure license for Aspose.Words
			Aspose.Words.License words = new Aspose.Words.License();
			words.SetLicense("Aspose.Total.lic");

			// Configure license for Aspose.Cells
			Aspose.Cells.License cells = new Aspose.Cells.License();
			cells.SetLicense("Aspose.Total.lic");

			// Configure license for Aspose.Pdf
			Aspose.Pdf.License pdf = new Aspose.Pdf.License();
			pdf.SetLicense("Aspose.Total.lic");

			// Configure license for Aspose.Slides
			Aspose.Slides.License slides = new Aspose.Slides.License();
			slides.SetLicense("Aspose.Total.lic");

			// Configure license for Aspose.Email
			Aspose.Email.License email = new Aspose.Email.License();
			email.SetLicense("Aspose.Total.lic");

			// Configure license for Aspose.Diagram
			Aspose.Diagram.License diagram = new Aspose.Diagram.License();
			diagram.SetLicense("Aspose.Total.lic");
		}

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssureWordsLicenseSet()
		{ }

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssureCellsLicenseSet()
		{ }

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssurePdfLicenseSet()
		{ }

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssureSlidesLicenseSet()
		{ }

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssureEmailLicenseSet()
		{ }

		/// <summary>
		/// Simple feature to init the license files from a imported namespace.
		/// </summary>
		public static void AssureDiagramLicenseSet()
		{ }
	}
}
