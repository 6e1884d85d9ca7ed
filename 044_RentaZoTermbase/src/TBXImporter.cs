/*
 * Imports a TBX termbase, together with its XCS constraint specification, into a newly created
 * termbase through a fixed sequence of steps started by the static Import method. First it unpacks
 * an optional zip and locates, extracts or copies the XCS. It then validates both files against
 * local DTDs and reads the XCS language codes and data-category specs. After that it walks the TBX
 * body twice with the same reader methods: a check pass (readContent false) fills the per-level
 * meta definitions, logs warnings and records element positions to skip; a content pass
 * (readContent true) builds entries and hands them to an import handler. Between the passes
 * createTB registers languages and definitions through the caller's delegate, so the steps must
 * run in the order import calls them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Security;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
using ICSharpCode.SharpZipLib.Zip;
// The entry model is 032's current one (TBEntryEx and the rest are its older copies' names).
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Import creates a fresh instance for every call, so all collections and warning counters
	/// below start empty or zero for each run and are shared by the steps of that run only.
	/// </summary>
	public class TBXImporter
	{
		/// <summary>
		/// Name of the default XCS that is copied from the common application data folder when the
		/// TBX gives no XCS, or names this file by a non-file URI; it is compared against a
		/// lowercased file name.
		/// </summary>
		protected const string defaultXCSFileName = "tbxxcsv02.xcs";
		/// <summary>
		/// Appended to a picklist meta name to build its companion free-text field, for example
		/// "Status" gives "Status (Text)"; picklist values outside the XCS list are imported there
		/// when that field exists as a string spec at the same level.
		/// </summary>
		private const string extensionFieldSuffix = " (Text)";
		/// <summary>
		/// Elements with these names are skipped whole, with their children, at entry, language and
		/// term level in both passes.
		/// </summary>
		private List<string> skippedMetaNames = new List<string> { "transacGrp", "note" };
		/// <summary>
		/// readDatCats casts an element's index in this list to MetaDefinitionType, so reordering
		/// the list changes the definition type every spec receives.
		/// </summary>
		private List<string> metaDefSpecNames = new List<string> { "adminNoteSpec", "adminSpec", "descripNoteSpec", "descripSpec", "hiSpec", "refSpec", "termCompListSpec", "termNoteSpec", "transacNoteSpec", "transacSpec", "xrefSpec" };
		/// <summary>
		/// Elements carrying a single value; checkSimpleMeta validates them in the check pass and
		/// readSimpleMeta applies them in the content pass.
		/// </summary>
		private List<string> simpleMetaNames = new List<string> { "termNote", "descrip", "descripNote", "admin", "adminNote", "ref", "xref" };
		/// <summary>
		/// Container elements whose children are walked recursively; each nesting step raises the
		/// depth used by checkSimpleMeta to settle name collisions.
		/// </summary>
		private List<string> groupMetaNames = new List<string> { "descripGrp", "termNoteGrp", "adminGrp" };

		/// <summary>
		/// Description of the termbase being created; createTB adds the languages to it, and it is
		/// handed to the delegate and to the import handler.
		/// </summary>
		protected TBGlobalInfo globalInfo;
		/// <summary>
		/// Only the first path is read; its directory is the working directory that every lookup
		/// searches and that removeFiles deletes.
		/// </summary>
		protected List<string> filePaths;
		protected TBXImportOptions options;
		protected JobInfo jobInfo;
		/// <summary>
		/// Called once, from createTB, to create the termbase with the collected definitions.
		/// </summary>
		protected CreateTBDelegate createDelegate;
		/// <summary>
		/// Only set while importTBX runs; readBody and readEntry use it only when readContent is
		/// true.
		/// </summary>
		protected ITBImportHandler importHandler;

		/// <summary>
		/// Set by setGlobalMaxProgress and used to size the progress ranges of the later steps.
		/// </summary>
		protected int entryCountInTbx;
		protected int defCountInXCS;

		protected string tbxFilePath;
		protected string xcsFilePath;

		/// <summary>
		/// Lowercased language codes read from the XCS; when the XCS lists none, the check pass
		/// appends every code it meets in the TBX.
		/// </summary>
		protected List<string> langCodes;
		protected bool addTBXLanguages;
		/// <summary>
		/// Keyed by the full XCS spec name, including any type prefix and "_mmq_" scope suffix,
		/// exactly as it must appear in a TBX type attribute.
		/// </summary>
		protected Dictionary<string, XCSMetaDefinition> xcsMetaDefinitions;

		/// <summary>
		/// Built-in definitions chosen by checkBuiltInMetas; they form the base of the definition
		/// set passed to the delegate.
		/// </summary>
		protected List<TBMetaDefinition> builtInMetaDefinitions;
		/// <summary>
		/// Keyed by meta name with type prefix and scope suffix removed; the check pass fills these
		/// three maps and the content pass looks values up by the same key.
		/// </summary>
		protected Dictionary<string, MetaDefinition> entryLevelTBMetaDefinitions;
		protected Dictionary<string, MetaDefinition> langLevelTBMetaDefinitions;
		protected Dictionary<string, MetaDefinition> termLevelTBMetaDefinitions;
		/// <summary>
		/// Maps a TBX meta name to the name it takes in the termbase: Name plus "_2" after a type
		/// clash with a built-in, or the built-in's spelling when the names differ only in case.
		/// </summary>
		protected Dictionary<string, string> metaNameMappings;

		/// <summary>
		/// Entries have the form "Name#Scope"; createTB adds no custom definition for a mapped name
		/// found here, so its values fill the built-in field instead.
		/// </summary>
		protected List<string> builtInMetaNames;
		protected List<string> caseSenseMetaNames;
		protected List<string> partialMatchMetaNames;

		/// <summary>
		/// Positions, as "line#column", of simple meta elements the check pass rejected;
		/// readSimpleMeta skips any element starting at a listed position, which depends on both
		/// passes reading the same unchanged file.
		/// </summary>
		protected List<string> elementPositionsToSkip;

		/// <summary>
		/// Each counter grows together with one logged warning; importTBX prints a summary line for
		/// every counter above zero.
		/// </summary>
		protected int xcsDTDErrorCount;
		protected int tbxDTDErrorCount;
		protected int builtInMetaNameCollisionCount;
		protected int missingLanguageCount;
		protected int metaNameCollisionCount;
		protected int missingXCSDefinitionCount;
		protected int differentXCSDefCount;
		protected int missingImageFileCount;
		protected int missingTargetAttributeCount;
		protected int invalidFloatFormatCount;
		protected int invalidIntegerVectorFormatCount;
		protected int invalidIntegerFormatCount;
		protected int invalidBoolFormatCount;
		protected int invalidDateFormatCount;
		protected int undefinedPicklistValueCount;
		protected int invalidPicklistValueImportedAsStringCount;
		protected int missingDescripLevelCount;

		/// <summary>
		/// Receives the termbase description, the collected definitions and null for the
		/// permissions and initial custom values; the returned Guid is not used here.
		/// </summary>
		public delegate Guid CreateTBDelegate(TBGlobalInfo tbinfo, IObjectPermissionDetailsCollection permissionsToRestore, TBMetaDefinitionData metaDefinitions, TBMetaData initialTBCustomMetaValues);

		/// <summary>
		/// Entry point: builds an importer with empty collections and runs every step; a
		/// TBXImportFailedException or any other exception from a step reaches the caller.
		/// </summary>
		public static void Import(TBGlobalInfo globalInfo, List<string> filePaths, TBXImportOptions options, JobInfo jobInfo, CreateTBDelegate createDelegate)
		{
			new TBXImporter
			{
				globalInfo = globalInfo,
				filePaths = filePaths,
				options = options,
				jobInfo = jobInfo,
				createDelegate = createDelegate,

				builtInMetaDefinitions = new List<TBMetaDefinition>(),
				entryLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>(),
				langLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>(),
				termLevelTBMetaDefinitions = new Dictionary<string, MetaDefinition>(),
				metaNameMappings = new Dictionary<string, string>(),

				builtInMetaNames = new List<string>(),
				caseSenseMetaNames = new List<string>(),
				partialMatchMetaNames = new List<string>(),

				elementPositionsToSkip = new List<string>()
			}.import();
		}

		protected void import()
		{
			// Finds the TBX and the XCS and copies the DTDs, which every later step reads.
			prepareNecessaryFiles();

			// Validation problems only count as warnings; malformed XML still throws from the
			// reader and ends the import.
			checkDTD();

			// Must precede readXCSContent and checkTBX, which take their progress ranges from the
			// counts set here.
			setGlobalMaxProgress();

			readXCSContent();

			// Needs the XCS specs and language codes from readXCSContent.
			checkTBX();

			// Needs the definitions and name mappings that the check pass and checkBuiltInMetas
			// collected.
			createTB();

			// Needs the created termbase and the skip positions recorded by checkTBX.
			importTBX();

			// Only reached when every step succeeded; after an exception the working directory
			// stays in place.
			removeFiles();
		}

		protected void prepareNecessaryFiles()
		{
			// All files are expected in this one directory; the zip, if any, is unpacked into it.
			string dirPath = Path.GetDirectoryName(filePaths[0]);

			// A single file with a .zip extension (any case) is unpacked and then deleted; any
			// other input is used as it lies in the directory.
			if (filePaths.Count == 1 && string.Equals(Path.GetExtension(filePaths[0]), ".zip", StringComparison.InvariantCultureIgnoreCase))
			{
				ZipInputStream inputStream = null;

				try
				{
					inputStream = new ZipInputStream(File.OpenRead(filePaths[0]));
					// The root is made absolute and given a trailing separator, so the prefix test
					// below cannot accept a sibling such as "work2" for a root "work".
					string extractRoot = Path.GetFullPath(string.IsNullOrEmpty(dirPath) ? "." : dirPath);
					if (!extractRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						extractRoot += Path.DirectorySeparatorChar;
					}
					ZipEntry entry;
					while ((entry = inputStream.GetNextEntry()) != null)
					{
						string filePath = Path.GetFullPath(Path.Combine(extractRoot, entry.Name));
						// An entry whose combined path, such as "../x.tbx", resolves outside the
						// root ends the import as InvalidZIP before anything is written.
						if (!filePath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
						{
							throw new TBXImportFailedException(TBXImportResultType.InvalidZIP.ToString());
						}

						if (!Directory.Exists(Path.GetDirectoryName(filePath)))
						{
							Directory.CreateDirectory(Path.GetDirectoryName(filePath));
						}

						// Names ending in "/" are directory entries; only their folder, made
						// above, is needed.
						if (!entry.Name.EndsWith("/"))
						{
							using (FileStream outputStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
							{
								byte[] buffer = new byte[65536];
								int bufferSize = 0;
								while ((bufferSize = inputStream.Read(buffer, 0, buffer.Length)) > 0)
								{
									outputStream.Write(buffer, 0, bufferSize);
								}
								outputStream.Close();
							}
						}
					}
				}
				catch (Exception)
				{
					 // Every failure while unpacking, including the outside-root rejection above,
					 // surfaces as InvalidZIP.
					 throw new TBXImportFailedException(TBXImportResultType.InvalidZIP.ToString());
				}
				finally
				{
					inputStream.Close();
				}

				File.Delete(filePaths[0]);

				// Only files directly in the directory count, after the zip itself was deleted, so
				// a TBX alone or a TBX with its XCS passes while three files fail.
				int fileCount = Directory.GetFiles(dirPath).Length;
				if (fileCount < 1 || fileCount > 2)
				{
					throw new TBXImportFailedException(TBXImportResultType.InvalidZIP.ToString());
				}
			}

			// Exactly one .tbx must be present, whether or not the input was a zip.
			int tbxFilesCount = Directory.GetFiles(dirPath, "*.tbx").Length;

			if (tbxFilesCount == 0)
			{
				throw new TBXImportFailedException(TBXImportResultType.MissingTBX.ToString());
			}
			if (tbxFilesCount > 1)
			{
				throw new TBXImportFailedException(TBXImportResultType.InvalidZIP.ToString());
			}

			tbxFilePath = Directory.GetFiles(dirPath, "*.tbx")[0];

			// Collects an XCS embedded in the TBX header, if there is one, so it can be written
			// out as a separate file.
			StringBuilder xcsCodeSnippetBuilder = new StringBuilder();

			string xcsURIInTBX = string.Empty;
			int startLineIndex = 0;
			int startCharIndex = 0;
			int endLineIndex = 0;
			int endCharIndex = 0;

			using (StreamReader sr = new StreamReader(tbxFilePath, Encoding.UTF8))
			{
				string currentLine = string.Empty;
				int lineIndex = 0;
				bool xcsTagFound = false;
				// Scans line by line until the first XCSURI paragraph, the end of an embedded XCS,
				// or the end of the header, whichever comes first; the tags are matched
				// case-insensitively through ToLower.
				while ((currentLine = sr.ReadLine()) != null)
				{
					if (!xcsTagFound)
					{
						if (currentLine.ToLower().Contains("<p type=\"xcsuri\">"))
						{
							// The URI must sit on one line: it is the text between the opening tag
							// and the next "</p>".
							xcsURIInTBX = currentLine.Substring(currentLine.IndexOf("<p type=\"XCSURI\">", StringComparison.InvariantCultureIgnoreCase) + "<p type=\"XCSURI\">".Length);
							xcsURIInTBX = xcsURIInTBX.Substring(0, xcsURIInTBX.IndexOf("</p>", StringComparison.InvariantCultureIgnoreCase));
							break;
						}
						else if (currentLine.ToLower().Contains("<p type=\"xcscontent\">"))
						{
							// Remembers the line and the column where the XCS content paragraph
							// starts, so the rewrite below can cut the embedded block out of
							// exactly that place.
							xcsTagFound = true;
							startLineIndex = lineIndex;
							startCharIndex = currentLine.IndexOf("<p type=\"xcscontent\">", StringComparison.InvariantCultureIgnoreCase);
							xcsCodeSnippetBuilder.AppendLine(currentLine.Substring(startCharIndex + "<p type=\"xcscontent\">".Length));
						}
					}
					else if (xcsTagFound)
					{
						// Content lines are copied until the line holding "</TBXXCS>", which is
						// cut just after that closing tag.
						if (currentLine.ToLower().Contains("</tbxxcs>"))
						{
							endLineIndex = lineIndex;
							endCharIndex = currentLine.IndexOf("</tbxxcs>", StringComparison.InvariantCultureIgnoreCase) + "</tbxxcs>".Length;
							xcsCodeSnippetBuilder.AppendLine(currentLine.Substring(0, endCharIndex));
							break;
						}
						else
						{
							xcsCodeSnippetBuilder.AppendLine(currentLine);
						}
					}

					// XCS references that appear after the header are not searched for.
					if (currentLine.ToLower().Contains("</martifheader>"))
					{
						break;
					}

					lineIndex++;
				}
			}

            // An embedded XCS is saved beside the TBX under its base name, for example "terms.tbx"
            // gives "terms.xcs", and the TBX is rewritten so that later readers see a reference to
            // that file instead.
            if (xcsCodeSnippetBuilder.ToString() != string.Empty)
            {
				xcsFilePath = Path.Combine(dirPath, Path.Combine(dirPath, Path.GetFileNameWithoutExtension(tbxFilePath) + ".xcs"));
				using (StreamWriter sw = new StreamWriter(xcsFilePath, false, Encoding.UTF8))
				{
					sw.Write(xcsCodeSnippetBuilder.ToString().Trim());
				}

				// Lines before the start and after the end are copied; the start line keeps its
				// text before the tag and gets an XCSURI paragraph, and the end line keeps what
				// follows "</TBXXCS>", including the paragraph's closing tag.
				string newTbxFile = Path.Combine(dirPath, Path.GetFileNameWithoutExtension(tbxFilePath) + "tmp.tbx");
				using (StreamReader sr = new StreamReader(tbxFilePath, Encoding.UTF8))
				{
					using (StreamWriter sw = new StreamWriter(newTbxFile, false, Encoding.UTF8))
					{
						string currentLine = string.Empty;
						int lineIndex = 0;
						while ((currentLine = sr.ReadLine()) != null)
						{
							if (lineIndex == startLineIndex)
							{
								sw.Write(currentLine.Substring(0, startCharIndex));
								sw.Write("<p type=\"XCSURI\">" + Path.GetFileName(xcsFilePath));
							}
							else if (lineIndex == endLineIndex)
							{
								sw.WriteLine(currentLine.Substring(endCharIndex));
							}
							else if (lineIndex < startLineIndex || lineIndex > endLineIndex)
							{
								sw.WriteLine(currentLine);
							}
							lineIndex++;
						}
					}
				}
				// The rewritten copy overwrites the original TBX, so both passes and the DTD check
				// read the version with the reference.
				File.Copy(newTbxFile, tbxFilePath, true);
			}
			else if (xcsURIInTBX != string.Empty)
			{
				Uri uri = null;
				
				// The reference is first tried as an absolute URI and then as a path relative to
				// the working directory; if neither parses, the import fails as
				// InvalidXCSReference.
				try
				{
					uri = new Uri(xcsURIInTBX);
				}
				catch (UriFormatException)
				{
					try
					{
						uri = new Uri(Path.Combine(dirPath, xcsURIInTBX));
					}
					catch (UriFormatException)
					{
						throw new TBXImportFailedException(TBXImportResultType.InvalidXCSReference.ToString());
					}
				}

				// A file reference must resolve inside the working directory and must exist there.
				if (uri.IsFile)
				{
					string xcsRoot = Path.GetFullPath(dirPath);
					if (!xcsRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						xcsRoot += Path.DirectorySeparatorChar;
					}
					if (!Path.GetFullPath(uri.LocalPath).StartsWith(xcsRoot, StringComparison.OrdinalIgnoreCase))
					{
						throw new TBXImportFailedException(TBXImportResultType.InvalidXCSReference.ToString());
					}
					if (!File.Exists(uri.LocalPath))
					{
						throw new TBXImportFailedException(TBXImportResultType.MissingXCS.ToString());
					}
					xcsFilePath = uri.LocalPath;
				}
				else
				{
					// A non-file URI is accepted only when its last segment is the default XCS
					// name; the locally installed copy is used and nothing is downloaded.
					if (!Path.GetFileName(uri.LocalPath).ToLower().Equals(defaultXCSFileName))
					{
						throw new TBXImportFailedException(TBXImportResultType.InvalidXCSReference.ToString());
					}
					xcsFilePath = Path.Combine(dirPath, defaultXCSFileName);
					File.Copy(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm\\TBXXCSV02.xcs"), xcsFilePath);
				}
			}
			else
			{
				// Without any XCS reference the installed default XCS is used.
				xcsFilePath = Path.Combine(dirPath, defaultXCSFileName);
				File.Copy(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm\\TBXXCSV02.xcs"), xcsFilePath);
			}

			// The DTDs are copied next to the files so that their references resolve inside the
			// directory LocalFileResolver allows; File.Copy without overwrite throws if a file of
			// that name already exists there.
			File.Copy(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm\\TBXcoreStructV02.dtd"), Path.Combine(dirPath, "TBXcoreStructV02.dtd"));
			File.Copy(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "qTerm\\tbxxcsdtd.dtd"), Path.Combine(dirPath, "tbxxcsdtd.dtd"));
		}
		
		/// <summary>
		/// Sets the overall progress maximum to the XCS definition count plus six units per TBX
		/// entry, because the check pass adds one per entry and the content pass five; for example
		/// 10 definitions and 100 entries give 610.
		/// </summary>
		protected void setGlobalMaxProgress()
		{
			//Get the count of def nodes in XCS
			XPathDocument doc = new XPathDocument(xcsFilePath);
			XPathNavigator nav = doc.CreateNavigator();
			// Every child of languages or datCatSet counts, matching the one unit readLanguages
			// and readDatCats add per langInfo and per spec.
			XPathExpression expr = nav.Compile("/TBXXCS/languages/* | /TBXXCS/datCatSet/*");
			XPathNodeIterator iterator = nav.Select(expr);
			defCountInXCS = 0;
            while (iterator.MoveNext())
			{
				defCountInXCS++;
			}

			//Get the count of termEntry nodes in TBX
			doc = new XPathDocument(tbxFilePath);
			nav = doc.CreateNavigator();
			expr = nav.Compile("/martif/text/body/termEntry");
			iterator = nav.Select(expr);
			entryCountInTbx = 0;
			while (iterator.MoveNext())
			{
				entryCountInTbx++;
			}

			jobInfo.MaxGlobalProgress = defCountInXCS + 6 * entryCountInTbx;
		}

		/// <summary>
		/// Reads both files to the end with DTD validation; each violation is counted and logged by
		/// the handlers below rather than thrown.
		/// </summary>
		protected void checkDTD()
		{
			// Root with a single trailing separator, used by LocalFileResolver for its prefix
			// test.
			string resolverRoot = Path.GetFullPath(Path.GetDirectoryName(tbxFilePath)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.DTD;
			settings.ProhibitDtd = false;
			settings.XmlResolver = new LocalFileResolver(resolverRoot);
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(xcsSettings_ValidationEventHandler);

			using (XmlReader reader = XmlReader.Create(xcsFilePath, settings))
			{
				while (reader.Read());
			}

			settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.DTD;
			settings.ProhibitDtd = false;
			settings.XmlResolver = new LocalFileResolver(resolverRoot);
			settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(tbxSettings_ValidationEventHandler);

			using (XmlReader reader = XmlReader.Create(tbxFilePath, settings))
			{
                while (reader.Read());
			}
		}
        
		/// <summary>
		/// Logs the line, column and message of one XCS validation problem and counts it.
		/// </summary>
		protected void xcsSettings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			xcsDTDErrorCount++;
			jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.XCSDTDError"), e.Exception.LineNumber, e.Exception.LinePosition, e.Message));
		}

		/// <summary>
		/// Same as the XCS handler, for problems in the TBX.
		/// </summary>
		protected void tbxSettings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			tbxDTDErrorCount++;
			jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.TBXDTDError"), e.Exception.LineNumber, e.Exception.LinePosition, e.Message));
		}

		/// <summary>
		/// Fills langCodes and xcsMetaDefinitions in one forward read of the XCS, advancing
		/// progress by one per language and per spec.
		/// </summary>
		protected void readXCSContent()
		{
			jobInfo.MaxProgress = defCountInXCS;
			jobInfo.CurrentProgress = 0;

			langCodes = new List<string>();
			xcsMetaDefinitions = new Dictionary<string, XCSMetaDefinition>();
			using (XmlTextReader reader = new XmlTextReader(xcsFilePath))
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name.Equals("languages"))
						{
							readLanguages(reader);
						}
						else if (reader.Name.Equals("datCatSet"))
						{
							readDatCats(reader);
						}
					}
				}
			}

			// With no languages declared in the XCS, the check pass adopts every TBX language
			// instead of rejecting it.
			if (langCodes.Count == 0)
			{
				addTBXLanguages = true;
			}
		}

		/// <summary>
		/// Reads until the end of languages; for each langInfo it moves to its langCode, stores the
		/// lowercased text if it is not empty, and then moves on to the end of that langInfo.
		/// </summary>
		protected void readLanguages(XmlTextReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("languages"))
				{
					return;
				}

				if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("langInfo"))
				{
					while (reader.NodeType != XmlNodeType.Element || !reader.Name.Equals("langCode"))
					{
						reader.Read();
					}

					string langCode = reader.ReadInnerXml().ToLower();
					if (!string.IsNullOrEmpty(langCode))
					{
						langCodes.Add(langCode);
					}
					jobInfo.CurrentProgress += 1;
					jobInfo.CurrentGlobalProgress += 1;

					while (reader.NodeType != XmlNodeType.EndElement || !reader.Name.Equals("langInfo"))
					{
						reader.Read();
					}
				}
			}
		}

		/// <summary>
		/// Reads every spec element inside datCatSet into an XCSMetaDefinition keyed by its name
		/// attribute; a name given twice makes Dictionary.Add throw and ends the import.
		/// </summary>
		protected void readDatCats(XmlTextReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("datCatSet"))
				{
					return;
				}

				if (reader.NodeType == XmlNodeType.Element && metaDefSpecNames.Contains(reader.Name))
				{
					string metaName = null;
					MetaDefinitionType metaDefType;
					MetaValueType metaValueType;

					MetaValueLevel? metaLevel = null;
					List<string> metaValues = null;

					metaName = reader.GetAttribute("name");
					// The spec element's position in metaDefSpecNames becomes its definition type.
					metaDefType = (MetaDefinitionType)metaDefSpecNames.IndexOf(reader.Name);

					// The value type comes from the name prefix, for example "xDate_Created" gives
					// Date; names without a known prefix start out as String.
					metaValueType = MetaValueType.String;

					if (metaName.StartsWith("xDate_"))
					{
						metaValueType = MetaValueType.Date;
					}
					else if (metaName.StartsWith("xBool_"))
					{
						metaValueType = MetaValueType.Bool;
					}
					else if (metaName.StartsWith("xInteger_"))
					{
						metaValueType = MetaValueType.Integer;
					}
					else if (metaName.StartsWith("xIntegerVector_"))
					{
						metaValueType = MetaValueType.IntegerVector;
					}
					else if (metaName.StartsWith("xFloat_"))
					{
						metaValueType = MetaValueType.Float;
					}
					else if (metaName.StartsWith("xImage_"))
					{
						metaValueType = MetaValueType.Image;
					}
					
					// Only names without a type prefix can be picklists, and only when their
					// contents element has datatype "picklist".
					if (metaValueType == MetaValueType.String)
					{
						while (reader.NodeType != XmlNodeType.Element || !reader.Name.Equals("contents"))
						{
							reader.Read();
						}

						string datatype = reader.GetAttribute("datatype");
						if (datatype != null && datatype.Equals("picklist"))
						{
							// Picklist values are separated by spaces and duplicates are dropped,
							// so "noun verb noun" gives [noun, verb]; a value cannot itself
							// contain a space.
							string values = reader.ReadInnerXml();
							metaValues = new List<string>();
							foreach (string value in values.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
							{
								string t = value.Trim();
								if (!metaValues.Contains(t))
								{
									metaValues.Add(t);
								}
							}
							
							// Names beginning with "xMultiplePicklist" allow several values per
							// element, all others one.
							if (!metaName.StartsWith("xMultiplePicklist"))
							{
								metaValueType = MetaValueType.SinglePicklist;
							}
							else
							{
								metaValueType = MetaValueType.MultiplePicklist;
							}
						}
					}

					// Only descrip specs carry levels; their lowercased level names become a flag
					// union, so "termEntry term" gives EntryLevel | TermLevel, while other spec
					// types keep a null level.
					if (metaDefType == MetaDefinitionType.Descrip)
					{
						while (reader.NodeType != XmlNodeType.Element || !reader.Name.Equals("levels"))
						{
							reader.Read();
						}

						string levels = reader.ReadInnerXml();
						List<string> tmp = new List<string>();
						foreach (string level in levels.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
						{
							tmp.Add(level.Trim().ToLower());
						}

						if (tmp.Contains("termentry"))
						{
							metaLevel = metaLevel.HasValue ? metaLevel | MetaValueLevel.EntryLevel : MetaValueLevel.EntryLevel;
						}
						if (tmp.Contains("langset"))
						{
							metaLevel = metaLevel.HasValue ? metaLevel | MetaValueLevel.LanguageLevel : MetaValueLevel.LanguageLevel;
						}
						if (tmp.Contains("term"))
						{
							metaLevel = metaLevel.HasValue ? metaLevel | MetaValueLevel.TermLevel : MetaValueLevel.TermLevel;
						}
					}

					// IndexInXCS is the count of specs read before this one, so specs are numbered
					// 0, 1, 2 in file order.
					XCSMetaDefinition xmd = new XCSMetaDefinition(metaName, metaDefType, metaValueType, metaLevel, metaValues, xcsMetaDefinitions.Count);
					xcsMetaDefinitions.Add(metaName, xmd);

					jobInfo.CurrentProgress += 1;
					jobInfo.CurrentGlobalProgress += 1;

					// Advances to the end element of the spec before looking for the next one.
					while (reader.NodeType != XmlNodeType.EndElement || !metaDefSpecNames.Contains(reader.Name))
					{
						reader.Read();
					}
				}
			}
		}

		/// <summary>
		/// Check pass: walks the body with readContent false, then compares the collected
		/// definitions with the built-in ones.
		/// </summary>
		protected void checkTBX()
		{
			jobInfo.MaxProgress = entryCountInTbx;
			jobInfo.CurrentProgress = 0;

			using (XmlTextReader reader = new XmlTextReader(tbxFilePath))
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("body"))
					{
						readBody(reader, false);
						break;
					}
				}
			}

			checkBuiltInMetas();
		}

		/// <summary>
		/// Hands every termEntry to readEntry; at the end of the body the content pass commits the
		/// import handler.
		/// </summary>
		protected void readBody(XmlTextReader reader, bool readContent)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("body"))
				{
					if (readContent)
					{
						importHandler.Commit();
					}
					return;
				}

				if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("termEntry"))
				{
					readEntry(reader, readContent);
				}
			}
		}

		/// <summary>
		/// Entry-level metas are read first; readEntryLevelMetas returns positioned on the first
		/// langSet, which this loop then handles before it reads further.
		/// </summary>
		protected void readEntry(XmlTextReader reader, bool readContent)
		{
			TBEntryEx entry = new TBEntryEx();

			readEntryLevelMetas(reader, entry, readContent);

			do
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("termEntry"))
				{
					if (readContent)
					{
						// Entries with no modifier of their own take the author information of the
						// termbase.
						if (string.IsNullOrEmpty(entry.Modifier))
						{
							entry.Modifier = globalInfo.AuthorInfo;
						}
						importHandler.AddEntry(entry);
						// Five units per entry in the content pass and one in the check pass,
						// matching the factor set in setGlobalMaxProgress.
						jobInfo.CurrentProgress += 5;
						jobInfo.CurrentGlobalProgress += 5;
					}
					else
					{
						jobInfo.CurrentProgress += 1;
						jobInfo.CurrentGlobalProgress += 1;
					}
					return;
				}
				if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("langSet"))
				{
					readLang(reader, entry, readContent);
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Reads one langSet into the entry; a second langSet whose code maps to the same ISO code
		/// adds its terms to the existing item and does not read its language-level metas again.
		/// </summary>
		protected void readLang(XmlTextReader reader, TBEntryEx entry, bool readContent)
		{
			string lang = reader.GetAttribute("xml:lang");
			string isoLang = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(lang);
			TBItemEx item = entry.Languages.ContainsStrict(isoLang) ? entry.Languages[isoLang] : new TBItemEx(isoLang);

			// Codes are compared lowercased against langCodes; an unknown code is adopted when the
			// XCS listed no languages, otherwise the check pass logs it and skips the whole
			// langSet.
			if (!langCodes.Contains(lang.ToLower()))
			{
				if (addTBXLanguages)
				{
					langCodes.Add(lang.ToLower());
				}
				else
				{
					if (!readContent)
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MissingLanguage"), reader.LineNumber, reader.LinePosition, lang));
						missingLanguageCount++;
						reader.Skip();
					}
					return;
				}
			}

			if (!entry.Languages.ContainsStrict(isoLang))
			{
				readLangLevelMetas(reader, item, readContent);
			}

			do
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("langSet"))
				{
					// A language joins the entry only once and only if it has at least one term,
					// so a langSet without terms is dropped.
					if (readContent && !entry.Languages.ContainsStrict(isoLang) && item.Terms.Count > 0)
					{
						entry.Languages.Add(item);
					}
					return;
				}
                if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("tig") || reader.Name.Equals("ntig"))
					{
						readTerm(reader, item, readContent);
					}
				}
			} while (reader.Read());
		}

		/// <summary>
		/// Finds the term element; the content pass takes its unescaped text, while the check pass
		/// reads on to the term's end tag. The term-level metas that follow are read up to the end
		/// of the tig or ntig.
		/// </summary>
		protected void readTerm(XmlTextReader reader, TBItemEx langItem, bool readContent)
		{
			TBTermEx term = new TBTermEx();
			bool nodeConsumed = false;

			while (reader.Read())
			{
				if (readContent && reader.NodeType == XmlNodeType.Element && reader.Name.Equals("term"))
				{
					if (reader.IsEmptyElement)
					{
						break;
					}

					term.Text = unescapeXMLContent(reader.ReadInnerXml());
					// ReadInnerXml already moved the reader to the next node, so the meta loop
					// must look at that node before it reads again.
					nodeConsumed = true;
					break;
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("term"))
				{
					break;
				}
			}
			
			readTermLevelMetas(reader, term, readContent, nodeConsumed);

			// Terms with empty text are not added to the language.
			if (readContent && !string.IsNullOrEmpty(term.Text))
			{
				langItem.Terms.Add(term);
			}
		}
		
		/// <summary>
		/// The three level readers share one pattern: after Skip or ReadInnerXml the reader already
		/// stands on the following node, so nodeConsumed makes the loop inspect it instead of
		/// reading past it. The three local collections hold the collision state of one entry only.
		/// </summary>
		protected void readEntryLevelMetas(XmlTextReader reader, TBEntryEx entry, bool readContent)
		{
			Dictionary<string, int> metaDepths = new Dictionary<string, int>();
			Dictionary<string, string> metaPositionsAndValues = new Dictionary<string, string>();
			List<string> actualMetaNames = new List<string>();

			bool nodeConsumed = false;
			while (nodeConsumed || reader.Read())
			{
				nodeConsumed = false;
				if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("langSet"))
				{
					// Returns with the reader on the langSet start so that readEntry processes it.
					return;
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (skippedMetaNames.Contains(reader.Name))
					{
						reader.Skip();
						nodeConsumed = true;
					}
					else if (simpleMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							// A simple meta directly under the entry has depth 0 and beats a meta
							// of the same name inside a group.
							checkSimpleMeta(reader, MetaValueLevel.EntryLevel, 0, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readSimpleMeta(reader, MetaValueLevel.EntryLevel, entry);
						}
						nodeConsumed = true;
					}
					else if(groupMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							// Group children start at depth 1; after the group the reader stands
							// on its end tag, so the next Read is wanted and nodeConsumed stays
							// false.
							checkGroupMeta(reader, MetaValueLevel.EntryLevel, 1, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readGroupMeta(reader, MetaValueLevel.EntryLevel, entry);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as the entry level, for one langSet; it stops on the first tig or ntig and
		/// leaves that element to readLang.
		/// </summary>
		protected void readLangLevelMetas(XmlTextReader reader, TBItemEx langItem, bool readContent)
		{
			Dictionary<string, int> metaDepths = new Dictionary<string, int>();
			Dictionary<string, string> metaPositionsAndValues = new Dictionary<string, string>();
			List<string> actualMetaNames = new List<string>();

			bool nodeConsumed = false;
			while (nodeConsumed || reader.Read())
			{
				nodeConsumed = false;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("tig") || reader.Name.Equals("ntig"))
					{
						return;
					}
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (skippedMetaNames.Contains(reader.Name))
					{
						reader.Skip();
						nodeConsumed = true;
					}
					else if (simpleMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							checkSimpleMeta(reader, MetaValueLevel.LanguageLevel, 0, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readSimpleMeta(reader, MetaValueLevel.LanguageLevel, langItem);
						}
						nodeConsumed = true;
					}
					else if (groupMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							checkGroupMeta(reader, MetaValueLevel.LanguageLevel, 1, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readGroupMeta(reader, MetaValueLevel.LanguageLevel, langItem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for one term; it stops on the end of its tig or ntig. nodeConsumed arrives
		/// set when readTerm already moved past the term text.
		/// </summary>
		protected void readTermLevelMetas(XmlTextReader reader, TBTermEx term, bool readContent, bool nodeConsumed)
		{
			Dictionary<string, int> metaDepths = new Dictionary<string, int>();
			Dictionary<string, string> metaPositionsAndValues = new Dictionary<string, string>();
			List<string> actualMetaNames = new List<string>();

			while (nodeConsumed || reader.Read())
			{
				nodeConsumed = false;
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.Name.Equals("tig") || reader.Name.Equals("ntig"))
					{
						return;
					}
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (skippedMetaNames.Contains(reader.Name))
					{
						reader.Skip();
						nodeConsumed = true;
					}
					else if (simpleMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							checkSimpleMeta(reader, MetaValueLevel.TermLevel, 0, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readSimpleMeta(reader, MetaValueLevel.TermLevel, term);
						}
						nodeConsumed = true;
					}
					else if (groupMetaNames.Contains(reader.Name))
					{
						if (!readContent)
						{
							checkGroupMeta(reader, MetaValueLevel.TermLevel, 1, metaDepths, metaPositionsAndValues, actualMetaNames);
						}
						else
						{
							readGroupMeta(reader, MetaValueLevel.TermLevel, term);
						}
					}
				}
			}
		}

		/// <summary>
		/// Check pass for one simple meta: validates it against its XCS spec and its value,
		/// registers a definition in the level's map, and adds the element's position to
		/// elementPositionsToSkip whenever the element is rejected.
		/// </summary>
		protected void checkSimpleMeta(XmlTextReader reader, MetaValueLevel level, int depth, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues, List<string> actualMetaNames)
		{
			// The position is taken before ReadInnerXml moves the reader, and it identifies the
			// same element for readSimpleMeta in the content pass.
			int lineNumber = reader.LineNumber;
			int linePosition = reader.LinePosition;

			string contentType = reader.GetAttribute("type");
			string target = reader.GetAttribute("target");

			string elementName = reader.Name;
			string contentValue = unescapeXMLContent(reader.ReadInnerXml());

			string valueTypePrefix = string.Empty;
			string markSelectionSuffix = string.Empty;

			// The type attribute must name an XCS spec exactly, including its prefix and scope
			// suffix.
			if (xcsMetaDefinitions.ContainsKey(contentType))
			{
				XCSMetaDefinition xcsMetaDef = xcsMetaDefinitions[contentType];

				// The scope suffix is cut off but kept, for example "Status_mmq_Term" gives
				// "Status" and "_mmq_Term", so the XCS names of numbered duplicates can be rebuilt
				// below.
				if (hasScopeSuffix(contentType))
				{
					markSelectionSuffix = contentType.Substring(contentType.IndexOf("_mmq_"));
					contentType = contentType.Substring(0, contentType.IndexOf("_mmq_"));
				}

				if (xcsMetaDef.DefinitionType == MetaDefinitionType.Descrip)
				{
					// A descrip must be allowed at this level: with levels "term" only, a use
					// under termEntry gives TermLevel & EntryLevel, which is not EntryLevel, so
					// the element is logged and skipped while the checks below still run for it.
					if ((xcsMetaDef.MetaLevel.Value & level) != level)
					{
						string metaLevelDescription = string.Empty;
						if (level == MetaValueLevel.EntryLevel)
						{
							metaLevelDescription = "termEntry";
						}
						else if (level == MetaValueLevel.LanguageLevel)
						{
							metaLevelDescription = "langSet";
						}
						else if (level == MetaValueLevel.TermLevel)
						{
							metaLevelDescription = "term";
						}

						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MissingDescripLevel"), contentType, contentValue, lineNumber, linePosition, metaLevelDescription));

						elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());

						missingDescripLevelCount++;
					}
				}

				MetaDefinition mDef = null;

				// Every picklist value must be in the XCS list; in Multiterm mode a multiple
				// picklist element carries several values joined by "|", which are checked one by
				// one.
				if (xcsMetaDef.ValueType == MetaValueType.SinglePicklist || xcsMetaDef.ValueType == MetaValueType.MultiplePicklist)
				{
					List<string> items = null;

					if (xcsMetaDef.ValueType == MetaValueType.MultiplePicklist)
					{
						if (options.MultitermImportMode)
						{
							items = new List<string>(contentValue.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
						}
						valueTypePrefix = "xMultiplePicklist_";
						// The multiple-picklist prefix is removed, so its companion text field is
						// named after the bare name, whereas a single picklist uses its full XCS
						// name.
						contentType = contentType.Substring("xMultiplePicklist_".Length);
					}
					if (items == null)
					{
						items = new List<string>() { contentValue };
					}


					bool itemsAreValid = false;
					foreach (string item in items)
					{
						if (!xcsMetaDef.Values.Contains(item))
						{
							string extensionFieldName = null;
							if (xcsMetaDef.ValueType == MetaValueType.SinglePicklist)
							{
								extensionFieldName = xcsMetaDef.Name + extensionFieldSuffix;
							}
							else
							{
								extensionFieldName = contentType + extensionFieldSuffix;
							}

							// An unlisted value can still be imported as text if a String spec
							// named Name + " (Text)" exists at this level; a String definition for
							// it is then registered here once per level.
							if (xcsMetaDefinitions.ContainsKey(extensionFieldName) && xcsMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
							{
								if (!xcsMetaDefinitions[extensionFieldName].MetaLevel.HasValue || (xcsMetaDefinitions[extensionFieldName].MetaLevel.Value & level) == level)
								{
									if (level == MetaValueLevel.EntryLevel)
									{
										if (entryLevelTBMetaDefinitions.ContainsKey(extensionFieldName))
										{
											if (entryLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
											{
												itemsAreValid = true;
											}
											else
											{
												itemsAreValid = false;
											}
										}
										else
										{
											entryLevelTBMetaDefinitions.Add(extensionFieldName, new MetaDefinition(extensionFieldName, MetaValueType.String, MetaValueLevel.EntryLevel, xcsMetaDef.IndexInXCS));
											actualMetaNames.Add(extensionFieldName);
											itemsAreValid = true;
										}
									}
									else if (level == MetaValueLevel.LanguageLevel)
									{
										if (langLevelTBMetaDefinitions.ContainsKey(extensionFieldName))
										{
											if (langLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
											{
												itemsAreValid = true;
											}
											else
											{
												itemsAreValid = false;
											}
										}
										else
										{
											langLevelTBMetaDefinitions.Add(extensionFieldName, new MetaDefinition(extensionFieldName, MetaValueType.String, MetaValueLevel.LanguageLevel, xcsMetaDef.IndexInXCS));
											actualMetaNames.Add(extensionFieldName); ;
											itemsAreValid = true;
										}
									}
									else
									{
										if (termLevelTBMetaDefinitions.ContainsKey(extensionFieldName))
										{
											if (termLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
											{
												itemsAreValid = true;
											}
											else
											{
												itemsAreValid = false;
											}
										}
										else
										{
											termLevelTBMetaDefinitions.Add(extensionFieldName, new MetaDefinition(extensionFieldName, MetaValueType.String, MetaValueLevel.TermLevel, xcsMetaDef.IndexInXCS));
											actualMetaNames.Add(extensionFieldName);
											itemsAreValid = true;
										}
									}
								}
								else
								{
									itemsAreValid = false;
								}
							}
							else
							{
								itemsAreValid = false;
							}

							if (itemsAreValid)
							{
								jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InalidPicklistValue.ImportedAsString"), contentType, item, extensionFieldName, lineNumber, linePosition));
								invalidPicklistValueImportedAsStringCount++;
							}
							else
							{
								jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.UndefinedPicklistValue"), contentType, item, lineNumber, linePosition));
								undefinedPicklistValueCount++;
							}
						}
						else
						{
							itemsAreValid = true;
						}
					}
					// Only a valid picklist value defines the meta; otherwise the element is
					// skipped.
					if (itemsAreValid)
					{
						mDef = new MetaDefinition(contentType, xcsMetaDef.ValueType, level, xcsMetaDef.Values, xcsMetaDef.IndexInXCS); 
					}
					else
					{
						elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
					}
				}
				else if (contentType.StartsWith("xDate_"))
				{
					// Typed metas lose their prefix, which is kept for rebuilding XCS names; a
					// value that does not parse is logged and the meta is defined as String, so it
					// is still imported as text, for example "xInteger_Count" with "12a" defines a
					// String "Count".
					valueTypePrefix = "xDate_";
					contentType = contentType.Substring("xDate_".Length);

					DateTime dateTime;
					MetaValueType actualValueType;
					// DateTime.TryParse uses the current culture's date formats.
					if (!DateTime.TryParse(contentValue, out dateTime))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InvalidDateFormat"), contentType, contentValue, lineNumber, linePosition));
						invalidDateFormatCount++;
						actualValueType = MetaValueType.String;
					}
					else
					{
						actualValueType = MetaValueType.Date;
					}

					mDef = new MetaDefinition(contentType, actualValueType, level, xcsMetaDef.IndexInXCS);
				}
				else if (contentType.StartsWith("xBool_"))
				{
					valueTypePrefix = "xBool_";
					contentType = contentType.Substring("xBool_".Length);

					bool boolVal;
					MetaValueType actualValueType;
					if (!bool.TryParse(contentValue, out boolVal))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InvalidBoolFormat"), contentType, contentValue, lineNumber, linePosition));
						invalidBoolFormatCount++;
						actualValueType = MetaValueType.String;
					}
					else
					{
						actualValueType = MetaValueType.Bool;
					}

					mDef = new MetaDefinition(contentType, actualValueType, level, xcsMetaDef.IndexInXCS);
				}
				else if (contentType.StartsWith("xInteger_"))
				{
					valueTypePrefix = "xInteger_";
					contentType = contentType.Substring("xInteger_".Length);

					int integerVal;
					MetaValueType actualValueType;
					if (!int.TryParse(contentValue, out integerVal))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InvalidIntegerFormat"), contentType, contentValue, lineNumber, linePosition));
						invalidIntegerFormatCount++;
						actualValueType = MetaValueType.String;
					}
					else
					{
						actualValueType = MetaValueType.Integer;
					}

					mDef = new MetaDefinition(contentType, actualValueType, level, xcsMetaDef.IndexInXCS);
				}
				else if (contentType.StartsWith("xIntegerVector_"))
				{
					valueTypePrefix = "xIntegerVector_";
					contentType = contentType.Substring("xIntegerVector_".Length);

					// Integer vectors are ";"-separated, such as "3;7;12"; the first part that
					// does not parse logs one warning and makes the whole meta a String.
					string[] vals = contentValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					bool valueIsNotInteger = false;
					foreach (string val in vals)
					{
						int integerVal;
						if (!int.TryParse(val, out integerVal))
						{
							jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InvalidIntegerVectorFormat"), contentType, contentValue, lineNumber, linePosition));
							invalidIntegerVectorFormatCount++;
							valueIsNotInteger = true;
							break;
						}
					}
					MetaValueType actualValueType = valueIsNotInteger ? MetaValueType.String : MetaValueType.IntegerVector;
					
					mDef = new MetaDefinition(contentType, actualValueType, level, xcsMetaDef.IndexInXCS);
				}
				else if (contentType.StartsWith("xFloat_"))
				{
					valueTypePrefix = "xFloat_";
					contentType = contentType.Substring("xFloat_".Length);

					double doubleVal;
					MetaValueType actualValueType;
					if (!double.TryParse(contentValue, out doubleVal))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.InvalidFloatFormat"), contentType, contentValue, lineNumber, linePosition));
						invalidFloatFormatCount++;
						actualValueType = MetaValueType.String;
					}
					else
					{
						actualValueType = MetaValueType.Float;
					}

					mDef = new MetaDefinition(contentType, actualValueType, level, xcsMetaDef.IndexInXCS);
				}
				else if (contentType.StartsWith("xImage_"))
				{
					valueTypePrefix = "xImage_";
					contentType = contentType.Substring("xImage_".Length);

					// Image metas take their file from the target attribute, resolved against the
					// TBX directory.
					string imagePath = target;

					if (string.IsNullOrEmpty(imagePath))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MissingTargetAttribute"), contentType, contentValue, lineNumber, linePosition));
						missingTargetAttributeCount++;
						elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
					}
					else
					{
						string imageRoot = Path.GetFullPath(Path.GetDirectoryName(tbxFilePath)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
						string fullImagePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(tbxFilePath), imagePath));
						// The resolved image must lie inside the TBX directory and exist;
						// otherwise the element is skipped and no definition is made.
						if (!fullImagePath.StartsWith(imageRoot, StringComparison.OrdinalIgnoreCase) || !File.Exists(fullImagePath))
						{
							jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MissingImageFile"), contentType, contentValue, lineNumber, linePosition, imagePath));
							missingImageFileCount++;
							elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
						}
						else
						{
							mDef = new MetaDefinition(contentType, MetaValueType.Image, level, xcsMetaDef.IndexInXCS);
						}
					}
				}
				else
				{
					// Names without a type prefix that are not picklists are plain strings.
					mDef = new MetaDefinition(contentType, MetaValueType.String, level, xcsMetaDef.IndexInXCS);
				}

				if (mDef != null)
				{
					bool metaIsValid = true;

					// metaDepths keeps, per name, the depth of the element that currently holds
					// the name in this entry, language or term: a shallower newcomer displaces the
					// earlier one, an equal depth needs a numbered name, and a deeper one is
					// rejected.
					if (metaDepths.ContainsKey(contentType))
					{
						if (metaDepths[contentType] > depth)
						{
							// The earlier element loses: its stored line, column and value are
							// logged, its position is skipped, and this element takes over the
							// name.
							string[] prevMetaData = metaPositionsAndValues[contentType].Split(new char[] { '#' });
							jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MetaNameCollision"), contentType, prevMetaData[2], prevMetaData[0], prevMetaData[1]));
							metaNameCollisionCount++;
							elementPositionsToSkip.Add(prevMetaData[0] + "#" + prevMetaData[1]);

							metaDepths[contentType] = depth;
							metaPositionsAndValues[contentType] = lineNumber.ToString() + "#" + linePosition.ToString() + "#" + contentValue;
						}
						else if (metaDepths[contentType] == depth)
						{
							// Multiple picklists may repeat at one depth, because each repeat adds
							// another value under the same name.
							if (mDef.ValueType != MetaValueType.MultiplePicklist)
							{
								// Finds the first unused numbered name: a second "Note" becomes
								// "Note2", and a third, with "Note2" already in actualMetaNames,
								// becomes "Note3".
								int i = 2;
								string nextMetaName = contentType + i.ToString();
								while (actualMetaNames.Contains(nextMetaName))
								{
									i++;
									nextMetaName = contentType + i.ToString();
								}

								string nextXCSMetaName = valueTypePrefix + nextMetaName + markSelectionSuffix;
								string prevXCSMetaName = valueTypePrefix + contentType + markSelectionSuffix;
								if (xcsMetaDefinitions.ContainsKey(nextXCSMetaName))
								{
									// The numbered XCS spec must equal the original one apart from
									// its name; otherwise the repeat is rejected.
									if (xcsMetaDefinitions[prevXCSMetaName].IsTheSameWithDifferentName(xcsMetaDefinitions[nextXCSMetaName]))
									{
										contentType = nextMetaName;
										mDef = new MetaDefinition(nextMetaName, mDef.ValueType, mDef.MetaLevel, mDef.Values, mDef.IndexInXCS);
										metaDepths.Add(nextMetaName, depth);
										metaPositionsAndValues.Add(contentType, lineNumber.ToString() + "#" + linePosition.ToString() + "#" + contentValue);
									}
									else
									{
										jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MultipleValues.DifferentXCSDef"), contentType, contentValue, lineNumber, linePosition, nextMetaName));
										differentXCSDefCount++;
										elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
										metaIsValid = false;
									}
								}
								else
								{
									// With no XCS spec for the numbered name, the repeat is logged
									// as needing its own spec, named after the element plus
									// "Spec", and skipped.
									jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MultipleValues.MissingXCSDefinition"), contentType, contentValue, lineNumber, linePosition, elementName + "Spec", nextMetaName));
									missingXCSDefinitionCount++;
									elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
									metaIsValid = false;
								}
							}
						}
						else
						{
							jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MetaNameCollision"), contentType, contentValue, lineNumber, linePosition));
							metaNameCollisionCount++;
							elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
							metaIsValid = false;
						}
					}
					else
					{
						// First use of the name in this element: record its depth and
						// "line#column#value" for a later collision message.
						metaDepths.Add(contentType, depth);
						metaPositionsAndValues.Add(contentType, lineNumber.ToString() + "#" + linePosition.ToString() + "#" + contentValue);
					}

					// The first definition of a name at a level is kept unless it is not a String;
					// a later definition then replaces it. So an Integer meta that once falls back
					// to String stays String for the whole import.
					if (metaIsValid)
					{
						if (level == MetaValueLevel.EntryLevel)
						{
							if (!entryLevelTBMetaDefinitions.ContainsKey(contentType))
							{
								entryLevelTBMetaDefinitions.Add(contentType, mDef);
							}
							else if (entryLevelTBMetaDefinitions[contentType].ValueType != MetaValueType.String)
							{
								entryLevelTBMetaDefinitions[contentType] = mDef;
							}
						}
						else if (level == MetaValueLevel.LanguageLevel)
						{
							if (!langLevelTBMetaDefinitions.ContainsKey(contentType))
							{
								langLevelTBMetaDefinitions.Add(contentType, mDef);
							}
							else if (langLevelTBMetaDefinitions[contentType].ValueType != MetaValueType.String)
							{
								langLevelTBMetaDefinitions[contentType] = mDef;
							}
						}
						else
						{
							if (!termLevelTBMetaDefinitions.ContainsKey(contentType))
							{
								termLevelTBMetaDefinitions.Add(contentType, mDef);
							}
							else if (termLevelTBMetaDefinitions[contentType].ValueType != MetaValueType.String)
							{
								termLevelTBMetaDefinitions[contentType] = mDef;
							}
						}

						// Names taken in this element, used when picking the next free number.
						actualMetaNames.Add(contentType);
					}
				}
			}
			else
			{
				// A type attribute with no XCS spec makes the element be logged and skipped.
				jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.MissingXCSDefinition"), contentType, contentValue, lineNumber, linePosition, elementName + "Spec"));
				missingXCSDefinitionCount++;
				elementPositionsToSkip.Add(lineNumber.ToString() + "#" + linePosition.ToString());
			}
		}

		/// <summary>
		/// Content pass for one simple meta: skips rejected positions, reduces the type to the key
		/// the check pass used, and either sets a built-in field of the entry, language or term or
		/// adds a custom meta value.
		/// </summary>
		protected void readSimpleMeta(XmlTextReader reader, MetaValueLevel level, object element)
		{
			int lineNumber = reader.LineNumber;
			int linePosition = reader.LinePosition;

			// The same "line#column" key that the check pass recorded for a rejected element.
			if (elementPositionsToSkip.Contains(lineNumber.ToString() + "#" + linePosition.ToString()))
			{
				reader.Skip();
				return;
			}

			string contentType = reader.GetAttribute("type");
			string target = reader.GetAttribute("target");
			string contentValue = unescapeXMLContent(reader.ReadInnerXml());

			// The scope suffix goes first, then any type prefix, each test running on the already
			// shortened name, which yields the key the check pass registered.
			if (hasScopeSuffix(contentType))
			{
				contentType = contentType.Substring(0, contentType.IndexOf("_mmq_"));
			}

			if (contentType.StartsWith("xDate_"))
			{
				contentType = contentType.Substring("xDate_".Length);
			}
			if (contentType.StartsWith("xBool_"))
			{
				contentType = contentType.Substring("xBool_".Length);
			}
			if (contentType.StartsWith("xInteger_"))
			{
				contentType = contentType.Substring("xInteger_".Length);
			}
			if (contentType.StartsWith("xIntegerVector_"))
			{
				contentType = contentType.Substring("xIntegerVector_".Length);
			}
			if (contentType.StartsWith("xFloat_"))
			{
				contentType = contentType.Substring("xFloat_".Length);
			}
			if (contentType.StartsWith("xImage_"))
			{
				contentType = contentType.Substring("xImage_".Length);
			}
			if (contentType.StartsWith("xMultiplePicklist_"))
			{
				contentType = contentType.Substring("xMultiplePicklist_".Length);
			}

			// prevMetaName stays the key into the level maps, while the mapped name chooses the
			// built-in case; a TBX "creator" mapped to "Creator" therefore fills the Creator
			// field.
			string prevMetaName = contentType;

			if (metaNameMappings.ContainsKey(contentType))
			{
				contentType = metaNameMappings[contentType];
			}

			if (level == MetaValueLevel.EntryLevel)
			{
				TBEntryEx rentaZoEntry = element as TBEntryEx;
				// Built-in entry fields are matched by exact name; repeated values of one meta
				// keep the base name here and addCustomMetaValue numbers them.
				switch (contentType)
				{
					case "Creator":
						rentaZoEntry.Creator = contentValue; break;
					case "CreateTime":
						rentaZoEntry.Created = Convert.ToDateTime(contentValue); break;
					case "LastModified":
						rentaZoEntry.LastModified = Convert.ToDateTime(contentValue); break;
					case "Domain":
						rentaZoEntry.Domain = contentValue; break;
					case "Subject":
						rentaZoEntry.Subject = contentValue; break;
					case "Client":
						rentaZoEntry.ClientID = contentValue; break;
					case "Project":
						rentaZoEntry.ProjectID = contentValue; break;
					case "ImageCaption":
						rentaZoEntry.ImageCaption = contentValue; break;
					case "Image":
						// The image file is read from the target path relative to the TBX
						// directory.
						rentaZoEntry.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(Path.Combine(Path.GetDirectoryName(tbxFilePath), target)));
						break;
					case "Note":
						rentaZoEntry.Note = contentValue; break;
					default:
						// Any other name becomes a custom meta, typed by the definition the check
						// pass registered for it.
						TBMetaData customMetas = rentaZoEntry.CustomMetas;
						MetaDefinition metaDef = entryLevelTBMetaDefinitions[prevMetaName];

						addCustomMetaValue(customMetas, metaDef, metaDef.ValueType == MetaValueType.Image ? target : contentValue);
						break;
				}
			}
			else if (level == MetaValueLevel.LanguageLevel)
			{
				TBItemEx rentaZoItem = element as TBItemEx;
				switch (contentType)
				{
					case "Definition":
						rentaZoItem.Definition = contentValue; break;
					default:
						addCustomMetaValue(rentaZoItem.CustomMetas, langLevelTBMetaDefinitions[prevMetaName], langLevelTBMetaDefinitions[prevMetaName].ValueType == MetaValueType.Image ? target : contentValue);
						break;
				}
			}
			else
			{
				TBTermEx rentaZoTerm = element as TBTermEx;
				switch (contentType)
				{
					// Accepts older or current case sense names; an unknown value or "Undefined"
					// leaves the term's default.
					case "CaseSense":
						{
							TBCaseSense caseSense;
							if (tryGetCaseSense(contentValue, out caseSense))
							{
								rentaZoTerm.CaseSense = caseSense;
							}
						}
						break;
					case "Forbidden":
						rentaZoTerm.IsForbidden = Convert.ToBoolean(contentValue); break;
					// Matched under this spelling; older or current names are accepted and an
					// unknown value leaves the default.
					case "PartialTreshold":
						TBPartialMatch partialMatch;
						if (tryGetPartialMatch(contentValue, out partialMatch))
						{
							rentaZoTerm.PartialMatch = partialMatch;
						}
						break;
					case "PrefixBoundaries":
						// Boundaries are ";"-separated integers, so "2;5" gives [2, 5].
						string[] ints = contentValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
						List<int> boundaies = new List<int>();
						foreach (string i in ints)
						{
							boundaies.Add(Convert.ToInt32(i));
						}
						rentaZoTerm.PrefixBoundaries = boundaies.ToArray();
						break;
					case "Example":
						rentaZoTerm.Example = contentValue;
						break;
					case "GrammarGender":
						rentaZoTerm.GrammarGender = contentValue;
						break;
					case "GrammarNumber":
						rentaZoTerm.GrammarNumber = contentValue;
						break;
					case "GrammarPartOfSpeech":
						rentaZoTerm.GrammarPartOfSpeech = contentValue;
						break;
					default:
						TBMetaData customMetas = rentaZoTerm.CustomMetas;
						MetaDefinition metaDef = termLevelTBMetaDefinitions[prevMetaName];

						addCustomMetaValue(customMetas, metaDef, metaDef.ValueType == MetaValueType.Image ? target : contentValue);
						break;
				}
			}
		}

		/// <summary>
		/// Adds one value to a custom meta collection under the mapped name, with the scope taken
		/// from the definition's level, which the check pass always set to a single level.
		/// </summary>
		protected void addCustomMetaValue(TBMetaData customMetas, MetaDefinition metaDef, string value)
		{
			TBMetaScope metaScope;
			if (metaDef.MetaLevel == MetaValueLevel.EntryLevel)
			{
				metaScope = TBMetaScope.Entry;
			}
			else if (metaDef.MetaLevel == MetaValueLevel.LanguageLevel)
			{
				metaScope = TBMetaScope.Language;
			}
			else
			{
				metaScope = TBMetaScope.Term;
			}

			string metaName = metaNameMappings.ContainsKey(metaDef.Name) ? metaNameMappings[metaDef.Name] : metaDef.Name;
			// Apart from multiple picklists, a name that is already present is numbered: the
			// second "Note" becomes "Note2" and the third "Note3".
			if (metaDef.ValueType != MetaValueType.MultiplePicklist)
			{
				string baseMetaName = metaName;
				int i = 2;
				while (customMetas.MetaInfos.Exists(mi => mi.Name.Equals(metaName)))
				{
					metaName = baseMetaName + i.ToString();
					i++;
				}
			}

			switch (metaDef.ValueType)
			{
				case MetaValueType.String:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBStringValue(value)));
					break;
				// A listed value is stored under the meta's own name; an unlisted one goes to the
				// companion text field when that field is a String definition at this level, and
				// is dropped otherwise.
				case MetaValueType.SinglePicklist:
					if (metaDef.Values.Contains(value))
					{
						customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBStringValue(value)));
						break;
					}

					string extensionFieldName = metaDef.Name + extensionFieldSuffix;
					if (metaDef.MetaLevel == MetaValueLevel.EntryLevel)
					{
						if (entryLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && entryLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
						{
							customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
						}
					}
					else if (metaDef.MetaLevel == MetaValueLevel.LanguageLevel)
					{
						if (langLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && langLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
						{
							customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
						}
					}
					else
					{
						if (termLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && termLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
						{
							customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
						}
					}
					break;

				case MetaValueType.MultiplePicklist:
					// Outside Multiterm mode each element carries one value; a listed value is
					// added once per distinct value, so "red", "blue", "red" give two entries
					// under the same name.
					if(!options.MultitermImportMode)
					{
						if (metaDef.Values.Contains(value))
						{
							// The flag stays true while no existing entry of this name holds the
							// value, and it is the condition for adding it.
							bool valueAlreadyImported = true;
							foreach (TBMetaInfo ma in customMetas.MetaInfos.FindAll(mi => mi.Name.Equals(metaName)))
							{
								if (ma.Value.ValueAsObject.ToString().Equals(value))
								{
									valueAlreadyImported = false;
								}
							}
							if (valueAlreadyImported)
							{
								customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBStringValue(value)));
							}
							break;
						}

						// The first unlisted value creates the companion text entry and later ones
						// are appended to it, so "x" and then "y" give "x; y".
						extensionFieldName = metaDef.Name + extensionFieldSuffix;
						TBMetaInfo metaInfo = customMetas.MetaInfos.Find(mi => mi.Name.Equals(extensionFieldName));
						if (metaInfo == null)
						{
							if (metaDef.MetaLevel == MetaValueLevel.EntryLevel)
							{
								if (entryLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && entryLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
								{
									customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
								}
							}
							else if (metaDef.MetaLevel == MetaValueLevel.LanguageLevel)
							{
								if (langLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && langLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
								{
									customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
								}
							}
							else
							{
								if (termLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && termLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
								{
									customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(value)));
								}
							}
						}
						else
						{
							TBStringValue stringValue = metaInfo.Value as TBStringValue;
							stringValue.Value = stringValue.Value + "; " + value;
						}
					}
					else
					{
						// In Multiterm mode one element holds values joined by "|", for example
						// "a|b" is handled as the two values "a" and "b", each by the same rules
						// as above.
						foreach (string item in value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
						{
							if (metaDef.Values.Contains(item))
							{
								bool valueAlreadyImported = true;
								foreach (TBMetaInfo ma in customMetas.MetaInfos.FindAll(mi => mi.Name.Equals(metaName)))
								{
									if (ma.Value.ValueAsObject.ToString().Equals(item))
									{
										valueAlreadyImported = false;
									}
								}
								if (valueAlreadyImported)
								{
									customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBStringValue(item)));
								}
							}
							else
							{
								extensionFieldName = metaDef.Name + extensionFieldSuffix;
								TBMetaInfo metaInfo = customMetas.MetaInfos.Find(mi => mi.Name.Equals(extensionFieldName));
								if (metaInfo == null)
								{
									if (metaDef.MetaLevel == MetaValueLevel.EntryLevel)
									{
										if (entryLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && entryLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
										{
											customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(item)));
										}
									}
									else if (metaDef.MetaLevel == MetaValueLevel.LanguageLevel)
									{
										if (langLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && langLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
										{
											customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(item)));
										}
									}
									else
									{
										if (termLevelTBMetaDefinitions.ContainsKey(extensionFieldName) && termLevelTBMetaDefinitions[extensionFieldName].ValueType == MetaValueType.String)
										{
											customMetas.MetaInfos.Add(new TBMetaInfo(extensionFieldName, metaScope, new TBStringValue(item)));
										}
									}
								}
								else
								{
									TBStringValue stringValue = metaInfo.Value as TBStringValue;
									stringValue.Value = stringValue.Value + "; " + item;
								}
							}
						}
					}

					break;
				// Typed values are converted from the text the check pass already parsed
				// successfully for this definition type.
				case MetaValueType.Date:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBDateTimeValue(Convert.ToDateTime(value))));
					break;
				case MetaValueType.Bool:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBBooleanValue(Convert.ToBoolean(value))));
					break;
				case MetaValueType.Integer:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBIntegerValue(Convert.ToInt32(value))));
					break;
				case MetaValueType.IntegerVector:
					string[] ints = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					List<int> intVectors = new List<int>();
					foreach (string i in ints)
					{
						intVectors.Add(Convert.ToInt32(i));
					}
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBIntegerVectorValue(intVectors.ToArray())));
					break;
				case MetaValueType.Float:
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBFloatingPointValue(Convert.ToDouble(value))));
					break;
				case MetaValueType.Image:
					// For images the value is the target path, loaded relative to the TBX
					// directory.
					customMetas.MetaInfos.Add(new TBMetaInfo(metaName, metaScope, new TBImageValue(new TBSatelliteProxy<TBImage>(TBImage.FromFile(Path.Combine(Path.GetDirectoryName(tbxFilePath), value))))));
					break;
			}
		}

        /// <summary>
        /// Check pass for a group: its simple children are checked at this depth and nested groups
        /// one level deeper, until the group's end tag is reached.
        /// </summary>
        protected void checkGroupMeta(XmlTextReader reader, MetaValueLevel level, int depth, Dictionary<string, int> metaDepths, Dictionary<string, string> metaPositionsAndValues, List<string> actualMetaNames)
		{
			string groupMetaName = reader.Name;
			bool nodeConsumed = false;
            while (nodeConsumed || reader.Read())
			{
				nodeConsumed = false;
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(groupMetaName))
				{
					return;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (simpleMetaNames.Contains(reader.Name))
					{
                        checkSimpleMeta(reader, level, depth, metaDepths, metaPositionsAndValues, actualMetaNames);
						nodeConsumed = true;
					}
					else if(groupMetaNames.Contains(reader.Name))
					{
						checkGroupMeta(reader, level, depth + 1, metaDepths, metaPositionsAndValues, actualMetaNames);
					}

					// After a simple child was consumed or a nested group returned, the reader may
					// already stand on this group's end tag, and returning here keeps the loop
					// from reading past it.
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(groupMetaName))
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Content pass for a group: applies its simple children and nested groups in document
		/// order; which of them are ignored was settled by the check pass through the skip
		/// positions.
		/// </summary>
		protected void readGroupMeta(XmlTextReader reader, MetaValueLevel level, object element)
		{
			string groupMetaName = reader.Name;
			bool nodeConsumed = false;
			while (nodeConsumed || reader.Read())
			{
				nodeConsumed = false;
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(groupMetaName))
				{
					return;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (simpleMetaNames.Contains(reader.Name))
					{
						readSimpleMeta(reader, level, element);
						nodeConsumed = true;
					}
					else if (groupMetaNames.Contains(reader.Name))
					{
						readGroupMeta(reader, level, element);
					}

					if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(groupMetaName))
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Builds the built-in definition set from the default definitions plus a language-level
		/// LastModified date. It keeps those that are global, not built in, or read-only, and
		/// checks each kept one with entry, language or term scope against the TBX metas of that
		/// scope.
		/// </summary>
		protected void checkBuiltInMetas()
		{
			List<TBMetaDefinition> defs = TermBase.DefaultMetaDefinitions;
			defs.Add(new TBDateTimeMetaDefinition("LastModified", TBMetaScope.Language, true, true, string.Empty, false, false, null));
			for (int i = defs.Count - 1; i >= 0; i--)
			{
				TBMetaDefinition def = defs[i];
				// Global definitions are kept but not compared, because no TBX level map
				// corresponds to them.
				if (def.Scope == TBMetaScope.Global || !def.BuiltIn || def.ReadOnly)
				{
					builtInMetaDefinitions.Add(def);
					if (def.Scope == TBMetaScope.Entry)
					{
						checkBuiltInMeta(entryLevelTBMetaDefinitions, def);
						builtInMetaNames.Add(def.Name + "#" + TBMetaScope.Entry);
					}
					else if (def.Scope == TBMetaScope.Language)
					{
						checkBuiltInMeta(langLevelTBMetaDefinitions, def);
						builtInMetaNames.Add(def.Name + "#" + TBMetaScope.Language);
					}
					else if (def.Scope == TBMetaScope.Term)
					{
						checkBuiltInMeta(termLevelTBMetaDefinitions, def);
						builtInMetaNames.Add(def.Name + "#" + TBMetaScope.Term);
					}
				}
			}
		}

		/// <summary>
		/// Looks for a TBX meta of the same name, ignoring case; when its type does not fit the
		/// built-in's value template, the TBX meta is renamed to Name + "_2" so its values go to a
		/// custom field.
		/// </summary>
		protected void checkBuiltInMeta(Dictionary<string, MetaDefinition> definitions, TBMetaDefinition builtInMetaDef)
		{
			MetaDefinition actualMetaDef = getMetaDefinitionIgnoreCase(definitions, builtInMetaDef.Name);
				
			if (actualMetaDef != null)
			{
				// For example a TBX Date meta whose name matches a built-in with a string template
				// becomes a custom Date field named Name + "_2".
				if(
					builtInMetaDef.ValueTemplate is TBStringValue && actualMetaDef.ValueType != MetaValueType.String ||
					builtInMetaDef.ValueTemplate is TBDateTimeValue && actualMetaDef.ValueType != MetaValueType.Date ||
					builtInMetaDef.ValueTemplate is TBImageValue && actualMetaDef.ValueType != MetaValueType.Image ||
					builtInMetaDef.ValueTemplate is TBBooleanValue && actualMetaDef.ValueType != MetaValueType.Bool ||
					builtInMetaDef.ValueTemplate is TBIntegerVectorValue && actualMetaDef.ValueType != MetaValueType.IntegerVector
				)
				{
					jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.BuiltInMetaNameCollision"), actualMetaDef.Name, actualMetaDef.Name + "_2"));
					builtInMetaNameCollisionCount++;
					metaNameMappings[actualMetaDef.Name] = actualMetaDef.Name + "_2";
				}
				else if (builtInMetaDef.ValueTemplate is TBCaseSenseValue)
				{
					// A case sense built-in accepts only a single picklist of exactly three
					// values, each an older or current case sense name.
					if (actualMetaDef.ValueType != MetaValueType.SinglePicklist || actualMetaDef.Values == null || actualMetaDef.Values.Count != 3 ||
						!actualMetaDef.Values.TrueForAll(isCaseSenseValue))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.BuiltInMetaNameCollision"), actualMetaDef.Name, actualMetaDef.Name + "_2"));
						builtInMetaNameCollisionCount++;
						metaNameMappings[actualMetaDef.Name] = actualMetaDef.Name + "_2";
					}
					caseSenseMetaNames.Add(actualMetaDef.Name + "#" + actualMetaDef.MetaLevel.ToString());
				}
				else if (builtInMetaDef.ValueTemplate is TBPartialMatchValue)
				{
					// A partial match built-in accepts only a single picklist of exactly four
					// values, each an older or current partial match name.
					if (actualMetaDef.ValueType != MetaValueType.SinglePicklist || actualMetaDef.Values == null || actualMetaDef.Values.Count != 4 ||
						!actualMetaDef.Values.TrueForAll(isPartialMatchValue))
					{
						jobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningMessage.BuiltInMetaNameCollision"), actualMetaDef.Name, actualMetaDef.Name + "_2"));
						builtInMetaNameCollisionCount++;
						metaNameMappings[actualMetaDef.Name] = actualMetaDef.Name + "_2";
					}
					partialMatchMetaNames.Add(actualMetaDef.Name + "#" + actualMetaDef.MetaLevel.ToString());
				}
			}
		}

		/// <summary>
		/// Returns the first definition whose key equals the name ignoring case, or null; a key
		/// that differs only in case is mapped to the built-in spelling, for example "creator" to
		/// "Creator".
		/// </summary>
		protected MetaDefinition getMetaDefinitionIgnoreCase(Dictionary<string, MetaDefinition> definitions, string metaName)
		{
			foreach (KeyValuePair<string, MetaDefinition> kvp in definitions)
			{
				if (kvp.Key.Equals(metaName, StringComparison.InvariantCultureIgnoreCase))
				{
					if (!kvp.Key.Equals(metaName))
					{
						metaNameMappings.Add(kvp.Key, metaName);
					}
					return kvp.Value;
				}
			}
			return null;
		}

		protected void createTB()
		{
			// The languages come from the XCS or, without any there, from the check pass, and are
			// converted to ISO codes.
			foreach (string lang in langCodes)
			{
				globalInfo.AddLanguage(LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(lang));
			}

			// The custom definitions are added to the kept built-in ones, level by level.
			TBMetaDefinitionData mData = new TBMetaDefinitionData(builtInMetaDefinitions);

			foreach( MetaDefinition emd in entryLevelTBMetaDefinitions.Values )
			{
				string metaName = metaNameMappings.ContainsKey(emd.Name) ? metaNameMappings[emd.Name] : emd.Name;
				// A meta whose mapped name is a built-in of the same scope gets no custom
				// definition, because its values fill the built-in field.
				if (!builtInMetaNames.Contains(metaName + "#" + TBMetaScope.Entry))
				{
					addMetaDefinitions(mData, TBMetaScope.Entry, emd);
				}
			}

			foreach (MetaDefinition lmd in langLevelTBMetaDefinitions.Values)
			{
				string metaName = metaNameMappings.ContainsKey(lmd.Name) ? metaNameMappings[lmd.Name] : lmd.Name;
				if (!builtInMetaNames.Contains(metaName + "#" + TBMetaScope.Language))
				{
					addMetaDefinitions(mData, TBMetaScope.Language, lmd);
				}
			}

			foreach (MetaDefinition tmd in termLevelTBMetaDefinitions.Values)
			{
				string metaName = metaNameMappings.ContainsKey(tmd.Name) ? metaNameMappings[tmd.Name] : tmd.Name;
				if (!builtInMetaNames.Contains(metaName + "#" + TBMetaScope.Term))
				{
					addMetaDefinitions(mData, TBMetaScope.Term, tmd);
				}
			}

			try
			{
				// ResouceAlreadyExistsException from the delegate ends the import as
				// TBAlreadyExists.
				createDelegate(globalInfo, null, mData, null);
			}
			catch (ResouceAlreadyExistsException)
			{
                throw new TBXImportFailedException(TBXImportResultType.TBAlreadyExists.ToString());
			}
		}
		#region TBX values of the older termbase model

		/// <summary>
		/// The scope names a TBX meta name may end in after "_mmq_": the older model's (Project for
		/// the entry, Entry for the language, Term) and the current ones the TBX exporter writes.
		/// </summary>
		private static readonly string[] scopeSuffixNames = { "Project", "Entry", "Language", "Term" };

		/// <summary>
		/// The case sense values of the older model mapped to the current member of that meaning;
		/// Undefined has none (the term keeps its default).
		/// </summary>
		private static readonly Dictionary<string, TBCaseSense?> olderCaseSenseValues = new Dictionary<string, TBCaseSense?>
		{
			{ "CaseSensitive", TBCaseSense.Strict },
			{ "CaseInsensitive", TBCaseSense.Insensitive },
			{ "Undefined", null },
		};

		/// <summary>
		/// The partial match values of the older model mapped to the current member of that meaning:
		/// Allowed to Any, NotAllowed to None (complete matches only), PrefixesOnly to Custom (the
		/// prefix boundaries that follow it set the prefix); SuffixesOnly has none (the current
		/// lookup matches prefixes only, so the term keeps its default).
		/// </summary>
		private static readonly Dictionary<string, TBPartialMatch?> olderPartialMatchValues = new Dictionary<string, TBPartialMatch?>
		{
			{ "Allowed", TBPartialMatch.Any },
			{ "NotAllowed", TBPartialMatch.None },
			{ "PrefixesOnly", TBPartialMatch.Custom },
			{ "SuffixesOnly", null },
		};

		private static bool hasScopeSuffix(string contentType)
		{
			// True when the name ends in "_mmq_" followed by one of the scope names, such as
			// "Status_mmq_Term"; callers cut the name at its first "_mmq_".
			return Array.Exists(scopeSuffixNames, scope => contentType.EndsWith("_mmq_" + scope));
		}

		private static bool isCaseSenseValue(string value)
		{
			TBCaseSense caseSense;
			// Used with TrueForAll in checkBuiltInMeta; older names count even when they map to no
			// current member.
			return olderCaseSenseValues.ContainsKey(value) || tryGetCaseSense(value, out caseSense);
		}

		private static bool isPartialMatchValue(string value)
		{
			TBPartialMatch partialMatch;
			// Same test for partial match values.
			return olderPartialMatchValues.ContainsKey(value) || tryGetPartialMatch(value, out partialMatch);
		}

		/// <summary>
		/// An older name, else a current member's name (as the TBX exporter writes it).
		/// </summary>
		private static bool tryGetCaseSense(string value, out TBCaseSense caseSense)
		{
			TBCaseSense? older;
			// An older name yields true only when it maps to a current member; "Undefined" yields
			// false with the default value.
			if (olderCaseSenseValues.TryGetValue(value, out older))
			{
				caseSense = older.GetValueOrDefault();
				return older.HasValue;
			}
			// Enum.TryParse also accepts numeric strings, so IsDefined rejects numbers such as "7"
			// that name no member.
			return Enum.TryParse(value, out caseSense) && Enum.IsDefined(typeof(TBCaseSense), caseSense);
		}

		private static bool tryGetPartialMatch(string value, out TBPartialMatch partialMatch)
		{
			TBPartialMatch? older;
			if (olderPartialMatchValues.TryGetValue(value, out older))
			{
				partialMatch = older.GetValueOrDefault();
				return older.HasValue;
			}
			// Same rules as tryGetCaseSense, applied to partial match values.
			return Enum.TryParse(value, out partialMatch) && Enum.IsDefined(typeof(TBPartialMatch), partialMatch);
		}

		#endregion


		/// <summary>
		/// Adds one termbase definition with the mapped name, its type chosen by the value type
		/// found in the check pass; picklists carry their XCS value lists.
		/// </summary>
		protected void addMetaDefinitions(TBMetaDefinitionData metaDefs, TBMetaScope scope, MetaDefinition def)
		{
			string metaName = metaNameMappings.ContainsKey(def.Name) ? metaNameMappings[def.Name] : def.Name;
			switch ((def as MetaDefinition).ValueType)
			{
				case MetaValueType.String:
					metaDefs.Definitions.Add(new TBStringMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.Date:
					metaDefs.Definitions.Add(new TBDateTimeMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.Bool:
					metaDefs.Definitions.Add(new TBBooleanMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.Integer:
					metaDefs.Definitions.Add(new TBIntegerMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.Float:
					metaDefs.Definitions.Add(new TBFloatingPointMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.Image:
					metaDefs.Definitions.Add(new TBImageMetaDefinition(metaName, scope, false, false, null, false, false, null));
					break;
				case MetaValueType.SinglePicklist:
					metaDefs.Definitions.Add(new TBValueSetMetaDefinition(metaName, scope, false, false, null, true, false, null, def.Values));
					break;
				case MetaValueType.MultiplePicklist:
					metaDefs.Definitions.Add(new TBValueSetMetaDefinition(metaName, scope, false, false, null, false, false, null, def.Values));
					break;
			}
		}
		
		/// <summary>
		/// Content pass: opens an import handler for the new termbase, reads the body again with
		/// readContent true, then logs a summary of every warning kind that occurred in this
		/// import.
		/// </summary>
		protected void importTBX()
		{
			jobInfo.MaxProgress = entryCountInTbx * 5;
			jobInfo.CurrentProgress = 0;

			// The handler must exist before readBody, which adds every entry to it and commits at
			// the end of the body.
			TBDirectAccessHelper.InitTBImportHandler(globalInfo, out importHandler, false);
            
			try
			{
				using (XmlTextReader reader = new XmlTextReader(tbxFilePath))
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("body"))
						{
							readBody(reader, true);
							break;
						}
					}

					// One title line when any counter is above zero, then one line with the count
					// for each kind that occurred.
					if (xcsDTDErrorCount > 0 ||
						tbxDTDErrorCount > 0 ||
						builtInMetaNameCollisionCount > 0 ||
						missingLanguageCount > 0 ||
						metaNameCollisionCount > 0 ||
						missingXCSDefinitionCount > 0 ||
						differentXCSDefCount > 0 ||
						missingImageFileCount > 0 ||
						missingTargetAttributeCount > 0 ||
						invalidFloatFormatCount > 0 ||
						invalidIntegerVectorFormatCount > 0 ||
						invalidIntegerFormatCount > 0 ||
						invalidBoolFormatCount > 0 ||
						invalidDateFormatCount > 0 ||
						undefinedPicklistValueCount > 0 ||
						invalidPicklistValueImportedAsStringCount > 0 ||
						missingDescripLevelCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.Title"));
					}

					if (xcsDTDErrorCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.XCSDTDErrorCount") + xcsDTDErrorCount.ToString());
					}
					if (tbxDTDErrorCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.TBXDTDErrorCount") + tbxDTDErrorCount.ToString());
					}
					if (builtInMetaNameCollisionCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.BuiltInMetaNameCollisionCount") + builtInMetaNameCollisionCount.ToString());
					}
					if (missingLanguageCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MissingLanguageCount") + missingLanguageCount.ToString());
					}
					if (metaNameCollisionCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MetaNameCollisionCount") + metaNameCollisionCount.ToString());
					}
					if (missingXCSDefinitionCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MissingXCSDefinitionCount") + missingXCSDefinitionCount.ToString());
					}
					if (differentXCSDefCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.DifferentXCSDefCount") + differentXCSDefCount.ToString());
					}
					if (missingImageFileCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MissingImageFileCount") + missingImageFileCount.ToString());
					}
					if (missingTargetAttributeCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MissingTargetAttributeCount") + missingTargetAttributeCount.ToString());
					}
					if (invalidFloatFormatCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidFloatFormatCount") + invalidFloatFormatCount.ToString());
					}
					if (invalidIntegerVectorFormatCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidIntegerVectorFormatCount") + invalidIntegerVectorFormatCount.ToString());
					}
					if (invalidIntegerFormatCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidIntegerFormatCount") + invalidIntegerFormatCount.ToString());
					}
					if (invalidBoolFormatCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidBoolFormatCount") + invalidBoolFormatCount.ToString());
					}
					if (invalidDateFormatCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidDateFormatCount") + invalidDateFormatCount.ToString());
					}
					if (undefinedPicklistValueCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.UndefinedPicklistValueCount") + undefinedPicklistValueCount.ToString());
					}
					if (invalidPicklistValueImportedAsStringCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.InvalidPicklistValueImportedAsStringCount") + invalidPicklistValueImportedAsStringCount.ToString());
					}
					if (missingDescripLevelCount > 0)
					{
						jobInfo.LogWarning(RentaZoResourceManager.Instance.GetWebLogicString("TBXImporter.WarningSummary.MissingDescripLevelCount") + missingDescripLevelCount.ToString());
					}
				}
			}
			finally
			{
				// The handler is released even when reading fails.
				if (importHandler != null)
				{
					TBDirectAccessHelper.UnInitTBImportHandler(globalInfo, ref importHandler);
				}
				importHandler = null;
			}
		}

		protected void removeFiles()
		{
            // Deletes the working directory and everything in it: the input files, extracted or
            // rewritten files and the copied DTDs.
            Directory.Delete(Path.GetDirectoryName(filePaths[0]), true);
		}

		protected string unescapeXMLContent(string text)
		{
			// ReadInnerXml returns markup with these entities still escaped; "&amp;" is decoded
			// last so that "&amp;lt;" becomes "&lt;" and not "<".
			return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");
		}

		/// <summary>
		/// Used by checkDTD so that DTDs and other external resources load only from files under
		/// the given root.
		/// </summary>
		private class LocalFileResolver : XmlUrlResolver
		{
			private readonly string rootPath;

			public LocalFileResolver(string rootPath)
			{
				this.rootPath = rootPath;
			}

			public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
			{
				// A missing URI, a non-file URI or a path outside the root throws XmlException,
				// which ends the DTD check with an exception instead of a warning.
				if (absoluteUri == null || !absoluteUri.IsFile || !Path.GetFullPath(absoluteUri.LocalPath).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
				{
					throw new XmlException("External resource is not allowed: " + absoluteUri);
				}
				return base.GetEntity(absoluteUri, role, ofObjectToReturn);
			}
		}
	}
}
