/*
 * Holds the workbook filter settings, including a nested XLSXConverterConfiguration, and moves
 * them to and from an XML form. SaveDataContent writes one RentaZoFilterConfiguration element:
 * attributes carry the scalar options and the nested configuration as an XML string, and child
 * elements hold each non-empty range list. LoadDataContent reads that form back. CopyData clones
 * another instance by saving it and loading the result here, then copying the nested configuration
 * directly. ImportType drives the support flags and several read-only answers, with XLS switching
 * off XML commands, tag lists, tag previews and server-side operations.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLSX;
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.MSExcel;

[Serializable]
[XmlInclude(typeof(MyRange))]
public class MSExcelFilterConfiguration : DocumentConverterConfigurationBase
{
    /// <summary>
    /// By default numbering XLS is 0 and XLSX is 1, so the importType == 0 checks below test for
    /// XLS.
    /// </summary>
    public enum MSExcelImportType
    {
        XLS,
        XLSX
    }

    /// <summary>
    /// V1 is 0 and is the only version LoadDataContent accepts.
    /// </summary>
    internal enum MSExcelConfigurationVersions
    {
        V1
    }

    /// <summary>
    /// Instances built through the constructor start as XLSX.
    /// </summary>
    private MSExcelImportType importType = MSExcelImportType.XLSX;
    /// <summary>
    /// Becomes null when loaded XML lacks the xlsximportoptions attribute; the XLSX-dependent
    /// getters below then answer as they do for XLS.
    /// </summary>
    private XLSXConverterConfiguration xlsxconfiguration = new XLSXConverterConfiguration(true, true);

    private LinearizationDirOptions linearizationDir;
    private CommentTypes commentType;
    private bool includeFormulae;
    private bool useAsposeForConversions;
    private bool includeSheetNames = true;
    private bool useContextIDs;
    private bool includeHiddenWorksheets;
    private string generalComment;
    /// <summary>
    /// These five lists are written only when non-empty, and only their MyRange items are written;
    /// LoadDataContent appends to them without clearing.
    /// </summary>
    private ArrayList rangeList = new ArrayList();
    private ArrayList advComOptions1 = new ArrayList();
    private ArrayList advComOptions2 = new ArrayList();
    private ArrayList contextOptions1 = new ArrayList();
    private ArrayList contextOptions2 = new ArrayList();

    /// <summary>
    /// The same text is written as the filtername attribute and must match exactly on load.
    /// </summary>
    public const string Val_FilterName = "Microsoft Excel Filter";

    private const string Att_Version = "version";

    private const string Att_ImportType = "importtype";

    private const string Att_XLSXImportOptions = "xlsximportoptions";

    private const string Att_UseAsposeForConversions = "UseAsposeForConversions";

    private const string Att_IncludeFormulae = "IncludeFormulae";

    private const string Att_IncludeSheetNames = "IncludeSheetNames";

    private const string Att_IncludeHiddenWorksheets = "IncludeHiddenWorksheets";

    private const string Att_UseContextIDs = "UseContextIDs";

    private const string Att_GeneralComment = "GeneralComment";

    private const string Att_LinearizationDir = "LinearizationDir";

    private const string Att_CommentType = "CommentType";

    private const string Tag_RangeList = "RangeList";

    private const string Tag_AdvComOptions1 = "AdvComOptions1";

    private const string Tag_AdvComOptions2 = "AdvComOptions2";

    private const string Tag_ContextOptions1 = "ContextOptions1";

    private const string Tag_ContextOptions2 = "ContextOptions2";

    private const string Val_Yes = "yes";
    private const string Val_No = "no";

    public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, true, false, true, false, true);

    /// <summary>
    /// Going through the property also sets the XML-command and super/subscript flags to their XLS
    /// values at the same time.
    /// </summary>
    [OnDeserializing]
    private void ImportTypeCompatibilityHandler(StreamingContext context)
    {
        // always initialize ImportType to XLS for de-serialize not serialized values from old configuration or project
        ImportType = MSExcelImportType.XLS;
    }

    public MSExcelImportType ImportType
    {
        get
        {
            return importType;
        }
        set
        {
            // Switching to XLSX ensures a nested configuration exists; switching to XLS leaves
            // whatever is there.
            if (value == MSExcelImportType.XLSX && xlsxconfiguration == null)
            {
                xlsxconfiguration = new XLSXConverterConfiguration(true, true);
            }
            this.importType = value;
            switch (this.importType)
            {
                case MSExcelImportType.XLS:
                    supportsXmlCommands = false;
                    supportsSuperSubScript = false;
                    break;
                case MSExcelImportType.XLSX:
                    supportsXmlCommands = true;
                    supportsSuperSubScript = true;
                    break;
                // Reachable only with a value outside the two enum members, for example an integer
                // cast to the enum.
                default:
                    throw new Exception();
            }
        }
    }

    /// <summary>
    /// Can be null after a load, so callers of this getter must allow for that.
    /// </summary>
    public XLSXConverterConfiguration XLSXConfiguration => xlsxconfiguration;

    public bool UseAsposeForConversions
    {
        get
        {
            return this.useAsposeForConversions;
        }
        set
        {
            this.useAsposeForConversions = value;
        }
    }

    public bool IncludeFormulae
    {
        get
        {
            return this.includeFormulae;
        }
        set
        {
            this.includeFormulae = value;
        }
    }

    public bool IncludeSheetNames
    {
        get
        {
            return this.includeSheetNames;
        }
        set
        {
            this.includeSheetNames = value;
        }
    }

    public bool IncludeHiddenWorksheets
    {
        get
        {
            return this.includeHiddenWorksheets;
        }
        set
        {
            this.includeHiddenWorksheets = value;
        }
    }

    public bool UseContextIDs
    {
        get
        {
            return this.useContextIDs;
        }
        set
        {
            this.useContextIDs = value;
        }
    }

    public string GeneralComment
    {
        get
        {
            return this.generalComment;
        }
        set
        {
            this.generalComment = value;
        }
    }

    public LinearizationDirOptions LinearizationDir
    {
        get
        {
            return this.linearizationDir;
        }
        set
        {
            this.linearizationDir = value;
        }
    }

    public CommentTypes CommentType
    {
        get
        {
            return this.commentType;
        }
        set
        {
            this.commentType = value;
        }
    }

    public ArrayList ExcludedRangeList
    {
        get
        {
            return this.rangeList;
        }
        set
        {
            this.rangeList = value;
        }
    }

    public ArrayList NoCommentRanges
    {
        get
        {
            return this.advComOptions1;
        }
        set
        {
            this.advComOptions1 = value;
        }
    }

    public ArrayList AdvCommentRules
    {
        get
        {
            return this.advComOptions2;
        }
        set
        {
            this.advComOptions2 = value;
        }
    }

    public ArrayList NoContextRanges
    {
        get
        {
            return this.contextOptions1;
        }
        set
        {
            this.contextOptions1 = value;
        }
    }

    public ArrayList AdvContextRules
    {
        get
        {
            return this.contextOptions2;
        }
        set
        {
            this.contextOptions2 = value;
        }
    }

    private MSExcelConfigurationVersions CurrentVersion => MSExcelConfigurationVersions.V1;

    public MSExcelFilterConfiguration()
        : base(false, true, false)
    {
        // In a non-interactive environment Aspose is forced on and XLSX is set. The last
        // assignment reruns the setter on the current field so the support flags match it; with
        // the default XLSX both flags become true.
        if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
        {
            this.UseAsposeForConversions = true;
            ImportType = MSExcelImportType.XLSX;
        }
        ImportType = this.importType;
    }

    /// <summary>
    /// The filter name and version are mandatory and throw InvalidDataException when absent or
    /// wrong; every other attribute is optional. Missing attributes keep the current value, except
    /// xlsximportoptions, whose absence sets the nested configuration to null.
    /// </summary>
    public override void LoadDataContent(Stream stream)
    {
        using XmlTextReader xmlTextReader = new XmlTextReader(stream);
        // DTDs are ignored and no resolver is set, so reading fetches no external entities or
        // documents.
        xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
        xmlTextReader.XmlResolver = null;
        // Only significant whitespace is reported, so the indentation SaveDataContent writes
        // between elements is skipped and the list loop below lands directly on elements and end
        // tags.
        xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
        if (!xmlTextReader.ReadToFollowing("RentaZoFilterConfiguration"))
        {
            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (!xmlTextReader.MoveToAttribute("filtername"))
        {
            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (xmlTextReader.Value != "Microsoft Excel Filter")
        {
            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        if (!xmlTextReader.MoveToAttribute("version"))
        {
            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
        }
        MSExcelConfigurationVersions mSExcelConfigurationVersions;
        switch (xmlTextReader.Value)
        {
            default:
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            case "V1":
                mSExcelConfigurationVersions = MSExcelConfigurationVersions.V1;
                break;
        }
        if (mSExcelConfigurationVersions != 0)
        {
            return;
        }
        // Made XLSX-import-type optional to work around Excel packs being archived and migrated.
        if (xmlTextReader.MoveToAttribute("importtype"))
        {
            // An unrecognised importtype value is ignored and the current type kept.
            switch (xmlTextReader.Value)
            {
                case "XLS":
                    ImportType = MSExcelImportType.XLS;
                    break;
                case "XLSX":
                    ImportType = MSExcelImportType.XLSX;
                    break;
            }
        }
        if (!xmlTextReader.MoveToAttribute("xlsximportoptions"))
        {
            this.xlsxconfiguration = null;
        }
        else
        {
            // The attribute text is itself a serialized XLSX configuration; it is written to a
            // memory stream and parsed by the nested LoadDataContent.
            if (xlsxconfiguration == null)
            {
                xlsxconfiguration = new XLSXConverterConfiguration(true, true);
            }
            using Stream stream2 = new MemoryStream();
            using StreamWriter streamWriter = new StreamWriter(stream2);
            streamWriter.Write(xmlTextReader.Value);
            streamWriter.Flush();
            // Rewound after Flush so the nested reader starts at the first byte.
            stream2.Seek(0L, SeekOrigin.Begin);
            this.xlsxconfiguration.LoadDataContent(stream2);
        }
        if (xmlTextReader.MoveToAttribute("UseAsposeForConversions"))
        {
            // This is an exact, case-sensitive match, so Yes or true load as false.
            this.UseAsposeForConversions = (xmlTextReader.Value == "yes");
        }
        if (xmlTextReader.MoveToAttribute("IncludeFormulae"))
        {
            this.IncludeFormulae = (xmlTextReader.Value == "yes");
        }
        if (xmlTextReader.MoveToAttribute("IncludeSheetNames"))
        {
            this.IncludeSheetNames = (xmlTextReader.Value == "yes");
        }
        // Unlike the other yes/no options, an absent attribute here resets the value to false
        // rather than keeping it.
        if (!xmlTextReader.MoveToAttribute("IncludeHiddenWorksheets"))
        {
            this.IncludeHiddenWorksheets = false;
        }
        else
        {
            this.IncludeHiddenWorksheets = (xmlTextReader.Value == "yes");
        }
        if (xmlTextReader.MoveToAttribute("UseContextIDs"))
        {
            this.UseContextIDs = (xmlTextReader.Value == "yes");
        }
        if (xmlTextReader.MoveToAttribute("GeneralComment"))
        {
            this.GeneralComment = xmlTextReader.Value;
        }
        if (xmlTextReader.MoveToAttribute("LinearizationDir"))
        {
            string value = xmlTextReader.Value;
            // Unlike importtype, an unknown direction text throws instead of being ignored;
            // CommentType below does the same.
            switch (value)
            {
                case "LRTD":
                    this.LinearizationDir = LinearizationDirOptions.LRTD;
                    break;
                case "RLTD":
                    this.LinearizationDir = LinearizationDirOptions.RLTD;
                    break;
                case "TDLR":
                    this.LinearizationDir = LinearizationDirOptions.TDLR;
                    break;
                case "TDRL":
                    this.LinearizationDir = LinearizationDirOptions.TDRL;
                    break;
                default:
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }
        if (xmlTextReader.MoveToAttribute("CommentType"))
        {
            switch (xmlTextReader.Value)
            {
                case "No":
                    this.CommentType = CommentTypes.No;
                    break;
                case "Simple":
                    this.CommentType = CommentTypes.Simple;
                    break;
                case "Advanced":
                    this.CommentType = CommentTypes.Advanced;
                    break;
                default:
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }
        // Walks the root's child nodes after its attributes. Read moves off the current attribute
        // to the next node, and the loop stops at the first EndElement, which after the lists is
        // the root's closing tag.
        while (true)
        {
            xmlTextReader.Read();
            if (xmlTextReader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
            if (xmlTextReader.Name == "RangeList")
            {
                // Moves to the first Range child. The inner loop needs MyRange.LoadFromXml to
                // advance the reader on each call, and it stops once the reader reaches the list's
                // end tag.
                xmlTextReader.ReadToFollowing("Range");
                while (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    rangeList.Add(MyRange.LoadFromXml(xmlTextReader));
                }
            }
            else if (xmlTextReader.Name == "AdvComOptions1")
            {
                // The remaining four lists are read with the same pattern as RangeList, each into
                // its own field.
                xmlTextReader.ReadToFollowing("Range");
                while (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    advComOptions1.Add(MyRange.LoadFromXml(xmlTextReader));
                }
            }
            else if (xmlTextReader.Name == "AdvComOptions2")
            {
                xmlTextReader.ReadToFollowing("Range");
                while (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    advComOptions2.Add(MyRange.LoadFromXml(xmlTextReader));
                }
            }
            else if (xmlTextReader.Name == "ContextOptions1")
            {
                xmlTextReader.ReadToFollowing("Range");
                while (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    contextOptions1.Add(MyRange.LoadFromXml(xmlTextReader));
                }
            }
            else if (xmlTextReader.Name == "ContextOptions2")
            {
                xmlTextReader.ReadToFollowing("Range");
                while (xmlTextReader.NodeType != XmlNodeType.EndElement)
                {
                    contextOptions2.Add(MyRange.LoadFromXml(xmlTextReader));
                }
            }
        }
    }

    public override void CopyData(DocumentConverterConfigurationBase config)
    {
        // Base data is copied first, so a configuration of another type still passes on what the
        // base holds before the early return.
        base.baseCopyData(config);
        // Clones by round trip: the other instance is saved to XML and loaded here, so the copy
        // gets exactly what SaveDataContent writes.
        if (!(config is MSExcelFilterConfiguration))
        {
            return;
        }
        MSExcelFilterConfiguration mSExcelFilterConfiguration = config as MSExcelFilterConfiguration;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            mSExcelFilterConfiguration.SaveDataContent(memoryStream);
            // The lists are replaced before loading because LoadDataContent appends to them. Fresh
            // lists also stop this instance from sharing list objects with the source.
            rangeList = new ArrayList();
            advComOptions1 = new ArrayList();
            advComOptions2 = new ArrayList();
            contextOptions1 = new ArrayList();
            contextOptions2 = new ArrayList();
            using (MemoryStream stream = new MemoryStream(memoryStream.GetBuffer()))
            {
                LoadDataContent(stream);
            }
            // Should be copied, while LoadDataContent replaces it with Excel's version
            if (xlsxconfiguration == null)
            {
                // After this block xlsxconfiguration is never null: when the source had none, a
                // new one is built from this instance's support flags.
                xlsxconfiguration = new XLSXConverterConfiguration(base.SupportsXmlCommands, base.SupportsBasicFormating);
            }
            if (mSExcelFilterConfiguration.xlsxconfiguration != null)
            {
                // The direct copy runs after the XML round trip, so the nested configuration's own
                // CopyData decides the final nested values.
                xlsxconfiguration.CopyData(mSExcelFilterConfiguration.xlsxconfiguration);
            }
        }
    }

    public override void SaveDataContent(Stream stream)
    {
        using NonClosingStream nonClosingStream = new NonClosingStream(stream);
        using XmlTextWriter xmlTextWriter = new XmlTextWriter(nonClosingStream, Encoding.UTF8);
        xmlTextWriter.Formatting = Formatting.Indented;
        // Scalar options go out as attributes of this one element, followed by a child element for
        // each non-empty range list.
        xmlTextWriter.WriteStartElement("RentaZoFilterConfiguration");
        xmlTextWriter.WriteAttributeString("filtername", "Microsoft Excel Filter");
        xmlTextWriter.WriteAttributeString("version", CurrentVersion.ToString());
        xmlTextWriter.WriteAttributeString("importtype", importType.ToString());
        if (xlsxconfiguration != null)
        {
            using Stream stream2 = new MemoryStream();
            using StreamReader streamReader = new StreamReader(stream2);
            xlsxconfiguration.SaveDataContent(stream2);
            // Rewound so the reader returns everything the nested save wrote.
            stream2.Seek(0L, SeekOrigin.Begin);
            // The nested XML becomes an attribute value that the writer escapes; LoadDataContent
            // reads it back as text and parses it separately.
            xmlTextWriter.WriteAttributeString("xlsximportoptions", streamReader.ReadToEnd());
        }
        // Inserted without version increment for backwards compatibility.
        xmlTextWriter.WriteAttributeString("UseAsposeForConversions", (this.UseAsposeForConversions) ? "yes" : "no"); 
        // Booleans are written as yes or no, the only spellings LoadDataContent maps back.
        xmlTextWriter.WriteAttributeString("IncludeFormulae", (this.IncludeFormulae) ? "yes" : "no");
        xmlTextWriter.WriteAttributeString("IncludeSheetNames", (this.IncludeSheetNames) ? "yes" : "no");
        xmlTextWriter.WriteAttributeString("IncludeHiddenWorksheets", (this.IncludeHiddenWorksheets) ? "yes" : "no");
        xmlTextWriter.WriteAttributeString("UseContextIDs", (this.UseContextIDs) ? "yes" : "no");
        xmlTextWriter.WriteAttributeString("GeneralComment", this.GeneralComment);
        xmlTextWriter.WriteAttributeString("LinearizationDir", this.LinearizationDir.ToString());
        xmlTextWriter.WriteAttributeString("CommentType", this.CommentType.ToString());
        if (rangeList.Count > 0)
        {
            xmlTextWriter.WriteStartElement("RangeList");
            foreach (object item in rangeList)
            {
                // Items that are not MyRange are skipped, so they do not survive a save and load
                // or a CopyData.
                if (item is MyRange myRange)
                {
                    myRange.SaveToXml(xmlTextWriter);
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        if (advComOptions1.Count > 0)
        {
            xmlTextWriter.WriteStartElement("AdvComOptions1");
            foreach (object item2 in advComOptions1)
            {
                if (item2 is MyRange myRange2)
                {
                    myRange2.SaveToXml(xmlTextWriter);
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        if (advComOptions2.Count > 0)
        {
            xmlTextWriter.WriteStartElement("AdvComOptions2");
            foreach (object item3 in advComOptions2)
            {
                if (item3 is MyRange myRange3)
                {
                    myRange3.SaveToXml(xmlTextWriter);
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        if (contextOptions1.Count > 0)
        {
            xmlTextWriter.WriteStartElement("ContextOptions1");
            foreach (object item4 in contextOptions1)
            {
                if (item4 is MyRange myRange4)
                {
                    myRange4.SaveToXml(xmlTextWriter);
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        if (contextOptions2.Count > 0)
        {
            xmlTextWriter.WriteStartElement("ContextOptions2");
            foreach (object item5 in contextOptions2)
            {
                if (item5 is MyRange myRange5)
                {
                    myRange5.SaveToXml(xmlTextWriter);
                }
            }
            xmlTextWriter.WriteEndElement();
        }
        // A full end element forces a separate closing tag even when no lists were written.
        // LoadDataContent's read loop needs it, because that loop stops only on an EndElement
        // node.
        xmlTextWriter.WriteFullEndElement();
    }

    public override bool IsValidXmlConfig
    {
        get
        {
            // False for XLS; for XLSX the answer comes from the nested configuration, and is false
            // when that is null.
            if (importType == 0)
            {
                return false;
            }
            return xlsxconfiguration != null && xlsxconfiguration.IsValidXmlConfig;
        }
    }

    internal void FinalizeBasicCommandOptions()
    {
        // For XLS, or without a nested configuration, both flags are switched off. Otherwise they
        // mirror the nested configuration, overriding what the ImportType setter set.
        if (importType == 0 || xlsxconfiguration == null)
        {
            this.supportsBasicFormatings = false;
            this.supportsXmlCommands = false;
            return;
        }
        this.supportsXmlCommands = this.xlsxconfiguration.SupportsXmlCommands;
        this.supportsBasicFormatings = this.xlsxconfiguration.SupportsBasicFormating;
    }

    public override object TagList
    {
        get
        {
            if (importType == 0 || xlsxconfiguration == null)
            {
                return null;
            }
            return xlsxconfiguration.TagList;
        }
    }

    public override bool ShowITagsInPreview
    {
        get
        {
            if (importType == 0)
            {
                return false;
            }
            if (xlsxconfiguration == null)
            {
                return false;
            }
            return xlsxconfiguration.ShowITagsInPreview;
        }
    }

    public override bool IsTargetLanguageDependent => false;

    public override bool SupportsServerSideOperations
    {
        get
        {
            // Only XLS is refused; XLSX returns true even when the nested configuration is null.
            if (importType == 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Appends the import type name, so an XLSX instance yields the base name followed by .XLSX,
    /// and an XLS instance yields .XLS.
    /// </summary>
    public override string LogicalFilterName => $"{base.LogicalFilterName}.{ImportType}";
}
