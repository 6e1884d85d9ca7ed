/*
 * Loads a Word document with Aspose.Words and saves it to another file. Both methods hold one
 * shared static lock, so only one load-and-save runs at a time, and the license check runs inside
 * the lock before each load.
 */
using Aspose.Words;
using Aspose.Words.Saving;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
	public static class WordAsposeSingleThreadSaver
	{
		private static readonly object syncRoot = new object();

		public static void Save(string inputFilePath, string outputFilePath, SaveOptions saveOptions = null)
		{
			var fileSystem = DocConverterFileSystem.Default;
			lock (syncRoot)
			{
				AsposeLicenseInit.AssureWordsLicenseSet();

				Document doc;
				using (var fileStreamReader = fileSystem.File.OpenRead(inputFilePath))
				{
					// The input stream is closed before the output file is created.
					doc = new Document(fileStreamReader);
				}

				using (var fileStreamWriter = fileSystem.File.Create(outputFilePath))
				{
					if (saveOptions == null)
					{
						// The format comes from the output extension without its dot; for example,
						// out.pdf gives pdf.
						doc.Save(fileStreamWriter, FileFormatUtil.ExtensionToSaveFormat(Path.GetExtension(outputFilePath).TrimStart('.')));
					}
					else
					{
						doc.Save(fileStreamWriter, saveOptions);
					}
				}
			}
		}

		public static void SaveInSingleThread(string inputFilePath, string outputFilePath, SaveFormat saveFormat, IFileSystem fileSystem)
		{
			lock (syncRoot)
			{
				AsposeLicenseInit.AssureWordsLicenseSet();

				Document doc;
				using (var fileStreamReader = fileSystem.File.OpenRead(inputFilePath))
				{
					doc = new Document(fileStreamReader);
				}

				using (var fileStreamWriter = fileSystem.File.Create(outputFilePath))
				{
					doc.Save(fileStreamWriter, saveFormat);
				}
			}
		}
	}
}
