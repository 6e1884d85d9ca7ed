/*
 * Holds the settings of a document converter for SDLXLIFF files: language matching, segmentation,
 * formatting, comment and review/track-change options, plus two ordered lists that pair an XLIFF
 * state and origin with a RentaZoState. The catalogue of RentaZoState values is built once by
 * reflection over the UInt16 constants of TranslationStates and cached statically. GetState hands
 * out clones from it, and the constructor depends on it to seed both mapping lists.
 * SaveDataContent writes every persisted setting as an attribute of one RentaZoFilterConfiguration
 * element, followed by the import list and then the export list. LoadDataContent checks the filter
 * name and version, reads the attributes back, then reads the two lists in that same order.
 * CopyData copies every field from another instance, including the two flags that the XML form
 * does not store.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Bridarix.Utils;

namespace RentaZo.DocConverters.SDLXLIFF
{
  /// <summary>
  /// SDLXLIFF filter configuration data.
  /// </summary>
  [Serializable]
  public class SDLXLIFFConfig : ParagraphBasedConverterConfigBase, ISDLXLiffConverterConfig
  {
    /// <summary>
    /// Used to signal that a document that will be imported is a package created by SDL Studio. These packages have a .sdlpackage extension
    /// </summary>
    public bool SDLStudioPackageImportMode = false;

    /// <summary>
    /// The option as to imported and exported documents
    /// </summary>
    public LanguageImportOptions LanguageImportOption
    {
      // On load an absent attribute leaves this value untouched, while an attribute with any name
      // other than the three accepted ones throws InvalidDataException.
      get { return this.langio; }
      set { this.langio = value; }
    }

    /// <summary>
    /// If set to true, no subsegment is acceptable for import, if any of the project resources has language that is not mentioned in the document;
    /// If set to false, no subsegment in the xliff document will be checked
    /// </summary>
    public bool CompleteLanguageSpecification
    {
      // Persisted as "yes" or "no"; on load any value other than exactly "yes" becomes false.
      get { return this.completeLanguageSpecification; }
      set { this.completeLanguageSpecification = value; }
    }

    /// <summary>
    /// true if the xliff documents to be processed are zipped (e.g. if they are sdlxliff files)
    /// </summary>
    public bool Zipped
    {
      // SaveDataContent never writes this flag or SDLStudioPackageImportMode, so an XML round trip
      // does not carry them; only CopyData and binary serialization do.
      get { return this.zipped; }
      set { this.zipped = value; }
    }

    /// <summary>
    /// true if the tuid="..." phrases are imported as context ID-s
    /// </summary>
    public bool ImportTransUnitIDAsContextID
    {
      // On load an absent ImportTUIDAsContextID attribute keeps the current value, which is true
      // from the constructor.
      get { return this.importTUIDAsContextID; }
      set { this.importTUIDAsContextID = value; }
    }

    ///<summary>true if the export process is to keep the segmentation of the original text, else no false</summary>
    public bool KeepSegmentation
    {
      // Unlike the flags above, an absent KeepSegmentation attribute on load resets this to false
      // instead of keeping the current value.
      get { return this.keepSegmentation; }
      set { this.keepSegmentation = value; }
    }

    /// <summary>
    /// true if the formatting tags come translated in an attribute value, false if imported in the tag.
    /// </summary>
    public bool FormattingAsNoTags
    {
      // An absent FormattingAsNoTags attribute on load resets this to true.
      get { return this.formattingAsNoTags; }
      set { this.formattingAsNoTags = value; }
    }

    internal bool MapStatesAtImport
    {
      // Defaults to true from the field initializer; on load an absent attribute keeps whatever
      // value is current.
      get { return this.mapStatesAtImport; }
      set { this.mapStatesAtImport = value; }
    }

    internal bool MapStatesAtExport
    {
      get { return this.mapStatesAtExport; }
      set { this.mapStatesAtExport = value; }
    }

    internal SDLXLIFFConfigOptions SdlXliffOptions
    {
      // Read-only: the options object is created with the config and never replaced, so CopyData
      // and LoadDataContent fill the existing instance.
      get { return this.sdlxliffOptions; }
    }
    /// <summary>
    /// true if the formatings are imported. 
    /// </summary>
    public bool FormatingsImported
    {
      get { return formatingsImported; }
      set {
        formatingsImported = value;
        // Setting this also switches SupportsBasicFormating and SupportsSuperSubScript to the same
        // value, which is why the constructor, LoadDataContent and CopyData all assign through the
        // property rather than the field.
        SupportsBasicFormating = value;
        SupportsSuperSubScript = value;
      }
    }

    /// <summary>
    /// Whether to import entry comments and segment comments or not.
    /// If set to false, the corresponding groups will not be added to the translation document.
    /// </summary>
    public bool CommentsImported
    {
      // The constructor sets true, but LoadDataContent sets false when the CommentsImported
      // attribute is absent, so a loaded config can differ from a new one.
      get { return commentsImported; }
      set { commentsImported = value; }
    }

    /// <summary>
    /// True, if original content is exported for segments where the target is unchanged.
    /// False, if only the Xliff mrk elements are deleted in such cases.
    /// </summary>
    public bool ExportOrigForUnchanged
    {
      // True both in the constructor and on load when the attribute is absent.
      get { return exportOrigForUnchanged; }
      set { exportOrigForUnchanged = value; }
    }

    internal SDLXLIFFReviewImportType TrackChangesImportType
    {
      // Saved as the enum member name; on load a value that Enum.TryParse rejects falls back to
      // Import, and an absent attribute keeps the current value.
      get { return trackChangesImportType; }
      set { trackChangesImportType = value;}
    }

    internal SDLXLIFFReviewExportOption ReviewExportOption
    {
      // Stored under the attribute name "exporttrackchanges"; an unparsable value loads as
      // TrackChanged.
      get { return reviewExportOption; }
      set { reviewExportOption = value; }
    }

    internal SDLXLIFFReviewExportType TrackChangesExportType
    {
      // An unparsable saved value loads as GlobalOptions.
      get { return trackChangesExportType; }
      set { trackChangesExportType = value;}
    }

    internal SDLXLIFFReviewImportType QualityAssessedChangesImportType
    {
      // Same load rules as TrackChangesImportType, with Import as the fallback.
      get { return qualityAssessedChangesImportType; }
      set { qualityAssessedChangesImportType = value; }
    }

    internal SDLXLIFFReviewExportType QualityAssessedChangesExportType
    {
      // Same load rules as TrackChangesExportType, with GlobalOptions as the fallback.
      get { return qualityAssessedChangesExportType; }
      set { qualityAssessedChangesExportType = value; }
    }

    private XLIFFConfigurationVersions CurrentVersion
    {
      // Always V1; its ToString result "V1" is the only version string LoadDataContent accepts.
      get { return XLIFFConfigurationVersions.V1;}
    }

    internal static List<RentaZoState> RentaZoStates
    {
      get
      {
        // Built on first access and then shared by every instance; later calls return the same
        // cached list.
        if (rentaZoStates == null)
          rentaZoStates = createRentaZoStates();
        return rentaZoStates;
      }
    }

    internal static List<RentaZoState> CloneRentaZoStateList()
    {
      // Each entry is cloned, so callers can change the result without touching the shared cache.
      List<RentaZoState> result = new List<RentaZoState>();
      foreach (var item in RentaZoStates)
        result.Add(item.CloneWithType());
      return result;
    }

    private static List<RentaZoState> createRentaZoStates()
    {
      var result = new List<RentaZoState>();
      var t = typeof(TranslationStates);
      // GetFields returns public fields; IsLiteral keeps only constants, and constants of any type
      // other than UInt16 are skipped. List order is the order reflection returns the fields in,
      // and IndexOfState reports positions in that order.
      var fields = t.GetFields().Where(p => p.IsLiteral && p.FieldType == typeof(UInt16)).ToList();
      foreach (var f in fields)
        result.Add(new RentaZoState((UInt16)(f.GetRawConstantValue()),f.Name));
      return result;
    }

    internal static RentaZoState GetState(UInt16 value)
    {
      // The first state with a matching value wins; a value with no constant throws, so the
      // constructor fails if TranslationStates lacks any of the values it seeds.
      RentaZoState result = RentaZoStates.FirstOrDefault(p => p.Value == value);
      if (result == null)
        throw new Exception("No state is found with the given value");
      // A clone is returned so that mappings never hold the cached instance itself.
      return result.CloneWithType();
    }

    internal static RentaZoState GetState(String id)
    {
      // Matches the field name with ordinal, case-sensitive string equality.
      RentaZoState result = RentaZoStates.FirstOrDefault(p => p.Identifier == id);
      if (result == null)
        throw new Exception("No state is found with the given id");
      return result.CloneWithType();
    }

    internal static int IndexOfState(RentaZoState state)
    {
      // Linear scan that compares with RentaZoState.Equals and returns the first matching position
      // in the cached list; it throws ArgumentException rather than returning -1 when there is no
      // match.
      for (int i = 0; i < RentaZoStates.Count; i++)
      {
        if (RentaZoStates[i].Equals(state))
          return i;
      }
      throw new ArgumentException("The list does not contain this state");
    }

    /// <returns>Returns a list containing the mapping of xliff states to rentaZo states. Xliff stats are prefixed with 'sdl:'. Order is important.</returns>
    public IEnumerable<SDLXliffRentaZoStateMapping> GetExportStateMapping()
    {
      // Projects the export list lazily, keeping its order and keeping only the numeric state
      // value and the XLIFF state; origin and MT are dropped. Because Select is deferred,
      // enumerating later reflects the list's contents at that moment.
      return rentaZoXliffSDLStateMapping.Select(m=>new SDLXliffRentaZoStateMapping() {RentaZoState=m.RentaZoState.Value, SDLXliffState=m.XliffState });
    }

    /// <summary>
    /// Import list: one XLIFF state can appear under several origins, for example Draft with tm,
    /// mt, nmt and default, each pointing at its own RentaZoState.
    /// </summary>
    internal BindingList<XliffStateRentaZoStateMapping> xliffMemoQSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();
    /// <summary>
    /// Export list, keyed by RentaZoState; GetExportStateMapping exposes it, and LoadDataContent
    /// makes sure it holds an entry for state value 7000.
    /// </summary>
    internal BindingList<XliffStateRentaZoStateMapping> rentaZoXliffSDLStateMapping = new BindingList<XliffStateRentaZoStateMapping>();

    private LanguageImportOptions langio;
    private bool completeLanguageSpecification;
    private bool zipped;
    private bool importTUIDAsContextID;
    /// <summary>
    /// OptionalField lets binary deserialization accept data that lacks these fields; such a field
    /// then keeps its type default, because deserialization runs neither the constructor nor these
    /// initializers.
    /// </summary>
    [OptionalField]
    private bool keepSegmentation;
    [OptionalField]
    private bool formattingAsNoTags;
    /// <summary>
    /// Not optional, so binary data without these fields fails to deserialize.
    /// </summary>
    private bool mapStatesAtImport = true;
    private bool mapStatesAtExport = true;

    private SDLXLIFFConfigOptions sdlxliffOptions = new SDLXLIFFConfigOptions();
    [OptionalField]
    private bool formatingsImported;
    [OptionalField]
    private bool commentsImported;
    [OptionalField]
    private bool exportOrigForUnchanged;
    [OptionalField]
    private SDLXLIFFReviewImportType trackChangesImportType = SDLXLIFFReviewImportType.Import;
    [OptionalField]
    private SDLXLIFFReviewExportOption reviewExportOption = SDLXLIFFReviewExportOption.TrackChanged;
    [OptionalField]
    private SDLXLIFFReviewExportType trackChangesExportType;
    [OptionalField]
    private SDLXLIFFReviewImportType qualityAssessedChangesImportType = SDLXLIFFReviewImportType.Import;
    [OptionalField]
    private SDLXLIFFReviewExportType qualityAssessedChangesExportType;

    /// <summary>
    /// Shared cache behind RentaZoStates, filled by createRentaZoStates.
    /// </summary>
    private static List<RentaZoState> rentaZoStates;

    private const string Att_Version = "version";
    /// <summary>
    /// Attribute names and values used in the XML form; the Val_ names must match the
    /// LanguageImportOptions member names, because saving writes ToString() and loading compares
    /// against these strings.
    /// </summary>
    private const string Att_LanguageImportOption = "LanguageImportOption";
    private const string Val_ExactLanguageMatch = "ExactLanguageMatch";
    private const string Val_MainLanguageMatch = "MainLanguageMatch";
    private const string Val_AnyLanguage = "AnyLanguage";
    private const string Att_CompleteLanguageSpecification = "CompleteLanguageSpecification";
    private const string Val_Yes = "yes";
    private const string Val_No = "no";
    private const string Att_NormalizeWS = "NormalizeWS";
    private const string Att_ImportTUID = "ImportTUIDAsContextID";
    private const string Att_KeepSegmentation = "KeepSegmentation";
    private const string Att_FormattingAsNoTags = "FormattingAsNoTags";
    private const string Att_MapStatesAtImport = "MapStatesAtImport";
    private const string Att_MapStatesAtExport = "MapStatesAtExport";
    private const string Tag_ImportStatusMappingsForSDL = "ImportStatusMappingsForSDL";
    private const string Tag_ExportStatusMappingsForSDL = "ExportStatusMappingsForSDL";
    private const string Att_FormatingsImported = "FormatingsImported";
    private const string Att_CommentsImported = "CommentsImported";
    private const string Att_ExportOrigForUnchanged = "ExportOrigForUnchanged";
    private const string Att_TrackChangesImportType = "trackchangesimporttype";
    private const string Att_ExportTrackChanges = "exporttrackchanges";
    private const string Att_TrackChangesExportType = "trackchangesexporttype";
    private const string Att_QualityAssessedChangesImportType = "qualityassessedchangesimporttype";
    private const string Att_ExportTQA = "exporttranslationqualityassessment";
    private const string Att_QualityAssessedChangesExportType = "qualityassessedchangesexporttype";

    /// <summary>
    /// Has a single member; LoadDataContent switches on it so that each version has its own reading
    /// branch.
    /// </summary>
    internal enum XLIFFConfigurationVersions { V1 }

    /// <summary>
    /// Default constructor
    /// </summary>
    public SDLXLIFFConfig() : base(true,true,true)
    {
      // Defaults for a new config; LoadDataContent later overrides only what the stream supplies,
      // subject to the per-attribute rules above.
      this.langio = LanguageImportOptions.MainLanguageMatch;
      this.completeLanguageSpecification = true;
      this.zipped = false;
      this.importTUIDAsContextID = true;
      this.keepSegmentation = false;
      this.formattingAsNoTags = true;
      // Assigned through the property, so the two formatting-support flags start false as well.
      FormatingsImported = false;
      this.commentsImported = true;
      this.exportOrigForUnchanged = true; 

      // Default import mapping; each GetState call throws if TranslationStates has no constant
      // with that value. A loaded Import list replaces all of these entries.
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "NotTranslated", XliffOrigin = "default", RentaZoState = GetState((UInt16)0) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", XliffOrigin="default", RentaZoState=GetState((UInt16)3000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", XliffOrigin="tm", RentaZoState=GetState((UInt16)3000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "tm", RentaZoState = GetState((UInt16)1000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "mt", RentaZoState = GetState((UInt16)6000), MT=true });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "nmt", RentaZoState = GetState((UInt16)6000), MT = true });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "default", RentaZoState = GetState((UInt16)2000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedTranslation", XliffOrigin = "default", RentaZoState = GetState((UInt16)7000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedTranslation", XliffOrigin = "default", RentaZoState = GetState((UInt16)5000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedSignOff", XliffOrigin = "default", RentaZoState = GetState((UInt16)2000) });
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedSignOff", XliffOrigin = "default", RentaZoState = GetState((UInt16)5000)});
      xliffMemoQSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedSignOff", XliffOrigin = "document-match", RentaZoState = GetState((UInt16)3000) });

      // Default export mapping; its order is kept by saving, loading, copying and
      // GetExportStateMapping.
      rentaZoXliffSDLStateMapping.Add( new XliffStateRentaZoStateMapping() { XliffState = "(not specified)", XliffOrigin = "(not specified)", RentaZoState = GetState((UInt16)0) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "tm", RentaZoState = GetState((UInt16)1000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "interactive", RentaZoState = GetState((UInt16)2000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", XliffOrigin = "(auto)", RentaZoState = GetState((UInt16)3000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "interactive", RentaZoState = GetState((UInt16)4000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "ApprovedTranslation", XliffOrigin = "interactive", RentaZoState = GetState((UInt16)5000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Draft", XliffOrigin = "tm", RentaZoState = GetState((UInt16)6000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "RejectedTranslation", XliffOrigin = "(not specified)", RentaZoState = GetState((UInt16)7000) });
      rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { XliffState = "Translated", XliffOrigin = "interactive", RentaZoState = GetState((UInt16)3200) });
    }

    /// <summary>
    /// What is the chaining information
    /// </summary>
    public override ChainingInformation ChainingInformation
    {
      get
      {
        // A new object is built on every call.
        return new ChainingInformation(true, false, false, false, true, false, true);
      }
    }

    /// <summary>
    /// Load the content from the serialized configuration.
    /// </summary>
    /// <param name="stream">Stream that can be read to load the state</param>
    public override void LoadDataContent(Stream stream)
    {
      using (XmlTextReader reader = new XmlTextReader(stream))
      {
        // With no resolver the reader does not fetch DTDs or other external resources that the XML
        // references.
        reader.XmlResolver = null;
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // ReadToFollowing finds the first element with this name anywhere ahead; the filter name
        // and version must then be attributes of that element. Each failed check throws the same
        // InvalidDataException.
        if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        if (!reader.MoveToAttribute("filtername"))
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        if (reader.Value != "SDLXLIFF filter")
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        if (!reader.MoveToAttribute(Att_Version))
          throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

        XLIFFConfigurationVersions version;
        // Only the exact string "V1" is accepted; any other version value throws.
        switch (reader.Value)
        {
          case "V1":
            version = XLIFFConfigurationVersions.V1;
            break;
          default:
            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }

        switch (version)
        {
          case XLIFFConfigurationVersions.V1:
            #region V1
            // Present with an unknown value throws; absent leaves the current value.
            if (reader.MoveToAttribute(Att_LanguageImportOption))
              switch (reader.Value)
              {
                case Val_AnyLanguage:
                  LanguageImportOption = LanguageImportOptions.AnyLanguage;
                  break;
                case Val_ExactLanguageMatch:
                  LanguageImportOption = LanguageImportOptions.ExactLanguageMatch;
                  break;
                case Val_MainLanguageMatch:
                  LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
                  break;
                default:
                  throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
              }
            if (reader.MoveToAttribute(Att_CompleteLanguageSpecification))
              CompleteLanguageSpecification = (reader.Value==Val_Yes);
            // These writes go to the fields directly, bypassing the property setters.
            if (reader.MoveToAttribute(Att_ImportTUID))
              importTUIDAsContextID = (reader.Value == Val_Yes);
            if (reader.MoveToAttribute(Att_KeepSegmentation))
              keepSegmentation = (reader.Value == Val_Yes);
            else
              keepSegmentation = false;
            if (reader.MoveToAttribute(Att_FormattingAsNoTags))
              formattingAsNoTags = (reader.Value == Val_Yes);
            else
              formattingAsNoTags = true;
            if (reader.MoveToAttribute(Att_MapStatesAtImport))
              mapStatesAtImport = (reader.Value == Val_Yes);
            if (reader.MoveToAttribute(Att_MapStatesAtExport))
              mapStatesAtExport = (reader.Value == Val_Yes);
            if (reader.MoveToAttribute(Att_FormatingsImported))
              FormatingsImported = (reader.Value == Val_Yes);
            else
              FormatingsImported = false;
            if (reader.MoveToAttribute(Att_CommentsImported))
              commentsImported = (reader.Value == Val_Yes);
            else
              commentsImported = false;
            if (reader.MoveToAttribute(Att_ExportOrigForUnchanged))
              exportOrigForUnchanged = (reader.Value == Val_Yes);
            else
              exportOrigForUnchanged = true;

            // The review attributes are read while the reader is still on the root element;
            // ReadToFollowing below moves forward past it, so these calls must come first.
            loadSDLXLIFFReviewData(reader);
            sdlxliffOptions.LoadDataContent(reader);
            // If the element is missing, the constructor defaults remain; otherwise the list is
            // cleared and rebuilt. The loop stops at this element's end tag or at EOF, and each
            // StateMapping start tag is handed to XliffStateRentaZoStateMapping.LoadDataContent.
            if (reader.ReadToFollowing(Tag_ImportStatusMappingsForSDL))
            {
              xliffMemoQSDLStateMapping.Clear();
              while ((!(reader.Name == Tag_ImportStatusMappingsForSDL && reader.NodeType == XmlNodeType.EndElement)) && !reader.EOF)
              {
                reader.Read();
                if (reader.Name == "StateMapping" && reader.NodeType==XmlNodeType.Element)
                    xliffMemoQSDLStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(reader));
              }
            }
            // ReadToFollowing only searches forward from the end of the import list, so the export
            // list must follow it in the file, which is the order SaveDataContent writes.
            if (reader.ReadToFollowing(Tag_ExportStatusMappingsForSDL))
            {
              rentaZoXliffSDLStateMapping.Clear();
              while ((!(reader.Name == Tag_ExportStatusMappingsForSDL && reader.NodeType == XmlNodeType.EndElement)) && !reader.EOF)
              {
                reader.Read();
                if (reader.Name == "StateMapping" && reader.NodeType == XmlNodeType.Element)
                  rentaZoXliffSDLStateMapping.Add(XliffStateRentaZoStateMapping.LoadDataContent(reader));
              }
            }
            // If no export entry maps state value 7000, one pairing it with RejectedTranslation
            // and an unspecified origin is appended at the end. When the tag is absent, the
            // constructor defaults already include such an entry.
            if (!rentaZoXliffSDLStateMapping.Any(p=>p.RentaZoState.Value==7000))
            {
              rentaZoXliffSDLStateMapping.Add(new XliffStateRentaZoStateMapping() { RentaZoState = GetState((UInt16)7000), XliffState="RejectedTranslation", XliffOrigin="(not specified)" });
            }
            #endregion
            break;
        }
      }
    }

    private void loadSDLXLIFFReviewData(XmlTextReader reader)
    {
      // The out argument writes straight into the field; an absent attribute leaves it unchanged,
      // and a rejected value resets it to the fallback. Enum.TryParse is case-sensitive here and
      // also accepts numeric strings.
      if (reader.MoveToAttribute(Att_TrackChangesImportType) && !Enum.TryParse(reader.Value, out trackChangesImportType))
        trackChangesImportType = SDLXLIFFReviewImportType.Import;
      if (reader.MoveToAttribute(Att_ExportTrackChanges) && !Enum.TryParse(reader.Value, out reviewExportOption))
        reviewExportOption = SDLXLIFFReviewExportOption.TrackChanged;
      if (reader.MoveToAttribute(Att_TrackChangesExportType) && !Enum.TryParse(reader.Value, out trackChangesExportType))
        trackChangesExportType = SDLXLIFFReviewExportType.GlobalOptions;
      if (reader.MoveToAttribute(Att_QualityAssessedChangesImportType) && !Enum.TryParse(reader.Value, out qualityAssessedChangesImportType))
        qualityAssessedChangesImportType = SDLXLIFFReviewImportType.Import;
      if (reader.MoveToAttribute(Att_QualityAssessedChangesExportType) && !Enum.TryParse(reader.Value, out qualityAssessedChangesExportType))
        qualityAssessedChangesExportType = SDLXLIFFReviewExportType.GlobalOptions;
    }

    /// <summary>
    /// Save the serialized form of the state.
    /// </summary>
    /// <param name="stream">Stream to save into</param>
    public override void SaveDataContent(Stream stream)
    {
      // Disposing an XmlTextWriter closes the stream it writes to, so the writer is given the
      // NonClosingStream wrapper instead of the caller's stream.
      using (NonClosingStream nonclose = new NonClosingStream(stream))
      {
        using (XmlTextWriter writer = new XmlTextWriter(nonclose, System.Text.Encoding.UTF8))
        {
          writer.Formatting = Formatting.Indented;
          writer.WriteStartElement("RentaZoFilterConfiguration");
          writer.WriteAttributeString("filtername", "SDLXLIFF filter");
          writer.WriteAttributeString(Att_Version, CurrentVersion.ToString());
          // Enum ToString produces the same strings as the Val_ constants that LoadDataContent
          // matches.
          writer.WriteAttributeString(Att_LanguageImportOption, LanguageImportOption.ToString());
          writer.WriteAttributeString(Att_CompleteLanguageSpecification, CompleteLanguageSpecification ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_ImportTUID, ImportTransUnitIDAsContextID ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_KeepSegmentation, KeepSegmentation ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_FormattingAsNoTags, FormattingAsNoTags ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_MapStatesAtImport, mapStatesAtImport ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_MapStatesAtExport, mapStatesAtExport ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_FormatingsImported, formatingsImported ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_CommentsImported, commentsImported ? Val_Yes : Val_No);
          writer.WriteAttributeString(Att_ExportOrigForUnchanged, exportOrigForUnchanged ? Val_Yes : Val_No);
          // Attributes can only be written while the root start tag is still open, so the review
          // attributes must be written before the first child element below.
          saveSDLXLIFFReviewData(writer);
          sdlxliffOptions.SaveDataContent(writer);
          // The import list is written before the export list because loading searches for them in
          // that order.
          writer.WriteStartElement(Tag_ImportStatusMappingsForSDL);
          foreach (var state in xliffMemoQSDLStateMapping)
            state.SaveDataContent(writer);
          // WriteFullEndElement writes an explicit end tag even for an empty list, which is the
          // end element the load loop watches for.
          writer.WriteFullEndElement();
          writer.WriteStartElement(Tag_ExportStatusMappingsForSDL);
          foreach (var state in rentaZoXliffSDLStateMapping)
            state.SaveDataContent(writer);
          writer.WriteFullEndElement();
          // Closes the root RentaZoFilterConfiguration element.
          writer.WriteFullEndElement();
        }
      }
    }

    private void saveSDLXLIFFReviewData(XmlTextWriter writer)
    {
      // Enum member names are written here, which loadSDLXLIFFReviewData parses back with
      // Enum.TryParse.
      writer.WriteAttributeString(Att_TrackChangesImportType, trackChangesImportType.ToString());
      writer.WriteAttributeString(Att_ExportTrackChanges, reviewExportOption.ToString());
      writer.WriteAttributeString(Att_TrackChangesExportType, trackChangesExportType.ToString());
      writer.WriteAttributeString(Att_QualityAssessedChangesImportType, qualityAssessedChangesImportType.ToString());
      writer.WriteAttributeString(Att_QualityAssessedChangesExportType, qualityAssessedChangesExportType.ToString());
    }

    /// <summary>
    /// Copy from another instance of this class.
    /// </summary>
    /// <param name="config">Instance to copy from</param>
    public override void CopyData(DocumentConverterConfigurationBase config)
    {
      // A null argument, or a config of another type, is ignored without error, and copying an
      // instance onto itself does nothing.
      SDLXLIFFConfig orig = config as SDLXLIFFConfig;
      if (orig == null)
        return;
      if (orig == this)
        return;
      base.baseCopyData(orig);

      this.completeLanguageSpecification = orig.completeLanguageSpecification;
      this.importTUIDAsContextID = orig.importTUIDAsContextID;
      this.keepSegmentation = orig.keepSegmentation;
      this.formattingAsNoTags = orig.formattingAsNoTags;
      this.langio = orig.langio;
      this.mapStatesAtExport = orig.mapStatesAtExport;
      this.mapStatesAtImport = orig.mapStatesAtImport;
      // Assigned through the property so the formatting-support flags follow the copied value.
      this.FormatingsImported = orig.formatingsImported;
      this.commentsImported = orig.commentsImported;
      this.exportOrigForUnchanged = orig.exportOrigForUnchanged;
      copySDLXLIFFReviewData(orig);
      this.sdlxliffOptions.CopyData(orig.sdlxliffOptions);
      // The existing BindingList objects are cleared and refilled rather than replaced, so
      // anything holding a reference to them sees the new contents.
      CopyMappingList(rentaZoXliffSDLStateMapping, orig.rentaZoXliffSDLStateMapping);
      CopyMappingList(xliffMemoQSDLStateMapping, orig.xliffMemoQSDLStateMapping);
      // Zipped and SDLStudioPackageImportMode are copied here even though the XML form does not
      // store them.
      this.zipped = orig.zipped;
      this.SDLStudioPackageImportMode = orig.SDLStudioPackageImportMode;
    }

    private void copySDLXLIFFReviewData(SDLXLIFFConfig orig)
    {
      trackChangesImportType = orig.trackChangesImportType;
      reviewExportOption = orig.reviewExportOption;
      trackChangesExportType = orig.trackChangesExportType;
      qualityAssessedChangesImportType = orig.qualityAssessedChangesImportType;
      qualityAssessedChangesExportType = orig.qualityAssessedChangesExportType;
    }

    internal static void CopyMappingList(BindingList<XliffStateRentaZoStateMapping> first, BindingList<XliffStateRentaZoStateMapping> second)
    {
      // Without this check, clearing first would also empty second, leaving nothing to copy.
      if (first == second)
        return;
      first.Clear();
      foreach (var item in second)
      {
        // Each entry is a new mapping object, but RentaZoState is the same reference as in the
        // source entry.
        first.Add(new XliffStateRentaZoStateMapping() { RentaZoState = item.RentaZoState, XliffState = item.XliffState, XliffOrigin = item.XliffOrigin, MT=item.MT });
      }
    }
  }
}
