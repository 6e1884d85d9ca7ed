/*
 * Builds XLIFF 1.2 output by writing the root element and then asking the export policy to write
 * each document's file tag, header and rows. The bilingual export first serializes every document
 * into a memory stream. It then copies that stream into a plain UTF-8 .xlf file or into a
 * single-entry .xlz archive. A progress counter collected during serialization sets how often the
 * bar steps while compressing. Cancellation is checked through the policy, and any created target
 * file is deleted if the export fails or is cancelled.
 */
using RentaZo.Common;
using RentaZo.Common.Interfaces;

using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info (the namespaces of the older copy are in no part)
using RentaZo.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;


namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
	/// <summary>
	/// General exporter for XLIFF based export.
	/// </summary>
	public class BilingXliffExporter
	{
		/// <summary>
		/// Serves as the character buffer size for the plain copy and as the divisor in
		/// CalculateProgress, where every 65536 bytes of working files count as one progress unit.
		/// </summary>
		private const int bufSize = 65536;
		/// <summary>
		/// Holds per-document state: UpdatePolicyData must run before OpenFileTag, WriteHeader,
		/// RowCount and WriteRow, because those work on the document loaded last.
		/// </summary>
		private IExportPolicy policy;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="policy">The policy to use for the task.</param>
		public BilingXliffExporter(IExportPolicy policy) 
		{ 
			this.policy = policy; 
		}

		/// <summary>
		/// Exports the given documents into the given stream.
		/// </summary>
		private long exportDocumentsIntoStream(IList<IDocumentInfo> items, string targetPath, string workingDir, 
			BiLingualExportOption bilingExportOption, ProgressForm progressForm, long[] fileMaxProgresses, Stream stream)
		{
			XmlTextWriter XliffWriter = new XmlTextWriter(stream, Encoding.UTF8);
			// Counts one unit per document, whatever WriteHeader adds, and one per row. Example:
			// two documents of three rows each with a header adding nothing give 1 + 2 * (1 + 3) =
			// 9.
			long progress = 1;
			XliffWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
			XliffWriter.WriteWhitespace("\r\n");
			XliffWriter.WriteStartElement("xliff");
			XliffWriter.WriteAttributeString("version", "1.2");
			XliffWriter.WriteAttributeString("xmlns", "urn:oasis:names:tc:xliff:document:1.2");
			// The fixed namespace value "MQXliff" is the one VerifyOrigin maps to RentaZoBiling.
			XliffWriter.WriteAttributeString("xmlns:mq", "MQXliff");
			XliffWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			XliffWriter.WriteAttributeString("xsi:schemaLocation", "urn:oasis:names:tc:xliff:document:1.2 xliff-core-1.2-transitional.xsd");
			XliffWriter.WriteWhitespace("\r\n");

			// Cancellation is checked before each document, so a cancel stops before the next file
			// element while the closing xliff element is still written.
			for (int i = 0; i < items.Count && !policy.IsCancelled(progressForm); i++)
			{
				IDocumentInfo item = items[i];
				policy.UpdatePolicyData(item, bilingExportOption, workingDir, progressForm);

				if (progressForm != null)
				{
					if (bilingExportOption.BilingualXLIFFIncludeMultipleDocs)
					{
						// The overall bar counts documents, and i is zero-based, so it shows how
						// many are already finished.
						progressForm.SafeSetMaxProgressForAll(items.Count);
						progressForm.SafeSetProgressForAll(i);
						progressForm.SafeAppendLine(String.Format(RentaZoResourceManager.Instance.GetString("TranslationDocExporter.ExportingDocTo"), item.DisplayName, targetPath));
                        progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("TranslationDocExporter.Exporting"));
					}
					if (fileMaxProgresses != null)
					{
						// Indexed by i, so a non-null array needs at least items.Count entries.
						progressForm.SafeSetMaxProgress((int)fileMaxProgresses[i]);
					}
					progressForm.SafeResetProgress(false);
				}

				progress++;
				// The file element opened by the policy is closed by the second
				// WriteFullEndElement below, after body.
				policy.OpenFileTag(XliffWriter);
				policy.WriteHeader(XliffWriter, ref progress);
				XliffWriter.WriteStartElement("body");
				XliffWriter.WriteWhitespace("\r\n");

				for (int j = 0; j < policy.RowCount; j++)
				{
					policy.WriteRow(XliffWriter, j);
					if (progressForm != null)
					{
						progressForm.SafeStepOnlyProgress();
					}
					progress++;
				}

				XliffWriter.WriteFullEndElement();	// body
				XliffWriter.WriteWhitespace("\r\n");
				XliffWriter.WriteFullEndElement();	// file
				XliffWriter.WriteWhitespace("\r\n");

				if (bilingExportOption.BilingualXLIFFIncludeMultipleDocs && progressForm != null)
				{
                    progressForm.SafeSetLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
				}
			}

			XliffWriter.WriteFullEndElement();	// xliff
			XliffWriter.Flush();

			// Returned so the compressed copy can spread its progress steps over the same number
			// of units.
			return progress;
		}

		/// <summary>
		/// Exports the given documents into the BilingXLIFF format.
		/// </summary>
		public void ExportDocumentBilingualXliff(List<IDocumentInfo> items, 
			string targetPath, string workingDir, BiLingualExportOption bilingExportOption,
			ProgressForm progressForm, long[] fileMaxProgresses)
		{
			// Returns before anything is created, so nothing needs cleaning up.
			if (policy.IsCancelled(progressForm)) return;
            // Only paths added here are deleted by CleanUpFiles, and each is added only after its
            // file has been created.
            List<string> filesToCleanUpIfNeeded = new List<string>();

            try 
            {
			    // Serializing everything in memory first means the target file is created only
			    // after every document has been written.
			    MemoryStream XliffMemStream = new MemoryStream();
			    long progress = exportDocumentsIntoStream(items, targetPath, workingDir, bilingExportOption, 
				    progressForm, fileMaxProgresses, XliffMemStream);

			    XliffMemStream.Position = 0;
			    if (bilingExportOption.BilingualXLIFFSaveAsCompressed)
			    {
				    // we always add the extension .xlf for the entry inside the .xlz
				    string entryExt = ".xlf";					
				    // Compressed output always gets the .xlz extension. Example: "C:\out\job.xml"
				    // becomes archive "C:\out\job.xlz" holding entry "job.xlf".
				    targetPath = Path.ChangeExtension(targetPath, ".xlz");
				    string fileName = Path.GetFileNameWithoutExtension(targetPath);
				    using (ZipOutputStream stream = new ZipOutputStream(File.Create(targetPath)))
				    {

                    filesToCleanUpIfNeeded.Add(targetPath);

				    stream.SetLevel(9);
				    string fileNameANSI = policy.ConvertToANSIString(fileName);
				    ZipEntry entry = new ZipEntry(fileNameANSI + entryExt);
				    stream.PutNextEntry(entry);
				    BinaryReader br = new BinaryReader(XliffMemStream);
				    byte[] data = new byte[XliffMemStream.Length];			    
				    // Bytes per progress step. Example: 90000 bytes with progress 9 gives a step
				    // every 10000 bytes.
				    long progressStep = XliffMemStream.Length / progress;
				    while (XliffMemStream.Position < XliffMemStream.Length)
				    {
					    if (policy.IsCancelled(progressForm)) break;
					    // The index is evaluated before ReadByte advances Position, so each byte
					    // is stored at its own offset.
					    data[XliffMemStream.Position] = br.ReadByte();
					    if (XliffMemStream.Position % progressStep == 0 && progressForm != null)
					    {
						    progressForm.SafeStepOnlyProgress();
					    }
				    }
				    stream.Write(data, 0, data.Length);
				    stream.Close();
				    }
			    }
			    else
			    {
				    using (StreamWriter sw = new StreamWriter(targetPath, false, Encoding.UTF8))
				    {
                    filesToCleanUpIfNeeded.Add(targetPath);
				    XliffMemStream.Position = 0;
				    // Decodes the buffered bytes as UTF-8 and copies them in chunks of bufSize
				    // characters, checking cancellation between chunks.
				    StreamReader sr = new StreamReader(XliffMemStream, Encoding.UTF8);

				    int bufferSize = bufSize;
				    char[] buffer = new char[bufferSize];

				    while(!sr.EndOfStream)
				    {
					    if (policy.IsCancelled(progressForm)) break;
					    int charCount = sr.Read(buffer, 0, bufferSize);
					    sw.Write(buffer, 0, charCount);
				    }
				    sw.Close();
				    }
			    }
            }
            catch
            {
                // Removes the partly written target before passing the exception on.
                policy.CleanUpFiles(filesToCleanUpIfNeeded);
                throw;
            }
            finally
            {
                // Also runs after a copy loop has broken out on cancellation, so the incomplete
                // target is deleted.
                if (policy.IsCancelled(progressForm))
                {
                    policy.CleanUpFiles(filesToCleanUpIfNeeded);
                }
            }
		}

		/// <summary>
		/// Exports the given documents into a stream.
		/// </summary>
		/// <param name="outputStream">The stream for the documents to be stored.</param>
		/// <param name="items">The list of the documents to be processed.</param>
		/// <param name="workingDir">The files folder.</param>
		/// <param name="bilingExportOption">The options how bililngual xliffs should be exported.</param>
		public void ExportDocumentBilingualXliff(Stream outputStream, IList<IDocumentInfo> items, 
			string workingDir, BiLingualExportOption bilingExportOption)
		{
			// Runs without a progress form, per-file maxima, target path or cleanup. The caller
			// owns the stream, and the returned progress is discarded.
			exportDocumentsIntoStream(items, null, workingDir, bilingExportOption, null, null, outputStream);
		}

		/// <summary>
		/// Calculates the progress based on the files contained in the main folder and in its preview subfolder
		/// </summary>
		/// <param name="workingDir">The files folder</param>
		/// <param name="name">The header file name don't have extension</param>
		public static long CalculateProgress(string workingDir, string name)
		{
			// Adds up the sizes of the files matching name.* and of the files directly inside
			// name.preview, then converts the total to bufSize units plus one. Example: 150000
			// bytes gives 150000 / 65536 = 2, plus 1 = 3. A missing folder gives 0.
			long length = 0;
			DirectoryInfo workingFolder = new DirectoryInfo(workingDir);
			if (!workingFolder.Exists) return 0;

			FileInfo[] contents = workingFolder.GetFiles(name + ".*");
			for (int i = 0; i < contents.Length; i++)
				length += contents[i].Length;

			DirectoryInfo[] subdir = workingFolder.GetDirectories(name + ".preview");
			// The preview folder counts only when exactly one subfolder matches, and only its
			// top-level files are summed.
			if (subdir.Length == 1)
			{
				contents = subdir[0].GetFiles();
				for (int i = 0; i < contents.Length; i++)
					length += contents[i].Length;
			}

			return length / bufSize + 1;
		}

		/// <summary>
		/// Exports a file with reference document
		/// </summary>
		/// <param name="stream">stream to write the file into</param>
		public void ExportReferenceDocument(Stream stream)
		{
			// Writes only the document the policy currently holds, with no progress or
			// cancellation, and takes the mq namespace from the policy.
			XmlTextWriter XliffWriter = new XmlTextWriter(stream, Encoding.UTF8);
			XliffWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
			XliffWriter.WriteWhitespace("\r\n");
			XliffWriter.WriteStartElement("xliff");
			XliffWriter.WriteAttributeString("version", "1.2");
			XliffWriter.WriteAttributeString("xmlns", "urn:oasis:names:tc:xliff:document:1.2");
			XliffWriter.WriteAttributeString("xmlns:mq", policy.NamespaceURI);
			XliffWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			XliffWriter.WriteAttributeString("xsi:schemaLocation", "urn:oasis:names:tc:xliff:document:1.2 xliff-core-1.2-transitional.xsd");
			XliffWriter.WriteWhitespace("\r\n");

			policy.OpenFileTag(XliffWriter);
			XliffWriter.WriteWhitespace("\r\n");

			// Needed only to satisfy the ref parameter, and its value is not used afterwards.
			long progress = 0;
			policy.WriteHeader(XliffWriter, ref progress);

			XliffWriter.WriteWhitespace("\r\n");

			XliffWriter.WriteStartElement("body");
			XliffWriter.WriteWhitespace("\r\n");

			for (int i = 0; i < policy.RowCount; i++)
			{
				policy.WriteRow(XliffWriter, i);
			}

			XliffWriter.WriteFullEndElement();	// body
			XliffWriter.WriteWhitespace("\r\n");
			XliffWriter.WriteFullEndElement();	// file
			XliffWriter.WriteWhitespace("\r\n");
			XliffWriter.WriteFullEndElement();	//xliff
			XliffWriter.Flush();
		}
	}
}
