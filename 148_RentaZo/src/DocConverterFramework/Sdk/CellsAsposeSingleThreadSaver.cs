namespace RentaZo.DocConverterFramework.Sdk
{
	using Aspose.Cells;

	/// <summary>
	/// This class is used to save Cells documents because we need to threadSave it.
	/// </summary>
	public static class CellsAsposeSingleThreadSaver
	{
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Loads the the Workbook from the inputFilePath, then saves it to the outputFilePath in the format calculated by file extension from the outputFilePath.
		/// </summary>
		/// <param name="inputFilePath">Path to the file where to read the Workbook.</param>
		/// <param name="outputFilePath">Path to the save the Workbook.</param>
		/// <param name="saveOptions">What save options are needed for saving.
		/// <remarks>If this parameter is <see langword="null"/>, saving is done in format calculated from file extension.</remarks></param>
		/// <param name="saveStrict">Should save Strict open xml.
		/// <remarks>Enable if a later Excel application has difficulties opening the document.
		///          Disable in case of side effects - e.g. email addresses in strict results in a wrong mailto: hyperlink.
		///          Optional, default is NULL which does not change the current internal setting.</remarks>
		/// </param>
		/// <seealso cref="Workbook.Save(System.IO.Stream,Aspose.Cells.SaveOptions)" />
		/// <seealso cref="Workbook.Save(System.IO.Stream,Aspose.Cells.SaveFormat)" />
		public static void Save(string inputFilePath, string outputFilePath, Aspose.Cells.SaveOptions saveOptions = null, bool? saveStrict = null)
		{
			System.IO.Abstractions.IFileSystem fs = DocConverterFileSystem.Default;

			lock (syncRoot)
			{
				AsposeLicenseInit.AssureCellsLicenseSet();

				using (System.IO.Abstractions.FileSystemStream stream = fs.File.OpenRead(inputFilePath))
				{
					using (Workbook workbook = new Workbook(stream))
					{
						applyCompliance(workbook, saveStrict);

						using (System.IO.Abstractions.FileSystemStream fws = fs.File.Create(outputFilePath))
						{
							if (saveOptions == null)
							{
								workbook.Save(fws, FileFormatUtil.ExtensionToSaveFormat(System.IO.Path.GetExtension(outputFilePath).TrimStart('.')));
							}
							else
							{
								workbook.Save(fws, saveOptions);
							}
						}
					}
				}
			}
		}

		private static void applyCompliance(Workbook doc, bool? saveStrict)
		{
			if (saveStrict.HasValue)
			{
				doc.Settings.Compliance = (saveStrict.Value == true) ? OoxmlCompliance.Iso29500_2008_Strict : OoxmlCompliance.Ecma376;
			}
		}
	}
}
