/*
 * Holds the PowerPoint filter settings (import type, Aspose use, slide master inclusion and a
 * nested PPTXConverterConfiguration) and writes them to and reads them from a single XML element.
 * The nested settings are serialized to text and stored as the value of one attribute, then parsed
 * back through their own LoadDataContent. The ImportType setter keeps supportsXmlCommands and
 * supportsSuperSubScript in step with the type and creates nested settings when PPTX is chosen.
 * Several properties return null or false for PPT and otherwise delegate to the nested settings.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.PPTX;

namespace RentaZo.DocConverters.MSPowerPoint;

[Serializable]
public class MSPowerPointConverterConfiguration : DocumentConverterConfigurationBase
{
	internal enum MSPowerPointConfigurationVersions
	{
		V1
	}

	public enum MSPowerPointImportType
	{
		PPTX,
		PPT
	}

	/// <summary>
	/// OptionalField lets serialized data that lacks this field deserialize, leaving the field
	/// false.
	/// </summary>
	[OptionalField]
	private bool useAsposeForConversions;

	/// <summary>
	/// The constructor overwrites this PPT initializer with PPTX.
	/// </summary>
	private MSPowerPointImportType importtype = MSPowerPointImportType.PPT;

	private PPTXConverterConfiguration pptxconfiguration = new PPTXConverterConfiguration();

	private bool includeSlideMaster;

	public const string Val_FilterName = "Microsoft PowerPoint Filter";

	private const string Att_Version = "version";

	private const string Att_IncludeSlideMaster = "IncludeSlideMaster";

	private const string Val_Yes = "yes";

	private const string Val_No = "no";

	private const string Att_ImportType = "importtype";

	private const string Att_PPTXConfig = "pptxconfig";

	private const string Att_UseAsposeForConversions = "UseAsposeForConversions";

	public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, true, false, true, false, true);

	private MSPowerPointConfigurationVersions CurrentVersion => MSPowerPointConfigurationVersions.V1;

	public MSPowerPointImportType ImportType
	{
		get
		{
			return importtype;
		}
		set
		{
			if (value == MSPowerPointImportType.PPTX && pptxconfiguration == null)
			{
				pptxconfiguration = new PPTXConverterConfiguration();
			}
			importtype = value;
			switch (importtype)
			{
			case MSPowerPointImportType.PPTX:
				supportsXmlCommands = true;
				supportsSuperSubScript = true;
				break;
			case MSPowerPointImportType.PPT:
				supportsXmlCommands = false;
				supportsSuperSubScript = false;
				break;
			default:
				throw new Exception();
			}
		}
	}

	public bool UseAsposeForConversions
	{
		get
		{
			return useAsposeForConversions;
		}
		set
		{
			useAsposeForConversions = value;
		}
	}

	public PPTXConverterConfiguration PPTXConfiguration => pptxconfiguration;

	public bool IncludeSlideMaster
	{
		get
		{
			return includeSlideMaster;
		}
		set
		{
			includeSlideMaster = value;
		}
	}

	public MSPowerPointConverterConfiguration()
		: base(false, true, false)
	{
		// Assigns the field directly, not through ImportType, so the supports flags are not
		// changed here.
		importtype = MSPowerPointImportType.PPTX;
		if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
		{
			// Runs in a non-interactive environment default to Aspose for conversions.
			UseAsposeForConversions = true;
		}
	}

	public override void LoadDataContent(Stream stream)
	{
		using XmlTextReader xmlTextReader = new XmlTextReader(stream);
		// With no XmlResolver, external resources referenced by the document are not fetched.
		xmlTextReader.XmlResolver = null;
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
		// Each header check (element, filtername attribute, its value, version attribute) fails
		// with the same InvalidDataException.
		if (!xmlTextReader.ReadToFollowing("RentaZoFilterConfiguration"))
		{
			throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
		}
		if (!xmlTextReader.MoveToAttribute("filtername"))
		{
			throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
		}
		if (xmlTextReader.Value != "Microsoft PowerPoint Filter")
		{
			throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
		}
		if (!xmlTextReader.MoveToAttribute("version"))
		{
			throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
		}
		// Only "V1" is accepted; any other version throws before any setting is read.
		MSPowerPointConfigurationVersions mSPowerPointConfigurationVersions = xmlTextReader.Value switch
		{
			"V1" => MSPowerPointConfigurationVersions.V1, 
			_ => throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter."), 
		};
		// V1 has the value 0, so reading continues for the only known version and would return
		// early for any later one.
		if (mSPowerPointConfigurationVersions != 0)
		{
			return;
		}
		// A missing attribute keeps the current value. Anything other than exactly "yes" reads as
		// false, so "Yes" gives false.
		if (xmlTextReader.MoveToAttribute("UseAsposeForConversions"))
		{
			UseAsposeForConversions = xmlTextReader.Value == "yes";
		}
		if (xmlTextReader.MoveToAttribute("IncludeSlideMaster"))
		{
			IncludeSlideMaster = xmlTextReader.Value == "yes";
		}
		if (!xmlTextReader.MoveToAttribute("importtype"))
		{
			// This goes through the property, so supportsXmlCommands and supportsSuperSubScript
			// follow the loaded import type.
			ImportType = MSPowerPointImportType.PPT;
		}
		else
		{
			switch (xmlTextReader.Value)
			{
			case "PPT":
				ImportType = MSPowerPointImportType.PPT;
				break;
			case "PPTX":
				ImportType = MSPowerPointImportType.PPTX;
				break;
			default:
				// An unknown import type value throws a plain Exception.
				throw new Exception();
			}
		}
		if (!xmlTextReader.MoveToAttribute("pptxconfig"))
		{
			// Missing pptxconfig leaves nested settings null for PPT and at defaults for PPTX.
			pptxconfiguration = (importtype == MSPowerPointImportType.PPTX) ? new PPTXConverterConfiguration() : null;
			return;
		}
		// The attribute value is the nested XML as text. It is written to a memory stream,
		// rewound, and parsed by the nested configuration.
		pptxconfiguration = new PPTXConverterConfiguration();
		using Stream stream2 = new MemoryStream();
		using StreamWriter streamWriter = new StreamWriter(stream2);
		streamWriter.Write(xmlTextReader.Value);
		streamWriter.Flush();
		stream2.Seek(0L, SeekOrigin.Begin);
		pptxconfiguration.LoadDataContent(stream2);
	}

	public override void SaveDataContent(Stream stream)
	{
		using NonClosingStream w = new NonClosingStream(stream);
		using XmlTextWriter xmlTextWriter = new XmlTextWriter(w, Encoding.UTF8);
		xmlTextWriter.Formatting = Formatting.Indented;
		xmlTextWriter.WriteStartElement("RentaZoFilterConfiguration");
		xmlTextWriter.WriteAttributeString("filtername", "Microsoft PowerPoint Filter");
		xmlTextWriter.WriteAttributeString("version", CurrentVersion.ToString());
		// Attribute order does not matter to LoadDataContent, which looks attributes up by name.
		xmlTextWriter.WriteAttributeString("IncludeSlideMaster", IncludeSlideMaster ? "yes" : "no");
		xmlTextWriter.WriteAttributeString("importtype", importtype.ToString());
		xmlTextWriter.WriteAttributeString("UseAsposeForConversions", UseAsposeForConversions ? "yes" : "no");
		// With no nested settings the pptxconfig attribute is left out, so a PPT configuration
		// saved this way loads back with null nested settings.
		if (pptxconfiguration != null)
		{
			using Stream stream2 = new MemoryStream();
			using StreamReader streamReader = new StreamReader(stream2);
			pptxconfiguration.SaveDataContent(stream2);
			// Rewinds so the reader gets the whole nested XML, which WriteAttributeString then
			// escapes as an attribute value.
			stream2.Seek(0L, SeekOrigin.Begin);
			xmlTextWriter.WriteAttributeString("pptxconfig", streamReader.ReadToEnd());
		}
		xmlTextWriter.WriteFullEndElement();
	}

	public override void CopyData(DocumentConverterConfigurationBase config)
	{
		baseCopyData(config);
		if (!(config is MSPowerPointConverterConfiguration))
		{
			throw new Exception();
		}
		MSPowerPointConverterConfiguration mSPowerPointConverterConfiguration = config as MSPowerPointConverterConfiguration;
		// Goes through the setter, so the supports flags follow the copied type.
		ImportType = mSPowerPointConverterConfiguration.importtype;
		includeSlideMaster = mSPowerPointConverterConfiguration.includeSlideMaster;
		useAsposeForConversions = mSPowerPointConverterConfiguration.useAsposeForConversions;
		// After this step the nested settings are never null. When the source has none, the
		// current nested values stay as they are.
		if (pptxconfiguration == null)
		{
			pptxconfiguration = new PPTXConverterConfiguration();
		}
		if (mSPowerPointConverterConfiguration.pptxconfiguration != null)
		{
			pptxconfiguration.CopyData(mSPowerPointConverterConfiguration.pptxconfiguration);
		}
	}

	public override object EntityList
	{
		get
		{
			// For PPTX the nested settings are non-null by way of the ImportType setter and
			// LoadDataContent, so the delegation below does not meet null.
			if (importtype == MSPowerPointImportType.PPT)
			{
				return null;
			}
			return pptxconfiguration.EntityList;
		}
	}

	public override bool IsValidXmlConfig
	{
		get
		{
			if (importtype == MSPowerPointImportType.PPT)
			{
				return false;
			}
			return pptxconfiguration.IsValidXmlConfig;
		}
	}

	public override object TagList
	{
		get
		{
			if (importtype == MSPowerPointImportType.PPT)
			{
				return null;
			}
			return pptxconfiguration.TagList;
		}
	}

	internal void FinalizeBasicCommandOptions()
	{
		// The converter calls this before each open and export. PPT turns basic formatting and XML
		// commands off; PPTX copies both from the nested settings.
		if (importtype == MSPowerPointImportType.PPT)
		{
			supportsBasicFormatings = false;
			supportsXmlCommands = false;
		}
		else
		{
			supportsXmlCommands = pptxconfiguration.SupportsXmlCommands;
			supportsBasicFormatings = pptxconfiguration.SupportsBasicFormating;
		}
	}

	public override bool ShowITagsInPreview => false;

	public override bool IsTargetLanguageDependent => false;

	public override bool SupportsServerSideOperations
	{
		get
		{
			// Only the PPTX import type reports server-side support.
			if (importtype == MSPowerPointImportType.PPT)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Appends the import type name, giving the base name followed by ".PPTX" or ".PPT".
	/// </summary>
	public override string LogicalFilterName => $"{base.LogicalFilterName}.{ImportType}";
}
