/*
 * Imports an XLIFF document, either plain or as the first entry of a zip archive, by moving an
 * XmlTextReader from one "file" element to the next and handing each one's opening tag, header and
 * trans-units to the import policy. The constructor sets the policy's working and temp folders and
 * positions the reader on the first "file" node. Callers then call Import while HasMoreFiles is
 * true, and each call consumes one file. Skeleton files that the policy records under the
 * TempImport folder are later either moved into the working folder or deleted. GetFileEncoding is
 * a separate helper that reads the encoding from the XML declaration.
 */
namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
	using System;
	using System.Xml;
	using System.Xml.XPath;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	using ICSharpCode.SharpZipLib.Zip;


	using RentaZo.Common;
	using RentaZo.Common.Interfaces;


	public class BilingXliffImporter : IDisposable
	{
		/// <summary>
		/// Namespace URI used as the fallback lookup for the "id" attribute on a "file" element.
		/// </summary>
		public const string RentazoXliffNamespaceURI = "MQXliff";
		XmlTextReader xliff;
		IImportPolicy policy;

		#region Properties

		/// <summary>
		/// When TempWorkingDirectory is rooted, as the constructor builds it from a rooted projDir,
		/// Path.Combine returns it unchanged.
		/// </summary>
		public string PreviewFilesBaseDirectory
		{
			get
			{
				return System.IO.Path.Combine(policy.WorkingDirectory, policy.TempWorkingDirectory);
			}
		}

		/// <summary>
		/// True while the reader stands on a "file" node that has not been imported yet; false once
		/// EOF is reached.
		/// </summary>
		public bool HasMoreFiles
		{
			get;
			private set;
		}

		#endregion
		public BilingXliffImporter(IImportPolicy policy, Stream sourceStream,
			bool compressed, string projDir, IProgressListener progressListener, Encoding enc)
		{
			this.policy = policy;
			policy.ProgressListener = progressListener;

			string docDir = policy.DocumentDirectory;
			// bugfix: document import folder has \ both before and after the name
			if (projDir != null && projDir.Length > 0 && projDir[projDir.Length - 1] == '\\')
			{
				projDir = projDir.Remove(projDir.Length - 1);
			}

			policy.WorkingDirectory = projDir + @"\" + docDir;
			// MoveSkeletalFilesToActiveLocation and RemoveSkeletalFiles rely on skeletal file
			// paths containing this "\TempImport" segment.
			policy.TempWorkingDirectory = policy.WorkingDirectory + "\\TempImport";

			if (policy.WorkingDirectory != null && !Directory.Exists(policy.WorkingDirectory))
			{
				Directory.CreateDirectory(policy.WorkingDirectory);
			}

			// Only the first zip entry is read, and it is buffered in memory before the reader
			// decodes it with enc.
			if (compressed)
			{
				ZipInputStream zis = new ZipInputStream(sourceStream);
				zis.GetNextEntry();
				MemoryStream ms = new MemoryStream();
				byte[] buffer = new byte[65536];
				int size;
				while (true) 
				{
					size = zis.Read(buffer, 0, buffer.Length);
					if (size <= 0)
					{
						break;
					}
					ms.Write(buffer, 0, size);
				}
				ms.Position = 0;
				StreamReader sr = new StreamReader(ms, enc);

				xliff = new XmlTextReader(sr);
			}
			else
			{
				StreamReader sr = new StreamReader(sourceStream, enc);
				xliff = new XmlTextReader(sr);
			}
			// A null resolver stops the reader from resolving external DTDs or entities.
			xliff.XmlResolver = null;


			// Skips nodes by name, so the first node named "file" (the start tag) becomes the
			// current node for Import.
			while (!xliff.EOF && xliff.Name != "file")
			{
				xliff.Read();
			}
			HasMoreFiles = !xliff.EOF;
		
		}

		/// <summary>
		/// Returns UTF-8 unless the XML declaration names another encoding; an .XLZ file is
		/// unzipped (first entry only) into memory first, and an unknown encoding name makes
		/// Encoding.GetEncoding throw.
		/// </summary>
		public static Encoding GetFileEncoding(string fileExt, string filePath)
		{
			Encoding fileEncoding = Encoding.UTF8;

			XmlTextReader reader;

			if(fileExt.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == ".XLZ")
			{
				//if xlz convert it back to xliff temporarily
			
				using ZipInputStream zis = new ZipInputStream(File.OpenRead(filePath));
				zis.GetNextEntry();
				MemoryStream ms = new MemoryStream();
				byte[] buffer = new byte[65536];
				while (true)
				{
					int size = zis.Read(buffer, 0, buffer.Length);
					if (size <= 0)
					{
						break;
					}
					ms.Write(buffer, 0, size);
				}
				ms.Position = 0;

				reader = new XmlTextReader(ms);
			}
			else
			{
				// if xliff simply import
				reader = new XmlTextReader(filePath);
			}
			reader.XmlResolver = null;

			using (reader)
			{
				// The scan covers only nodes before the first element, which is where an XML
				// declaration can appear.
				while (!reader.EOF && reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					bool found = false;
					if (reader.NodeType == XmlNodeType.XmlDeclaration)
					{
						while (reader.MoveToNextAttribute())
						{

							if (reader.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "encoding")
							{
								fileEncoding = Encoding.GetEncoding(reader.Value);
								found = true;
								break;
							}
						}
					}
					if (found)
					{
						break;
					}
				}
			}
			return fileEncoding;
		}

		/// <summary>
		/// Precondition: the reader is on a "file" start tag, as the constructor or the previous
		/// Import call leaves it.
		/// </summary>
		public void Import()
		{
			policy.ResetBeforeNewFileImport();

			// First see if there's an ID in the file tag, and skip the file if there is one, and it's not on the list of files to import.

			Guid docId = Guid.Empty;
			// The id text must be a GUID; any other value makes the Guid constructor throw
			// FormatException.
			if (xliff.MoveToAttribute("id"))
			{
				docId = new Guid(xliff.Value);
			}
			else if (xliff.MoveToAttribute("id", RentazoXliffNamespaceURI))
			{
				docId = new Guid(xliff.Value);
			}

			// The file is imported if it has an id that is not in the skip list, or if it has no
			// id and the policy's nonempty DocumentGuid is not in the skip list; a file with no id
			// while DocumentGuid is empty is skipped.
			if ((docId.Equals(Guid.Empty) && (!(policy.DocumentGuid.Equals(Guid.Empty)) && !(policy.DocumentGuidsToSkip.Contains(policy.DocumentGuid)))) || (!(docId.Equals(Guid.Empty)) && !(policy.DocumentGuidsToSkip.Contains(docId))))
			{

				policy.SkipCurrentDoc = false;

				policy.ReadFileOpenTag(xliff);

				while (!xliff.EOF && xliff.Name != "header")
				{
					xliff.Read();
				}

				policy.ReadHeader(xliff);

				while (!xliff.EOF && xliff.Name != "body")
				{
					xliff.Read();
				}

				policy.StartBodyImport();
								
				// Steps past the "body" start tag; otherwise the loop below would stop at once on
				// the same name.
				xliff.Read();

				while (!xliff.EOF && xliff.Name != "body")
				{
					// The loop ends when ReadToTag returns true; otherwise the reader is passed to
					// ReadRow for one trans-unit.
					if (ImportPolicyBase.ReadToTag(xliff, "trans-unit"))
					{
						break;
					}


					policy.ReadRow(xliff);

					ImportPolicyBase.ReadToTag(xliff, "trans-unit");

					// Moves past the trans-unit end tag before skipping whitespace to the next
					// sibling.
					xliff.Read();
					ImportPolicyBase.ReadWhiteSpace(xliff);		
				}
				policy.FinishFile();
			}
			else
			{
				policy.SkipCurrentDoc = true;
				// Steps off the current "file" start tag so that the search below finds the
				// closing tag instead.
				xliff.Read();
			}

			// The first search reaches this file's "file" end tag and Read steps past it; the
			// second search then finds the next "file" start tag or EOF.
			while (!xliff.EOF && xliff.Name != "file")
			{
				xliff.Read();
			}
			
			xliff.Read();
			while (!xliff.EOF && xliff.Name != "file")
			{
				xliff.Read();
			}
			HasMoreFiles = !xliff.EOF;
		}

		public void ClearSkeletalFilesList()
		{
			policy.SkeletalFiles.Clear();
		}

		/// <summary>
		/// Deletes every recorded skeletal file, ignoring failures, then removes TempImport
		/// recursively, but only if it has no files directly inside it.
		/// </summary>
		public void RemoveSkeletalFiles()
		{
			if (policy.SkeletalFiles.Count == 0)
			{
				return;
			}

			foreach (string skeletalFile in policy.SkeletalFiles)
			{
				try
				{
					System.IO.File.Delete(skeletalFile);
				}
				catch
				{
				}
			}

			policy.SkeletalFiles.Clear();

			DirectoryInfo info = new DirectoryInfo(policy.WorkingDirectory + "\\TempImport");

			if (info.Exists && (info.GetFiles().Length == 0))
			{
				try
				{
					info.Delete(true);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Each path has the WorkingDirectory + "\TempImport\" prefix removed and DocNameByImport
		/// replaced by CurrentDocName; for example, "C:\p\Doc\TempImport\Old_files\a.png" with
		/// Old→New moves to "C:\p\Doc\New_files\a.png", overwriting any existing file.
		/// </summary>
		public void MoveSkeletalFilesToActiveLocation()
		{
			if (policy.SkeletalFiles.Count == 0)
			{
				return;
			}
			
			foreach (string skeletalFile in policy.SkeletalFiles)
			{
				int tempImportStartIndex = skeletalFile.LastIndexOf("\\TempImport");
				string filePathWithoutTempImport = skeletalFile.Remove(tempImportStartIndex, "\\TempImport".Length);
				// Assumes each path starts with WorkingDirectory + "\TempImport\"; the Substring
				// offset is computed from that prefix length.
				string shortName = skeletalFile.Substring(policy.WorkingDirectory.Length + "\\TempImport".Length + 1);
				 filePathWithoutTempImport = System.IO.Path.Combine(policy.WorkingDirectory, shortName.Replace(policy.DocNameByImport, policy.CurrentDocName));
				 Directory.CreateDirectory(Path.GetDirectoryName(filePathWithoutTempImport));

				if (System.IO.File.Exists(filePathWithoutTempImport))
				{
					System.IO.File.Delete(filePathWithoutTempImport);
				}
				System.IO.File.Move(skeletalFile, filePathWithoutTempImport);
			}    
			policy.SkeletalFiles.Clear();
			
			DirectoryInfo info = new DirectoryInfo(policy.WorkingDirectory + "\\TempImport");
			if (info.GetFiles().Length == 0)
			{
				try
				{
					info.Delete(true);
				}
				catch
				{
				}
			}
		}

		public void Dispose()
		{
			if (xliff != null)
			{
				xliff.Close();
			}
		}

		/// <summary>
		/// Reads from the current position to the end, passing every trans-unit to ReadRow; the
		/// using closes the reader on every path, and any exception yields false.
		/// </summary>
		public bool ImportReferenceDocument()
		{
			try
			{
				using (xliff)
				{
					// take any attributes out of the file tag
					policy.ReadFileOpenTag(xliff);

					//read till header tag
					if (xliff.ReadToFollowing("header") == false)
					{
						return false;
					}

					policy.ReadHeader(xliff);

					// ReadToFollowing jumps to the next "trans-unit" start element anywhere after
					// the current node, so nesting depth does not matter.
					while (xliff.ReadToFollowing("trans-unit"))
					{
						policy.ReadRow(xliff);
					}

					policy.FinishFile();

					return true;

				} // using
			}
			catch
			{
				return false;
			}
		} // import reference doc	
	}
}
