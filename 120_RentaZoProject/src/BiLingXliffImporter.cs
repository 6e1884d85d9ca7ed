/*
 * Imports bilingual XLIFF files, plain or packed as .xlz zip archives, into a project by wrapping
 * an inner importer and sharing one import-policy object with it. Constructors open the source and
 * hand it to the inner importer together with the policy, after which Import and the FinishImport
 * calls go to the importer while document-level properties are read back from the policy. Static
 * helpers scan the XLIFF "file" elements without importing, to check or read the language pair and
 * to list contained document names and GUIDs.
 */
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older TranslationDocInfo is out, see 022's csproj)
using System;
using System.Collections.Generic;
using System.Globalization;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System.Xml;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using System.IO;
using System.Text;
using RentaZo.Common.ResFx;
using RentaZo.Project.Dialogs.BiLingImportExport;
using RentaZo.Translation;
using RentaZo.Activator.Common;
using Bridarix.Utils; // LanguageCodeMapper (033)
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	public class BiLingXliffImporter : BilingualImporterSupportsUpdateBase, IDisposable
	{
		/// <summary>
		/// Inner importer that receives the source stream and does the actual work; every instance
		/// member except the policy-backed properties delegates to it.
		/// </summary>
		private BilingXliffImporter importer;

		public BiLingXliffImporter(string filePath, string projDir, IProgressListener progressListener):
			this(filePath, Path.GetExtension(filePath), projDir, progressListener)
		{
		}

        /// <summary>
        /// Field initializers run before constructor bodies, so this policy already exists when the
        /// constructors pass it to the inner importer, and the properties below read the same
        /// instance.
        /// </summary>
        Translation.Exchange.TranslationDocXliffImportPolicy policy = new Translation.Exchange.TranslationDocXliffImportPolicy();

		public BiLingXliffImporter(string filePath, string fileExt, string projDir, IProgressListener progressListener)
		{
			// The encoding is worked out from the extension and file before the stream is opened,
			// because file-based input may not be UTF-8, unlike the stream constructor below.
			Encoding enc = BilingXliffImporter.GetFileEncoding(fileExt, filePath);
            // The .xlz check ignores case through the invariant upper-casing, so ".xlz" and ".Xlz"
            // both mean a compressed package.
            importer = new BilingXliffImporter(policy, new FileStream(filePath, FileMode.Open, FileAccess.Read),
                fileExt.ToUpper(CultureInfo.InvariantCulture) == ".XLZ", projDir, progressListener, enc);
		}

		public BiLingXliffImporter(Stream sourceStream, bool compressed, string projDir, IProgressListener progressListener)
		{
            importer = new BilingXliffImporter(policy, sourceStream, compressed, projDir, progressListener, Encoding.UTF8 /*own files always utf8*/);
		}

        public override bool SkipCurrentDoc
        {
            get { return policy.SkipCurrentDoc; }
        }

        public override Guid DocumentGuid
        {
            get { return policy.DocumentGuid; }
            set { policy.DocumentGuid = value; }
        }

        public List<Guid> DocumentGuidsToSkip
        {
            get { return policy.DocumentGuidsToSkip; }
        }

        public override RentaZoVersion CreatorToolVersion
        {
            get { return policy.CreatorToolVersion; }
        }

		public override void Import()
		{
			importer.Import();
		}

        public override void ImportAsReferenceDocument(out string previewFilesBaseDirectory)
        {
            // Order matters: the document is imported first, then the skeletal file list is
            // cleared, and only then is the preview directory read from the importer.
            Import();
            importer.ClearSkeletalFilesList();
            previewFilesBaseDirectory = importer.PreviewFilesBaseDirectory;
        }

		public override void FinishImportAfterUpdatedDoc()
		{
			importer.RemoveSkeletalFiles();
		}

        public override void FinishImportAfterNewDoc()
        {
            importer.MoveSkeletalFilesToActiveLocation();
        }

        public override bool PreferUpdateDocumentSegmentBySegment
        {
            get { return policy.PreferUpdateDocumentSegmentBySegment; }
        }

		public override bool HasMoreFiles
		{
			get { return importer.HasMoreFiles; }
		}
                
        public override TranslationDocInfo TranslationDocInfo
		{
            // The "as" cast yields null when the policy's document info is some other record type.
            get { return policy.DocumentInfo as TranslationDocInfo; }
        }

		/// <summary>
		/// A reader over the XLIFF document: for an .xlz package, the first entry of the zip
		/// archive, read into memory; otherwise the file itself.
		/// </summary>
		private static XmlTextReader openXliffReader(string filepath, string fileExt)
		{
			// Any extension other than .xlz, case-insensitively, is read directly as an XML file.
			if (fileExt.ToUpper(CultureInfo.InvariantCulture) != ".XLZ")
				return new XmlTextReader(new StreamReader(filepath));
			using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zis =
				new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new FileStream(filepath, FileMode.Open, FileAccess.Read)))
			{
				// Only the first zip entry is read, so a package is expected to hold the XLIFF
				// document first.
				zis.GetNextEntry();
				MemoryStream stream = new MemoryStream();
				byte[] buf = new byte[65536];
				while (true)
				{
					int bytesNum = zis.Read(buf, 0, buf.Length);
					if (bytesNum <= 0)
						break;
					stream.Write(buf, 0, bytesNum);
				}
				// The whole entry is buffered in memory, so the reader stays usable after the
				// using block disposes the zip stream; the position is rewound to 0 so reading
				// starts at the beginning.
				stream.Position = 0;
				return new XmlTextReader(stream);
			}
		}

		/// <summary>
		/// Returns true only if every "file" element carries both language attributes with values
		/// equal, ordinally, to the lowercased non-ISO codes of the given languages; a missing
		/// attribute, a mismatch or any read error returns false.
		/// </summary>
		public static bool VerifyLanguage(string filepath, string fileExt, string sourceLangShorName, string targetLangShortName)
		{
			string s = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(sourceLangShorName).ToLower(CultureInfo.InvariantCulture);
			string t = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(targetLangShortName).ToLower(CultureInfo.InvariantCulture);
			XmlTextReader xtr = null;
			try
			{
				xtr = openXliffReader(filepath, fileExt);
				// No external resolver is set, so DTDs and entities are not fetched while
				// scanning.
				xtr.XmlResolver = null;
				while (!xtr.EOF)
				{
					xtr.Read();
					switch(xtr.Name)
					{
						case "file":
							// End tags also have the name "file", so they are skipped here.
							if(xtr.NodeType != XmlNodeType.EndElement)
							{
								if(!xtr.MoveToAttribute("source-language"))
								{
									return false;
								}
								if(xtr.Value != s)
								{
									return false;
								}
								if(!xtr.MoveToAttribute("target-language"))
								{
									return false;
								}
								if(xtr.Value != t)
								{
									return false;
								}
							}
							break;
					}
				}
			}
			catch
			{
				return false;
			}
			finally
			{
				if (xtr != null) xtr.Close();
			}
			return true;
		}

		/// <summary>
		/// Scans every "file" element and keeps the last seen values of each language attribute,
		/// then maps them back to ISO codes; read errors or a file lacking either attribute return
		/// null.
		/// </summary>
		public static LanguagePair GetLanguagePair(string filepath, string fileExt)
		{
			string s = null;
			string t = null;
			XmlTextReader xtr = null;
			try
			{
				xtr = openXliffReader(filepath, fileExt);
				xtr.XmlResolver = null;
				while (!xtr.EOF)
				{
					xtr.Read();
					switch (xtr.Name)
					{
						case "file":
							if (xtr.NodeType != XmlNodeType.EndElement)
							{
								if (xtr.MoveToAttribute("source-language"))
								{
									s = xtr.Value;
								}
								if (xtr.MoveToAttribute("target-language"))
								{
									t = xtr.Value;
								}
							}
							break;
					}
				}
			}
			catch
			{
				return null;
			}
			finally
			{
				if (xtr != null) xtr.Close();
			}
			if (s == null || t == null)
				return null;
			return new LanguagePair(new Language(LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(s)),
									new Language(LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(t)));
		}

		/// <summary>
		/// Collects the "original" attribute of each "file" element without its directory and
		/// extension, e.g. "docs/a.docx" gives "a"; unlike the language helpers, read errors are
		/// not caught here.
		/// </summary>
		public static List<string> GetContainedDocNames(string filepath, string fileExt)
		{
			List<string> docNames = new List<string>();
			XmlTextReader xmlReader = null;
			xmlReader = openXliffReader(filepath, fileExt);
			xmlReader.XmlResolver = null;
			using (xmlReader)
			{
				while (!xmlReader.EOF)
				{
					xmlReader.Read();
					switch (xmlReader.Name)
					{
						case "file":
							if (xmlReader.NodeType == XmlNodeType.Element)
							{
								if (xmlReader.MoveToAttribute("original"))
								{
									docNames.Add(Path.GetFileNameWithoutExtension(xmlReader.Value));
								}
							}
							break;
					}
				}
				xmlReader.Close();
			}
			return docNames;
		}

        /// <summary>
        /// Iterates over "file" elements, and reads the "original" attribute as name (as in GetContainedDocNames), and "id" as a filename, from which the GUID part is extracted.
        /// An "id" attribute in the MQXliff namespace takes precedence over the plain one.
        /// If the id attribute is not found on a certain file element, the GUID will be empty.
        /// For example, if the id attribute is "edbbb3c9-f791-406a-b1aa-9a4e06e68c56.mqxliff", the GUID part "edbbb3c9-f791-406a-b1aa-9a4e06e68c56" is extracted, converted into a GUID and added to the list of results.
        /// </summary>
        public static List<KeyValuePair<Guid, string>> GetContainedDocGuidsAndNames(string filepath, string fileExt)
		{
			List<KeyValuePair<Guid, string>> docNamesAndGuids = new List<KeyValuePair<Guid, string>>();
			XmlTextReader xmlReader = null;
			xmlReader = openXliffReader(filepath, fileExt);
			xmlReader.XmlResolver = null;
			using (xmlReader)
			{
				while (!xmlReader.EOF)
				{
					xmlReader.Read();
					if (xmlReader.Name == "file" && xmlReader.NodeType == XmlNodeType.Element)
					{
						Guid guidForThisDoc = Guid.Empty;
						string name = String.Empty;
						if (xmlReader.MoveToAttribute("original"))
						{
							name = Path.GetFileNameWithoutExtension(xmlReader.Value);
						}
						if (xmlReader.MoveToAttribute("id"))
						{
							// A value whose name without extension is not a GUID string makes the
							// Guid constructor throw FormatException, which leaves this method.
							guidForThisDoc = new Guid(Path.GetFileNameWithoutExtension(xmlReader.Value));
						}
						if (xmlReader.MoveToAttribute("id", "MQXliff"))
						{
							guidForThisDoc = new Guid(Path.GetFileNameWithoutExtension(xmlReader.Value));
						}
						// Elements without an "original" attribute are left out even if they have
						// an id.
						if (name != String.Empty)
						{
							docNamesAndGuids.Add(new KeyValuePair<Guid, string> (guidForThisDoc, name));
						}
					}
				}
				xmlReader.Close();
			}
			return docNamesAndGuids;
		}

        public override void Dispose()
        {
            // Disposal is handed to the inner importer, which was given the source stream.
            importer.Dispose();
        }
    }
}
