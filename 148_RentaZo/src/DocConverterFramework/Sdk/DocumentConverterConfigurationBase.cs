using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Description of DocumentConverterConfigurationBase.
	/// </summary>
	[Serializable]
	public class DocumentConverterConfigurationBase : IXmlSerializable, IDataWithTimestamp, IConfigurableFilterObject
	{
		public const string Tag_RentaZoFilterCnfiguration = "RentaZoFilterConfiguration";
		public const string Tag_ChainedRentaZoFilterCnfiguration = "RentaZoChainedFilterConfiguration";
		public const string Att_FilterName = "filtername";
		public const string Att_FloodFilter = "floodfilter";

		protected bool supportsXmlCommands;
		protected bool supportsBasicFormatings;
		protected bool supportsSuperSubScript;

		public virtual string AdditionalResourceInfoProperty { get { return null; } }
		public virtual List<string[]> AdditionalResourceInfoPropertyExtensions { get { return null; } }

		///Support for filter chaining.
		ChainingInformation IConfigurableFilterObject.ChaningInformation
		{
			get
			{
				return this.ChainingInformation;
			}
		}

		public DocumentConverterConfigurationBase(bool supportsInlineTags, bool supportsBasicFormatting, bool supportsSuperSubScript = false)
		{
			this.supportsBasicFormatings = supportsBasicFormatting;
			this.supportsXmlCommands = supportsInlineTags;
			this.supportsSuperSubScript = supportsSuperSubScript;

		}

		/// <summary>
		/// Indicates whether ITags are supported.
		/// If this is false the export task cannot contain any ITags and the UI will not offer inserting ITags.
		/// </summary>
		public virtual bool SupportsXmlCommands
		{
			get { return this.supportsXmlCommands; }
			set { this.supportsXmlCommands = value; }
		}

		/// <summary>
		/// Indicates whether paragraph formatting tags are supported.
		/// This is relevant only if <see cref="SupportsXmlCommands"/> is also true.
		/// </summary>
		public virtual bool SupportsBasicFormating
		{
			get { return this.supportsBasicFormatings; }
			set { this.supportsBasicFormatings = value; }
		}

		/// <summary>
		/// Indicates whether super and sub script formatting tags are supported.
		/// This is relevant only if <see cref="SupportsXmlCommands"/> is also true.
		/// </summary>
		public virtual bool SupportsSuperSubScript
		{
			get { return this.supportsSuperSubScript; }
			set { this.supportsSuperSubScript = value; }
		}

		/// <summary>
		/// Indicates whether full save is needed; that is, if for using this
		/// configuration a full document save is needed, not just exporting
		/// translations.
		/// </summary>
		public virtual bool NeedsFullSave { get { return false; } }

		/// <summary>
		/// Reflects to the output encoding in a serialized form.
		/// Must be implemented if the converter supports encoding.
		/// </summary>
		public virtual int OutputEncodingKey { get { return -1; } set { } }

		[OnSerializing()]
		public void OnSerializingX(StreamingContext context)
		{
			this.OnSerializing();
		}

		[OnDeserialized()]
		public void OnDeserializedX(StreamingContext context)
		{
			this.OnDeserialized();
		}

		/// <summary>
		/// Background method for a serialization callback.
		/// The subclasses can use this.
		/// </summary>
		public virtual void OnSerializing()
		{

		}

		/// <summary>
		/// Background method for a serialization callback.
		/// The subclasses can use this.
		/// </summary>
		public virtual void OnDeserialized()
		{

		}

		/// <summary>
		/// Returns an ExITag prototype for a given name; used in export processing
		/// if SupportsXmlSyntax is true.
		/// 
		/// Return null if the converter MUST NOT handle that tag sample at all.
		/// If the converter does handle something in a certain way, it should not return null; it
		/// should return an ExITag prototype representing the kind of tags it needs (tapered and/or non-tapered)
		/// and the kind of attributes it requires.
		/// Not to be used by new converters, please.
		/// </summary>
		/// <param name="name">The etag name</param>
		/// <param name="attnames">Names of attributes, or null if it needs to handle arbitrary attnames</param>
		public virtual ExITag GetHandledTagPrototype(string name, List<string> attnames)
		{
			return null;
		}

		/// <summary>
		/// User will see a handled tag list.
		/// The tag list already exists; this function is optional and controls displaaying it.
		/// The filter can also load its already existing user-made taglist.
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool IsValidXmlConfig { get { return false; } }

		/// <summary>
		/// Is used at least in HTML filters to
		/// store exception tags in the configuration.
		/// </summary>
		public virtual string Name
		{
			get { return null; }
			set { }
		}


		/// <summary>
		/// Tag list for such filter configurations which produce a vertical grid
		/// in the UI with checkboxes and so on; they don't have their own UI.
		/// Will always be null for now.
		/// </summary>
		[DocConverterTelemetry]
		public virtual object TagList { get { return null; } }

		/// <summary>
		/// There is no point in including the entity list in telemetry. That is because only the end-users have access to this, by default in converters the entity list is empty.
		/// End-users are not allowed to collect telemetries.
		/// </summary>
		[DocConverterTelemetry]
		public virtual object EntityList { get { return null; } }

		/// <summary>
		/// For converters evaluated by the taglistbox.
		/// May return null.
		/// </summary>
		public virtual List<TagDefinitionElement> GetInlineTagsInfo()
		{
			return null;
		}

		/// <summary>
		/// Implement to copy the data of the object to another.
		/// </summary>
		public virtual void CopyData(DocumentConverterConfigurationBase config)
		{
			throw new Exception("This method should be overwritten.");
		}
		protected void baseCopyData(DocumentConverterConfigurationBase config)
		{
			if (config == null) return;
			if (this == config) return;

			this.SupportsBasicFormating = config.SupportsBasicFormating;
			this.SupportsSuperSubScript = config.SupportsSuperSubScript;
			this.SupportsXmlCommands = config.SupportsXmlCommands;
			this.Timestamp = config.Timestamp;
		}

		public virtual void PruneAfterImport() { }

		/// <summary>
		/// Some filters' conent does not have one-to-one matching parts in the
		/// preview (XML, RTF).
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool ShowITagsInPreview { get { return true; } }

		/// <summary>
		/// Some filters produce raw HTML in the preview, including a horizontal line here and there
		/// </summary>
		public virtual bool UseRawHTMLModeInPreview { get { return false; } }

		#region Data handling

		/// <summary>
		/// Implement to save object specific data.
		/// It's the job of the base class
		/// (SaveInternal) to save the timestamp, too.
		/// </summary>
		public virtual void SaveDataContent(Stream stream)
		{
			throw new NotImplementedException("Derived classes must override.");
		}

		/// <summary>
		/// Implement to load object specific data.
		/// It's the job of the base class
		/// to load the timestamp, too.
		/// </summary>
		public virtual void LoadDataContent(Stream stream)
		{
			throw new NotImplementedException("Derived classes must override.");
		}

		#endregion

		/// <summary>
		/// Override to support filter chaining.
		/// </summary>
		[DocConverterTelemetry]
		public virtual ChainingInformation ChainingInformation
		{
			get { throw new ApplicationException("The chaining informations should be set by the derived configs."); }
		}


		#region IDataWithTimestamp Members

		/// <summary>
		/// An optional time stamp.
		/// Optional to make it usable in projects or outside the project for proper content presaveing.
		/// The timestamp must be persisted.
		/// </summary>
		public DateTime Timestamp { get; set; }

		/// <summary>
		/// This is merely a backwards compatibility thing.
		/// </summary>
		public object Data { get { return this; } }

		#endregion

		/// <summary>
		/// Is the converter target language dependent?
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool IsTargetLanguageDependent { get { return false; } }


		/// <summary>
		/// Is the filtered document converted to RTF before parsing?
		/// </summary>
		public virtual bool IsRTFBasedDocument { get { return false; } }

		/// <summary>
		/// The publishing name of the converter, special chars can be used.
		/// </summary>
		public virtual string ConverterName
		{
			get
			{
				foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
				{
					var ca = attribute as ConverterAttribute;
					if (ca != null)
						return ca.ClassName;
				}

				throw new ApplicationException("There should have been a converter attribute in the assembly.");
			}
		}

		/// <summary>
		/// Logical qualified configurator name used by filter pipelines.
		/// </summary>
		public virtual string LogicalFilterName { 
			get {
				try
				{
					var name = ConverterName;
					if (string.IsNullOrEmpty(name))
						return string.Empty;

					int pos = name.LastIndexOf('.');
					if (pos == -1)
						return string.Empty;

					return name.Substring(pos + 1);
				}
				catch
				{
					return string.Empty;
				}
			} 
		}


		/// <summary>
		/// The original config, if this one is wrapped in a proxy.
		/// Config merges support this to merge native configs, not their wrappers.
		/// </summary>
		public virtual DocumentConverterConfigurationBase OrigConfig
		{
			get { return this; }
		}

		/// <summary>
		/// Defines, if the converter is bilingual or monolingual.
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool IsBilingual
		{
			get
			{
				foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
				{
					var ca = attribute as ConverterAttribute;
					if (ca != null)
						return ca.IsBilingual;
				}

				throw new ApplicationException("There should have been a converter attribute in the assembly.");
			}
		}

		/// <summary>
		/// Defines, if the converter is multilingual or monolingual.
		/// 
		/// Note that it is assumed that every multilingual converter is also 
		/// bilingual.
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool IsMultilingual
		{
			get
			{
				foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
				{
					var ca = attribute as ConverterAttribute;
					if (ca != null)
						return ca.IsMultilingual;
				}

				throw new ApplicationException("There should have been a converter attribute in the assembly.");
			}
		}

		/// <summary>
		/// Is the filter capable of producing export and export both tracked and untracked?
		/// </summary>
		[DocConverterTelemetry]
		public virtual bool IsTrackChangesCapable
		{
			get
			{
				foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
				{
					var ca = attribute as ConverterAttribute;
					if (ca != null)
						return ca.IsTrackChangesCapable;
				}
				throw new ApplicationException("There should have been a converter attribute in the assembly.");
			}
		}


		/// <summary>
		/// Is this converter able to work on server as well.
		/// 
		/// If a converter/filter fails for which the Framework's converter factory
		/// is used the localapp search path must be added to the standard filter search path!
		/// </summary>
		public virtual bool SupportsServerSideOperations
		{
			get { return true; }
		}

		/// <summary>
		/// Clone the object by calling the default ctor.
		/// </summary>
		public virtual DocumentConverterConfigurationBase Clone()
		{
			DocumentConverterConfigurationBase result = (DocumentConverterConfigurationBase)ConstructionHelper.ConstructObject(this.GetType());

			result.CopyData(this);

			return result;
		}

		/// <summary>
		/// Returns null.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the converter into xml representation.
		/// Implementors may want to override it; the base implementation
		/// calls LoadDataContent which also calls the base implementation of LoadDataContent!
		/// </summary>
		/// <param name="reader"></param>
		public virtual void ReadXml(XmlReader reader)
		{
			reader.Read();
			DateTime stamp = reader.ReadElementContentAsDateTime("Timestamp", reader.NamespaceURI);
			String data = reader.ReadElementContentAsString("Data", reader.NamespaceURI);
			reader.ReadEndElement();

			byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(data);
			using (MemoryStream stream = new MemoryStream(dataBytes))
			{
				this.LoadDataContent(stream);
			}

			this.Timestamp = stamp;
		}

		/// <summary>
		/// Writes the converter into xml representation.
		/// Implementors may want to override it; the base implementation
		/// calls SaveDataContent which also calls the base implementation of SaveDataContent!
		/// </summary>
		/// <param name="writer"></param>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Timestamp");
			writer.WriteValue(this.Timestamp);
			writer.WriteEndElement();

			writer.WriteStartElement("Data");
			string data;
			using (MemoryStream stream = new MemoryStream())
			{
				this.SaveDataContent(stream);
				data = System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
			writer.WriteString(data);
			writer.WriteEndElement();
		}


		/// <summary>
		/// May be called at the end of import xliff review to make ready the content for next review round.
		/// Not mandatory. Actual use is for RTF based filters which needs to add a comment using an AST character.
		/// </summary>
		public virtual void ReconfigureForReviewImport()
		{ }


		/// <summary>
		/// Compares two configs to see if they are equal.
		/// </summary>
		public static bool CompareConfigurations(DocumentConverterConfigurationBase a, DocumentConverterConfigurationBase b)
		{
			using (MemoryStream sa = new MemoryStream())
			using (MemoryStream sb = new MemoryStream())
			{
				if (a.ConverterName == "RentaZo.DocConverters.XML.XMLConverter" &&
					 b.ConverterName == "RentaZo.DocConverters.XML.XMLConverter")
				{
					using (MemoryStream help = new MemoryStream())
					{
						a.SaveDataContent(help);
						help.Position = 0;
						xmlFilterSpecificPreComparisionHack(sa, help);

						help.SetLength(0);
						b.SaveDataContent(help);
						help.Position = 0;
						xmlFilterSpecificPreComparisionHack(sb, help);
					}
				}
				else
				{
					a.SaveDataContent(sa);
					b.SaveDataContent(sb);
				}


				if (sa.Length != sb.Length) return false;

				sa.Position = 0;
				sb.Position = 0;

				byte[] ba = sa.ToArray();
				byte[] bb = sb.ToArray();

				return ba.SequenceEqual(bb);
			}
		}

		/// <summary>
		/// Read a config file.
		/// This is a sign of hack, but at least it's defined with a single function now, and that one will be removed
		/// after the rewrite of PFM.
		/// </summary>
		public static DocumentConverterConfigurationBase ReadConfigFile(string skeletonDir, string filterName, ConverterPool converterPool)
		{
			var options = new ConfigReadingOptions
			{
				FilePath = Path.Combine(skeletonDir, "doc.config"),
				FilterName = filterName
			};
			return ReadConfigFile(options, converterPool);
		}

		/// <summary>
		/// Read a config file.
		/// This is a sign of hack, but at least it's defined with a single function now, and that one will be removed
		/// after the rewrite of PFM.
		/// </summary>
		public static DocumentConverterConfigurationBase ReadConfigFile(ConfigReadingOptions readOptions, ConverterPool converterPool)
		{
			IDocumentConverter converter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(readOptions.FilterName, converterPool);

			if (converter is IParagraphBasedConverter)
			{
				try
				{
					var config = converter.GetDefaultConfiguration(null, null);
					using (var stream = readOptions.GetStreamToRead())
						config.LoadDataContent(stream);
					return config;
				}
				catch (Exception)
				{
					// only the chained config falls back to the binary deserialization below
					if (readOptions.FilterName != "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
						throw;
				}
			}

			try
			{
				return BinarySerializationHelper.DeserializeBinary(readOptions.FilePath);
			}
			catch (Exception e)
			{
				Logger.WriteVerbose("readConfigFile: " + e.ToString());
				DocumentConverterConfigurationBase config = converter.GetDefaultConfiguration(null, null);
				using (var stream = readOptions.GetStreamToRead())
					config.LoadDataContent(stream);
				return config;
			}
		}

		/// <summary>
		///  The binary seirlaizer is unreliable because of whitespaces
		///  and the xml declaration.
		///  
		///  This hack is specific to just this one filter.
		///  It is not general since we know the structure of the xml conf.
		///  It's a hack that should be thrown out entirely once everything
		///  is converted to json.
		/// </summary>
		private static void xmlFilterSpecificPreComparisionHack(MemoryStream configText, MemoryStream helpText)
		{
			using (XmlReader re = XmlReader.Create(helpText))
			using (XmlWriter wr = XmlWriter.Create(configText))
			{
				while (!re.EOF)
				{
					re.Read();

					switch (re.NodeType)
					{
						case XmlNodeType.Element:
							if (re.Name == "SampleFileList")
							{
								if (!re.IsEmptyElement)
								{
									while (!re.EOF && (re.NodeType != XmlNodeType.EndElement || re.Name != "SampleFileList"))
										re.Read();
								}
							}
							else
							{
								wr.WriteStartElement(re.Name);
								if (re.Name == "GeneralOptions")
								{
									for (int i = 0; i < re.AttributeCount; i++)
									{
										re.MoveToAttribute(i);
										if (re.Name != "outputencodingkey") wr.WriteAttributeString(re.Name, re.Value);
									}
								}
								else if (re.Name == Tag_RentaZoFilterCnfiguration)
								{
									for (int i = 0; i < re.AttributeCount; i++)
									{
										re.MoveToAttribute(i);
										if (re.Name != "name") wr.WriteAttributeString(re.Name, re.Value);
									}
								}
								else
								{
									wr.WriteAttributes(re, true);
								}
								re.MoveToElement();
								if (re.IsEmptyElement)
									wr.WriteEndElement();
							}
							break;

						case XmlNodeType.EndElement:
							wr.WriteEndElement();
							break;

						case XmlNodeType.Text:
						case XmlNodeType.Comment:
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							wr.WriteString(re.Value);
							break;

						case XmlNodeType.ProcessingInstruction:
						case XmlNodeType.XmlDeclaration:
							wr.WriteProcessingInstruction(re.Name, re.Value);
							break;
					}
				}
			}
		}
	}
}
