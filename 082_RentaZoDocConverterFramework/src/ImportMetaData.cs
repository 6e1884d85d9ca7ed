/*
 * Persists and reloads metadata about a filter configuration as an XML file, by default
 * importmetadata.xml inside a folder. SaveImportMetaDataToString builds a MetaData element whose
 * attributes depend on the metadata type, embeds the corresponding configuration as escaped text,
 * and adds two version-restriction elements; SaveImportMetaData writes that string to disk.
 * TryLoadMetaData reads the same layout back with a forward-only reader, so the child elements
 * must appear in the order they are written. LoadImportMetaData then parses the embedded
 * configuration text, and OverwriteVersionRestrictionsInFile edits only the version elements of an
 * existing file in place.
 */
using Bridarix.Utils;
using RentaZo.Common;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Stores meta data about the filter configuration, how it was determined and is it still valid, which may affect the usage of the pre-cached data
	/// </summary>
	public class ImportMetaData
	{
		/// <summary>
		/// LoadImportMetaData and changeVersionRestrictionUnderTag always join the folder with this
		/// name, while SaveImportMetaData may be given another file name.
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

		public Guid Guid { get; private set; }

		/// <summary>
		/// Serialization, Clone and loading read and write this field directly, because the Name
		/// getter throws for the Default type.
		/// </summary>
		private string name;
		private MetaDataType type;
		public string Name
		{
			// Default throws, Custom falls back to "Custom" when no name was given, and Stored
			// returns the raw field, which may be null.
			get
			{
				switch (this.type)
				{
					case MetaDataType.Default:
						{
							throw new Exception("Cannot access RentaZoResourceManager for localized default name.");
						}
					case MetaDataType.Custom:
						{
							return this.name ?? "Custom";
						}
					case MetaDataType.Stored:
						{
							return this.name;
						}
					default:
						{
							throw new Exception("Unknown metadata type.");
						}
				}
			}
			private set { this.name = value; }
		}

		public string Description { get; private set; }
		public string Url { get; private set; }
		/// <summary>
		/// Serialized as text inside CorrespondingConfig; on load it is filled only when loadConfig
		/// is true and that text is non-empty.
		/// </summary>
		public DocumentConverterConfigurationBase CorrespondingConfiguration { get; set; }

		public MetaDataType Type
		{
			get { return this.type; }
			private set { this.type = value; }
		}

		/// <summary>
		/// Both requirement properties start as NotSpecified in every constructor and before each
		/// load.
		/// </summary>
		public MinRequiredVersion FilterLevelVersionRequirements { get; set; }
		public MinRequiredVersion ImportFrameworkLevelVersionRequirements { get; set; }

		//Creates Non stored or default config
		public ImportMetaData(MetaDataType type, string name = null)
		{
			this.type = type;
			Name = name;
			setNonRestrictiveVersionInfos();
		}
		//creates Custom config
		public ImportMetaData(MetaDataType type, string name, string url)
		{
			this.type = type;
			this.Name = name;
			this.Url = url;
			setNonRestrictiveVersionInfos();
		}
		//Creates Stored config
		public ImportMetaData(Guid guid, string name, string description, string url)
			: this(MetaDataType.Stored, name)
		{
			this.Guid = guid;
			this.Description = description;
			this.Url = url;
			setNonRestrictiveVersionInfos();
		}

		private void setNonRestrictiveVersionInfos()
		{
			FilterLevelVersionRequirements = MinRequiredVersion.NotSpecified;
			ImportFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;
		}

		/// <summary>
		/// Clone starts from the type-only constructor and copies the name field, not Name, so
		/// cloning Default metadata does not throw; the configuration is deep-cloned through its
		/// own Clone, while the version requirements are assigned as they are.
		/// </summary>
		public ImportMetaData Clone()
		{
			var clone = new ImportMetaData(this.type);
			clone.Guid = this.Guid;
			clone.Name = this.name;
			clone.Description = this.Description;
			clone.Url = this.Url;
			if (this.CorrespondingConfiguration != null)
			{
				clone.CorrespondingConfiguration = this.CorrespondingConfiguration.Clone();
			}
			clone.ImportFrameworkLevelVersionRequirements = ImportFrameworkLevelVersionRequirements;
			clone.FilterLevelVersionRequirements = FilterLevelVersionRequirements;
			return clone;
		}

		public void SaveImportMetaData(string folderPath, string customFileName = ImportMetadataDefaultName)
		{
			// A null or empty customFileName falls back to the default name, and File.Create
			// truncates any existing file.
			var path = Path.Combine(folderPath, string.IsNullOrEmpty(customFileName) ? ImportMetadataDefaultName : customFileName);
			IOHelper.EnsureDirExistsForFile(path);
			using (var stream = new StreamWriter(File.Create(path), Encoding.UTF8))
			{
				stream.Write(SaveImportMetaDataToString());
			}
		}

		public string SaveImportMetaDataToString()
		{
			// ms is read back after writer.Close, so the writer gets the wrapper and ms itself
			// must stay open past that call.
			using (var ms = new MemoryStream())
			using (var ns = new NonClosingStream(ms))
			using (var writer = new XmlTextWriter(ns, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement(Tag_MetaData);
				// A type outside these three writes a MetaData element with no attributes, which
				// the loader then rejects for lacking a type.
				if (this.type == MetaDataType.Stored)
				{
					saveStoredMetaData(writer);
				}
				else if (this.type == MetaDataType.Custom)
				{
					saveCustomMetaData(writer);
				}
				else if (this.type == MetaDataType.Default)
				{
					saveDefaultMetaData(writer);
				}

				// The element is written even without a configuration; the loader checks
				// IsEmptyElement before reading it.
				writer.WriteStartElement(Tag_CorrespondingConfig);
				if (this.CorrespondingConfiguration != null)
				{
					using (var corrMs = new MemoryStream())
					using (var corrNs = new NonClosingStream(corrMs))
					{
						// WriteString escapes the configuration's output, so it is stored as
						// element text rather than nested XML, and the loader recovers it with
						// ReadString.
						this.CorrespondingConfiguration.SaveDataContent(corrNs);
						// The configuration stream is rewound so ReadToEnd starts from its first
						// byte.
						corrMs.Position = 0;
						using (var corrReader = new StreamReader(corrMs))
						{
							writer.WriteString(corrReader.ReadToEnd());
						}
					}
				}
				writer.WriteEndElement();

				writer.WriteStartElement(Tag_FilterLevelVersionRestriction);
				FilterLevelVersionRequirements.WriteToXml(writer);
				writer.WriteEndElement();

				writer.WriteStartElement(Tag_ImportFrameworkLevelVersionRestriction);
				ImportFrameworkLevelVersionRequirements.WriteToXml(writer);
				writer.WriteEndElement();

				writer.WriteEndElement();
				writer.WriteEndDocument();
				// Close flushes buffered output into ms before ms is rewound and read.
				writer.Close();

				ms.Position = 0;
				using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// The loader requires guid, name, url and description for Stored, so all of them are
		/// always written for this type.
		/// </summary>
		private void saveStoredMetaData(XmlTextWriter writer)
		{
			writer.WriteAttributeString(Att_guid, Guid.ToString());
			writer.WriteAttributeString(Att_name, name);
			writer.WriteAttributeString(Att_description, Description);
			writer.WriteAttributeString(Att_url, Url);
			writer.WriteAttributeString(Att_type, Type.ToString());
		}
		/// <summary>
		/// Custom omits an empty name or url; the loader accepts a missing name or url for every
		/// type except Stored.
		/// </summary>
		private void saveCustomMetaData(XmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(name))
			{
				writer.WriteAttributeString(Att_name, name);
			}
			if (!string.IsNullOrEmpty(Url))
			{
				writer.WriteAttributeString(Att_url, Url);
			}
			writer.WriteAttributeString(Att_type, Type.ToString());
		}
		private void saveDefaultMetaData(XmlTextWriter writer)
		{
			writer.WriteAttributeString(Att_type, Type.ToString());
		}

		/// <summary>
		/// Only requirements with IsAnySpecified are written. The default-named file must already
		/// exist and contain the element, otherwise the load or the InnerXml assignment throws to
		/// the caller.
		/// </summary>
		public static void OverwriteVersionRestrictionsInFile(string folderPath, MinRequiredVersion filterLevelVersionRequirements,
																	MinRequiredVersion importFrameworkLevelVersionRequirements)
		{
			if (filterLevelVersionRequirements.IsAnySpecified)
			{
				changeVersionRestrictionUnderTag(folderPath, filterLevelVersionRequirements, Tag_FilterLevelVersionRestriction);
			}
			if (importFrameworkLevelVersionRequirements.IsAnySpecified)
			{
				changeVersionRestrictionUnderTag(folderPath, importFrameworkLevelVersionRequirements, Tag_ImportFrameworkLevelVersionRestriction);
			}
		}

		private static void changeVersionRestrictionUnderTag(string folderPath, MinRequiredVersion versionRequirements, string parentTagName)
		{
			var doc = new XmlDocument();
			var path = Path.Combine(folderPath, ImportMetadataDefaultName);
			doc.Load(path);
			var filterLevelNode = doc.SelectSingleNode("MetaData/" + parentTagName);
			// Assigning InnerXml replaces everything under the restriction element with the new
			// requirement XML.
			filterLevelNode.InnerXml = versionRequirements.ToXml();
			doc.Save(path);
		}

		//loads config if provided in metadata or loads default config
		public static DocumentConverterConfigurationBase LoadImportMetaDataConfiguration(string folderPath, string filterName, DocumentConverterFactory.ConverterPool converterPool)
		{
			// With loadConfig true, null comes back both for a missing or unreadable file and for
			// a file without embedded configuration, and both cases fall back to
			// ExportWorker.ReadConfigFile.
			var importMetaData = LoadImportMetaData(folderPath, true);
			if (importMetaData == null)
			{
				return ExportWorker.ReadConfigFile(folderPath, filterName, converterPool);
			}
			else
			{
				return importMetaData.CorrespondingConfiguration;
			}
		}

		public static ImportMetaData LoadImportMetaData(string folderPath, bool loadConfig)
		{
			ImportMetaData importMetaData;
			string filterconfigXml;
			if (TryLoadMetaData(Path.Combine(folderPath, ImportMetadataDefaultName), loadConfig, out importMetaData, out filterconfigXml))
			{
				if (loadConfig)
				{
					// Metadata that carries no configuration text is reported as no metadata at
					// all, not as metadata with a null configuration.
					if (string.IsNullOrEmpty(filterconfigXml))
					{
						return null;
					}
					importMetaData.CorrespondingConfiguration = DocumentConverterFactory.GetConverterConfigFromXmlText(filterconfigXml, null);
				}
				return importMetaData;
			}
			return null;
		}

		/// <summary>
		/// Every exception raised while reading is caught, so a malformed file, a bad GUID or an
		/// unknown type all yield false with importMetaData set to null.
		/// </summary>
		public static bool TryLoadMetaData(string path, bool loadConfig, out ImportMetaData importMetaData, out string filterConfigXml)
		{
			importMetaData = null;
			filterConfigXml = null;
			try
			{
				if (path == null)
				{
					return false;
				}
				if (!File.Exists(path))
				{
					return false;
				}
				// Created as Default so construction stays simple; the real type is overwritten
				// from the type attribute.
				importMetaData = new ImportMetaData(MetaDataType.Default);
				using (FileStream stream = File.OpenRead(path))
				using (XmlTextReader reader = new XmlTextReader(stream))
				{
					if (!reader.ReadToFollowing(Tag_MetaData))
					{
						throw new InvalidDataException("Filter configuration metadata file is corrupt.");
					}

					// MoveToAttribute searches all attributes of the current element, so the
					// attribute order in the file does not matter.
					if (!reader.MoveToAttribute(Att_type))
					{
						throw new InvalidDataException("Filter configuration metadata file is corrupt.");
					}
					// getType matches the enum names exactly, for example "Stored"; any other text
					// throws and the load returns false.
					importMetaData.type = getType(reader.Value);
					if (!reader.MoveToAttribute(Att_name))
					{
						if (importMetaData.type == MetaDataType.Stored)
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
					}
					else
					{
						importMetaData.name = reader.Value;
					}
					if (!reader.MoveToAttribute(Att_url))
					{
						if (importMetaData.type == MetaDataType.Stored)
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
					}
					else
					{
						importMetaData.Url = reader.Value;
					}

					if (importMetaData.Type == MetaDataType.Stored)
					{
						if (!reader.MoveToAttribute(Att_guid))
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
						importMetaData.Guid = new Guid(reader.Value);
						if (!reader.MoveToAttribute(Att_description))
						{
							throw new InvalidDataException("Filter configuration metadata file is corrupt.");
						}
						importMetaData.Description = reader.Value;
					}

					// When loadConfig is false the configuration element is skipped, and the later
					// ReadToFollowing calls still find the version elements after it.
					if (loadConfig && reader.ReadToFollowing(Tag_CorrespondingConfig) && !reader.IsEmptyElement)
					{
						filterConfigXml = reader.ReadString();
					}

					importMetaData.setNonRestrictiveVersionInfos();
					if (reader.ReadToFollowing(Tag_FilterLevelVersionRestriction))
					{
						// Read steps off the restriction start tag, and the loop skips the
						// whitespace nodes that indented output puts before the child element;
						// running out of nodes throws.
						reader.Read();
						//skip spaces
						while (reader.NodeType != XmlNodeType.Element)
						{
							if (!reader.Read())
							{
								throw new InvalidDataException("Filter configuration metadata file is corrupt.");
							}
						}
						importMetaData.FilterLevelVersionRequirements = new MinRequiredVersion(reader);
					}

					// Because the reader only moves forward, this element is found only if it
					// comes after the filter-level restriction, as the writer places it.
					if (reader.ReadToFollowing(Tag_ImportFrameworkLevelVersionRestriction))
					{
						reader.Read();
						//skip spaces
						while (reader.NodeType != XmlNodeType.Element)
						{
							if (!reader.Read())
							{
								throw new InvalidDataException("Filter configuration metadata file is corrupt.");
							}
						}
						importMetaData.ImportFrameworkLevelVersionRequirements = new MinRequiredVersion(reader);
					}
				}
				return true;
			}
			catch (Exception)
			{
				importMetaData = null;
				return false;
			}
		}

		public class ConfigMetaDataForContextMenu
		{
			public string ConfigName;
			public string ConfigServerUrl;
		}
		/// <summary>
		/// Reads only the header attributes and never parses the embedded configuration; the path
		/// is used as the folder holding the default-named file.
		/// </summary>
		public static ConfigMetaDataForContextMenu LoadConfigMetaDataForContextMenu(string path)
		{
			if (path == null)
			{
				return null;
			}
			var importMetaData = LoadImportMetaData(path, loadConfig: false);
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
		/// Returns fixed lowercase labels for Default and Custom instead of throwing or using
		/// "Custom" the way Name does; a Stored entry returns its name, which may be null.
		/// </summary>
		private string getNonLocalizedConfigName()
		{
			switch (this.type)
			{
				case MetaDataType.Default:
					{
						return "default";
					}
				case MetaDataType.Custom:
					{
						return "custom";
					}
				case MetaDataType.Stored:
					{
						return name;
					}
				default:
					{
						throw new ArgumentOutOfRangeException("Unknown import metadata type");
					}
			}
		}
	}
}
