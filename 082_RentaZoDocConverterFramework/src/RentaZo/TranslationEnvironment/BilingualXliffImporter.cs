/*
 * Imports a bilingual XLIFF document, given either as a plain file or packed in a .mqxlz zip, into
 * an ImportTask, and classifies such files before import. ImportDocument unpacks a .mqxlz into a
 * temporary folder and hands the XLIFF and the optional skeleton to importFromFiles.
 * importFromFiles picks a policy from the mq namespace URI on the first element, lets it parse the
 * file tag, header and body rows, and copies its results into the task. Each numbered folder under
 * Versions is imported by its own importer instance and gathered into a VersioningAspect.
 * ExamineFile uses the static VerifyOrigin, which scans only as far as the body, to decide the
 * origin and check the language pair and the minimum content version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Net;
using System.Runtime.Serialization;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Utils.Zip;
using Bridarix.Utils;
using ImportOptions = RentaZo.DocConverterFramework.Sdk.ImportOptions;

namespace RentaZo.TranslationEnvironment
{
	public class BilingualXliffImporter : IBilingualImporter, IDocumentExaminer
	{
		/// <summary>
		/// Filled by VerifyOrigin from attributes of the file and mq:docinformation elements; a
		/// missing attribute leaves the default, and a null MinRequiredContentVersion means the
		/// document states no requirement.
		/// </summary>
		public class InformationFromDocument
		{
			public Guid BirthId = Guid.Empty;

			public string SourceLang = "";

			public string TargetLang = "";

			public string FilterName = "";

			public MinRequiredVersion MinRequiredContentVersion;

			public string DocumentName;
		}

		/// <summary>
		/// Unknown is also what VerifyOrigin returns for any structure it rejects or any exception
		/// while reading.
		/// </summary>
		public enum BilingXliffOrigin
		{
			RentaZoBiling,
			MonolingRefDoc,
			BilingRefDoc,
			AlignmentRefDoc,
			Unknown,
			// 120's server handoff import checks a project document's origin under this name (214's package reader tests RentaZoBiling).
			RentaZoProject = RentaZoBiling
		}

		private ImportTask importTask;

		/// <summary>
		/// Set by importFromFiles and null until then, so every member that reads it must run after
		/// that call.
		/// </summary>
		private IXliffImportPolicy policy;

		private IProgressContext progressContext;

		public string LogicalFilterName => "BilingualXliffImporter";

		/// <summary>
		/// progressContext may be null, as it is for the per-version importers; null-checked uses
		/// then skip progress, cancellation and warnings.
		/// </summary>
		public BilingualXliffImporter(ImportTask importTask, IProgressContext progressContext)
		{
			this.importTask = importTask;
			this.progressContext = progressContext;
		}

		/// <summary>
		/// Every exception ends up in ImportError with Status set to Error, so callers must inspect
		/// Status rather than expect a throw.
		/// </summary>
		public void ImportDocument()
		{
			try
			{
				string tempDirPath;
				using (TempPathHelper.GetTempFolderForScope(out tempDirPath))
				{
					string xliffPath = null;
					string skeletonPath = null;
					// The extension test is case-insensitive, so ".mqxlz" and ".MQXLZ" both go
					// through the unzip branch.
					if (Path.GetExtension(importTask.ImportOptions.OriginalPath).ToUpperInvariant() == ".MQXLZ")
					{
						importTask.FileSystem.Directory.CreateDirectory(tempDirPath);
						ZipIOHelper.ExtractFile(importTask.ImportOptions.OriginalPath, tempDirPath);
						xliffPath = Path.Combine(tempDirPath, "document.mqxliff");
						skeletonPath = Path.Combine(tempDirPath, "skeleton.xml");
						// The skeleton is optional; a null path makes importFromFiles skip
						// ReadSkeletalData.
						if (!importTask.FileSystem.File.Exists(skeletonPath))
						{
							skeletonPath = null;
						}
					}
					else
					{
						xliffPath = importTask.ImportOptions.OriginalPath;
					}
					importFromFiles(skeletonPath, xliffPath);
					string versionsFolder = Path.Combine(tempDirPath, "Versions");
					VersioningAspect versioningAspect = new VersioningAspect();
					if (importTask.FileSystem.Directory.Exists(versionsFolder))
					{
						int versionNumber = 1;
						// Version folders are tried as Versions/0001, Versions/0002 and so on, and
						// the loop stops at the first missing number, so with 0001, 0002 and 0004
						// present only the first two are imported.
						for (string versionFolder = Path.Combine(versionsFolder, versionNumber.ToString("0000")); importTask.FileSystem.Directory.Exists(versionFolder); versionFolder = Path.Combine(versionsFolder, versionNumber.ToString("0000")))
						{
							string versionXliffPath = Path.Combine(versionFolder, "document.mqxliff");
							using ImportTask versionTask = new ImportTask(importTask.SourceLangCode, new ImportOptions(versionXliffPath, importTask.ImportOptions.TargetLangCodes[0]));
							versionTask.FileSystem = importTask.FileSystem;
							BilingualXliffImporter bilingualXliffImporter = new BilingualXliffImporter(versionTask, null);
							string versionSkeletonPath = Path.Combine(versionFolder, "skeleton.xml");
							if (!importTask.FileSystem.File.Exists(versionSkeletonPath))
							{
								versionSkeletonPath = null;
							}
							bilingualXliffImporter.importFromFiles(versionSkeletonPath, versionXliffPath);
							// The data comes from the version importer's own policy, not from this
							// instance's, which stays that of the current document.
							VersioningAspect.MajorVersionData item = new VersioningAspect.MajorVersionData
							{
								MajorVersionInfo = bilingualXliffImporter.policy.MajorVersionInfo,
								RowHistory = bilingualXliffImporter.policy.RowHistory,
								TagDefinition = versionTask.TagDefinition
							};
							versioningAspect.MajorVersions.Add(item);
							versionNumber++;
						}
					}
					versioningAspect.CurrentMajorVersionInfo = policy.MajorVersionInfo;
					versioningAspect.CurrentRowHistory = policy.RowHistory;
					importTask.ImportOptions.SetAspect(versioningAspect);
				}
				importTask.Status = ImportTask.ImportStatus.Successful;
			}
			catch (Exception importError)
			{
				importTask.Status = ImportTask.ImportStatus.Error;
				importTask.ImportError = importError;
			}
		}

		/// <summary>
		/// Order matters: the policy must exist before the XLIFF is parsed, the rows and ids are
		/// copied only after parsing, and the skeleton is read last into the same policy.
		/// </summary>
		private void importFromFiles(string extensionfilepath, string xliffpath)
		{
			string memoQNSURI = GetMemoQNSURI(xliffpath);
			policy = XliffImportPolicyFactory.CreatePolicyForURI(memoQNSURI, progressContext);
			importDocumentFromFile(xliffpath);
			// On cancellation the task keeps its previous content and ids, because none of the
			// copying below runs.
			if (progressContext != null && progressContext.IsCancelled)
			{
				return;
			}
			importTask.ImportOptions.SetAspect(policy.Aspect);
			// Content is cleared first so the parsed rows replace any earlier content instead of
			// being appended.
			importTask.Content.Clear();
			importTask.Content.Add(policy.Rows);
			importTask.ImportOptions.SetAspect(policy.Aspect);
			// DocumentIDDetachmentAspect is attached by ExamineFile on a language mismatch; the
			// document then gets fresh ids instead of the ones stored in the file.
			if (importTask.ImportOptions.GetAspect<DocumentIDDetachmentAspect>() != null)
			{
				importTask.ImportOptions.ParsedDocumentBirthId = Guid.NewGuid();
				importTask.MultiDocGroupId = Guid.NewGuid();
				importTask.LangIndependentGroupId = Guid.NewGuid();
			}
			else
			{
				importTask.ImportOptions.ParsedDocumentBirthId = policy.BirthId;
				importTask.MultiDocGroupId = policy.MultiDocGroupId;
				importTask.LangIndependentGroupId = policy.LangIndependentGroupId;
			}
			importTask.SourceLangCode = policy.SourceLangCode;
			// On a language mismatch the task's configured target languages are kept rather than
			// the document's own.
			if (importTask.KnownProblem != ImportTask.KnownIssues.LangMismatchError)
			{
				importTask.ImportOptions.TargetLangCodes.Clear();
				importTask.ImportOptions.TargetLangCodes.Add(policy.TargetLangCode);
			}
			importTask.NoSplitJoinForWholeDocument = policy.NoSplitJoin;
			importTask.ImportOptions.DocumentName = policy.DocumentName;
			importTask.TagDefinition = policy.TagDefinition;
			importTask.ExternalPreviewInfo = policy.ExternalPreviewInfo;
			importTask.DocumentLQAModel = policy.LQAModel;
			if (extensionfilepath != null)
			{
				ReadSkeletalData(extensionfilepath);
			}
		}

		/// <summary>
		/// Each skeleton or preview element is handed to the policy, which must advance the reader
		/// past it; every other node is stepped over with one Read, so the loop ends at EOF.
		/// </summary>
		private void ReadSkeletalData(string extensionfilepath)
		{
			using Stream stream = importTask.FileSystem.File.OpenRead(extensionfilepath);
			using XmlTextReader xmlTextReader = new XmlTextReader(stream) { XmlResolver = null };
			while (!xmlTextReader.EOF)
			{
				// LocalName is compared, so a namespace prefix on skeleton or preview makes no
				// difference.
				switch (xmlTextReader.LocalName)
				{
				case "skeleton":
					if (!xmlTextReader.IsEmptyElement)
					{
						policy.ReadSkeleton(xmlTextReader, importTask.StorageFolder);
					}
					else
					{
						xmlTextReader.Read();
					}
					break;
				case "preview":
					if (xmlTextReader.IsEmptyElement)
					{
						xmlTextReader.Read();
					}
					else if (!policy.ReadPreview(xmlTextReader, importTask.PreviewStorageFolder))
					{
						// An unreadable preview only logs a warning; progressContext is null in
						// version importers, which then log nothing.
						progressContext?.LogWarningLocalized(ExceptionMessageSources.RentaZoTranslationEnvironment, "BiLingXliffImporter.PreviewNotReadable");
					}
					break;
				default:
					xmlTextReader.Read();
					break;
				}
			}
		}

		/// <summary>
		/// ReadToFollowing is called only when the reader is not already positioned on header or
		/// body, because the policy's previous read may leave it exactly there.
		/// </summary>
		private void importDocumentFromFile(string xliffpath)
		{
			using StreamReader streamReader = new StreamReader(importTask.FileSystem.File.OpenRead(xliffpath));
			using XmlTextReader xmlTextReader = new XmlTextReader(streamReader) { XmlResolver = null };
			xmlTextReader.ReadToFollowing("file");
			policy.ReadFileTag(xmlTextReader);
			// Returns the reader from any attribute ReadFileTag left it on to the file element, so
			// the Name checks below see element names.
			xmlTextReader.MoveToElement();
			if (xmlTextReader.Name != "header")
			{
				xmlTextReader.ReadToFollowing("header");
			}
			policy.ReadHeader(xmlTextReader);
			if (xmlTextReader.Name != "body")
			{
				xmlTextReader.ReadToFollowing("body");
			}
			// An empty body element yields no rows and no progress setup.
			if (!xmlTextReader.IsEmptyElement)
			{
				xmlTextReader.ReadStartElement();
				// Skipping whitespace lets the policy start on the first row node.
				while (xmlTextReader.NodeType == XmlNodeType.Whitespace)
				{
					xmlTextReader.Read();
				}
				if (progressContext != null)
				{
					// Progress is counted in bytes of the underlying stream, which ReadRows also
					// receives to report its position.
					progressContext.MaxProgress = (int)streamReader.BaseStream.Length;
					progressContext.CurrentProgress = 0;
				}
				policy.ReadRows(xmlTextReader, "body", streamReader.BaseStream);
			}
		}

		/// <summary>
		/// Only the first element is inspected: if it has no xmlns:mq attribute, or the file has no
		/// element at all, the method throws, and ImportDocument records that as an import error.
		/// </summary>
		private string GetMemoQNSURI(string xliffpath)
		{
			using (Stream stream = importTask.FileSystem.File.OpenRead(xliffpath))
			using (XmlTextReader xmlTextReader = new XmlTextReader(stream) { XmlResolver = null })
			{
				while (!xmlTextReader.EOF)
				{
					xmlTextReader.Read();
					if (xmlTextReader.NodeType == XmlNodeType.Element)
					{
						if (!xmlTextReader.MoveToAttribute("xmlns:mq"))
						{
							break;
						}
						return xmlTextReader.Value;
					}
				}
			}
			throw new Exception("mq ns nod defined");
		}

		/// <summary>
		/// Reads the file named by input but records its findings on the task given to the
		/// constructor; only a RentaZoBiling origin, which also covers RentaZoProject, gets the
		/// language and version checks.
		/// </summary>
		public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			BilingXliffOrigin bilingXliffOrigin = VerifyOrigin(input.ImportOptions.OriginalPath, Path.GetExtension(input.ImportOptions.OriginalPath), out var infoFromDoc);
			switch (bilingXliffOrigin)
			{
			case BilingXliffOrigin.RentaZoBiling:
				importTask.ImportOptions.BilingualFormat = ImportOptions.BilingualFormats.XLIFF;
				importTask.ImportOptions.ParsedDocumentBirthId = infoFromDoc.BirthId;
				importTask.DetectedSourceLanguage = infoFromDoc.SourceLang;
				importTask.DetectedTargetLanguages = new string[1] { infoFromDoc.TargetLang };
				importTask.ImportOptions.SetAspect(new XliffImportExaminationBeforeConfigAspect(canBeTransfered(input.ImportOptions.OriginalPath, infoFromDoc.FilterName)));
				// Starts true and each list that is present must contain the document's target;
				// for example, PossibleTargetLangs null, TargetLangCodes {"ger"} and document
				// target "fre" give false and a mismatch.
				bool targetLangMatches = true;
				if (importTask.ImportOptions.PossibleTargetLangs != null)
				{
					targetLangMatches &= importTask.ImportOptions.PossibleTargetLangs.Contains(infoFromDoc.TargetLang);
				}
				if (importTask.ImportOptions.TargetLangCodes != null)
				{
					targetLangMatches &= importTask.ImportOptions.TargetLangCodes.Contains(infoFromDoc.TargetLang);
				}
				if (importTask.SourceLangCode != infoFromDoc.SourceLang || !targetLangMatches)
				{
					importTask.Status = ImportTask.ImportStatus.Error;
					importTask.ImportError = new ApplicationException("Project language mismatch.");
					importTask.KnownProblem = ImportTask.KnownIssues.LangMismatchError;
					importTask.KnownProblemLangMismatchDocSourceLang = infoFromDoc.SourceLang;
					importTask.KnownProblemLangMismatchDocTargetLang = infoFromDoc.TargetLang;
					// This aspect later makes importFromFiles assign new ids and keep the
					// configured target languages.
					importTask.ImportOptions.SetAspect(new DocumentIDDetachmentAspect());
				}
				else
				{
					importTask.ImportOptions.SetTargetLanguages(new ReadOnlyCollection<string>(new List<string> { infoFromDoc.TargetLang }), new List<string> { infoFromDoc.TargetLang });
				}
				// Runs in both branches, so an unmet version requirement overwrites the
				// ImportError and KnownProblem set for a language mismatch.
				examineMinRequiredContentVersion(infoFromDoc);
				return new List<ImportTask> { input };
			case BilingXliffOrigin.MonolingRefDoc:
			case BilingXliffOrigin.BilingRefDoc:
			case BilingXliffOrigin.AlignmentRefDoc:
			case BilingXliffOrigin.Unknown:
				return new List<ImportTask> { input };
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// An unmet minimum stores a MinRequiredVersionNotMetException; an unmet recommended build
		/// only stores a message and the warning KnownProblem, and Status is left as it is.
		/// </summary>
		private void examineMinRequiredContentVersion(InformationFromDocument infoFromDoc)
		{
			if (infoFromDoc.MinRequiredContentVersion != null)
			{
				if (!infoFromDoc.MinRequiredContentVersion.IsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion))
				{
					importTask.ImportError = new MinRequiredVersionNotMetException(infoFromDoc.MinRequiredContentVersion, MinRequiredVersion.CheckReason.Document);
					importTask.KnownProblem = ImportTask.KnownIssues.MinRequiredContentNotMetError;
				}
				else if (!infoFromDoc.MinRequiredContentVersion.IsRecommendedBuildMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion))
				{
					importTask.ImportError = new Exception(MinRequiredVersion.GetLocalizedWarningRecommendedBuildMessageString(MinRequiredVersion.CheckReason.Document, infoFromDoc.MinRequiredContentVersion));
					importTask.KnownProblem = ImportTask.KnownIssues.MinRecommendedContentNotMetWarning;
				}
			}
		}

		/// <summary>
		/// Returns true unless the filter is multilingual or the chained converter and the
		/// skeleton's embedded configuration reports dependence on the target language; a missing
		/// skeleton entry, a missing configuration or a ZipException also give true.
		/// </summary>
		private static bool canBeTransfered(string filepath, string filterName)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			if (!DocumentConverterFactory.IsMultilingualFilterByName(filterName) && filterName != "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
			{
				return true;
			}
			using FileSystemStream inputStream = fileSystem.FileStream.New(filepath, FileMode.Open, FileAccess.Read);
			using ZipInputStream zipInputStream = new ZipInputStream(inputStream);
			try
			{
				ZipEntry zipEntry;
				// The empty loop walks the entries until skeleton.xml, compared
				// case-insensitively, leaving the zip stream positioned on that entry's data.
				for (zipEntry = zipInputStream.GetNextEntry(); zipEntry != null && !(zipEntry.Name.ToLowerInvariant() == "skeleton.xml"); zipEntry = zipInputStream.GetNextEntry())
				{
				}
				if (zipEntry == null)
				{
					return true;
				}
				DocumentConverterConfigurationBase config = extractConfigFromSkeleton(zipInputStream, filterName);
				return config == null || !config.IsTargetLanguageDependent;
			}
			catch (ZipException)
			{
			}
			return true;
		}

		/// <summary>
		/// The skeleton.xml entry is buffered, its mq:skeleton text is decoded from Base64 into a
		/// second zip, and that zip's doc.config entry is parsed; no mq:skeleton, an empty one or
		/// no doc.config gives null.
		/// </summary>
		private static DocumentConverterConfigurationBase extractConfigFromSkeleton(ZipInputStream zis, string filterName)
		{
			using MemoryStream memoryStream = new MemoryStream();
			// One 64 KB buffer is reused for both copy loops.
			byte[] buffer = new byte[65536];
			while (true)
			{
				int bytesRead = ((Stream)zis).Read(buffer, 0, buffer.Length);
				if (bytesRead <= 0)
				{
					break;
				}
				memoryStream.Write(buffer, 0, bytesRead);
			}
			memoryStream.Position = 0L;
			using XmlTextReader xmlTextReader = new XmlTextReader(memoryStream) { XmlResolver = null };
			if (xmlTextReader.ReadToFollowing("mq:skeleton") && !xmlTextReader.IsEmptyElement)
			{
				xmlTextReader.ReadStartElement("mq:skeleton");
				string skeletonBase64 = xmlTextReader.ReadContentAsString();
				byte[] skeletonBytes = Convert.FromBase64CharArray(skeletonBase64.ToCharArray(), 0, skeletonBase64.Length);
				using MemoryStream skeletonStream = new MemoryStream();
				skeletonStream.Write(skeletonBytes, 0, skeletonBytes.Length);
				skeletonStream.Position = 0L;
				using ZipInputStream zipInputStream = new ZipInputStream(skeletonStream);
				ZipEntry zipEntry;
				for (zipEntry = zipInputStream.GetNextEntry(); zipEntry != null && !(zipEntry.Name.ToLowerInvariant() == "doc.config"); zipEntry = zipInputStream.GetNextEntry())
				{
				}
				if (zipEntry == null)
				{
					return null;
				}
				using MemoryStream configStream = new MemoryStream();
				int configBytesRead;
				while (true)
				{
					configBytesRead = ((Stream)zipInputStream).Read(buffer, 0, buffer.Length);
					if (configBytesRead <= 0)
					{
						break;
					}
					configStream.Write(buffer, 0, configBytesRead);
				}
				return DocumentConverterConfigurationBase.ReadConfigFile(new ConfigReadingOptions
				{
					FilterName = filterName,
					FileContent = configStream.ToArray()
				}, DocumentConverterFactory.CreateConverterPool());
			}
			return null;
		}

		/// <summary>
		/// Any exception, including a malformed GUID or a missing .mqxliff entry, is swallowed and
		/// reported as Unknown with an empty InformationFromDocument; the reader is closed in
		/// finally on every path.
		/// </summary>
		public static BilingXliffOrigin VerifyOrigin(string filepath, string fileExt, out InformationFromDocument infoFromDoc)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			XmlTextReader xmlTextReader = null;
			try
			{
				if (fileExt.ToUpper(CultureInfo.InvariantCulture) == ".MQXLZ")
				{
					using Stream zipStream = fileSystem.FileStream.New(filepath, FileMode.Open, FileAccess.Read);
					xmlTextReader = GetXliffFromXlz(zipStream);
				}
				else
				{
					xmlTextReader = new XmlTextReader(new StreamReader(fileSystem.File.OpenRead(filepath))) { XmlResolver = null };
				}
				return VerifyOrigin(xmlTextReader, out infoFromDoc);
			}
			catch
			{
				infoFromDoc = new InformationFromDocument();
				return BilingXliffOrigin.Unknown;
			}
			finally
			{
				if (xmlTextReader != null)
				{
					xmlTextReader.Close();
				}
			}
		}

		/// <summary>
		/// The archive must hold an entry with a .mqxliff extension, compared case-insensitively;
		/// the first such entry is used.
		/// </summary>
		public static XmlTextReader GetXliffFromXlz(Stream zipStream)
		{
			using (ZipInputStream zipInputStream = new ZipInputStream(zipStream))
			{
				ZipEntry zipEntry = zipInputStream.GetNextEntry();
				string extension = Path.GetExtension(zipEntry.Name).ToLower(CultureInfo.InvariantCulture);
				while (extension != ".mqxliff")
				{
					zipEntry = zipInputStream.GetNextEntry();
					extension = Path.GetExtension(zipEntry.Name).ToLower(CultureInfo.InvariantCulture);
				}
				MemoryStream memoryStream = new MemoryStream();
				byte[] buffer = new byte[65536];
				// The whole entry is read in chunks and buffered.
				int bytesRead;
				while ((bytesRead = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					memoryStream.Write(buffer, 0, bytesRead);
				}
				memoryStream.Position = 0L;
				return new XmlTextReader(memoryStream) { XmlResolver = null };
			}
		}

		/// <summary>
		/// Scans nodes until body or mq:tagdefinition, or until mq:docinformation once an origin is
		/// known; for example, header, then tool with mq namespace "MQXliff", then
		/// mq:docinformation returns RentaZoBiling with the document name filled in.
		/// </summary>
		public static BilingXliffOrigin VerifyOrigin(XmlTextReader xliff, out InformationFromDocument infoFromDoc)
		{
			infoFromDoc = new InformationFromDocument();
			bool headerFound = false;
			bool toolFound = false;
			BilingXliffOrigin result = BilingXliffOrigin.Unknown;
			while (!xliff.EOF)
			{
				try
				{
					// A WebException from Read is ignored and the scan goes on with the next node.
					xliff.Read();
				}
				catch (WebException)
				{
				}
				switch (xliff.Name)
				{
				case "file":
					if (xliff.MoveToAttribute("mq:id"))
					{
						infoFromDoc.BirthId = new Guid(xliff.Value);
						xliff.MoveToElement();
					}
					if (xliff.MoveToAttribute("source-language"))
					{
						infoFromDoc.SourceLang = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(xliff.Value);
						xliff.MoveToElement();
					}
					if (xliff.MoveToAttribute("target-language"))
					{
						infoFromDoc.TargetLang = LanguageData.GetIsoCode3LetterFromIsoCode2LetterEvenIfLocalNotFound(xliff.Value);
						xliff.MoveToElement();
					}
					if (xliff.MoveToAttribute("datatype"))
					{
						// The first two characters are dropped, such as the x- prefix XLIFF uses
						// for custom datatypes, before the value is mapped to a filter name.
						infoFromDoc.FilterName = FilterNameDatatypeConverter.GetFilterForXliffDatatype(xliff.Value.Substring(2));
						xliff.MoveToElement();
					}
					// The file case handles both tags: a start tag resets the flags and continues
					// the scan, and an end tag requires that one header and one tool were seen
					// within it.
					if (xliff.NodeType == XmlNodeType.Element)
					{
						headerFound = false;
						toolFound = false;
					}
					if (xliff.NodeType != XmlNodeType.EndElement)
					{
						continue;
					}
					if (!headerFound)
					{
						return BilingXliffOrigin.Unknown;
					}
					if (!toolFound)
					{
						return BilingXliffOrigin.Unknown;
					}
					break;
				case "header":
					if (xliff.NodeType == XmlNodeType.Element)
					{
						headerFound = true;
					}
					break;
				case "tool":
					if (xliff.NodeType != XmlNodeType.Element)
					{
						break;
					}
					// A second tool element in the same file makes the document Unknown.
					if (toolFound)
					{
						return BilingXliffOrigin.Unknown;
					}
					if (!toolFound)
					{
						toolFound = true;
					}
					// Each tool attribute that is present must have the expected value; a missing
					// attribute is accepted.
					if (xliff.MoveToAttribute("tool-id") && xliff.Value != "MQ")
					{
						return BilingXliffOrigin.Unknown;
					}
					if (xliff.MoveToAttribute("tool-name") && xliff.Value != "RentaZo")
					{
						return BilingXliffOrigin.Unknown;
					}
					if (xliff.MoveToAttribute("tool-company") && xliff.Value != "Bridarix")
					{
						return BilingXliffOrigin.Unknown;
					}
					{
						// The mq namespace in scope at the tool element decides the origin;
						// without one the result stays unchanged, and an unlisted value yields
						// Unknown.
						Dictionary<string, string> dictionary = new Dictionary<string, string>(xliff.GetNamespacesInScope(XmlNamespaceScope.All));
						if (dictionary.ContainsKey("mq"))
						{
							switch (dictionary["mq"])
							{
							case "MQXliff":
								result = BilingXliffOrigin.RentaZoBiling;
								break;
							case "MQXliff-AlignmentRefDoc":
								result = BilingXliffOrigin.AlignmentRefDoc;
								break;
							case "MQXliff-BiLingRefDoc":
								result = BilingXliffOrigin.BilingRefDoc;
								break;
							case "MQXliff-MonoLingRefDoc":
								result = BilingXliffOrigin.MonolingRefDoc;
								break;
							default:
								return BilingXliffOrigin.Unknown;
							}
						}
						break;
					}
				case "mq:docinformation":
					if (xliff.MoveToAttribute("mq:minrequiredcontentversion"))
					{
						infoFromDoc.MinRequiredContentVersion = new MinRequiredVersion(xliff.Value);
						xliff.MoveToElement();
					}
					if (xliff.MoveToAttribute("mq:docname"))
					{
						infoFromDoc.DocumentName = xliff.Value;
						xliff.MoveToElement();
					}
					if (result != BilingXliffOrigin.Unknown)
					{
						return result;
					}
					break;
				// Reaching body or the tag definition ends the scan with whatever origin was found
				// so far, possibly Unknown.
				case "body":
				case "mq:tagdefinition":
					return result;
				}
			}
			return BilingXliffOrigin.Unknown;
		}

		/// <summary>
		/// Does no further examination and returns the input unchanged.
		/// </summary>
		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			return new List<ImportTask> { input };
		}

		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			return new List<string>();
		}

		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			throw new NotSupportedException();
		}
	}
	/// <summary>
	/// Carries one flag from ExamineFile, set from canBeTransfered; serialization stores it under a
	/// fixed key that GetObjectData and the deserializing constructor must share.
	/// </summary>
	[Serializable]
	public class XliffImportExaminationBeforeConfigAspect : ISerializable
	{
		public readonly bool AllowsTransferToDifferentLanguagePair;

		public XliffImportExaminationBeforeConfigAspect(bool allowsTransferToDifferentLanguagePair)
		{
			AllowsTransferToDifferentLanguagePair = allowsTransferToDifferentLanguagePair;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("AllowsTransferToDifferentLanguagePair", AllowsTransferToDifferentLanguagePair);
		}

		public XliffImportExaminationBeforeConfigAspect(SerializationInfo info, StreamingContext context)
		{
			AllowsTransferToDifferentLanguagePair = (bool)info.GetValue("AllowsTransferToDifferentLanguagePair", typeof(bool));
		}
	}
}
