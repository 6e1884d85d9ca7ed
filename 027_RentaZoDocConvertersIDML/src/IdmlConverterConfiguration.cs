/*
 * Holds the settings for converting IDML documents: flags for keeping formatting, switches for
 * importing masters, layers and hidden content, per-item lists of invisible master spreads and
 * layers, and a special-character list. Settings arrive by CopyData from another configuration, by
 * LoadDataContent from an XML stream, or through SourceFileName, which extracts a package and
 * reconciles the per-item lists with the masters and layers it actually contains. SaveDataContent
 * writes the same XML shape that LoadDataContent reads back. ResetInformationContainer builds the
 * document information, and finalizeVisibilities then rewrites every master's and layer's Visible
 * flag from the switches and per-item choices.
 */
namespace RentaZo.DocConverters.IDML
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.IO.Abstractions;
  using System.Reflection;
  using System.Runtime.Serialization;
  using System.Xml;
  using Bridarix.Utils;
  using RentaZo.Common;
  using RentaZo.DocConverterFramework.Sdk;
  using RentaZo.DocConverters.XML;
  using ICSharpCode.SharpZipLib.Zip;

  /// <summary>
  /// Fields marked OptionalField below may be absent from older serialized streams. They then stay
  /// at false after deserialization, which matches their initializers. The NonSerialized fields
  /// come back as false or null and are not restored.
  /// </summary>
  [Serializable]
  public class IdmlConverterConfiguration : XmlFilterConfiguration_v2
  {

    /// <summary>
    /// Written as the filtername attribute of the root element; LoadDataContent throws unless the
    /// stored value matches this text exactly.
    /// </summary>
    public const string Val_FilterName = "Idml Converter";
    /// <summary>
    /// Save and load share these element and attribute names. Renaming a required element makes
    /// loading throw, and renaming an attribute makes its stored value be skipped without notice.
    /// </summary>
    private const string Tag_FormatSettings = "FormatSettings";
    private const string Att_MBaselineShift = "mbaselineshift";
    private const string Att_MHorizontalScale = "mhorizontalscale";
    private const string Att_MKerning = "mkerning";
    private const string Att_MSkew = "mskew";
    private const string Att_MLeading = "mleading";
    private const string Att_MTracking = "mtracking";
    private const string Att_MVerticalScale = "mverticalscale";
    private const string Att_SemiboldAsBold = "semiboldasbold";
    /// <summary>
    /// Flags are written as Val_Yes or Val_No; on load any value other than exactly "yes", compared
    /// case-sensitively, reads as false.
    /// </summary>
    private const string Val_Yes = "yes";
    private const string Val_No = "no";
    private const string Tag_PageLayesSettings = "PageLayesSettings";
    private const string Att_ImportInvisibleLayers = "importinvisiblelayers";
    private const string Att_ImportHiddenConditionalText = "importHiddenConditionalText";
    private const string Att_ImportInvisibleMasters = "importinvisiblemasters";

    private const string Att_ImportInvisibleObjectsOnImportedPages = "importInvisibleObjectsOnImportedPages";

    private const string Att_ImportMasters = "importmasters";

    private const string Att_Version = "version";
    private const string Att_OrderPageItems = "orderpageitems";
    private const string Att_ImportXRefs = "importxrefs";
    private const string Att_ImportTextVars = "importtextvariables";

    /// <summary>
    /// The loader never checks for this wrapper's name; it treats every IIU element before the
    /// InvisibleLayers element as a master entry.
    /// </summary>
    private const string Tag_InvisibleMasters = "InvisibleMasters";
    private const string Tag_InvisibleLayers = "InvisibleLayers";
    private const string Alt_ImportAltText = "importAltText";
    /// <summary>
    /// Used only by SourceFileName to test whether the given path exists before extracting it.
    /// </summary>
    private IFileSystem fileSystem { get { return DocConverterFileSystem.Default; } }

    public override ChainingInformation ChainingInformation
    {
      get
      {
        return new ChainingInformation(true, false, true, false, true, false, true);
      }
    }

    [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
    public bool CreateLTPreview
    {
      get { return createLTPreview; }
      set { createLTPreview = value; }
    }
    private bool createLTPreview;

    /// <summary>
    /// Gets or sets a value indicating whether to import masters.
    /// </summary>
    /// <value><c>true</c> if import masters; otherwise, <c>false</c>.</value>
    public bool ImportMasters
    {
      get { return importMasters; }
      set { importMasters = value; }
    }
    /// <summary>
    /// Field initializers give the defaults for a new configuration; a loaded file overrides them
    /// only for attributes it contains.
    /// </summary>
    private bool importMasters = true;

    /// <summary>
    /// Gets or sets a value indicating whether to import invisible masters.
    /// </summary>
    /// <value><c>true</c> if import invisible masters; otherwise, <c>false</c>.</value>
    public bool ImportInvisibleMasters
    {
      get { return importInvisibleMasters; }
      set { importInvisibleMasters = value; }
    }
    private bool importInvisibleMasters = true;

    [OptionalField]
    private bool importInvisibleObjectsOnImportedPages = false;
    /// <summary>
    /// Gets or sets a value indicating whether to import any invisible objects on pages.
    /// </summary>
    /// <value><c>true</c> if import invisible objects, otherwise, <c>false</c>.</value>
    public bool ImportInvisibleObjectsOnImportedPages { get { return importInvisibleObjectsOnImportedPages; } set { importInvisibleObjectsOnImportedPages = value; } }

    [OptionalField]
    private bool importAltText = false;
    /// <summary>
    /// Gets or sets a value indicating whether to import any alternative - descriptives for non-text
    /// containers on pages.
    /// </summary>
    /// <value><c>true</c> if import alt text otherwise, <c>false</c>.</value>
    public bool ImportAltText { get { return importAltText; } set { importAltText = value; } }
    /// <summary>
    /// Gets or sets a value indicating whether to import invisible layers.
    /// </summary>
    /// <value><c>true</c> if import invisible layers; otherwise, <c>false</c>.</value>
    public bool ImportInvisibleLayers
    {
      get { return importInvisibleLayers; }
      set { importInvisibleLayers = value; }
    }
    private bool importInvisibleLayers = false;

    /// <summary>
    /// Gets or sets a value indicating whether to import conditional text that is in a hidden condition.
    /// </summary>
    /// <value><c>true</c> if import hidden conditional text; otherwise, <c>false</c>.</value>
    public bool ImportHiddenConditionalText
    {
      get { return importHiddenConditionalText; }
      set { importHiddenConditionalText = value; }
    }
    private bool importHiddenConditionalText = false;

    /// <summary>
    /// Stored as the orderpageitems attribute on the root element, not inside PageLayesSettings.
    /// </summary>
    public bool OrderPageItems
    {
      get { return orderPageItems; }
      set { orderPageItems = value; }
    }
    private bool orderPageItems = true;


    public bool ImportTextVariables
    {
      get { return importTextVariables; }
      set { importTextVariables = value; }
    }
    private bool importTextVariables = true;

    /// <summary>
    /// Gets or sets a value indicating whether to import cross reference formats.
    /// </summary>
    /// <value><c>true</c> if import xref formats; otherwise, <c>false</c>.</value>
    public bool ImportXRefFormats
    {
      get { return importXRefFormats; }
      set { importXRefFormats = value; }
    }
    private bool importXRefFormats = false;

    /// <summary>
    /// Gets or sets the formatsettings.
    /// </summary>
    /// <value>The formatsettings.</value>
    public FormatingMaintenanceSettings FormatSettings
    {
      get { return formatsettings; }
      set { formatsettings = value; }
    }
    /// <summary>
    /// The Maintain* and TreatSemiboldAsBold properties below read and write fields of this value
    /// directly, and save and load treat each of those fields as its own attribute.
    /// </summary>
    private FormatingMaintenanceSettings formatsettings;

    /// <summary>
    /// Gets or sets whether to treat semibolds as bold.
    /// </summary>
    /// <value><c>true</c> if treat semibolds as bold, otherwise <c>false</c>.</value>
    public bool TreatSemiboldAsBold
    {
      get { return formatsettings.treatsemiboldasbold; }
      set { formatsettings.treatsemiboldasbold = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep tracking.
    /// </summary>
    /// <value><c>true</c> to keep tracking, otherwise <c>false</c>.</value>
    public bool MaintainTracking
    {
      get { return formatsettings.maintainTracking; }
      set { formatsettings.maintainTracking = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep kerning.
    /// </summary>
    /// <value><c>true</c> to keep kerning, otherwise <c>false</c>.</value>
    public bool ManitainKerning
    {
      get { return formatsettings.maintainKerning; }
      set { formatsettings.maintainKerning = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep baseline shifting.
    /// </summary>
    /// <value><c>true</c> to keep baseline shifting, otherwise <c>false</c>.</value>
    public bool MaintainBaselineShifting
    {
      get { return formatsettings.maintainBaselineShifting; }
      set { formatsettings.maintainBaselineShifting = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep source vertical scale.
    /// </summary>
    /// Gets or sets whether to keep source marked as vertical scale.
    /// <value><c>true</c> to keep vertical scale, otherwise <c>false</c>.</value>
    public bool MaintainVerticalScale
    {
      get { return formatsettings.maintainVerticalScale; }
      set { formatsettings.maintainVerticalScale = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep source horizontal scale.
    /// </summary>
    /// Gets or sets whether to keep source marked as horizontal scale.
    /// <value><c>true</c> to keep horizontal scale, otherwise <c>false</c>.</value>
    public bool MaintainHorizontalScale
    {
      get { return formatsettings.maintainHorizontalScale; }
      set { formatsettings.maintainHorizontalScale = value; }
    }

    /// <summary>
    /// Gets or sets whether to keep source skew.
    /// </summary>
    /// Gets or sets whether to keep source marked as skew.
    /// <value><c>true</c> to keep skew, otherwise <c>false</c>.</value>
    public bool MaintainScew
    {
      get { return formatsettings.maintainScew; }
      set { formatsettings.maintainScew = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not leading of source document is to be maintained
    /// </summary>
    /// <value><c>true</c> if [keep leading]; otherwise, <c>false</c>.</value>
    public bool MaintainLeading
    {
      get { return formatsettings.maintainLeading; }
      set { formatsettings.maintainLeading = value; }
    }

    public SpecialCharList SpecialCharList
    {
      get { return this.spclCharList; }
      set { this.spclCharList = value; }
    }
    /// <summary>
    /// CopyData loads entries into this existing instance, while LoadDataContent replaces the
    /// reference with a newly loaded list.
    /// </summary>
    private SpecialCharList spclCharList = new SpecialCharList();

    /// <summary>
    /// Gets or sets a value indicating whether the configuration is used
    /// </summary>
    /// <value><c>true</c> if used; otherwise, <c>false</c>.</value>
    [NonSerialized()]
    private bool used = false;
    public bool Used { get { return used; } set { used = value; } }

    /// <summary>
    /// Null after deserialization. The filename constructor, SourceFileName and
    /// ResetInformationContainer set it, and finalizeVisibilities dereferences it without a check.
    /// </summary>
    [NonSerialized()]
    private IdmlInformationContainer informationContainer;
    internal IdmlInformationContainer InformationContainter
    {
      get
      {
        return this.informationContainer;
      }
      set
      {
        this.informationContainer = value;
      }
    }
    internal string SourceFileName
    {
      // Setting a null or missing path changes nothing, and no error is raised. Otherwise the
      // package is extracted to a temporary folder, and the information container built from that
      // folder stays in the field after the folder's scope ends.
      set
      {
        if (value == null || !fileSystem.File.Exists(value))
        {
          return;
        }
        using (TempPathHelper.GetTempFolderForScope(out string tmpPath))
        {
          IdmlCommon.ExtractFile(value, tmpPath);
          this.informationContainer = new IdmlInformationContainer(tmpPath, this, null);

          Dictionary<string, Spread> allMasters = informationContainer.Masters;
          // removedPages starts as a copy of every existing entry. Each entry that matches a
          // still-invisible master is taken out, so whatever remains belongs to masters that are
          // gone or now visible. Example: the list holds A and B, and the package has invisible
          // masters A and C. A keeps its Import choice, C is added with Import true, B is removed,
          // and the list ends as A, C.
          List<InvisibleImportableUnit> removedPages = new List<InvisibleImportableUnit>();
          removedPages.AddRange(this.InvMasterPages);

          foreach (KeyValuePair<string, Spread> keyvals in allMasters)
          {
            if (!keyvals.Value.Visible)
            {
              bool found = false;
              foreach (InvisibleImportableUnit iiu in this.InvMasterPages)
              {
                // A match needs both Self and Name to be equal, so a renamed master gets a fresh
                // entry and loses its earlier choice.
                if (iiu.Self == keyvals.Value.Self && iiu.Name == keyvals.Value.Name)
                {
                  // Only removedPages is changed here, not the list being iterated. The break lets
                  // each master claim one entry, so a duplicate entry stays in removedPages and is
                  // deleted below.
                  removedPages.Remove(iiu);
                  found = true;
                  break;
                }
              }
              if (!found)
              {
                // New invisible masters default to being imported until the user clears Import.
                this.InvMasterPages.Add(new InvisibleImportableUnit { Import = true, Name = keyvals.Value.Name, Self = keyvals.Value.Self });
              }
            }
          }
          foreach (InvisibleImportableUnit iiu in removedPages)
          {
            this.InvMasterPages.Remove(iiu);
          }

          // Layers are reconciled the same way as masters: matched entries keep their choice, new
          // invisible layers are added with Import true, and the rest are removed.
          List<InvisibleImportableUnit> removedLayers = new List<InvisibleImportableUnit>();
          removedLayers.AddRange(this.InvLayers);
          Dictionary<string, Layer> layers = informationContainer.Layers;
          foreach (String layerKey in layers.Keys)
          {
            if (!layers[layerKey].Visible)
            {
              bool found = false;
              foreach (InvisibleImportableUnit iiu in this.InvLayers)
              {
                if (iiu.Self == layers[layerKey].Self && iiu.Name == layers[layerKey].Name)
                {
                  removedLayers.Remove(iiu);
                  found = true;
                  break;
                }
              }
              if (!found)
              {
                this.InvLayers.Add(new InvisibleImportableUnit { Import = true, Name = layers[layerKey].Name, Self = layers[layerKey].Self });
              }
            }
          }
          foreach (InvisibleImportableUnit iiu in removedLayers)
          {
            this.InvLayers.Remove(iiu);
          }
        }
      }
    }

    /// <summary>
    /// Serialized with the object and saved as IIU elements; CopyData rebuilds them with new unit
    /// objects.
    /// </summary>
    internal List<InvisibleImportableUnit> InvMasterPages = new List<InvisibleImportableUnit>();
    internal List<InvisibleImportableUnit> InvLayers = new List<InvisibleImportableUnit>();

    public IdmlConverterConfiguration()
      : base(true, true)
    {
      // Every format-keeping flag starts false here. LoadDataContent changes these only when the
      // matching attribute is present.
      this.formatsettings.treatsemiboldasbold = false;

      this.formatsettings.maintainKerning = false;
      this.formatsettings.maintainTracking = false;
      this.formatsettings.maintainBaselineShifting = false;
      this.formatsettings.maintainVerticalScale = false;
      this.formatsettings.maintainHorizontalScale = false;
      this.formatsettings.maintainScew = false;
      this.formatsettings.maintainLeading = false;
    }

    public IdmlConverterConfiguration(string filename)
      : this()
    {
      // The given filename is passed unchanged as the path the container reads, the role the
      // extracted temporary folder plays in SourceFileName. The invisible-item lists are not
      // reconciled here.
      this.informationContainer = new IdmlInformationContainer(filename, this, null);
    }

    public override void CopyData(DocumentConverterConfigurationBase config)
    {
      // Copying from itself returns before the base copy. Otherwise the base copy and the two
      // flags below are applied for any config, including null and non-IDML types.
      if ((Object)config == (Object)this)
      {
        return;
      }
      base.CopyData(config);
      // Set after the base copy, so both flags end up true whatever the source held.
      this.supportsBasicFormatings = true;
      this.supportsXmlCommands = true;

      // if config is null we do not have to reset!
      if ((Object)config == null)
      {
        return;
      }

      // only IdmlConverterConfigurations please
      if (!(config is IdmlConverterConfiguration))
      {
        // LoadDataContent relies on this early return. It passes a plain
        // XmlFilterConfiguration_v2, so only the base settings are reset and the IDML fields keep
        // their current values.
        return;
      }

      IdmlConverterConfiguration idmlConverterConfiguration = config as IdmlConverterConfiguration;

      // The format flags are copied one by one into this object's own formatsettings rather than
      // by assigning the source's value as a whole.
      this.formatsettings.maintainBaselineShifting = idmlConverterConfiguration.formatsettings.maintainBaselineShifting;
      this.formatsettings.maintainHorizontalScale = idmlConverterConfiguration.formatsettings.maintainHorizontalScale;
      this.formatsettings.maintainKerning = idmlConverterConfiguration.formatsettings.maintainKerning;
      this.formatsettings.maintainScew = idmlConverterConfiguration.formatsettings.maintainScew;
      this.formatsettings.maintainLeading = idmlConverterConfiguration.formatsettings.maintainLeading;
      this.formatsettings.maintainTracking = idmlConverterConfiguration.formatsettings.maintainTracking;
      this.formatsettings.maintainVerticalScale = idmlConverterConfiguration.formatsettings.maintainVerticalScale;
      this.formatsettings.treatsemiboldasbold = idmlConverterConfiguration.formatsettings.treatsemiboldasbold;

      this.importInvisibleLayers = idmlConverterConfiguration.importInvisibleLayers;
      this.importHiddenConditionalText = idmlConverterConfiguration.importHiddenConditionalText;
      this.importInvisibleMasters = idmlConverterConfiguration.importInvisibleMasters;
      this.importInvisibleObjectsOnImportedPages = idmlConverterConfiguration.importInvisibleObjectsOnImportedPages;
      this.importAltText = idmlConverterConfiguration.importAltText;
      this.importMasters = idmlConverterConfiguration.importMasters;

      this.orderPageItems = idmlConverterConfiguration.orderPageItems;

      this.importTextVariables = idmlConverterConfiguration.importTextVariables;

      this.importXRefFormats = idmlConverterConfiguration.importXRefFormats;

      this.spclCharList.LoadFromList(idmlConverterConfiguration.spclCharList.CloneCharActions());
      // Each list is cleared and refilled with new unit objects, so changing Import on one
      // configuration afterwards leaves the other untouched.
      InvisibleImportableUnit.CopyInvisibleImportableUnits(this.InvLayers, idmlConverterConfiguration.InvLayers);
      InvisibleImportableUnit.CopyInvisibleImportableUnits(this.InvMasterPages, idmlConverterConfiguration.InvMasterPages);
    }

    /// <summary>
    /// One invisible master spread or layer. Self and Name identify it, and Import records whether
    /// the user wants it brought in. SourceFileName matches on both Self and Name, but
    /// finalizeVisibilities matches on Name alone through ToString.
    /// </summary>
    [Serializable]
    internal class InvisibleImportableUnit
    {
      public String Self;
      public String Name;
      public Boolean Import;

      internal static void CopyInvisibleImportableUnits(List<InvisibleImportableUnit> destination, List<InvisibleImportableUnit> source)
      {
        // Without this check, passing the same list as both arguments would let Clear empty the
        // source before anything is copied.
        if ((Object)destination == (Object)source)
        {
          return;
        }
        destination.Clear();
        foreach (InvisibleImportableUnit iiu in source)
        {
          destination.Add(new InvisibleImportableUnit { Self = iiu.Self, Name = iiu.Name, Import = iiu.Import });
        }
      }

      public override string ToString()
      {
        return this.Name;
      }
      internal const string Tag_IIU = "IIU";
      private const string Att_Self = "self";
      private const string Att_Name = "name";
      private const string Att_Import = "import";
      /// <summary>
      /// Writes the unit as an empty IIU element. WriteValue stores Import as "true" or "false",
      /// which ReadContentAsBoolean in LoadDataContent parses back.
      /// </summary>
      internal void SaveData(XmlTextWriter config)
      {
        config.WriteStartElement(Tag_IIU);
        config.WriteAttributeString(Att_Name, Name);
        config.WriteAttributeString(Att_Self, Self);
        config.WriteStartAttribute(Att_Import);
        config.WriteValue(Import);
        config.WriteEndAttribute();
        config.WriteEndElement();

      }
      /// <summary>
      /// The reader must be positioned on an IIU start element, or this throws. It returns with the
      /// reader on the import attribute, so the caller's next Read moves past the whole element.
      /// </summary>
      internal static InvisibleImportableUnit LoadDataContent(XmlTextReader reader)
      {
        if (!(reader.Name == Tag_IIU && reader.NodeType == XmlNodeType.Element))
        {
          throw new Exception("Format error.");
        }
        InvisibleImportableUnit retVal = new InvisibleImportableUnit();
        reader.MoveToAttribute(Att_Name);
        retVal.Name = reader.Value;
        reader.MoveToAttribute(Att_Self);
        retVal.Self = reader.Value;
        reader.MoveToAttribute(Att_Import);
        retVal.Import = reader.ReadContentAsBoolean();
        return retVal;
      }
    }
    /// <summary>
    /// Only V1 exists. CurrentVersion writes it through ToString as "V1", the only version string
    /// LoadDataContent accepts.
    /// </summary>
    internal enum IdmlConfigurationVersions
    {
      V1
    }
    private IdmlConfigurationVersions CurrentVersion { get { return IdmlConfigurationVersions.V1; } }

    public override void LoadDataContent(Stream stream)
    {
      using (XmlTextReader xmlReader = new XmlTextReader(stream))
      {
        // With no resolver, external resources referenced by the file are not fetched. Significant
        // whitespace handling hides the indentation that SaveDataContent writes, so the
        // element-walking loops below see only real nodes.
        xmlReader.XmlResolver = null;
        xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Each failed check throws the same InvalidDataException. A missing root, a missing
        // filtername, a different filter name, a missing version or an unknown version all fail
        // this way.
        if (!xmlReader.ReadToFollowing("RentaZoFilterConfiguration"))
        {
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (!xmlReader.MoveToAttribute("filtername"))
        {
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (xmlReader.Value != Val_FilterName)
        {
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (!xmlReader.MoveToAttribute(Att_Version))
        {
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        IdmlConfigurationVersions myVersion;
        switch (xmlReader.Value)
        {
          case "V1": myVersion = IdmlConfigurationVersions.V1;
            break;
          default: throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        switch (myVersion)
        {
          case IdmlConfigurationVersions.V1:
            // Base settings are reset from the embedded default configuration resource, not from
            // this stream. CopyData then copies only those base settings, because of its type
            // check.
            XmlFilterConfiguration_v2 newParent = new XmlFilterConfiguration_v2();
            using (Stream result = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.IDML.xmlfilterconfig.xml"))
            {
              newParent.LoadDataContent(result);
            }
            CopyData(newParent);
            // The root attributes are optional. A missing attribute leaves the field as it was
            // before loading, not at its initializer default.
            if (xmlReader.MoveToAttribute(Att_OrderPageItems))
            {
              this.orderPageItems = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportXRefs))
            {
              this.importXRefFormats = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportTextVars))
            {
              this.importTextVariables = xmlReader.Value == Val_Yes;
            }
            // FormatSettings is required. A throw here leaves the base settings replaced and the
            // root flags already applied, so the object is left partly updated.
            if (!xmlReader.ReadToFollowing(Tag_FormatSettings))
            {
              throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
            if (xmlReader.MoveToAttribute(Att_MBaselineShift))
            {
              formatsettings.maintainBaselineShifting = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MHorizontalScale))
            {
              formatsettings.maintainHorizontalScale = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MKerning))
            {
              formatsettings.maintainKerning = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MSkew))
            {
              formatsettings.maintainScew = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MLeading))
            {
              formatsettings.maintainLeading = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MTracking))
            {
              formatsettings.maintainTracking = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_MVerticalScale))
            {
              formatsettings.maintainVerticalScale = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_SemiboldAsBold))
            {
              formatsettings.treatsemiboldasbold = xmlReader.Value == Val_Yes;
            }
            // PageLayesSettings is required. Its attributes, like those above, update only the
            // fields that are present.
            if (!xmlReader.ReadToFollowing(Tag_PageLayesSettings))
            {
              throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
            if (xmlReader.MoveToAttribute(Att_ImportInvisibleLayers))
            {
              importInvisibleLayers = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportHiddenConditionalText))
            {
              importHiddenConditionalText = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportInvisibleMasters))
            {
              importInvisibleMasters = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportInvisibleObjectsOnImportedPages))
            {
              importInvisibleObjectsOnImportedPages = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Att_ImportMasters))
            {
              importMasters = xmlReader.Value == Val_Yes;
            }
            if (xmlReader.MoveToAttribute(Alt_ImportAltText))
            {
              importAltText = xmlReader.Value == Val_Yes;
            }

            // The lists are cleared before reading, so a file without IIU entries leaves both
            // lists empty.
            this.InvLayers.Clear();
            this.InvMasterPages.Clear();
            // Moves back from the last attribute to the element. IsEmptyElement is true when both
            // lists were empty on save, because the element was then written self-closed.
            xmlReader.MoveToElement();
            if (!xmlReader.IsEmptyElement)
            {
              // The first loop collects IIU elements as masters until it meets InvisibleLayers or
              // the PageLayesSettings end tag. The second loop collects layers until that end tag.
              // Example: with only masters stored, the second loop exits at once. With only
              // layers, the first loop breaks immediately.
              xmlReader.Read();
              while (xmlReader.Name != Tag_PageLayesSettings)
              {
                if (xmlReader.Name == Tag_InvisibleLayers)
                {
                  break;
                }
#pragma warning disable S4487
                if (xmlReader.Name == InvisibleImportableUnit.Tag_IIU)
                {
                  InvMasterPages.Add(InvisibleImportableUnit.LoadDataContent(xmlReader));
                }
#pragma warning restore S4487
                xmlReader.Read();
              }
              while (xmlReader.Name != Tag_PageLayesSettings)
              {
#pragma warning disable S4487
                if (xmlReader.Name == InvisibleImportableUnit.Tag_IIU)
                {
                  InvLayers.Add(InvisibleImportableUnit.LoadDataContent(xmlReader));
                }
#pragma warning restore S4487
                xmlReader.Read();
              }
            }
            // Reading continues from the end of PageLayesSettings, where SaveDataContent wrote the
            // special-character list as a following sibling.
            this.spclCharList = SpecialCharList.Load(xmlReader, myVersion);
            if (this.spclCharList == null)
            { 
              throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
            break;
        }
      }
    }
    public override void SaveDataContent(Stream stream)
    {
      // Disposing the XmlTextWriter closes the stream it was given, which here is the
      // NonClosingStream wrapper rather than the caller's stream itself.
      using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
      {
        using (XmlTextWriter config = new XmlTextWriter(nonClosingStream, System.Text.Encoding.UTF8))
        {
          config.Formatting = Formatting.Indented;
          // No XML declaration is written. The loader finds the root with ReadToFollowing, so it
          // does not need one.
          config.WriteStartElement("RentaZoFilterConfiguration");
          config.WriteAttributeString("filtername", Val_FilterName);
          config.WriteAttributeString(Att_Version, this.CurrentVersion.ToString());
          config.WriteAttributeString(Att_OrderPageItems, this.orderPageItems ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportTextVars, this.importTextVariables ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportXRefs, this.importXRefFormats ? Val_Yes : Val_No);

          config.WriteStartElement(Tag_FormatSettings);
          config.WriteAttributeString(Att_MBaselineShift, formatsettings.maintainBaselineShifting ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MHorizontalScale, formatsettings.maintainHorizontalScale ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MKerning, formatsettings.maintainKerning ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MSkew, formatsettings.maintainScew ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MLeading, formatsettings.maintainLeading ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MTracking, formatsettings.maintainTracking ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_MVerticalScale, formatsettings.maintainVerticalScale ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_SemiboldAsBold, formatsettings.treatsemiboldasbold ? Val_Yes : Val_No);
          config.WriteEndElement();

          config.WriteStartElement(Tag_PageLayesSettings);
          config.WriteAttributeString(Att_ImportInvisibleLayers, importInvisibleLayers ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportHiddenConditionalText, this.importHiddenConditionalText ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportInvisibleMasters, importInvisibleMasters ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportInvisibleObjectsOnImportedPages, importInvisibleObjectsOnImportedPages ? Val_Yes : Val_No);
          config.WriteAttributeString(Att_ImportMasters, importMasters ? Val_Yes : Val_No);
          config.WriteAttributeString(Alt_ImportAltText, this.importAltText ? Val_Yes : Val_No);

          // A wrapper is written only when its list has entries. With both lists empty, the plain
          // WriteEndElement below self-closes PageLayesSettings, which the loader's IsEmptyElement
          // check expects.
          if (this.InvMasterPages != null && this.InvMasterPages.Count > 0)
          {
            config.WriteStartElement(Tag_InvisibleMasters);
            foreach (InvisibleImportableUnit unit in this.InvMasterPages)
            {
              unit.SaveData(config);
            }
            config.WriteFullEndElement();
          }
          if (this.InvLayers != null && this.InvLayers.Count > 0)
          {
            config.WriteStartElement(Tag_InvisibleLayers);
            foreach (InvisibleImportableUnit unit in this.InvLayers)
            {
              unit.SaveData(config);
            }
            config.WriteFullEndElement();
          }
          // Closes PageLayesSettings, so the special-character list follows it at root level in
          // the order LoadDataContent reads.
          config.WriteEndElement();

          this.spclCharList.Save(config);

          config.WriteFullEndElement(); // memoqconfiguration
        }
      }
    }
    internal void ResetInformationContainer(string tmpPath, IProgressContext progressContext)
    {
      // Replaces any existing container with one built from the given folder. finalizeVisibilities
      // needs this to have run first.
      this.informationContainer = new IdmlInformationContainer(tmpPath, this, progressContext);
    }
    /// <summary>
    /// Overwrites Visible flags in place, so a second call sees the already-changed flags, not the
    /// source's own visibility. Visible masters get ImportMasters. An invisible master becomes
    /// visible only if ImportMasters, ImportInvisibleMasters and a checked entry with its Name all
    /// apply. Example: with both switches true, entries A (Import true) and B (Import false), and
    /// invisible masters A, B and C, only A becomes visible.
    /// </summary>
    internal void finalizeVisibilities()
    {
      List<Spread> invisibles = new List<Spread>();
      Dictionary<string, Spread> allMasters = this.informationContainer.Masters;
      foreach (KeyValuePair<string, Spread> keyVal in allMasters)
      {
        if (!keyVal.Value.Visible) { invisibles.Add(keyVal.Value); }
        else
        {
          keyVal.Value.Visible = this.ImportMasters;
        }
      }
      // Names come from ToString, which returns Name, so two items with the same name share one
      // choice.
      List<string> chked = new List<string>();
      foreach (InvisibleImportableUnit unt in this.InvMasterPages) { if (unt.Import) chked.Add(unt.ToString()); }
      foreach (Spread spr in invisibles)
      {
        spr.Visible = this.ImportMasters && this.ImportInvisibleMasters && chked.Contains(spr.Name);
      }

      // Unlike masters, visible layers are left as they are. An invisible layer becomes visible
      // only when ImportInvisibleLayers is set and a checked entry carries its name.
      Dictionary<string, Layer> allLayers = this.informationContainer.Layers;
      List<Layer> invisiblesL = new List<Layer>();
      foreach (KeyValuePair<string, Layer> keyVal in allLayers)
      {
        if (!keyVal.Value.Visible) { invisiblesL.Add(keyVal.Value); }
      }
      List<string> chkedL = new List<String>();
      foreach (InvisibleImportableUnit unt in this.InvLayers) { if (unt.Import) chkedL.Add(unt.ToString()); }
      foreach (Layer lyr in invisiblesL)
      {
        lyr.Visible = this.ImportInvisibleLayers && chkedL.Contains(lyr.Name);
      }
    }
  }
}
