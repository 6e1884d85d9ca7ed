using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverters.XML;
using RentaZo.Server.Api.DocConverters.Model.Common;
using RentaZo.Server.Api.DocConverters.Model.Docx;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using CompatibilityHandlingDuringImport = RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport;

namespace RentaZo.DocConverters.DOCX
{
	/// <summary>
	///  The configuration of the docx docconverter.
	/// </summary>
	[Serializable]
	public class DOCXConverterConfiguration : DocumentConverterConfigurationBase, IOpenXMLConverterConfiguration, IDocumentConverterConfigSettings<DocxConverterSettingsDto>
	{
		/// <summary>
		/// This value is written into saved files and must stay among the versions accepted by
		/// LoadDataContent.
		/// </summary>
		const Versions CurrentVersion = Versions.V1;

		private DOCXImportType importType;

		/// <summary>
		///  Indicates whether DOCX is imported inline, hard (SDLXLIFF) or soft (rentaZo) segment mode.
		/// </summary>
		public DOCXImportType ImportType
		{
			get { return importType; }
			set
			{
				this.importType = value;

				// Every tag in the loaded XML configuration is switched between inline and
				// segment-part handling. Any value other than Inline or RentaZo throws, so a new
				// enum member needs a case here before it can be assigned.
				switch (this.importType)
				{
					case DOCXImportType.Inline:
						// TagList returns the filter configuration's tag list as object, and this
						// cast assumes it is a List of XmlTag_v2.
						foreach (XmlTag_v2 tag in ((List<XmlTag_v2>)TagList))
						{
							tag.TreatAsSegmentPart = false;
						}
						this.supportsXmlCommands = true;
						break;

					case DOCXImportType.RentaZo:
						foreach (XmlTag_v2 tag in ((List<XmlTag_v2>)TagList))
						{
							tag.TreatAsSegmentPart = true;
						}
						this.supportsXmlCommands = false;
						break;

					default:
						throw new Exception("Unexpexted type!");
				}
			}
		}

		private DOCXTagImportType lineBreakHandling;

		/// <summary>
		///  Indicates how line breaks are imported.
		/// </summary>
		public DOCXTagImportType LineBreakHandling
		{
			get { return lineBreakHandling; }
			set
			{
				this.lineBreakHandling = value;

				// The line break handling is applied to the "br" tag of the loaded XML
				// configuration. The setter therefore needs xmlconfig to be loaded first, which
				// the constructor does before the first assignment.
				XmlTag_v2 tag = xmlconfig.GetTag("br");
				// An enum value without a case here is still stored in the field but leaves the
				// tag unchanged.
				switch (lineBreakHandling)
				{
					case DOCXTagImportType.InlineTag:
						tag.Inline = true;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.none;
						break;

					case DOCXTagImportType.InlineTagSegBreakAfter:
						tag.Inline = true;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.BreakAfterAnyTag;
						break;

					case DOCXTagImportType.SegBreak:
						tag.Inline = false;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.none;
						break;
				}
			}
		}

		private DOCXTagImportType tabHandling = DOCXTagImportType.InlineTag;

		/// <summary>
		///  Indicates how tabs are imported.
		/// </summary>
		public DOCXTagImportType TabHandling
		{
			get { return tabHandling; }
			set
			{
				this.tabHandling = value;

				// The tab handling is applied to the "mq:ch" tag in the same way as line breaks
				// are applied to "br".
				XmlTag_v2 tag = xmlconfig.GetTag("mq:ch");
				switch (tabHandling)
				{
					case DOCXTagImportType.InlineTag:
						tag.Inline = true;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.none;
						break;

					case DOCXTagImportType.InlineTagSegBreakAfter:
						tag.Inline = true;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.BreakAfterAnyTag;
						break;

					case DOCXTagImportType.SegBreak:
						tag.Inline = false;
						tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.none;
						break;
				}
			}
		}

		private bool importHiddenText;

		/// <summary>
		///  Indicates whether the hidden text is imported.
		/// </summary>
		public bool ImportHiddenText
		{
			get { return importHiddenText; }
			set { importHiddenText = value; }
		}

		private bool importComments;

		/// <summary>
		///  Indicates whether comments are imported from the document.
		/// </summary>
		public bool ImportComments
		{
			get { return importComments; }
			set { importComments = value; }
		}

		private DOCXCommentImportType commentImportType;

		/// <summary>
		///  Indicates how comments are handled during import.
		/// </summary>
		public DOCXCommentImportType CommentImportType
		{
			get { return commentImportType; }
			set { commentImportType = value; }
		}

		private CommentCategory commentCategory;

		/// <summary>
		///  Indicates the category of comments on import.
		/// </summary>
		public CommentCategory CommentCategory
		{
			get { return commentCategory; }
			set { commentCategory = value; }
		}

		private bool importTOC;

		/// <summary>
		///  Indicates whether the table of content should be imported.
		/// </summary>
		public bool ImportTOC
		{
			get { return importTOC; }
			set { importTOC = value; }
		}

		private bool importIndex;

		/// <summary>
		///  Indicates whether the index should be imported.
		/// </summary>
		public bool ImportIndex
		{
			get { return importIndex; }
			set { importIndex = value; }
		}

		/// <summary>
		/// Marked optional so that older serialized data without this field still deserializes.
		/// </summary>
		[OptionalField]
		private bool importIndexEntries = true;

		/// <summary>
		///  Indicates whether the entries of the index should be imported.
		/// </summary>
		public bool ImportIndexEntries
		{
			get { return importIndexEntries; }
			set { importIndexEntries = value; }
		}

		[OptionalField]
		private bool importAltTexts;

		/// <summary>
		///  Indicates whether the alternative text objects should be be imported.
		/// </summary>
		public bool ImportAltTexts
		{
			get { return importAltTexts; }
			set { importAltTexts = value; }
		}

		private bool maintainLocalFormatting;

		/// <summary>
		///  Indicates whether to maintain local formatting.
		/// </summary>
		public bool MaintainLocalFormatting
		{
			[DebuggerStepThrough]
			get { return maintainLocalFormatting; }
			[DebuggerStepThrough]
			set { maintainLocalFormatting = value; }
		}

		private readonly List<ExcludedStyle> excludedStyles = new List<ExcludedStyle>();
		private bool ignoreFontHints = true;

		/// <summary>
		///  Indicates whether to ignore script based formatting during export.
		/// </summary>
		public bool IgnoreFontHints
		{
			[DebuggerStepThrough]
			get { return ignoreFontHints; }
			[DebuggerStepThrough]
			set { ignoreFontHints = value; }
		}

		/// <summary>
		/// This field can be null after deserializing data that lacks it, so the accessor and
		/// CopyData create the list when needed.
		/// </summary>
		private List<string> noCommentRefTagIDs = new List<string>();

		[OptionalField]
		private bool ignoreLocalFormattingInChain;

		/// <summary>
		/// Indicates whether ignore local formatting or not
		/// </summary>
		public bool IgnoreLocalFormattingInChain
		{
			get { return ignoreLocalFormattingInChain; }
			set { ignoreLocalFormattingInChain = value; }
		}

		[OptionalField]
		private bool updateFields;

		/// <summary>
		/// Indicate whether do update fields or not
		/// </summary>
		public bool UpdateFields
		{
			get { return updateFields; }
			set { updateFields = value; }
		}

		/// <summary>
		///  Lists the styles which should be excluded from import and export.
		/// </summary>
		internal ExcludedStyle[] ExcludedStyles
		{
			// Returns a copy, so changes to the returned array do not affect the configuration.
			get { return excludedStyles.ToArray(); }
		}

		[DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.RedactValueAndSave)]
		internal List<string> NoCommentRefTagIDs
		{
			get
			{
				if (noCommentRefTagIDs == null)
				{
					noCommentRefTagIDs = new List<string>();
				}

				return noCommentRefTagIDs;
			}
		}

		[OptionalField]
		private CompatibilityHandlingDuringImport compatibilityHandling;

		/// <summary>
		///  Switch to select how to import with compatibility tags.
		/// </summary>
		public CompatibilityHandlingDuringImport CompatibilityHandling
		{
			get { return compatibilityHandling; }
			set { compatibilityHandling = value; }
		}

		/// <summary>
		/// Runs before serialized data is applied, so these values stay in effect when an older
		/// stream lacks the optional fields. Without it, such streams would get the enum's zero
		/// value instead of the intended defaults.
		/// </summary>
		[OnDeserializing]
		private void CompatibilityHandlingCompatibilityHandler(StreamingContext context)
		{
			compatibilityHandling = CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
			numberingFormatImportType = DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline;
		}

		[OptionalField]
		private OpenXMLTrackChangesImportType trackChangesImportType;

		/// <summary>
		///  Gets or sets the way to import track changes in text.
		/// </summary>
		public OpenXMLTrackChangesImportType TrackChangesImportType
		{
			get { return trackChangesImportType; }
			set { trackChangesImportType = value; }
		}

		[OptionalField]
		private OpenXMLTrackChangesExportType trackChangesExportType;

		/// <summary>
		/// Gets or sets the way to export track changes in text.
		/// </summary>
		public OpenXMLTrackChangesExportType TrackChangesExportType
		{
			get { return trackChangesExportType; }
			set { trackChangesExportType = value; }
		}

		[OptionalField]
		private DOCXNumberingFormatImportType numberingFormatImportType = DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline;

		/// <summary>
		///  Gets or sets the way to import numbering format in text.
		/// </summary>
		public DOCXNumberingFormatImportType NumberingFormatImportType
		{
			get { return numberingFormatImportType; }
			set { numberingFormatImportType = value; }
		}

		private readonly XmlFilterConfiguration_v2 xmlconfig;

		/// <summary>
		///  The XML configuration for this filter.
		/// </summary>
		[DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.RedactValueAndSave)]
		public XmlFilterConfiguration_v2 XMLConfiguration
		{
			get { return xmlconfig; }
		}

		/// <summary>
		///  Indicated whether the filter should keep and import only the contents of the fallback compatibility branch:
		/// <list type="·">
		///  <item>If only the fallback branch should be imported, only its contents are imported - the rest of the Compatibility element is ignored.</item>
		///  <item>If both branches should be imported normally, this property has no effect.</item>
		///  <item>If the imported document is exported again, both branches are written out into the file, no matter which branches are imported for translation.</item>
		/// </list>
		/// </summary>
		[DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.RedactValueAndSave)]
		public bool KeepAndImportOnlyFallbackBranch
		{
			get
			{
				return compatibilityHandling == CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
			}
		}

		/// <summary>
		///  Creates a new configuration with the default settings.
		/// </summary>
		public DOCXConverterConfiguration()
			: base(true, true, true)
		{
			// The XML configuration must be loaded from the embedded resource before
			// LineBreakHandling is assigned below, because that setter looks up the "br" tag in
			// it.
			xmlconfig = new XmlFilterConfiguration_v2();

			using (Stream configStream = Assembly.GetExecutingAssembly().
				GetManifestResourceStream(
					"RentaZo.DocConverters.DOCX.xmlfilterconfig.xml"))
				xmlconfig.LoadDataContent(configStream);

			AddExcludedStyle("tw4winExternal", true);
			AddExcludedStyle("tw4winInternal", false);

			// Assigned through the property so the "br" tag is updated as well. The tab handling
			// is set on the field only, which leaves the "mq:ch" tag as the resource defines it.
			LineBreakHandling = DOCXTagImportType.SegBreak; // Default for backwards compatibility.
			tabHandling = DOCXTagImportType.InlineTag; // Default for backwards compatibility.
			this.ImportAltTexts = true;
		}

		/// <summary>
		///  The codepage of the UTF-8 file, for automatic transformation filter detection.
		/// </summary>
		public override int OutputEncodingKey
		{
			get
			{
				return Encoding.Unicode.CodePage;
			}
		}

		/// <summary>
		/// False if the filter cannot handle all tags in the XML filer configuration.
		/// </summary>
		public override bool IsValidXmlConfig
		{
			get
			{
				// Only inline import counts as a valid XML configuration. RentaZo import treats
				// every tag as a segment part.
				return this.importType == DOCXImportType.Inline;
			}
		}

		/// <summary>
		///  Copies the contents of one configuration into this object.
		/// </summary>
		/// <param name="config">The configuration to copy as the contents of this filter configuration.
		/// </param>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			// Check if copying to self
			if (this == config)
				return;

			// check if config null
			if (config == null)
				return;

			base.baseCopyData(config);

			if (!(config is DOCXConverterConfiguration))
				throw new Exception("Unexpected configuration");

			DOCXConverterConfiguration docxconfig = config as DOCXConverterConfiguration;

			// Fields are copied directly except for the import type, line break and tab handling.
			// Those three go through their setters so the shared tag list is rewritten to match
			// the copied values.
			this.importComments = docxconfig.importComments;
			this.commentImportType = docxconfig.commentImportType;
			this.commentCategory = docxconfig.commentCategory;

			this.importHiddenText = docxconfig.importHiddenText;
			this.importIndex = docxconfig.importIndex;
			this.importIndexEntries = docxconfig.importIndexEntries;
			this.importTOC = docxconfig.importTOC;
			this.importAltTexts = docxconfig.importAltTexts;
			// The ImportType setter rewrites TreatAsSegmentPart on every tag and sets
			// supportsXmlCommands. A plain field copy would leave the tag list out of step with
			// the new value.
			this.ImportType = docxconfig.importType;
			this.LineBreakHandling = docxconfig.lineBreakHandling;
			this.TabHandling = docxconfig.tabHandling;
			this.compatibilityHandling = docxconfig.compatibilityHandling;
			this.trackChangesImportType = docxconfig.trackChangesImportType;
			this.trackChangesExportType = docxconfig.trackChangesExportType;
			this.numberingFormatImportType = docxconfig.numberingFormatImportType;

			this.maintainLocalFormatting = docxconfig.maintainLocalFormatting;
			this.ignoreFontHints = docxconfig.ignoreFontHints;

			this.ignoreLocalFormattingInChain = docxconfig.ignoreLocalFormattingInChain;

			this.updateFields = docxconfig.updateFields;

			if (noCommentRefTagIDs == null)
			{
				noCommentRefTagIDs = new List<string>();
			}

			// The existing list is cleared before the entries are copied.
			noCommentRefTagIDs.Clear();
			noCommentRefTagIDs.AddRange(docxconfig.NoCommentRefTagIDs);

			this.excludedStyles.Clear();
			foreach (ExcludedStyle excludedStyle in docxconfig.ExcludedStyles)
			{
				this.excludedStyles.Add(new ExcludedStyle(excludedStyle.StyleName, excludedStyle.External));
			}
		}

		/// <summary>
		///  Returns the entity listing of the filter configuration.
		/// </summary>
		public override object EntityList
		{
			get { return xmlconfig.EntityList; }
		}

		/// <summary>
		///  Returns the tag listing of the filter configuration.
		/// </summary>
		public override object TagList
		{
			get { return xmlconfig.TagList; }
		}

		/// <summary>
		/// True, if the filter parses the content
		/// and renders the inner tags instead of just showing the ID numbers.
		/// True is the default for this filter.
		/// </summary>
		public override bool ShowITagsInPreview
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		///  Returns a prototype object for handled tags.
		/// </summary>
		/// <param name="name">The name of the tag to look up.</param>
		/// <param name="attnames">List of attribute names of the tag to look up.</param>
		/// <returns>A new method for the tag.</returns>
		public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
		{
			return xmlconfig.GetHandledTagPrototype(name, attnames);
		}

		/// <summary>
		///  Returns a list of all inline tags, with whitespace handling
		///  by both tag and label.
		/// </summary>
		/// <returns>The list of all inline tags.</returns>
		public override List<TagDefinitionElement> GetInlineTagsInfo()
		{
			return xmlconfig.GetInlineTagsInfo();
		}

		/// <summary>
		///  Loads the contents of the configuration from a stream.
		/// </summary>
		/// <param name="stream">Stream to read the serialized configuration from.</param>
		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				reader.WhitespaceHandling = WhitespaceHandling.Significant;

				// read until the XML configuration root node
				if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				if (!reader.MoveToAttribute("filtername"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				// The root element must name this filter, so a configuration saved by a different
				// filter is rejected here.
				if (reader.Value != Val_FilterName)
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				// check version
				if (!reader.MoveToAttribute(Att_Version))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				Versions version;
				// "V1" is the only accepted version string. It has to match
				// CurrentVersion.ToString(), which is what SaveDataContent writes.
				switch (reader.Value)
				{
					case "V1":
						version = Versions.V1;
						break;
					default:
						throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				// do stuff based on version
				switch (version)
				{
					case Versions.V1:
						// check format type of import
						if (!reader.MoveToAttribute(Att_ImportType))
							throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
						// Assigned through the property so the tag list is updated to match the
						// loaded import type.
						switch (reader.Value)
						{
							case "Inline":
								ImportType = DOCXImportType.Inline;
								break;
							case "RentaZo":
								ImportType = DOCXImportType.RentaZo;
								break;
							default:
								throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
						}

						// comment handling attribute
						if (reader.MoveToAttribute(Att_ImportComments))
							importComments = (reader.Value == Val_Yes);

						if (reader.MoveToAttribute(Att_CommentImportType))
						{
							switch (reader.Value)
							{
								case "Text":
									CommentImportType = DOCXCommentImportType.Text;
									break;
								case "RenraTorment":
									CommentImportType = DOCXCommentImportType.RenraTorment;
									break;
								default:
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match comment import type.");
							}
						}

						if (reader.MoveToAttribute(Att_CommentCategory))
						{
							switch (reader.Value)
							{
								case "Information":
									CommentCategory = CommentCategory.Information;
									break;
								case "Warning":
									CommentCategory = CommentCategory.Warning;
									break;
								case "Error":
									CommentCategory = CommentCategory.Error;
									break;
								case "Other":
									CommentCategory = CommentCategory.Other;
									break;
								default:
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match comment category.");
							}
						}

						// other boolean settings
						if (reader.MoveToAttribute(Att_ImportHidden))
							importHiddenText = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_ImportIndex))
							importIndex = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_ImportIndexEntries))
							importIndexEntries = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_ImportTOC))
							importTOC = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_ImportAltTexts))
							importAltTexts = (reader.Value == Val_Yes);

						if (reader.MoveToAttribute(Att_MLLocalFormatting))
							maintainLocalFormatting = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_IgnoreFontHints))
							ignoreFontHints = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_IgnoreLocalFormattingInChain))
							ignoreLocalFormattingInChain = (reader.Value == Val_Yes);
						if (reader.MoveToAttribute(Att_UpdateFields))
							updateFields = (reader.Value == Val_Yes);

						if (reader.MoveToAttribute(Att_CompatibilityHandling))
						{
							// An unparsable value falls back to importing both branches, where
							// other enum attributes above throw. Enum.TryParse sets the out field
							// to its default on failure, so the explicit fallback is what actually
							// applies.
							if (!Enum.TryParse(reader.Value, out compatibilityHandling))
							{
								compatibilityHandling = CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
							}
						}

						if (reader.MoveToAttribute(Att_TrackChangesImportType))
						{
							// On a parse failure, inline tags are used.
							if (!Enum.TryParse(reader.Value, out trackChangesImportType))
							{
								trackChangesImportType = OpenXMLTrackChangesImportType.Import;
							}
						}

						if (reader.MoveToAttribute(Att_TrackChangesExportType))
						{
							// On a parse failure, all changes are accepted on export.
							if (!Enum.TryParse(reader.Value, out trackChangesExportType))
							{
								trackChangesExportType = OpenXMLTrackChangesExportType.Final;
							}
						}

						if (reader.MoveToAttribute(Att_NumberingFormatImportType))
						{
							if (!Enum.TryParse(reader.Value, out numberingFormatImportType))
							{
								numberingFormatImportType = DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline;
							}
						}

						// A missing attribute yields InlineTagSegBreakAfter, which differs from
						// the constructor default of SegBreak. This keeps files without the
						// attribute behaving as before.
						if (!reader.MoveToAttribute(Att_LineBreakHandling))
							LineBreakHandling = DOCXTagImportType.InlineTagSegBreakAfter; // Not found: use value of older version
						else
						{
							switch (reader.Value)
							{
								case "InlineTagSegBreakAfter":
									LineBreakHandling = DOCXTagImportType.InlineTagSegBreakAfter;
									break;
								case "InlineTag":
									LineBreakHandling = DOCXTagImportType.InlineTag;
									break;
								case "SegBreak":
									LineBreakHandling = DOCXTagImportType.SegBreak;
									break;
								default:
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
							}
						}

						// Assigned through the property, unlike in the constructor, so the "mq:ch"
						// tag is updated when a configuration is loaded.
						if (!reader.MoveToAttribute(Att_TabHandling))
							TabHandling = DOCXTagImportType.InlineTag; // Not found: use value of older version
						else
						{
							switch (reader.Value)
							{
								case "InlineTagSegBreakAfter":
									TabHandling = DOCXTagImportType.InlineTagSegBreakAfter;
									break;
								case "InlineTag":
									TabHandling = DOCXTagImportType.InlineTag;
									break;
								case "SegBreak":
									TabHandling = DOCXTagImportType.SegBreak;
									break;
								default:
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
							}
						}

						// search for excluded styles list
						if (!reader.ReadToFollowing(Tag_ExcludedStyles))
							throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

						// Loading replaces the defaults added by the constructor instead of adding
						// to them.
						excludedStyles.Clear();

						// read excluded styles
						while ((reader.NodeType != XmlNodeType.EndElement ||
							reader.Name != Tag_ExcludedStyles) && !reader.EOF)
						{
							// Each ExcludedStyle must carry both stylename and external, or
							// loading throws.
							if (reader.Name == Tag_ExcludedStyle)
							{
								string stylename = string.Empty;
								bool external = false;

								if (!reader.MoveToAttribute(Att_StyleName))
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
								stylename = reader.Value;

								if (!reader.MoveToAttribute(Att_External))
									throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
								external = (reader.Value == Val_Yes);

								excludedStyles.Add(new ExcludedStyle(stylename, external));
							}

							reader.Read();
						}

						// Entries that repeat the same name and external flag are reduced to the
						// first one.
						RemoveDuplicatesFromExcludedStyles();

						break;
				}
			}
		}

		/// <summary>
		///  Returns the ChainingInformation of the configuration.
		/// </summary>
		public override ChainingInformation ChainingInformation
		{
			// The seven flags are passed positionally, so their meaning depends on the
			// ChainingInformation constructor's parameter order.
			get { return new ChainingInformation(true, false, true, false, true, false, true); }
		}

		/// <summary>
		///  Saves the contents of the configuration to a stream.
		/// </summary>
		/// <param name="stream">Stream to serialize the configuration to.</param>
		public override void SaveDataContent(Stream stream)
		{
			// Wrapped so that disposing the XML writer does not close the caller's stream.
			using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
			{
				using (XmlTextWriter writer = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
				{
					writer.Formatting = Formatting.Indented;

					writer.WriteStartElement("RentaZoFilterConfiguration");
					writer.WriteAttributeString("filtername", Val_FilterName);
					// The version is written from CurrentVersion, so LoadDataContent must accept
					// its ToString() form.
					writer.WriteAttributeString(Att_Version, CurrentVersion.ToString());

					// V1 specific
					writer.WriteAttributeString(Att_ImportComments, importComments ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_CommentImportType, commentImportType.ToString());
					writer.WriteAttributeString(Att_CommentCategory, commentCategory.ToString());
					writer.WriteAttributeString(Att_ImportHidden, importHiddenText ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_ImportIndex, importIndex ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_ImportIndexEntries, importIndexEntries ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_ImportTOC, importTOC ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_ImportAltTexts, importAltTexts ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_MLLocalFormatting, maintainLocalFormatting ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_IgnoreFontHints, ignoreFontHints ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_IgnoreLocalFormattingInChain, ignoreLocalFormattingInChain ? Val_Yes : Val_No);
					writer.WriteAttributeString(Att_UpdateFields, updateFields ? Val_Yes : Val_No);

					// Enum values are written by name with ToString(). LoadDataContent matches
					// these names as literal strings, so renaming an enum member breaks reading
					// saved files.
					writer.WriteAttributeString(Att_ImportType, importType.ToString());
					writer.WriteAttributeString(Att_LineBreakHandling, lineBreakHandling.ToString());
					writer.WriteAttributeString(Att_TabHandling, tabHandling.ToString());
					writer.WriteAttributeString(Att_CompatibilityHandling, compatibilityHandling.ToString());
					writer.WriteAttributeString(Att_TrackChangesImportType, trackChangesImportType.ToString());
					writer.WriteAttributeString(Att_TrackChangesExportType, trackChangesExportType.ToString());
					writer.WriteAttributeString(Att_NumberingFormatImportType, numberingFormatImportType.ToString());

					// write excluded styles
					writer.WriteStartElement(Tag_ExcludedStyles);
					foreach (ExcludedStyle excludedStyle in excludedStyles)
					{
						writer.WriteStartElement(Tag_ExcludedStyle);

						writer.WriteAttributeString(Att_StyleName, excludedStyle.StyleName);
						writer.WriteAttributeString(Att_External, excludedStyle.External ? Val_Yes : Val_No);

						writer.WriteEndElement();
					}
					// WriteFullEndElement always writes a separate closing tag, even when no
					// styles are listed. The load loop relies on that closing tag to stop.
					writer.WriteFullEndElement();

					writer.WriteFullEndElement();

					writer.Flush();
				}
			}
		}

		#region Load and save stuff

		// general stuff
		public const string Val_FilterName = "DOCX Filter";

		const string Att_Version = "version";
		const string Att_ImportType = "importtype";

		const string Val_Yes = "yes";
		const string Val_No = "no";

		const string Att_ImportHidden = "importhidden";
		const string Att_ImportComments = "importcomments";
		const string Att_CommentImportType = "commentimporttype";
		const string Att_CommentCategory = "commentcategory";
		const string Att_ImportTOC = "importtoc";
		const string Att_ImportIndex = "importindex";
		const string Att_ImportIndexEntries = "importindexentries";
		const string Att_ImportAltTexts = "importalttexts";

		const string Tag_ExcludedStyles = "ExcludedStyles";
		const string Tag_ExcludedStyle = "ExcludedStyle";

		const string Att_StyleName = "stylename";
		const string Att_External = "external";

		const string Att_MLLocalFormatting = "maintainlocalformatting";

		const string Att_IgnoreFontHints = "ignorefonthints";
		const string Att_IgnoreLocalFormattingInChain = "ignorelocalformattinginchain";
		const string Att_UpdateFields = "updatefields";

		const string Att_LineBreakHandling = "linebreakhandling";
		const string Att_TabHandling = "tabhandling";
		const string Att_CompatibilityHandling = "compatibilityhandling";
		const string Att_TrackChangesImportType = "trackchangesimporttype";
		const string Att_TrackChangesExportType = "trackchangesexporttype";
		const string Att_NumberingFormatImportType = "numberingformatimporttype";

		/// <summary>
		///  Possible versions of filter configuration file.
		/// </summary>
		private enum Versions
		{
			V1 // Only version
		}

		#endregion

		/// <summary>
		///  Adds a new excluded style to the filter configuration.
		/// </summary>
		/// <param name="styleName">The name of the styles to exclude.</param>
		/// <param name="external">
		///  If this parameter is <c>true</c>, the style mentioned here matching the
		///  style name is external, otherwise it is internal.</param>
		internal void AddExcludedStyle(string styleName, bool external)
		{
			ExcludedStyle excludedStyle = new ExcludedStyle(styleName, external);

			// don't add duplicates
			bool add = true;
			// Compares against existing entries with CompareTo, so calling this twice with the
			// same style adds it only once.
			foreach (ExcludedStyle style in excludedStyles)
			{
				if (style.CompareTo(excludedStyle))
				{
					add = false;
					break;
				}
			}

			if (add)
				excludedStyles.Add(excludedStyle);
		}

		/// <summary>
		///  Removes the excluded style from the filter configuration.
		/// </summary>
		/// <param name="excludedStyle">The style to remove from the excluded styles.</param>
		internal void RemoveExcludedStyle(ExcludedStyle excludedStyle)
		{
			// Iterates backwards so that RemoveAt does not shift entries that have not been
			// checked yet. Every matching entry is removed, not just the first.
			for (int i = excludedStyles.Count - 1; i >= 0; --i)
			{
				if (excludedStyles[i].CompareTo(excludedStyle))
					excludedStyles.RemoveAt(i);
			}
		}

		/// <summary>
		///  Tries to find if one of the excluded styles matches with the given style
		///  or its linked style
		/// </summary>
		/// <param name="style">Style to find an excluded style for.</param>
		/// <param name="styleID">The ID of the style</param>
		/// <param name="linkedStyle">Linked style of the style, if we had a style.</param>
		internal ExcludedStyle GetCorrespondingExcludedStyle(Style style, string styleID, Style linkedStyle)
		{
			// Returns the first excluded style that matches the style, its linked style or the raw
			// style ID, in list order. Returns null when nothing matches.
			foreach (ExcludedStyle excludedStyle in excludedStyles)
			{
				if (excludedStyle.MatchesStyle(style))
					return excludedStyle;

				if (excludedStyle.MatchesStyle(linkedStyle))
					return excludedStyle;

				if (excludedStyle.StyleName == styleID)
					return excludedStyle;
			}

			return null;
		}

		public override bool IsTargetLanguageDependent => false;

		public void UpdateDataContent(DocxConverterSettingsDto setting)
		{
			this.ImportHiddenText = setting.ImportHiddenText;
			this.ImportTOC = setting.ImportTableOfContents;
			this.ImportAltTexts = setting.ImportAltText;

			this.ImportIndex = setting.ImportIndex;
			this.ImportIndexEntries = setting.ImportIndexEntries;

			// The settings are applied through the properties so the tag list and the "br" and
			// "mq:ch" tags follow the server model.
			this.CompatibilityHandling = setting.Compatibility.ToCompatibilityHandlingDuringImport();

			this.LineBreakHandling = ToDocxModel(setting.SoftBreakHandling);
			this.TabHandling = ToDocxModel(setting.TabHandling);
			this.ImportType = ToDocxModel(setting.ImportMarkup);

			// Replaces the whole excluded style list with the server's list, keeping one entry per
			// name and type.
			this.RemoveDuplicatesFromExcludedStyles(setting.ExcludedStyles);

			this.TrackChangesImportType = setting.ImportTrackChanges.ToOpenXMLTrackChangesImportType();
			this.TrackChangesExportType = setting.ExportTrackChanges.ToOpenXMLTrackChangesExportType();

			this.UpdateFields = setting.UpdateFields;
			// The server model has no separate on/off flag. NoImport turns importing off, and any
			// other option turns it on and selects the comment import type.
			this.ImportComments = setting.ImportComments != CommentsImportOption.DoNotImport;
			this.CommentImportType = ToDocxModel(setting.ImportComments);
			this.CommentCategory = ToDocxModel(setting.CommentType);

			this.NumberingFormatImportType = ToDocxModel(setting.ImportNumberingFormats);

			this.IgnoreFontHints = setting.IgnoreScriptBasedFormatting;
			this.MaintainLocalFormatting = setting.IgnoreMinorFormatting;
		}

		public DocxConverterSettingsDto GetDataContent()
		{
			// Duplicates are removed from the stored list itself before it is mapped, so calling
			// this method also changes the configuration.
			this.RemoveDuplicatesFromExcludedStyles();
			return new DocxConverterSettingsDto
			{
				ImportHiddenText = this.ImportHiddenText,
				ImportTableOfContents = this.ImportTOC,
				ImportAltText = this.ImportAltTexts,
				ImportIndex = this.ImportIndex,
				ImportIndexEntries = this.ImportIndexEntries,
				Compatibility = this.CompatibilityHandling.ToCompatibilityType(),
				SoftBreakHandling = ToCommonModel(this.LineBreakHandling),
				TabHandling = ToCommonModel(this.TabHandling),
				ImportMarkup = ToCommonModel(this.ImportType),
				ExcludedStyles = this.ExcludedStyles.Select(e => ToCommonModel(e)).ToArray(),
				ImportTrackChanges = this.TrackChangesImportType.ToTrackChangesImportType(),
				ExportTrackChanges = this.TrackChangesExportType.ToTrackChangesExportType(),
				UpdateFields = this.UpdateFields,
				ImportComments = this.ImportComments ? ToCommonModel(this.CommentImportType) : CommentsImportOption.DoNotImport,
				CommentType = ToCommonModel(this.CommentCategory),
				ImportNumberingFormats = ToCommonModel(this.NumberingFormatImportType),
				IgnoreScriptBasedFormatting = this.IgnoreFontHints,
				IgnoreMinorFormatting = this.MaintainLocalFormatting
			};
		}

		private void RemoveDuplicatesFromExcludedStyles()
		{
			// Grouping on name and external flag keeps the first entry of each group, so earlier
			// entries win. For example, the list A/external, B/internal, A/external becomes
			// A/external, B/internal.
			IEnumerable<ExcludedStyle> newList = this.ExcludedStyles.GroupBy(e => new
			{
				StyleName = e.StyleName,
				External = e.External
			}).Select(g => g.First());

			this.UpdateExcludedStylesList(newList);
		}

		private void RemoveDuplicatesFromExcludedStyles(RentaZo.Server.Api.DocConverters.Model.Docx.ExcludedStyle[] styles)
		{
			// Groups on the server model's name and type before converting. For example, two
			// entries named "Quote" with the same type become one ExcludedStyle.
			IEnumerable<ExcludedStyle> newList = styles.GroupBy(e => new
			{
				StyleName = e.Name,
				External = e.Type
			}).Select(g => g.First()).Select(ToDocxModel);

			this.UpdateExcludedStylesList(newList);
		}

		private void UpdateExcludedStylesList(IEnumerable<ExcludedStyle> styles)
		{
			// The source sequence is deferred and built from ExcludedStyles, which returns a copy
			// of the list. Clearing first therefore does not empty what is about to be added.
			this.excludedStyles.Clear();
			this.excludedStyles.AddRange(styles);
		}

		private static DOCXImportType ToDocxModel(MarkupType markupType)
		{
			switch (markupType)
			{
				case MarkupType.Inline:
					return DOCXImportType.Inline;
				case MarkupType.Rentazo:
					return DOCXImportType.RentaZo;
				default:
					throw new ArgumentOutOfRangeException(nameof(markupType), markupType, null);
			}
		}

		private static DOCXTagImportType ToDocxModel(SpecialCharacterImportType specialCharacterImportType)
		{
			switch (specialCharacterImportType)
			{
				case SpecialCharacterImportType.NewSegment:
					return DOCXTagImportType.SegBreak;
				case SpecialCharacterImportType.InlineTagAndNewSegment:
					return DOCXTagImportType.InlineTagSegBreakAfter;
				case SpecialCharacterImportType.InlineTag:
					return DOCXTagImportType.InlineTag;
				default:
					throw new ArgumentOutOfRangeException(nameof(specialCharacterImportType), specialCharacterImportType, null);
			}
		}

		private static ExcludedStyle ToDocxModel(Server.Api.DocConverters.Model.Docx.ExcludedStyle excludedStyle)
		{
			// Any type other than External is taken as internal.
			return new ExcludedStyle(excludedStyle.Name, excludedStyle.Type == RentaZo.Server.Api.DocConverters.Model.Docx.StyleType.External);
		}

		private static DOCXCommentImportType ToDocxModel(CommentsImportOption commentsImportOption)
		{
			switch (commentsImportOption)
			{
				case CommentsImportOption.AsText:
					return DOCXCommentImportType.Text;
				case CommentsImportOption.AsRenraTorments:
					return DOCXCommentImportType.RenraTorment;
				// NoImport and any other value map to Text. The import itself is switched off
				// through ImportComments, not through this value.
				default:
					// NoImport is the handled earlier as a disable flag
					return DOCXCommentImportType.Text;
			}
		}

		private static CommentCategory ToDocxModel(CommentType commentType)
		{
			switch (commentType)
			{
				case CommentType.Information:
					return CommentCategory.Information;
				case CommentType.Error:
					return CommentCategory.Error;
				// CommentType.Info pairs with CommentCategory.Warning, and ToCommonModel maps it
				// back the same way, so the round trip keeps the value.
				case CommentType.Warning:
					return CommentCategory.Warning;
				case CommentType.Other:
					return CommentCategory.Other;
				default:
					throw new ArgumentOutOfRangeException(nameof(commentType), commentType, null);
			}
		}

		private static DOCXNumberingFormatImportType ToDocxModel(NumberingFormatType numberingFormatType)
		{
			switch (numberingFormatType)
			{
				case NumberingFormatType.All:
					return DOCXNumberingFormatImportType.ImportAllNumberingFormat;
				case NumberingFormatType.UsedEndOfFile:
					return DOCXNumberingFormatImportType.ImportUsedNumberingFormats;
				case NumberingFormatType.UsedInline:
					return DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline;
				default:
					throw new ArgumentOutOfRangeException(nameof(numberingFormatType));
			}
		}

		private static MarkupType ToCommonModel(DOCXImportType importType)
		{
			switch (importType)
			{
				case DOCXImportType.Inline:
					return MarkupType.Inline;
				case DOCXImportType.RentaZo:
					return MarkupType.Rentazo;
				default:
					throw new ArgumentOutOfRangeException(nameof(importType), importType, null);
			}
		}

		private static SpecialCharacterImportType ToCommonModel(DOCXTagImportType docxTagImportType)
		{
			switch (docxTagImportType)
			{
				case DOCXTagImportType.SegBreak:
					return SpecialCharacterImportType.NewSegment;
				case DOCXTagImportType.InlineTagSegBreakAfter:
					return SpecialCharacterImportType.InlineTagAndNewSegment;
				case DOCXTagImportType.InlineTag:
					return SpecialCharacterImportType.InlineTag;
				default:
					throw new ArgumentOutOfRangeException(nameof(docxTagImportType), docxTagImportType, null);
			}
		}

		private static Server.Api.DocConverters.Model.Docx.ExcludedStyle ToCommonModel(ExcludedStyle excludedStyle)
		{
			return new Server.Api.DocConverters.Model.Docx.ExcludedStyle
			{
				Name = excludedStyle.StyleName,
				Type = excludedStyle.External ? RentaZo.Server.Api.DocConverters.Model.Docx.StyleType.External : RentaZo.Server.Api.DocConverters.Model.Docx.StyleType.Internal
			};
		}

		private static CommentsImportOption ToCommonModel(DOCXCommentImportType docxCommentImportType)
		{
			switch (docxCommentImportType)
			{
				case DOCXCommentImportType.Text:
					return CommentsImportOption.AsText;
				case DOCXCommentImportType.RenraTorment:
					return CommentsImportOption.AsRenraTorments;
				default:
					throw new ArgumentOutOfRangeException(nameof(docxCommentImportType), docxCommentImportType, null);
			}
		}

		private static CommentType ToCommonModel(CommentCategory commentCategory)
		{
			switch (commentCategory)
			{
				case CommentCategory.Information:
					return CommentType.Information;
				case CommentCategory.Error:
					return CommentType.Error;
				case CommentCategory.Warning:
					return CommentType.Warning;
				case CommentCategory.Other:
					return CommentType.Other;
				default:
					throw new ArgumentOutOfRangeException(nameof(commentCategory), commentCategory, null);
			}
		}

		private static NumberingFormatType ToCommonModel(DOCXNumberingFormatImportType numberingFormatImportType)
		{
			switch (numberingFormatImportType)
			{
				case DOCXNumberingFormatImportType.ImportAllNumberingFormat:
					return NumberingFormatType.All;
				case DOCXNumberingFormatImportType.ImportUsedNumberingFormats:
					return NumberingFormatType.UsedEndOfFile;
				case DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline:
					return NumberingFormatType.UsedInline;
				default:
					throw new ArgumentOutOfRangeException(nameof(numberingFormatImportType), numberingFormatImportType, null);
			}
		}
	}
}
