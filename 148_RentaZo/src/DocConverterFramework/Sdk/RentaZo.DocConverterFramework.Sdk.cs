/*
 * Reads and writes the import metadata file (importmetadata.xml) that records which filter
 * configuration a document was imported with, and carries the per-document options and row results
 * of an import. ImportMetaData turns its fields into an indented UTF-8 XML MetaData element,
 * embeds the matching configuration as escaped text, and parses the same layout back with a
 * forward-only reader, so elements must stay in the order they are written. ImportOptions holds
 * paths, target languages, the chosen configuration with its metadata, and a type-keyed set of
 * extra option objects. ImportResult gathers the imported rows and keeps version requirements that
 * are combined through IncreaseToAtLeast rather than simply assigned.
 */
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class ImportMetaData
	{
		private string name;
		private MetaDataType type;
		/// <summary>
		/// Used whenever no file name is given; both the save and the load paths fall back to this
		/// name.
		/// </summary>
		public const string ImportMetadataDefaultName = "importmetadata.xml";

		private const string Tag_MetaData = "MetaData";

		private const string Att_name = "name";

		private const string Att_guid = "guid";

		private const string Att_description = "description";

		private const string Att_url = "url";

		private const string Att_type = "type";

		private const string Tag_CorrespondingConfig = "CorrespondingConfig";

		private const string Tag_FilterLevelVersionRestriction = "FilterLevelVersionRestriction";

		private const string Tag_ImportFrameworkLevelVersionRestriction = "ImportFrameworkLevelVersionRestriction";

		public Guid Guid
		{
			get;
			private set;
		}

		public string Name
		{
			get
			{
				// Default metadata has no readable name here and throws. Custom metadata falls
				// back to "Custom" when the name field is null. Internal code reads the name field
				// directly, so that Default metadata can still be cloned and saved.
				switch (type)
				{
				case MetaDataType.Stored:
					return name;
				case MetaDataType.Custom:
					return name ?? "Custom";
				default:
					throw new Exception("Unknown metadata type.");
				case MetaDataType.Default:
					throw new Exception("Cannot access RentaZoResourceManager for localized default name.");
				}
			}
			private set
			{
				name = value;
			}
		}

		public string Description
		{
			get;
			private set;
		}

		public string Url
		{
			get;
			private set;
		}

		public DocumentConverterConfigurationBase CorrespondingConfiguration
		{
			get;
			set;
		}

		public MetaDataType Type
		{
			get
			{
				return type;
			}
			private set
			{
				type = value;
			}
		}

		public MinRequiredVersion FilterLevelVersionRequirements
		{
			get;
			set;
		}

		public MinRequiredVersion ImportFrameworkLevelVersionRequirements
		{
			get;
			set;
		}

		public ImportMetaData(MetaDataType type, string name = null)
		{
			this.type = type;
			this.Name = name;
			setNonRestrictiveVersionInfos();
		}

		public ImportMetaData(MetaDataType type, string name, string url)
		{
			this.type = type;
			this.Name = name;
			this.Url = url;
			setNonRestrictiveVersionInfos();
		}

		/// <summary>
		/// Chains to the (type, name) constructor as Stored, so the stored attributes written by
		/// saveStoredMetaData are all set here.
		/// </summary>
		public ImportMetaData(Guid guid, string name, string description, string url)
			: this(MetaDataType.Stored, name)
		{
			Guid = guid;
			Description = description;
			Url = url;
			setNonRestrictiveVersionInfos();
		}

		/// <summary>
		/// Both requirements start as NotSpecified, so metadata that never sets them writes and
		/// reads back as unrestricted.
		/// </summary>
		private void setNonRestrictiveVersionInfos()
		{
			FilterLevelVersionRequirements = MinRequiredVersion.NotSpecified;
			ImportFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;
		}

		public ImportMetaData Clone()
		{
			// Copies the name field rather than Name, because the Name getter throws for Default
			// metadata. The configuration is cloned, while the version requirement values are
			// assigned as they are.
			ImportMetaData importMetaData = new ImportMetaData(type);
			importMetaData.Guid = Guid;
			importMetaData.Name = name;
			importMetaData.Description = Description;
			importMetaData.Url = Url;
			if (CorrespondingConfiguration != null)
			{
				importMetaData.CorrespondingConfiguration = CorrespondingConfiguration.Clone();
			}
			importMetaData.ImportFrameworkLevelVersionRequirements = ImportFrameworkLevelVersionRequirements;
			importMetaData.FilterLevelVersionRequirements = FilterLevelVersionRequirements;
			return importMetaData;
		}

		public void SaveImportMetaData(string folderPath, string customFileName = "importmetadata.xml")
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			// A null or empty customFileName falls back to the default name. The directory is
			// created first, so a new folder path can be used.
			string text = Path.Combine(folderPath, string.IsNullOrEmpty(customFileName) ? "importmetadata.xml" : customFileName);
			IOHelper.EnsureDirExistsForFile(text);
			using FileSystemStream fs = fileSystem.File.Create(text);
			using StreamWriter streamWriter = new StreamWriter(fs, Encoding.UTF8);
			streamWriter.Write(SaveImportMetaDataToString());
		}

		/// <summary>
		/// Builds the whole document in memory. The element order is: MetaData attributes by type,
		/// then CorrespondingConfig, FilterLevelVersionRestriction and
		/// ImportFrameworkLevelVersionRestriction. ReadMetaDataFromStream reads them forward in
		/// exactly this order.
		/// </summary>
		public string SaveImportMetaDataToString()
		{
			using MemoryStream memoryStream = new MemoryStream();
			// The XmlTextWriter writes through this wrapper and is closed inside the block. The
			// outer MemoryStream is then rewound and read at the end, so it has to be readable
			// after the writer is closed.
			using (NonClosingStream w = new NonClosingStream(memoryStream))
			{
				XmlTextWriter xmlTextWriter = new XmlTextWriter(w, Encoding.UTF8);
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.WriteStartDocument();
				xmlTextWriter.WriteStartElement("MetaData");
				if (type == MetaDataType.Stored)
				{
					saveStoredMetaData(xmlTextWriter);
				}
				else if (type == MetaDataType.Custom)
				{
					saveCustomMetaData(xmlTextWriter);
				}
				else if (type == MetaDataType.Default)
				{
					saveDefaultMetaData(xmlTextWriter);
				}
				// The element is always written, even with no configuration; it is then empty, and
				// loading treats it as no configuration.
				xmlTextWriter.WriteStartElement("CorrespondingConfig");
				if (CorrespondingConfiguration != null)
				{
					using MemoryStream memoryStream2 = new MemoryStream();
					using (NonClosingStream output = new NonClosingStream(memoryStream2))
					{
						// The configuration is serialized into its own buffer. Its full text is
						// then written with WriteString, so it is stored escaped as character
						// data, which ReadString restores on load.
						CorrespondingConfiguration.SaveDataContent(output);
					}
					memoryStream2.Position = 0L;
					using StreamReader streamReader = new StreamReader(memoryStream2);
					xmlTextWriter.WriteString(streamReader.ReadToEnd());
				}
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("FilterLevelVersionRestriction");
				FilterLevelVersionRequirements.WriteToXml(xmlTextWriter);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ImportFrameworkLevelVersionRestriction");
				ImportFrameworkLevelVersionRequirements.WriteToXml(xmlTextWriter);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndDocument();
				xmlTextWriter.Close();
			}
			memoryStream.Position = 0L;
			using StreamReader streamReader2 = new StreamReader(memoryStream, Encoding.UTF8);
			return streamReader2.ReadToEnd();
		}

		/// <summary>
		/// Stored metadata always writes all five attributes, because the loader rejects Stored
		/// metadata that lacks any of name, url, guid or description.
		/// </summary>
		private void saveStoredMetaData(XmlTextWriter writer)
		{
			writer.WriteAttributeString("guid", Guid.ToString());
			writer.WriteAttributeString("name", name);
			writer.WriteAttributeString("description", Description);
			writer.WriteAttributeString("url", Url);
			writer.WriteAttributeString("type", Type.ToString());
		}

		/// <summary>
		/// Custom metadata omits a null or empty name or url. On load this leaves the name null, so
		/// Name reads "Custom" again.
		/// </summary>
		private void saveCustomMetaData(XmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(name))
			{
				writer.WriteAttributeString("name", name);
			}
			if (!string.IsNullOrEmpty(Url))
			{
				writer.WriteAttributeString("url", Url);
			}
			writer.WriteAttributeString("type", Type.ToString());
		}

		private void saveDefaultMetaData(XmlTextWriter writer)
		{
			writer.WriteAttributeString("type", Type.ToString());
		}

		/// <summary>
		/// Only requirements that report IsAnySpecified replace the stored ones. Each replacement
		/// loads and rewrites the whole file separately, so with both specified the file is read
		/// and written twice.
		/// </summary>
		public static void OverwriteVersionRestrictionsInFile(string folderPath, MinRequiredVersion filterLevelVersionRequirements, MinRequiredVersion importFrameworkLevelVersionRequirements)
		{
			if (filterLevelVersionRequirements.IsAnySpecified)
			{
				changeVersionRestrictionUnderTag(folderPath, filterLevelVersionRequirements, "FilterLevelVersionRestriction");
			}
			if (importFrameworkLevelVersionRequirements.IsAnySpecified)
			{
				changeVersionRestrictionUnderTag(folderPath, importFrameworkLevelVersionRequirements, "ImportFrameworkLevelVersionRestriction");
			}
		}

		/// <summary>
		/// Works on importmetadata.xml under folderPath and replaces everything inside the element
		/// MetaData/parentTagName with the XML from versionRequirements. External entity resolution
		/// is switched off by the null resolver.
		/// </summary>
		private static void changeVersionRestrictionUnderTag(string folderPath, MinRequiredVersion versionRequirements, string parentTagName)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			string path = Path.Combine(folderPath, "importmetadata.xml");
			using (Stream inStream = fileSystem.File.OpenRead(path))
			{
				xmlDocument.Load(inStream);
			}
			XmlNode xmlNode = xmlDocument.SelectSingleNode("MetaData/" + parentTagName);
			xmlNode.InnerXml = versionRequirements.ToXml();
			using Stream outStream = fileSystem.File.Create(path);
			xmlDocument.Save(outStream);
		}

		/// <summary>
		/// Falls back to reading the configuration file directly in two cases: when there is no
		/// usable metadata file, and when it holds no configuration text.
		/// </summary>
		public static DocumentConverterConfigurationBase LoadImportMetaDataConfiguration(string folderPath, string filterName, ConverterPool converterPool)
		{
			ImportMetaData importMetaData = LoadImportMetaData(folderPath, loadConfig: true);
			if (importMetaData == null)
			{
				return DocumentConverterConfigurationBase.ReadConfigFile(folderPath, filterName, converterPool);
			}
			return importMetaData.CorrespondingConfiguration;
		}

		/// <summary>
		/// Returns null in three cases: when the file is missing, when parsing fails, or, with
		/// loadConfig, when CorrespondingConfig is empty. Without loadConfig the metadata is
		/// returned with CorrespondingConfiguration left null.
		/// </summary>
		public static ImportMetaData LoadImportMetaData(string folderPath, bool loadConfig)
		{
			if (TryLoadMetaData(Path.Combine(folderPath, "importmetadata.xml"), loadConfig, out ImportMetaData importMetaData, out string filterConfigXml))
			{
				if (loadConfig)
				{
					if (string.IsNullOrEmpty(filterConfigXml))
					{
						return null;
					}
					importMetaData.CorrespondingConfiguration = DocumentConverterFactoryProvider.Instance.GetConverterConfigFromXmlText(filterConfigXml);
				}
				return importMetaData;
			}
			return null;
		}

		/// <summary>
		/// Any exception while reading becomes a false result with a null importMetaData. This
		/// covers corrupt files, unknown type names and badly formed guids.
		/// </summary>
		public static bool TryLoadMetaData(string path, bool loadConfig, out ImportMetaData importMetaData, out string filterConfigXml)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			importMetaData = null;
			filterConfigXml = null;
			if (path == null || !fileSystem.File.Exists(path))
			{
				return false;
			}
			try
			{
				// Starts as Default. ReadMetaDataFromStream then overwrites the type from the
				// file's type attribute.
				importMetaData = new ImportMetaData(MetaDataType.Default);
				using (Stream fs = fileSystem.File.OpenRead(path))
				{
					filterConfigXml = ReadMetaDataFromStream(loadConfig, importMetaData, filterConfigXml, fs);
				}
				return true;
			}
			catch (Exception)
			{
				importMetaData = null;
				return false;
			}
		}

		/// <summary>
		/// The string is turned into bytes with Encoding.UTF8 before parsing; unlike
		/// TryLoadMetaData, parse errors propagate to the caller.
		/// </summary>
		public static void LoadMetaDataFromString(string metadataString, bool loadConfig, out ImportMetaData importMetaData, out string filterConfigXml)
		{
			filterConfigXml = null;
			importMetaData = new ImportMetaData(MetaDataType.Default);
			using MemoryStream fs = new MemoryStream(Encoding.UTF8.GetBytes(metadataString));
			filterConfigXml = ReadMetaDataFromStream(loadConfig, importMetaData, filterConfigXml, fs);
		}

		/// <summary>
		/// Requires a MetaData element with a type attribute. For Stored metadata, name, url, guid
		/// and description are also required, and a missing one throws InvalidDataException. For
		/// Custom and Default metadata they are optional. The filterConfigXml argument is returned
		/// unchanged unless configuration text is read.
		/// </summary>
		private static string ReadMetaDataFromStream(bool loadConfig, ImportMetaData importMetaData, string filterConfigXml, Stream fs)
		{
			using (XmlTextReader xmlTextReader = new XmlTextReader(fs))
			{
				xmlTextReader.XmlResolver = null;
				if (!xmlTextReader.ReadToFollowing("MetaData"))
				{
					throw new InvalidDataException("Filter configuration metadata file is corrupt.");
				}
				if (!xmlTextReader.MoveToAttribute("type"))
				{
					throw new InvalidDataException("Filter configuration metadata file is corrupt.");
				}
				// An unrecognized type string throws here, before any other attribute is read.
				importMetaData.type = getType(xmlTextReader.Value);
				if (xmlTextReader.MoveToAttribute("name"))
				{
					importMetaData.name = xmlTextReader.Value;
				}
				else if (importMetaData.type == MetaDataType.Stored)
				{
					throw new InvalidDataException("Filter configuration metadata file is corrupt.");
				}
				if (xmlTextReader.MoveToAttribute("url"))
				{
					importMetaData.Url = xmlTextReader.Value;
				}
				else if (importMetaData.type == MetaDataType.Stored)
				{
					throw new InvalidDataException("Filter configuration metadata file is corrupt.");
				}
				if (importMetaData.Type == MetaDataType.Stored)
				{
					if (!xmlTextReader.MoveToAttribute("guid"))
					{
						throw new InvalidDataException("Filter configuration metadata file is corrupt.");
					}
					// The Guid constructor throws on a malformed string. TryLoadMetaData turns
					// that into false, while LoadMetaDataFromString passes it on.
					importMetaData.Guid = new Guid(xmlTextReader.Value);
					if (!xmlTextReader.MoveToAttribute("description"))
					{
						throw new InvalidDataException("Filter configuration metadata file is corrupt.");
					}
					importMetaData.Description = xmlTextReader.Value;
				}
				// Skipped when loadConfig is false. The following ReadToFollowing calls then move
				// past the configuration element anyway.
				if (loadConfig && xmlTextReader.ReadToFollowing("CorrespondingConfig") && !xmlTextReader.IsEmptyElement)
				{
					filterConfigXml = xmlTextReader.ReadString();
				}
				// Resets both requirements, so a file without either restriction element still
				// ends up NotSpecified.
				importMetaData.setNonRestrictiveVersionInfos();
				if (xmlTextReader.ReadToFollowing("FilterLevelVersionRestriction"))
				{
					// Moves from the restriction element to its first child element, skipping
					// whitespace and text. MinRequiredVersion is built from the reader positioned
					// there. If the input ends before any element is found, the file counts as
					// corrupt.
					xmlTextReader.Read();
					while (xmlTextReader.NodeType != XmlNodeType.Element)
					{
						if (!xmlTextReader.Read())
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
					}
					importMetaData.FilterLevelVersionRequirements = new MinRequiredVersion(xmlTextReader);
				}
				if (xmlTextReader.ReadToFollowing("ImportFrameworkLevelVersionRestriction"))
				{
					xmlTextReader.Read();
					while (xmlTextReader.NodeType != XmlNodeType.Element)
					{
						if (!xmlTextReader.Read())
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
					}
					importMetaData.ImportFrameworkLevelVersionRequirements = new MinRequiredVersion(xmlTextReader);
				}
			}
			return filterConfigXml;
		}

		/// <summary>
		/// Passes path as a folder, and the metadata file name is added inside. The configuration
		/// is not loaded, and a missing or unreadable file gives null.
		/// </summary>
		public static ConfigMetaDataForContextMenu LoadConfigMetaDataForContextMenu(string path)
		{
			if (path == null)
			{
				return null;
			}
			ImportMetaData importMetaData = LoadImportMetaData(path, loadConfig: false);
			if (importMetaData == null)
			{
				return null;
			}
			return new ConfigMetaDataForContextMenu
			{
				ConfigName = importMetaData.getNonLocalizedConfigName(),
				ConfigServerUrl = importMetaData.Url
			};
		}

		/// <summary>
		/// Exact, case-sensitive comparison with the enum names as written by saveX methods, e.g.
		/// "Stored"; "stored" would be rejected as corrupt.
		/// </summary>
		private static MetaDataType getType(string typeName)
		{
			if (MetaDataType.Default.ToString() == typeName)
			{
				return MetaDataType.Default;
			}
			if (MetaDataType.Custom.ToString() == typeName)
			{
				return MetaDataType.Custom;
			}
			if (MetaDataType.Stored.ToString() == typeName)
			{
				return MetaDataType.Stored;
			}
			throw new InvalidDataException("Filter configuration metadata file is corrupt.");
		}

		/// <summary>
		/// Unlike Name, this never throws for Default; it returns fixed lowercase labels for
		/// Default and Custom.
		/// </summary>
		private string getNonLocalizedConfigName()
		{
			switch (type)
			{
			case MetaDataType.Default:
				return "default";
			case MetaDataType.Custom:
				return "custom";
			case MetaDataType.Stored:
				return name;
			default:
				throw new ArgumentOutOfRangeException("Unknown import metadata type");
			}
		}

		public class ConfigMetaDataForContextMenu
		{
			public string ConfigName;

			public string ConfigServerUrl;
		}
	}
	public class ImportOptions
	{
		public enum AutoSelectedConfigTypes
		{
			Local,
			Pinned,
			// the project's import examiners (214, 120): none found, a local config, a server's config
			Undefined,
			Established,
			Recommended
		}

		public enum BilingualFormats
		{
			No,
			XLIFF,
			TableRTF,
			BilingRTF,
			LegacyMbd,
			TableDocx,
			// 082's import worker and LongSegmentHandler
			GenericBilingualFormats, Import_RowStatus,
			// 158's reference-document import examiner (ImportExaminer)
			Multilingual,
			// the names of another version that callers use: 064's import document list (ImportDocumentListItemModel),
			// 120's import examiners (None, none, Xliff) and import grid (None, RTF, MQXLIFF), 158's corpus import (Monolingual)
			None = No, none = No, Monolingual = No, Xliff = XLIFF, MQXLIFF = XLIFF,
			RTFTables = TableRTF, OfficeTables = TableDocx, RTFPlain = BilingRTF, RTF = BilingRTF
		}

		/// <summary>
		/// Keyed by each aspect's runtime type, as SetAspect stores it. A lookup therefore has to
		/// use that exact type.
		/// </summary>
		private Dictionary<Type, object> optionsAspects = new Dictionary<Type, object>();

		private List<string> targetLangCodes;

		private ReadOnlyCollection<string> possibleTargetLangs;

		public string OriginalPath
		{
			get;
			private set;
		}

		public string RelativePath
		{
			get;
			private set;
		}

		public string FileExtension => Path.GetExtension(OriginalPath);

		public bool CreatePreview
		{
			get;
			set;
		}

		public bool ImportEmbeddedObjects
		{
			get;
			set;
		}

		public bool ImportEmbeddedImages
		{
			get;
			set;
		}

		public bool CanEmitBreakingWS
		{
			get;
			set;
		}

		public string DocumentName
		{
			get;
			set;
		}

		public string DocumentRelativePath
		{
			get;
			set;
		}

		public bool FilterConfigProvidedByUser;

		private List<string> allTargetLanguageCodesInEnvironment;

		/// <summary>
		/// The setter stores the list before checking it. The check throws ApplicationException
		/// when the list is not a subset of PossibleTargetLangs.
		/// </summary>
		public List<string> TargetLangCodes
		{
			get
			{
				return targetLangCodes;
			}
			set
			{
				targetLangCodes = value;
				AssertTargetLangCodesSubsetOfPossibleTargetLangs();
			}
		}

		public ReadOnlyCollection<string> PossibleTargetLangs => possibleTargetLangs;

		public List<string> AllTargetLanguageCodesInEnvironment => allTargetLanguageCodesInEnvironment;

		/// <summary>
		/// Both lists are copied, so later changes to the caller's sequences have no effect here.
		/// The subset rule is checked after both are replaced.
		/// </summary>
		public void SetTargetLanguages(IEnumerable<string> newPossiblerTargetLanguages, IEnumerable<string> newTargetLanguages)
		{
			possibleTargetLangs = ((newPossiblerTargetLanguages == null) ? null : new ReadOnlyCollection<string>(new List<string>(newPossiblerTargetLanguages)));
			targetLangCodes = ((newTargetLanguages == null) ? null : new List<string>(newTargetLanguages));
			AssertTargetLangCodesSubsetOfPossibleTargetLangs();
		}

		/// <summary>
		/// A null target list always passes. A non-null target list with null possible languages
		/// always fails. Otherwise every code must be contained, so an empty target list passes.
		/// E.g. targets {"de","fr"} against possibles {"de"} fails on "fr" and throws.
		/// </summary>
		private void AssertTargetLangCodesSubsetOfPossibleTargetLangs()
		{
			bool flag;
			if (targetLangCodes == null)
			{
				flag = true;
			}
			else if (possibleTargetLangs == null)
			{
				flag = false;
			}
			else
			{
				flag = true;
				foreach (string targetLangCode in targetLangCodes)
				{
					if (!possibleTargetLangs.Contains(targetLangCode))
					{
						flag = false;
						break;
					}
				}
			}
			if (!flag)
			{
				throw new ApplicationException("The target language list is not a subset of the possible target language list!");
			}
		}

		public BilingualFormats BilingualFormat
		{
			get;
			set;
		}

		public Guid? ParsedDocumentBirthId
		{
			get;
			set;
		}

		public RentaZoVersion CreatorRentaZoVersion
		{
			get;
			set;
		}

		public DocumentConverterConfigurationBase ImportConfig
		{
			get;
			set;
		}

		public TimeStamp ImportTimeStampToStore
		{
			get;
			set;
		}

		public ReimportOptions ReimportOptions
		{
			get;
			set;
		}

		/// <summary>
		/// Metadata takes precedence. When metadata exists but is not Stored, the result is null,
		/// even if ImportConfig has a name. The configuration's own name is used only when there is
		/// no metadata.
		/// </summary>
		public string FilterConfigName
		{
			get
			{
				if (ImportMetaData != null)
				{
					MetaDataType type = ImportMetaData.Type;
					if (type == MetaDataType.Stored)
					{
						return ImportMetaData.Name;
					}
					return null;
				}
				if (ImportConfig != null)
				{
					return ImportConfig.Name;
				}
				return null;
			}
		}

		/// <summary>
		/// A null configuration clears both ImportConfig and ImportMetaData and ignores the
		/// metadata argument. Otherwise the configuration is cloned, unless a deep copy is turned
		/// off or silent is set. The metadata is always kept by reference.
		/// </summary>
		public void SetImportConfigAndMetaData(DocumentConverterConfigurationBase filterConfiguration, ImportMetaData importMetaData, bool useDeepCopyForConfig = true, bool silent = false)
		{
			if (filterConfiguration == null)
			{
				ImportConfig = null;
				ImportMetaData = null;
				return;
			}
			if (filterConfiguration != null)
			{
				// silent: the caller hands in its own copy (a task split off by an examination), taken as it is.
				if (useDeepCopyForConfig && !silent)
				{
					ImportConfig = filterConfiguration.Clone();
				}
				else
				{
					ImportConfig = filterConfiguration;
				}
				ImportMetaData = importMetaData;
			}
		}

		public bool ImportConfigDeterminedBasedOnExamination
		{
			get;
			set;
		}

		public bool ImportConfigNewCreatedBasedOnExamination
		{
			get;
			set;
		}

		public bool ImportConfigDeterminedByTemplate
		{
			get;
			set;
		}

		public AutoSelectedConfigTypes AutoSelectedConfigType
		{
			get;
			set;
		}

		public bool Skip
		{
			get;
			set;
		}

		public AdditionalFileInfo AdditionalFileInfo
		{
			get;
			set;
		}

		public ImportMetaData ImportMetaData
		{
			get;
			set;
		}

		public bool IsPartOfChainFilter
		{
			get;
			set;
		}

		/// <summary>
		/// When only target languages are given, they also become the possible languages, so the
		/// subset check in SetTargetLanguages passes. RelativePath falls back to the file name of
		/// originalPath when no relative path is given.
		/// </summary>
		public ImportOptions(string originalPath, string originalFileRelativePath, IEnumerable<string> targetLangCodes, IEnumerable<string> possibleTargetLangCodes = null, List<string> allTargetLanguageCodes = null)
		{
			OriginalPath = originalPath;
			DocumentName = Path.GetFileName(originalPath);
			RelativePath = originalFileRelativePath ?? Path.GetFileName(originalPath);
			Skip = false;
			if (targetLangCodes != null && possibleTargetLangCodes == null)
			{
				possibleTargetLangCodes = targetLangCodes;
			}
			SetTargetLanguages((possibleTargetLangCodes != null) ? possibleTargetLangCodes : null, targetLangCodes);
			allTargetLanguageCodesInEnvironment = allTargetLanguageCodes;
		}

		/// <summary>
		/// Uses originalPath as the relative path too. The single target language also becomes the
		/// only possible language.
		/// </summary>
		public ImportOptions(string originalPath, string targetLangCode)
			: this(originalPath, originalPath, new string[1] { targetLangCode })
		{
		}

		public ImportOptions(string originalPath, string originalFileRelativePath, string targetLangCode)
			: this(originalPath, originalFileRelativePath, new string[1] { targetLangCode })
		{
		}

		/// <summary>
		/// MemberwiseClone shares every reference field. The target list, the configuration and the
		/// aspect dictionary are then replaced with copies. PossibleTargetLangs, ImportMetaData and
		/// the other references stay shared with the original.
		/// </summary>
		public ImportOptions Clone()
		{
			ImportOptions importOptions = (ImportOptions)MemberwiseClone();
			if (TargetLangCodes != null)
			{
				importOptions.TargetLangCodes = new List<string>(TargetLangCodes);
			}
			if (ImportConfig != null)
			{
				importOptions.ImportConfig = ImportConfig.Clone();
			}
			importOptions.optionsAspects = new Dictionary<Type, object>();
			foreach (KeyValuePair<Type, object> optionsAspect in optionsAspects)
			{
				// Keying by the value's runtime type matches the key SetAspect used. Aspects that
				// are not ICloneable are shared between both instances.
				importOptions.optionsAspects.Add(optionsAspect.Value.GetType(), (optionsAspect.Value is ICloneable) ? ((ICloneable)optionsAspect.Value).Clone() : optionsAspect.Value);
			}
			return importOptions;
		}

		/// <summary>
		/// Matches only the exact type given, so asking with a base class or an interface of a
		/// stored aspect returns default(T).
		/// </summary>
		public T GetAspect<T>()
		{
			if (optionsAspects.ContainsKey(typeof(T)))
			{
				return (T)optionsAspects[typeof(T)];
			}
			return default(T);
		}

		/// <summary>
		/// An aspect of the same runtime type replaces the earlier one, so at most one aspect is
		/// kept per type.
		/// </summary>
		public void SetAspect(object aspect)
		{
			if (aspect == null)
			{
				throw new ArgumentNullException("aspect");
			}
			optionsAspects[aspect.GetType()] = aspect;
		}

		/// <summary>
		/// Only aspects that implement ISerializable are included, and all others are left out of
		/// the result. Each one is serialized into its own byte array with the binary formatter
		/// from the service provider.
		/// </summary>
		public Dictionary<Type, byte[]> SerializeISerializableAspects()
		{
			Dictionary<Type, byte[]> dictionary = new Dictionary<Type, byte[]>();
			IFormatter binaryFormatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
			foreach (KeyValuePair<Type, object> optionsAspect in optionsAspects)
			{
				if (optionsAspect.Value is ISerializable)
				{
					MemoryStream memoryStream = new MemoryStream();
					binaryFormatter.Serialize(memoryStream, optionsAspect.Value);
					dictionary.Add(optionsAspect.Key, memoryStream.ToArray());
				}
			}
			return dictionary;
		}

		public void ResetOriginalFilePath(string originalPath, string relativePath)
		{
			OriginalPath = originalPath;
			RelativePath = relativePath;
		}

		/// <summary>
		/// Disposes each aspect that implements IDisposable. It also drops the reference to the
		/// configuration.
		/// </summary>
		internal void Dispose()
		{
			ImportConfig = null;
			foreach (KeyValuePair<Type, object> optionsAspect in optionsAspects)
			{
				if (optionsAspect.Value is IDisposable)
				{
					((IDisposable)optionsAspect.Value).Dispose();
				}
			}
		}

		/// <summary>
		/// Stores ImportConfig.OrigConfig into the shared metadata object before saving, so that
		/// object is changed as a side effect. A null customFileName saves under the default name.
		/// </summary>
		public void SaveImportMetaData(string folderPath, string customFileName = null)
		{
			if (ImportMetaData != null)
			{
				ImportMetaData.CorrespondingConfiguration = ImportConfig.OrigConfig;
				ImportMetaData.SaveImportMetaData(folderPath, customFileName);
			}
		}

		public string SaveImportMetaData()
		{
			if (ImportMetaData != null)
			{
				ImportMetaData.CorrespondingConfiguration = ImportConfig.OrigConfig;
				return ImportMetaData.SaveImportMetaDataToString();
			}
			return null;
		}
	}
	public class ImportResult
	{
		private string suggestedExportPath;

		private readonly List<ImportResultRow> rows = new List<ImportResultRow>();

		/// <summary>
		/// Both start as NotSpecified, which is the baseline the setters combine new values
		/// against.
		/// </summary>
		private MinRequiredVersion _filterLevelVersionRequirements = MinRequiredVersion.NotSpecified;

		private MinRequiredVersion _importFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;

		public MinRequiredVersion FilterLevelVersionRequirements
		{
			get
			{
				return _filterLevelVersionRequirements;
			}
			// The new value is passed to IncreaseToAtLeast on the current value, and the result is
			// kept, rather than being assigned directly.
			set
			{
				_filterLevelVersionRequirements = _filterLevelVersionRequirements.IncreaseToAtLeast(value);
			}
		}

		public MinRequiredVersion ImportFrameworkLevelVersionRequirements
		{
			get
			{
				return _importFrameworkLevelVersionRequirements;
			}
			set
			{
				_importFrameworkLevelVersionRequirements = _importFrameworkLevelVersionRequirements.IncreaseToAtLeast(value);
			}
		}

		public string SuggestedExportPath
		{
			get
			{
				return suggestedExportPath;
			}
			set
			{
				suggestedExportPath = value;
			}
		}

		public List<ImportResultRow> Rows => rows;

		public ImportResult()
		{
			// These go through the setters, so they combine NotSpecified with the already
			// NotSpecified fields.
			FilterLevelVersionRequirements = MinRequiredVersion.NotSpecified;
			ImportFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;
		}

		/// <summary>
		/// Builds a new list on each read. Only the decoration is cloned, via a byte buffer;
		/// Source, Target and Meta are handed to the new rows as they are. Every row's decoration
		/// has to be a RowDecorationImpl for the call to succeed.
		/// </summary>
		public List<TranslationRowImpl> ClonedRowsWithClonedDecoration
		{
			get
			{
				List<TranslationRowImpl> list = new List<TranslationRowImpl>();
				foreach (ImportResultRow row in rows)
				{
					RowDecorationImpl rowDecorationImpl = (row.TranslationRow.Decoration as RowDecorationImpl).CloneThroughByteBuffer();
					list.Add(new TranslationRowImpl(row.TranslationRow.Source, row.TranslationRow.Target, row.TranslationRow.Meta, rowDecorationImpl));
				}
				return list;
			}
		}

		public ReadOnlyRowCollection RowsAsReadOnly()
		{
			// A new list of the rows' translation rows is built for each call, without the other
			// ImportResultRow fields.
			return new ReadOnlyRowCollection(rows.Select((ImportResultRow r) => r.TranslationRow).ToList());
		}

		public void Add(List<ImportResultRow> rows)
		{
			this.rows.AddRange(rows);
		}

		public void Add(ImportResultRow row)
		{
			rows.Add(row);
		}

		/// <summary>
		/// Wraps the row with default ImportResultRow fields, so segmentation stays allowed and
		/// there are no embedded matches.
		/// </summary>
		public void Add(TranslationRowImpl row)
		{
			rows.Add(new ImportResultRow(row));
		}

		public void Add(IEnumerable<TranslationRowImpl> rows)
		{
			this.rows.AddRange(rows.Select((TranslationRowImpl r) => new ImportResultRow(r)));
		}

		public void Clear()
		{
			rows.Clear();
		}

		/// <summary>
		/// Copying from itself is refused, because Clear would empty the source rows before they
		/// are added. The rows are the same instances as in content. The version requirements are
		/// raised through the setters, not replaced.
		/// </summary>
		public void CopyDataWithVersionMigration(ImportResult content)
		{
			if (this == content)
			{
				throw new Exception("This should not happen, dont copy from yourself");
			}
			Clear();
			rows.AddRange(content.rows);
			suggestedExportPath = content.suggestedExportPath;
			IncreaseVersionsRestrictions(content);
		}

		/// <summary>
		/// Each assignment goes through a combining setter, so requirements already higher here are
		/// not lowered by content.
		/// </summary>
		public void IncreaseVersionsRestrictions(ImportResult content)
		{
			FilterLevelVersionRequirements = content.FilterLevelVersionRequirements;
			ImportFrameworkLevelVersionRequirements = content.ImportFrameworkLevelVersionRequirements;
		}
	}
	public class ImportResultRow
	{
		public TranslationRowImpl TranslationRow;

		public DateTime CreatedTime;

		public string CreatedBy;

		public List<EmbeddedSegmentMatch> EmbeddedSegmentMatches = new List<EmbeddedSegmentMatch>();

		/// <summary>
		/// Defaults to true for every new row, including those created by the ImportResult.Add
		/// overloads.
		/// </summary>
		public bool FurtherSegmentationAllowed = true;

		public ImportResultRow(TranslationRowImpl row)
		{
			TranslationRow = row;
		}
	}
}
