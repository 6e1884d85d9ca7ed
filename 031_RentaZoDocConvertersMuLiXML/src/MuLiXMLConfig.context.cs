/*
 * Holds every setting of the multilingual XML filter and keeps them in one object: sample files, a
 * DTD or XSD path, general options, handled tags, entity groups, custom and imported entities, and
 * per-language import rules. LoadDataContent and SaveDataContent read and write these sections in
 * one fixed order, and the loader only scans forward, so both must change together. Most mutators
 * set Dirty and raise the matching change event only when something changed. The DTD and XSD
 * processors are not persisted; ReadTagLists or ReadEntityLists builds them before
 * GetSampleFileTagNames and PopulateHandledTagsFromSampleFiles can use them.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using EntityGroups = RentaZo.DocConverterFramework.Sdk.XmlUtils.EntityGroups;
using RentaZo.DocConverters.MuLiXML.ConfigPopulation;
using RentaZo.DocConverters.XML;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.MuLiXML
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(XmlTag_v2))]
    [System.Xml.Serialization.XmlInclude(typeof(XmlEntity_v2))]
    [System.Xml.Serialization.XmlInclude(typeof(SampleFile))]
    public partial class MuLiXMLConfig
        : ParagraphBasedConverterConfigBase, IMultiDocConfig
    {
        #region Nested declarations

        public enum ConfigImportResult
        {
            Success,
            UsedName,
            IncorrectFile,
            SuccessMigration
        }

        /// <summary>
        /// Determines how target data should be treated when imported
        /// </summary>
        public enum TargetImportModes
        {
            /// <summary>
            /// Default of targetImportMode, and the value LoadDataContent falls back to when the
            /// saved mode string cannot be parsed.
            /// </summary>
            Edited,
            ConfirmedAndLocked,
            ConfirmedByTranslator,
            ConfirmedByReviewer1,
            ConfirmedByReviewer2,
            DoNotImport
        }

        // mostly constant
        private const string val_filterName = "Multilingual XML filter";
        /// <summary>
        /// The saved version attribute holds val_currentversion, and LoadDataContent maps that
        /// string to XmlConfigVersion.V2 for the element loaders.
        /// </summary>
        private const string att_version = "version";
        private const string att_currentTargetLanguage = "currenttargetlang";
        private const string tag_importRules = "importrules";
        /// <summary>
        /// The only version string LoadDataContent accepts; any other value ends in an "Unexpected
        /// config version" exception.
        /// </summary>
        private const string val_currentversion = "v1";
        /// <summary>
        /// Booleans are saved as these two words; on load any value other than exactly "yes",
        /// including "Yes", reads as false.
        /// </summary>
        private const string Val_Yes = "yes";
        private const string Val_No = "no";
        private const string Tag_SampleFileList = "SampleFileList";
        private const string Att_Name = "name";
        private const string Tag_SampleDTDPath = "SampleDTDPath";
        private const string Att_Value = "value";
        /// <summary>
        /// On load only the value "no" sends the stored path to sampleXSDPath; a missing isdtd
        /// attribute means DTD.
        /// </summary>
        private const string Att_IsDTD = "isdtd";
        private const string Tag_GeneralOptions = "GeneralOptions";
        private const string Att_NormalizeWS = "normalizews";
        private const string Att_ObserveXmlSpaceAttribute = "observexmlspace";
        private const string Att_TreatNewLinesAsSegmentBreak = "treatnewlinesassegmentbreak";
        private const string Att_ImportPIsAsInlineTags = "importpisasinlinetags";
        private const string Att_TargetImportMode = "targetimportmode";
        private const string Att_InputEncodingKey = "inputencodingkey";
        /// <summary>
        /// These two attribute names use a different casing from the others, and XML names are case
        /// sensitive, so renaming them would stop saved files from being read back.
        /// </summary>
        private const string Att_TryProcessingIncompFiles = "TryProcessingIncompFiles";
        private const string Att_KeepCorrection = "KeepCorrection";
        private const string Tag_HandledTags = "HandledTags";
        /// <summary>
        /// The misspelled element names are part of the saved format; the loader looks for exactly
        /// these strings.
        /// </summary>
        private const string Tag_EntityGroupes = "EntityGroupes";
        private const string Tag_EntityGroupe = "EntityGroupe";
        private const string Tag_CustomEntities = "CustomEntities";

        // configuration states
        private IFileSystem fileSystem => DocConverterFileSystem.Default;


        /// <summary>
        /// Saved as a root attribute only when it is not null or empty, and restored only when that
        /// attribute is present.
        /// </summary>
        private string currentTargetLanguage;
        
        /// <summary>
        /// Created in the constructor and replaced by LoadDataContent; LanguageCodes, CopyData and
        /// the unification step all dereference it, so it is expected to stay non-null.
        /// </summary>
        private List<ImportRule> importRules;

        /// <summary>
        /// The value "inx" switches GetHandledTagPrototype into pass-through mode; CopyData copies
        /// it only when asked to.
        /// </summary>
        private string name;

        #endregion

        #region Events

        /// <summary>
        /// These events are raised after a list change and are cleared before serialization, so the
        /// UI must subscribe again after a config has been serialized.
        /// </summary>
        public event SimpleEventHandler SampleFileListChangedEvent;
        public event SimpleEventHandler TagListChangedEvent;
        public event SimpleEventHandler EntityListChangedEvenet;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the current target language.
        /// </summary>
        /// 
        public string CurrentTargetLanguage
        {
            get { return currentTargetLanguage; }
            set { currentTargetLanguage = value; }
        }

        /// <summary>
        /// The setter replaces the list reference; a null value would make LanguageCodes and
        /// CopyData throw.
        /// </summary>
        internal List<ImportRule> ImportRules
        {
            get { return importRules; }
            set { importRules = value; }
        }

        /// <summary>
        /// Return the language codes that are in the import rules.
        /// </summary>
        public List<string> LanguageCodes
        {
            get
            {
                // Distinct keeps the first occurrence order, so rules for de, fr and de give the
                // list [de, fr].
                return importRules.Select(s => s.RentaZoLanguageCode).Distinct().ToList();
            }
        }

        #endregion

        /// <summary>
        /// Set the empty open tags to only contain the specific given list.
        /// </summary>
        /// <param name="emptyOpenTagsToSet"></param>
        public void SetEmptyOpenTagList(List<string> emptyOpenTagsToSet)
        {
            // The list is refilled in place rather than replaced; TreatOpenTagAsEmpty looks up an
            // invariant-lowercased tag name, so entries containing uppercase letters never match.
            EmptyOpenTags.Clear();
            EmptyOpenTags.AddRange(emptyOpenTagsToSet);
        }

        private XmlTag_v2.XmlConfigVersion CurrentVersion
        {
            get
            {
                /**
                 * Each time the version is changed, code must be written to fix the upgradation.
                 */
                return XmlTag_v2.XmlConfigVersion.V2;
            }
        }

        /// <summary>
        /// Returns a list of namespace names, attributes, elements described in the XSD processed during config initialization.
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, List<string>> XsdNamespaces
        {
            get
            {
                Dictionary<string, List<string>> retval = new Dictionary<string, List<string>>();
                // xsdproc is built only by ReadTagLists or ReadEntityLists, so before either has
                // run with an XSD path this returns an empty dictionary.
                if (xsdproc == null)
                {
                    return retval;
                }

                xsdproc.FillNamespaceAbbrevs(retval);
                
                return retval;
            }
        }

        /// <summary>
        /// Removes the event handler that the UI applies against these delegates.
        /// This fix removes problems when the events are accessed at the time
        /// when there are no remaining observers.
        /// </summary>
        /// <param name="sc"></param>
        [OnSerializing]
        public void RemoveEventHandlersBeforeSerialization(StreamingContext sc)
        {
            // Assigning null from inside the class drops every subscriber of each event, so the
            // serializer does not meet the UI's handler delegates.
            SampleFileListChangedEvent = null;
            TagListChangedEvent = null;
            EntityListChangedEvenet = null;
        }

        /// <summary>
        /// ArrayList of SampleFile; AddSampleFile keeps paths unique, but LoadDataContent adds
        /// whatever the file holds.
        /// </summary>
        private ArrayList sampleFiles = new ArrayList();
        /// <summary>
        /// Starts as the UTF-8 code page; doUnification uses it to open the first export, and
        /// SameAsOriginalEncodingKey is the value reserved for "keep the file's own encoding".
        /// </summary>
        private int inputEncodingKey = Encoding.UTF8.CodePage;
        private bool normalizeWhiteSpace = true;
        private bool treatNewLineAsSegmentBreak = false;
        private bool importPIsAsInlineTags = true;
        private bool observeSpaceAttribute = true;
        /// <summary>
        /// OptionalField lets serialized data without these fields still deserialize.
        /// </summary>
        [OptionalField]
        private bool tryProcessingIncompFiles = true;
        [OptionalField]
        private bool keepCorrection = false;

        /// <summary>
        /// The two path setters keep at most one of these non-null; SaveDataContent writes
        /// whichever is set, DTD first.
        /// </summary>
        private string sampleDTDPath = null;
        private string sampleXSDPath = null;
        /// <summary>
        /// Not serialized, so after deserialization or CopyData these are null until ReadTagLists
        /// or ReadEntityLists rebuilds them from the stored path.
        /// </summary>
        [NonSerialized]
        private DtdProcessor dtdproc = null;
        [NonSerialized]
        private XsdPreprocessor xsdproc = null;
        private byte[] xsltTransform = null;

        [OptionalField]
        private TargetImportModes targetImportMode = TargetImportModes.Edited;

        /// <summary>
        /// ArrayList of XmlTag_v2; lookups walk it in order with an exact name comparison, so the
        /// first tag with a given name wins.
        /// </summary>
        protected ArrayList handledTags = new ArrayList();
        /// <summary>
        /// Boxed XmlEntityGroups values; their order decides which group answers first in
        /// GetEntity.
        /// </summary>
        private ArrayList supportedEntityGroupes = new ArrayList();
        /// <summary>
        /// Custom XmlEntity_v2 entries; GetEntity checks these before any entity group.
        /// </summary>
        private ArrayList handledEntities = new ArrayList();
        private ImportedEntityCollection_v2 iec = new ImportedEntityCollection_v2();

        /// <summary>
        /// With this constant int, you can tell the filter to find the encoding of the input file as it is, without any change from the one on the disc
        /// Or use another, you can specify the encoding of the output for instance
        /// </summary>
        public const int SameAsOriginalEncodingKey = -1;

        protected List<string> EmptyOpenTags = new List<string>();

        /// <summary>
        /// Mutators only ever set this to true; clearing it is left to whoever uses the Dirty
        /// setter.
        /// </summary>
        private bool dirty = false;

        [NonSerialized]
        private XmlNamespaceManager namespaceManager;

        public MuLiXMLConfig()
            : base(true, false, false)
        {
            // Ensures importRules is non-null before any load or copy touches it.
            initializeConfig();
        }

        /// <summary>
        /// Both parameters are ignored; this overload only chains to the parameterless constructor.
        /// </summary>
        public MuLiXMLConfig(string fileName = null, string[] fileNames = null)
            : this()
        {
        }


        private void initializeConfig()
        {
            importRules = new List<ImportRule>();
        }


        #region implemented from DocumentConverterConfigurationBase

        public override RentaZo.DocConverterFramework.Sdk.ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, true, false, true, false, true);
            }
        }

        /// <summary>
        /// Copy the all the state from the given config into the current one.
        /// </summary>
        /// <param name="config"></param>
        public override void CopyData(RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase config)
        {
            // The base state is copied first in every case, even when config is this object or not
            // a MuLiXMLConfig; only the filter-specific part is skipped then, and the name is
            // always copied.
            base.baseCopyData(config);
            if (this == config)
                return;
            if (!(config is MuLiXMLConfig))
                return;
            MuLiXMLConfig mlconf = config as MuLiXMLConfig;
            CopyData(mlconf, true);
        }

        /// <summary>
        /// Load the configuration state from the given stream.
        /// </summary>
        /// <param name="stream"></param>
        public override void LoadDataContent(Stream stream)
        {
            // Reads the sections in the order SaveDataContent writes them; each ReadToFollowing
            // only scans forward, so a missing or misplaced section throws InvalidDataException.
            // Loaded sample files, tags, groups and custom entities are added to the lists already
            // held, so the method expects a fresh config.
            using (XmlTextReader xtr = new XmlTextReader(stream))
            {
                xtr.WhitespaceHandling = WhitespaceHandling.None;
                // With no resolver, no external DTD or entity referenced by the stored data is
                // fetched while reading.
                xtr.XmlResolver = null;

                // read root element
                if (!xtr.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!xtr.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                // The filter name must match exactly, so data saved by another filter is refused
                // before any field is changed.
                if (xtr.Value != val_filterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!xtr.MoveToAttribute(att_version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                XmlTag_v2.XmlConfigVersion xcv;

                string ver = xtr.Value;
                
                if (ver == val_currentversion)
                {
                    xcv = XmlTag_v2.XmlConfigVersion.V2;

                    if (xtr.MoveToAttribute(att_currentTargetLanguage))
                        currentTargetLanguage = xtr.Value;

                    // The reader stands on an attribute here; moving back to the element lets
                    // ReadToFollowing search from the root element.
                    xtr.MoveToElement();
                    if (!xtr.ReadToFollowing(Tag_SampleFileList))
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    // Read steps onto the first child; the loop advances only through
                    // SampleFile.Load, so each Load must move the reader forward. An empty list
                    // saved as a start and end tag puts the reader straight on the closing
                    // SampleFileList, and the loop is skipped.
                    xtr.Read();
                    while (xtr.Name != Tag_SampleFileList && !xtr.EOF)
                    {
                        SampleFile sf = SampleFile.Load(xtr, xcv);
                        if (sf == null)
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        sampleFiles.Add(sf);
                    }

                    if (!xtr.ReadToFollowing(Tag_SampleDTDPath)) // the data when DTD is not defined.
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    bool isdtd = true;
                    // isdtd is checked before value, so one value attribute is routed to the DTD
                    // or the XSD field; a saved empty path comes back as an empty string, not
                    // null.
                    if (xtr.MoveToAttribute(Att_IsDTD) && xtr.Value == Val_No)
                        isdtd = false;
                    if (xtr.MoveToAttribute(Att_Value))
                    {
                        if (isdtd)
                            sampleDTDPath = xtr.Value;
                        else
                            sampleXSDPath = xtr.Value;
                    }

                    if (!xtr.ReadToFollowing(Tag_GeneralOptions))// the data when alldef is not defined.
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    if (xtr.MoveToAttribute(Att_NormalizeWS))
                        normalizeWhiteSpace = (xtr.Value == Val_Yes);
                    if (xtr.MoveToAttribute(Att_ObserveXmlSpaceAttribute))
                        observeSpaceAttribute = (xtr.Value == Val_Yes);
                    // Int32.Parse throws FormatException for a non-numeric value, which aborts the
                    // whole load.
                    if (xtr.MoveToAttribute(Att_InputEncodingKey))
                        inputEncodingKey = Int32.Parse(xtr.Value);
                    if (xtr.MoveToAttribute(Att_ImportPIsAsInlineTags))
                        importPIsAsInlineTags = (xtr.Value == Val_Yes);
                    if (xtr.MoveToAttribute(Att_TreatNewLinesAsSegmentBreak))
                        treatNewLineAsSegmentBreak = (xtr.Value == Val_Yes);
                    if (xtr.MoveToAttribute(Att_TryProcessingIncompFiles))
                        tryProcessingIncompFiles = (xtr.Value == Val_Yes);
                    if (xtr.MoveToAttribute(Att_KeepCorrection))
                        keepCorrection = (xtr.Value == Val_Yes);
                    if (xtr.MoveToAttribute(Att_TargetImportMode))
                    {
                        // Enum.TryParse accepts the member names written by SaveDataContent and
                        // also numeric strings, so "3" reads as ConfirmedByReviewer1; anything
                        // unparseable resets the mode to Edited.
                        if (!Enum.TryParse(xtr.Value, out targetImportMode))
                            targetImportMode = TargetImportModes.Edited;
                    }

                    if (!xtr.ReadToFollowing(Tag_HandledTags))// the list of handled tags.
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    xtr.Read();
                    // Same pattern as the sample file list: each XmlTag_v2.Load must consume its
                    // own element, and the loop ends on the closing HandledTags element.
                    while (xtr.Name != Tag_HandledTags && !xtr.EOF)
                    {
                        XmlTag_v2 ttt = XmlTag_v2.Load(xtr, xcv);
                        if (ttt == null)
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        handledTags.Add(ttt);
                    }

                    if (!xtr.ReadToFollowing(Tag_EntityGroupes))// the list of entity groups.
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    xtr.Read();
                    // Each child must be an EntityGroupe element, otherwise the load fails; an
                    // EntityGroupe without a value attribute is passed over silently.
                    while (xtr.Name != Tag_EntityGroupes && !xtr.EOF)
                    {
                        if (xtr.Name != Tag_EntityGroupe)
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        if (xtr.MoveToAttribute(Att_Value))
                        {
                            // The case strings equal the enum member names that SaveDataContent
                            // writes with ToString, so renaming an XmlEntityGroups member means
                            // changing this switch too. AddSupportedEntityGroup also sets Dirty,
                            // so a loaded config with groups starts out dirty.
                            switch (xtr.Value)
                            {
                                case "XMLPredefined":
                                    AddSupportedEntityGroup(XmlEntityGroups.XMLPredefined);
                                    break;
                                case "HTMLSymbol":
                                    AddSupportedEntityGroup(XmlEntityGroups.HTMLSymbol);
                                    break;
                                case "HTMLSpecial":
                                    AddSupportedEntityGroup(XmlEntityGroups.HTMLSpecial);
                                    break;
                                case "HTMLLatin1":
                                    AddSupportedEntityGroup(XmlEntityGroups.HTMLLatin1);
                                    break;
                                case "ISOAMSAAddedMathSymbols_Arrows":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSAAddedMathSymbols_Arrows);
                                    break;
                                case "ISOAMSBAddedMathSymbols_BinaryOperators":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSBAddedMathSymbols_BinaryOperators);
                                    break;
                                case "ISOAMSCAddedMathSymbols_Delimiters":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSCAddedMathSymbols_Delimiters);
                                    break;
                                case "ISOAMSNAddedMathSymbols_NegatedRelations":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSNAddedMathSymbols_NegatedRelations);
                                    break;
                                case "ISOAMSOAddedMathSymbols_Ordinary":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSOAddedMathSymbols_Ordinary);
                                    break;
                                case "ISOAMSRAddedMathSymbols_Relations":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOAMSRAddedMathSymbols_Relations);
                                    break;
                                case "ISOTECHGeneralTechnical":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOTECHGeneralTechnical);
                                    break;
                                case "ISOPUBPublishing":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISOPUBPublishing);
                                    break;
                                case "ISODIADiacriticalMarcs":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISODIADiacriticalMarcs);
                                    break;
                                case "ISONUMNumericAndLineDrawing":
                                    AddSupportedEntityGroup(XmlEntityGroups.ISONUMNumericAndLineDrawing);
                                    break;
                                case "MMLALIASMathMLAliases":
                                    AddSupportedEntityGroup(XmlEntityGroups.MMLALIASMathMLAliases);
                                    break;
                                case "MMLEXTRAMathMLAdditions":
                                    AddSupportedEntityGroup(XmlEntityGroups.MMLEXTRAMathMLAdditions);
                                    break;
                                default:
                                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                            }
                        }
                        // EntityGroupe elements are written empty, so one Read from the attribute
                        // position lands on the next group or on the closing EntityGroupes tag.
                        xtr.Read();
                    }

                    if (!xtr.ReadToFollowing(Tag_CustomEntities))// the list of custom entities.
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                    xtr.Read();
                    while (xtr.Name != Tag_CustomEntities && !xtr.EOF)
                    {
                        XmlEntity_v2 ttt = XmlEntity_v2.Load(xtr, xcv);
                        if (ttt == null)
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        handledEntities.Add(ttt);
                    }

                    // The imported entity collection follows the custom entities directly and
                    // replaces the one built by the constructor.
                    iec = ImportedEntityCollection_v2.Load(xtr);

                    // Data without an importrules section leaves the reader at end of file, and
                    // the loop below then returns at once with an empty rule list.
                    xtr.ReadToFollowing(tag_importRules); // if it has no Mu/Dr settings, simply will not find the closing tag.
                    importRules = new List<ImportRule>();

                    // Stops on the closing importrules tag. An empty section is written
                    // self-closing, so no end tag ever comes; the reader runs past the root's
                    // closing tag to EOF and the method returns with no rules, which is the same
                    // result.
                    while (xtr.Name != tag_importRules
                        || xtr.NodeType != XmlNodeType.EndElement)
                    {
                        if (xtr.EOF)
                            return; // no closing tag available; abort now.

                        xtr.Read();

                        // Each importrule element is handed to the ImportRule constructor while
                        // the reader stands on it.
                        if (xtr.Name == "importrule")
                            importRules.Add(new ImportRule(xtr));
                    }
                }
                else
                {
                    throw new InvalidDataException("Unexpected config version");
                }
            }
        }

        /// <summary>
        /// Save the state of this config to the given stream.
        /// </summary>
        /// <param name="stream"></param>
        public override void SaveDataContent(Stream stream)
        {
            // NonClosingStream keeps the caller's stream open when the writer is disposed at the
            // end of the using block.
            using (NonClosingStream nonclosingStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter xtw = new XmlTextWriter(nonclosingStream, Encoding.UTF8))
                {
                    xtw.Formatting = Formatting.Indented;
                    xtw.WriteStartElement("RentaZoFilterConfiguration");
                    xtw.WriteAttributeString("filtername", val_filterName);
                    xtw.WriteAttributeString(att_version, val_currentversion);

                    // Mirrors the load side: the attribute is left out when there is no target
                    // language.
                    if (!String.IsNullOrEmpty(currentTargetLanguage))
                        xtw.WriteAttributeString(att_currentTargetLanguage, currentTargetLanguage);

                    xtw.WriteStartElement(Tag_SampleFileList);
                    foreach (SampleFile sf in sampleFiles)
                    {
                        sf.Save(xtw);
                    }
                    // A full end element is needed even for an empty list, because the loader's
                    // Read-then-compare-name loop expects a closing SampleFileList tag.
                    xtw.WriteFullEndElement(); // Tag_SampleFileList
                    xtw.WriteStartElement(Tag_SampleDTDPath);

                    /**
                     * Handling the transition case from DTD to XSD here.
                     */

                    string refpath = "";
                    bool isdtd = true;

                    // The DTD path wins if both are somehow set; when neither is set, an empty
                    // value with isdtd="yes" is written, which loads back as an empty
                    // sampleDTDPath.
                    if (sampleDTDPath != null)
                    {
                        refpath = sampleDTDPath;
                    }
                    else if (sampleXSDPath != null)
                    {
                        refpath = sampleXSDPath;
                        isdtd = false;
                    }
                    

                    xtw.WriteAttributeString(Att_Value, refpath);
                    xtw.WriteAttributeString(Att_IsDTD, (isdtd) ? Val_Yes : Val_No);
                    xtw.WriteEndElement(); // Tag_SampleDTDPath

                    xtw.WriteStartElement(Tag_GeneralOptions);
                    xtw.WriteAttributeString(Att_NormalizeWS, normalizeWhiteSpace ? Val_Yes : Val_No);
                    xtw.WriteAttributeString(Att_ObserveXmlSpaceAttribute, observeSpaceAttribute ? Val_Yes : Val_No);
                    xtw.WriteAttributeString(Att_TreatNewLinesAsSegmentBreak, treatNewLineAsSegmentBreak ? Val_Yes : Val_No);
                    xtw.WriteAttributeString(Att_ImportPIsAsInlineTags, importPIsAsInlineTags ? Val_Yes : Val_No);
                    // Written as plain decimal text, which the loader reads back with Int32.Parse.
                    xtw.WriteAttributeString(Att_InputEncodingKey, inputEncodingKey.ToString());
                    xtw.WriteAttributeString(Att_TryProcessingIncompFiles, tryProcessingIncompFiles ? Val_Yes : Val_No);
                    xtw.WriteAttributeString(Att_KeepCorrection, keepCorrection ? Val_Yes : Val_No);
                    // Saved as the enum member name so that Enum.TryParse on load restores the
                    // same value.
                    xtw.WriteAttributeString(Att_TargetImportMode, targetImportMode.ToString());
                    xtw.WriteEndElement(); // Tag_GeneralOptions

                    xtw.WriteStartElement(Tag_HandledTags);
                    foreach (XmlTag_v2 ttt in handledTags)
                    {
                        ttt.Save(xtw);
                    }
                    xtw.WriteFullEndElement(); // Tag_HandledTags

                    xtw.WriteStartElement(Tag_EntityGroupes);
                    // Group names are written with ToString, the same strings the load switch
                    // matches.
                    foreach (XmlEntityGroups ttt in supportedEntityGroupes)
                    {
                        xtw.WriteStartElement(Tag_EntityGroupe);
                        xtw.WriteAttributeString(Att_Value, ttt.ToString());
                        xtw.WriteEndElement(); // Tag_EntityGroupe
                    }
                    xtw.WriteFullEndElement(); // Tag_EntityGroupes

                    xtw.WriteStartElement(Tag_CustomEntities);
                    foreach (XmlEntity_v2 ttt in handledEntities)
                    {
                        ttt.Save(xtw);
                    }
                    xtw.WriteFullEndElement(); // Tag_CustomEntities

                    // The imported entities go right after the custom entities, the position where
                    // LoadDataContent calls ImportedEntityCollection_v2.Load.
                    iec.Save(xtw);

                    // save importrules
                    xtw.WriteStartElement(tag_importRules);

                    foreach (ImportRule rule in importRules)
                        rule.SaveDataContent(xtw);

                    xtw.WriteEndElement(); // tag_importRules

                    xtw.WriteFullEndElement(); // root
                }
            }
        }

        /// <summary>
        /// Get a list of TagDefinitionElements with information about the inline tags this config can read. For the multi lingual xml filter.
        /// </summary>
        /// <returns></returns>
        public override List<RentaZo.CoreStructures.TagDefinitionElement> GetInlineTagsInfo()
        {
            // Only inline handled tags are reported, in list order; an attribute's fourth
            // constructor argument is true when its Translatable is "no". The synthetic mq:ch
            // entry is added at the end whatever the handled list holds.
            List<RentaZo.CoreStructures.TagDefinitionElement> result = new List<RentaZo.CoreStructures.TagDefinitionElement>();
            for (int i = 0; i < handledTags.Count; i++)
            {
                if ((handledTags[i] as XmlTag_v2).Inline)
                {
                    XmlTag_v2 xmltag = handledTags[i] as XmlTag_v2;
                    List<RentaZo.CoreStructures.TagDefinitionAttribute> attrs = new List<TagDefinitionAttribute>();
                    List<string> attnames = xmltag.GetAttributeNames();

                    for (int j = 0; j < xmltag.AttributeCount; j++)
                    {
                        XmlAttribute_v2 xa = xmltag.GetAttribute(attnames[j]);
                        attrs.Add(new RentaZo.CoreStructures.TagDefinitionAttribute(xa.Name, false, xa.Required, xa.Translatable == AttributeTranslatabilityType.no, true));
                    }
                    result.Add(new RentaZo.CoreStructures.TagDefinitionElement(xmltag.Name, xmltag.Required, attrs));
                }
            }

            // the mq:ch must also be present
            result.Add(new TagDefinitionElement("mq:ch", TagDefinitionElement.RequiredType.Optional, new List<TagDefinitionAttribute> { new TagDefinitionAttribute("val", false, false, false, true) }));

            return result;
        }

        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            ExITag prototype;
            //if the configuration is named inx, we create an ExITag from the given names so that the tag remains unfiltered
            if (this.name == "inx")
            {
                // For the "inx" configuration every given attribute name becomes a filtered
                // attribute, whether or not the tag is configured.
                prototype = new ExITag();
                prototype.Name = name;
                prototype.Attributes = new ExAttr[attnames.Count];
                for (int i = 0; i < prototype.Attributes.Length; ++i)
                {
                    prototype.Attributes[i] = new ExAttr();
                    prototype.Attributes[i].Name = attnames[i];
                    prototype.Attributes[i].Filtered = true;
                    prototype.Attributes[i].TextHolderSegment = -1;
                }
                return prototype;
            }
            // Exact, case-sensitive lookup; an unconfigured tag yields null rather than a
            // prototype.
            XmlTag_v2 xmlTag = GetTag(name);
            if (xmlTag == null)
                return null;
            prototype = new ExITag();
            prototype.Name = xmlTag.Name;
            List<string> xmlTagAttNames = xmlTag.GetAttributeNames();
            prototype.Attributes = new ExAttr[xmlTagAttNames.Count];
            // Attributes come from the configured tag, not from attnames, and each keeps its own
            // Filtered flag; TextHolderSegment starts at -1 on every path.
            for (int i = 0; i < xmlTagAttNames.Count; ++i)
            {
                XmlAttribute_v2 xmlAttribute = xmlTag.GetAttribute(xmlTagAttNames[i]);
                prototype.Attributes[i] = new ExAttr();
                prototype.Attributes[i].Name = xmlAttribute.Name;
                prototype.Attributes[i].Filtered = xmlAttribute.Filtered;
                prototype.Attributes[i].TextHolderSegment = -1;
            }
            return prototype;
        }

        #endregion

        public ImportedEntityCollection_v2 ImportedEntities
        {
            get { return iec; }
        }

        public override string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool NormalizeWhiteSpaceByDef
        {
            get
            {
                return normalizeWhiteSpace;
            }
            set
            {
                // Dirty is set only on a real change, so assigning the current value leaves the
                // config clean.
                if (normalizeWhiteSpace == value)
                    return;
                Dirty = true;
                normalizeWhiteSpace = value;
            }
        }

        /// <summary>
        /// Return the whitespace handling defined by the configuration.
        /// </summary>
        public WSHandlingType DefaultWhitespaceHandling
        {
            get
            {
                // Only Preserve or Normalize come out of this; Inherit is never returned.
                if (!normalizeWhiteSpace)
                    return WSHandlingType.Preserve;//keeps around, no further treatment
                return WSHandlingType.Normalize;//remove multiple spaces
            }
        }

        public bool ObserveSpaceAttribute
        {
            get
            {
                return observeSpaceAttribute;
            }
            set
            {
                if (observeSpaceAttribute == value)
                    return;
                Dirty = true;
                observeSpaceAttribute = value;
            }
        }

        public bool TreatNewLineAsSegmentBreak
        {
            get
            {
                return treatNewLineAsSegmentBreak;
            }
            set
            {
                treatNewLineAsSegmentBreak = value;
            }
        }

        public bool ImportPIsAsInlineTags
        {
            get
            {
                return importPIsAsInlineTags;
            }
            set
            {
                importPIsAsInlineTags = value;
            }
        }

        public bool TryProcessingIncompFiles
        {
            get
            {
                return tryProcessingIncompFiles;
            }
            set
            {
                tryProcessingIncompFiles = value;
            }
        }

        public bool KeepCorrection
        {
            get
            {
                return keepCorrection;
            }
            set
            {
                keepCorrection = value;
            }
        }

        public TargetImportModes TargetImportMode
        {
            get
            {
                return targetImportMode;
            }
            set
            {
                targetImportMode = value;
            }
        }

        public override bool IsTargetLanguageDependent
        {
            get { return true; }
        }

        public override bool IsValidXmlConfig
        {
            get { return true; }
        }

        public override object TagList
        {
            get
            {
                // A new list each call: the handled tags followed by two synthetic inline tags,
                // mq:ch and mq:nt, each with a val attribute. The synthetic tags are not stored in
                // handledTags, so GetTag never finds them.
                List<XmlTag_v2> filterHandledTags = new List<XmlTag_v2>();
                foreach (XmlTag_v2 tag in handledTags)
                {
                    filterHandledTags.Add(tag);
                }
                
                XmlTag_v2 cht = new XmlTag_v2("mq:ch");
                cht.Inline = true;
                cht.IsContextID = false;
                cht.NonTranslated = false;
                cht.WSHandling = WSHandlingType.Inherit;
                cht.AddAttribute(new XmlAttribute_v2("val"));
                filterHandledTags.Add(cht);

                //inline don't translate tag
                cht = new XmlTag_v2("mq:nt");
                cht.Inline = true;
                cht.IsContextID = false;
                cht.NonTranslated = false;
                cht.WSHandling = WSHandlingType.Inherit;
                cht.AddAttribute(new XmlAttribute_v2("val"));
                filterHandledTags.Add(cht);

                return filterHandledTags;
            }
        }

        virtual public bool TreatOpenTagAsEmpty(string tagname)
        {
            // The name is lowercased with the invariant culture before the lookup; a null tagname
            // throws.
            return EmptyOpenTags.Contains(tagname.ToLower(System.Globalization.CultureInfo.InvariantCulture));
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string SampleDTDPath
        {
            get
            {
                return sampleDTDPath;
            }
            set
            {
                // Assigning the current path returns early and keeps the cached processor; any
                // different value, null included, drops both processors.
                if (sampleDTDPath == value)
                    return;
                // DTD and XSD are mutually exclusive: setting one path clears the other, and it
                // drops the cached processors so that only the new file's is built.
                dtdproc = null;
                xsdproc = null;
                sampleXSDPath = null;
                Dirty = true;
                sampleDTDPath = value;
            }
        }

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.IncludeWithoutValue)]
        public string SampleXSDPath
        {
            get
            {
                return sampleXSDPath;
            }
            set
            {
                if (sampleXSDPath == value)
                    return;
                xsdproc = null;
                dtdproc = null;
                sampleDTDPath = null;
                Dirty = true;
                sampleXSDPath = value;
            }
        }

        public bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        public int InputEncodingKey
        {
            get
            {
                return inputEncodingKey; ;
            }
            set
            {
                if (inputEncodingKey == value)
                    return;
                Dirty = true;
                inputEncodingKey = value;
            }
        }

        /// <summary>
        /// Duplicate paths are skipped; the change event fires once for the whole batch and only if
        /// at least one file was added, and a null array throws.
        /// </summary>
        public void AddSampleFile(string[] files)
        {
            bool dirty = false;
            foreach (string file in files)
            {
                bool tmpdirty = AddSampleFile(file);
                dirty = dirty || tmpdirty;
            }
            if (dirty)
            {
                if (SampleFileListChangedEvent != null)
                    SampleFileListChangedEvent();
                Dirty = true;
            }
        }

        public void RemoveSampleFile(string[] files)
        {
            bool dirty = false;
            foreach (string file in files)
            {
                bool tmpdirty = RemoveSampleFile(file);
                dirty |= tmpdirty;
            }
            if (dirty)
            {
                Dirty = true;
                if (SampleFileListChangedEvent != null)
                    SampleFileListChangedEvent();
            }
        }

        public void RemoveAllSampleFiles()
        {
            // Dirty and the event follow only when the list was not already empty.
            bool dirty = (sampleFiles.Count > 0);
            sampleFiles.Clear();
            if (dirty)
            {
                Dirty = true;
                if (SampleFileListChangedEvent != null)
                    SampleFileListChangedEvent();
            }
        }

        private bool RemoveSampleFile(string s)
        {
            // Returning right after Remove matters: changing an ArrayList during foreach would
            // make the next MoveNext throw. Only the first entry with that exact path is removed.
            foreach (SampleFile tmpsf in sampleFiles)
            {
                if (tmpsf.Path == s)
                {
                    sampleFiles.Remove(tmpsf);
                    return true;
                }
            }
            return false;
        }

        private bool AddSampleFile(string path)
        {
            // Paths are compared exactly and case-sensitively, so "C:\a.xml" and "c:\a.xml" count
            // as two sample files.
            foreach (SampleFile tmpsf in sampleFiles)
            {
                if (tmpsf.Path == path)
                    return false;
            }
            SampleFile newsf = new SampleFile(path);
            sampleFiles.Add(newsf);
            return true;
        }

        public string[] SampleFilePaths
        {
            get
            {
                string[] retval = new string[sampleFiles.Count];
                for (int i = 0; i < sampleFiles.Count; ++i)
                {
                    retval[i] = (sampleFiles[i] as SampleFile).Path;
                }
                return retval;
            }
        }

        public int GetStoredEncodingForFile(string path)
        {
            // The first sample file with that path decides; an unknown path gets
            // SameAsOriginalEncodingKey.
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.Path == path)
                    return sf.EncodingKey;
            }
            return SameAsOriginalEncodingKey;
        }

        public void SetStoredEncodingForFile(string path, int key)
        {
            // An unknown path is ignored silently, and setting the key it already has keeps Dirty
            // unchanged.
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.Path == path)
                {
                    if (sf.EncodingKey == key)
                        return;
                    Dirty = true;
                    sf.EncodingKey = key;
                    return;
                }
            }
            return;
        }

        internal void ReadTagLists(IMuLiXMLTaglistUpdateProcessFormController tupf)
        {
            // Sample files missing on disk are skipped. A processor is built only when none is
            // cached, its path is non-empty and the file exists, so repeated calls reuse it until
            // the path changes.
            foreach (SampleFile sf in sampleFiles)
            {
                if (fileSystem.File.Exists(sf.Path))
                    sf.ReadTagList(tupf);
            }
            if (dtdproc == null)
                if (!string.IsNullOrEmpty(this.sampleDTDPath))
                    if (fileSystem.File.Exists(sampleDTDPath))
                        dtdproc = new DtdProcessor(sampleDTDPath);
            if (xsdproc == null)
                if (!string.IsNullOrEmpty(this.sampleXSDPath))
                    if (fileSystem.File.Exists(sampleXSDPath))
                        xsdproc = new XsdPreprocessor(sampleXSDPath, new string[0]);
        }

        internal void AddHandledTag(string name)
        {
            // A tag already present under the same exact name is not added again, and no event
            // fires.
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (tt.Name == name)
                    return;
            }
            Dirty = true;
            handledTags.Add(new XmlTag_v2(name));
            if (TagListChangedEvent != null)
                TagListChangedEvent();
        }

        internal List<string> GetSampleFileTagNames(Dictionary<string, string> uri2abbrev)
        {
            // Union of the tag names from sample files, then the DTD, then the XSD, in that order,
            // without duplicates; XSD names first pass through ConvertXsdNames.
            List<string> result = new List<string>();
            foreach (SampleFile sf in sampleFiles)
            {
                List<string> sftaglist = sf.GetTagNames();
                foreach (string taglist in sftaglist)
                {
                    if (!result.Contains(taglist))
                        result.Add(taglist);
                }
            }
            if (dtdproc != null)
            {
                string[] tmp = dtdproc.FoundTagNames;
                foreach (string s in tmp)
                {
                    if (!result.Contains(s))
                        result.Add(s);
                }
            }
            if (xsdproc != null)
            {
                string[] hasprefixes = xsdproc.FoundTagNames;
                string[] withoutprefixes = ConvertXsdNames(hasprefixes, uri2abbrev);
                foreach (string s in withoutprefixes)
                {
                    if (!result.Contains(s))
                        result.Add(s);
                }
            }
            return result;
        }

        private string[] ConvertXsdNames(string[] xsdnames,Dictionary<string,string> uri2abbrev)
        {
            string[] retval = new string[xsdnames.Length];
            // Each name is split with XsdElement.NsAbbrev and XsdElement.LocalName. With no
            // NsAbbrev part, the LocalName part alone is kept. With a part k where uri2abbrev[k]
            // is "x", LocalName "item" becomes "x:item". When k is missing from the map or maps to
            // an empty value, the result is again LocalName alone.
            for (int i = 0; i < xsdnames.Length; i++)
            {
                string origname = xsdnames[i];
                string localname = XsdElement.NsAbbrev(origname);
                string abbrev = XsdElement.LocalName(origname);
                if (string.IsNullOrEmpty(localname))
                {
                    retval[i] = abbrev;
                    continue;
                }

                if (uri2abbrev.ContainsKey(localname))
                {
                    abbrev = (string.IsNullOrEmpty(uri2abbrev[localname])) ? abbrev : uri2abbrev[localname] + ":" + abbrev;
                }

                retval[i] = abbrev;
            }
            return retval;
        }

        public static bool ExportConfiguration(MuLiXMLConfig config, string exportpath)
        {
            try
            {
                // FileMode.Create overwrites an existing file; any exception from saving or from
                // setting the timestamps is swallowed and reported as false.
                using (Stream inFs = config.fileSystem.FileStream.New(exportpath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    config.SaveDataContent(inFs);
                }
                // All three timestamps are set to the current time after the stream is closed.
                var fileinfo = config.fileSystem.FileInfo.New(exportpath);
                fileinfo.CreationTime = DateTime.Now;
                fileinfo.LastWriteTime = DateTime.Now;
                fileinfo.LastAccessTime = DateTime.Now;
            }
            catch { return false; }
            return true;
        }

        public void AddHandledTag(XmlTag_v2 tt)
        {
            // The given instance itself is stored, not a copy; a tag with the same name already
            // present makes the call do nothing.
            foreach (XmlTag_v2 t in handledTags)
            {
                if (t.Name == tt.Name)
                {
                    return;
                }
            }
            handledTags.Add(tt);
        }

        /// <summary>
        /// Repopulate the list of handled tags from the sample files and the dtd file.
        /// Note: repopulation does not delete tags, it only adds them.
        /// </summary>
        internal void PopulateHandledTagsFromSampleFiles(Dictionary<string,string> uri2abbrev)
        {
            // Expects ReadTagLists to have run so that the sample files and processors can supply
            // names. New tags get the inline heuristic; tags already present keep their settings
            // and only receive attributes. Dirty and the event follow only when a tag was added,
            // not when only attributes were merged.
            List<string> taglist = GetSampleFileTagNames(uri2abbrev);
            List<string> allTags = GetTagNames();
            bool dirty = false;

            foreach (string s in taglist)
            {
                XmlTag_v2 acttag = null;
                if (!allTags.Contains(s))
                {
                    dirty = true;
                    acttag = new XmlTag_v2(s);
                    acttag.Inline = GetInlineHeuristicForTag(acttag.Name);
                    handledTags.Add(acttag);
                }
                else
                {
                    acttag = GetTag(s);
                }
                PopulateAttributesFromSampleFiles(acttag, uri2abbrev);
            }
            if (dirty)
            {
                this.Dirty = true;
                if (TagListChangedEvent != null)
                    TagListChangedEvent();
            }
        }

        private bool GetInlineHeuristicForTag(string tagname)
        {
            // A tag counts as inline as soon as any one sample file reports it so.
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.GetInlineHeuristiForTag(tagname))
                    return true;
            }
            return false;
        }

        private void PopulateAttributesFromSampleFiles(XmlTag_v2 acttag, Dictionary<string,string> uri2abbrev)
        {
            // Attributes are merged from each sample file, then the DTD, then the XSD; xml:lang is
            // stripped from every source.
            foreach (SampleFile sf in sampleFiles)
            {
                List<string> atts = sf.GetTagAttributes(acttag.Name);
                acttag.AddAttributes(RemoveXmlLang(atts.ToArray()));
            }
            if (dtdproc != null)
            {
                List<string> dtdatts = dtdproc.GetTagAttributes(acttag.Name);
                acttag.AddAttributes(RemoveXmlLang(dtdatts.ToArray()));
            }
            if (xsdproc != null)
            {
                // For the XSD, each uri2abbrev entry whose value equals the tag's NsAbbrev part
                // turns the name into that entry's key, a colon and the local part; the name is
                // also looked up as it stands, and all results are converted back with
                // ConvertXsdNames.
                string abbrev = XsdElement.NsAbbrev(acttag.Name);
                List<string> xsdatts = new List<string>();
                foreach (KeyValuePair<string, string> nsAbbr in uri2abbrev)
                {
                    if (nsAbbr.Value == abbrev)
                    {
                        string changedName = acttag.Name;
                        changedName = nsAbbr.Key + ":" + XsdElement.LocalName(changedName);
                        xsdatts.AddRange(xsdproc.GetTagAttributes(changedName));
                    }
                }
                xsdatts.AddRange(xsdproc.GetTagAttributes(acttag.Name));
                string[] changedAtts = ConvertXsdNames(xsdatts.ToArray(), uri2abbrev);
                acttag.AddAttributes(RemoveXmlLang(changedAtts));
            }
        }

        private string[] RemoveXmlLang(string[] attnames)
        {
            List<string> retval = new List<string>(attnames);

            // Walking backwards lets RemoveAt drop every case-insensitive "xml:lang" without
            // skipping the entry that slides into place.
            for (int i = retval.Count - 1; i >= 0; i--)
            {
                if (retval[i].ToLowerInvariant() == "xml:lang")
                {
                    retval.RemoveAt(i);
                }
            }

            return retval.ToArray();
        }

        public List<string> GetTagNames()
        {
            List<string> retval = new List<string>();
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (!retval.Contains(tt.Name))
                    retval.Add(tt.Name);
            }
            return retval;
        }

        public XmlTag_v2 GetTag(string name, Boolean handleTagNamesCaseInsensitive)
        {
            foreach (XmlTag_v2 tt in handledTags)
            {
                // The first match wins; with case-insensitive matching both names are lowercased
                // with the invariant culture on every comparison, so a null name throws.
                if (tt.Name == name || (handleTagNamesCaseInsensitive && tt.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == name.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                    return tt;
            }
            return null;
        }
        public XmlTag_v2 GetTag(string name)
        {
            return GetTag(name,false);
        }

        public XmlTag_v2 GetTag(System.Xml.XmlReader reader)
        {
            // Unlike IsInlineTag(XmlReader), which returns false, this overload throws on any
            // other node type.
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
                throw new InvalidOperationException("The reader must stand on an Element or EndElement node.");
            return GetTag(reader.Name);
        }

        internal void RemoveTag(string name)
        {
            bool dirty = false;
            // Walking backwards removes every tag with that name without skipping entries.
            for (int i = handledTags.Count - 1; i >= 0; --i)
            {
                if ((handledTags[i] as XmlTag_v2).Name == name)
                {
                    handledTags.RemoveAt(i);
                    dirty = true;
                }
            }
            if (dirty)
            {
                Dirty = true;
                if (TagListChangedEvent != null)
                    TagListChangedEvent();
            }
        }

        internal void AddHandledAtt(string tagname, string attname)
        {
            // The attribute goes to every tag with that name, and Dirty is set even when the
            // attribute was already there.
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (tt.Name == tagname)
                {
                    tt.AddAttributes(new string[] { attname });
                    Dirty = true;
                }
            }
        }

        internal void Clear()
        {
            // Only handled tags are cleared; entities, groups and sample files are kept.
            if (handledTags.Count == 0)
                return;
            Dirty = true;
            handledTags.Clear();
            if (TagListChangedEvent != null)
                TagListChangedEvent();
        }

        internal void RemoveAttribute(string tagname, string attname)
        {
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (tt.Name == tagname)
                {
                    Dirty = true;
                    tt.RemoveAttribute(attname);
                }
            }
        }

        internal string[] GetSampleFilePaths(string name)
        {
            List<string> retval = new List<string>();
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.GetTagNames().Contains(name) && !retval.Contains(sf.Path))
                    retval.Add(sf.Path);
            }
            return retval.ToArray();
        }

        internal int GetTagOccurenceCount(string tagname, string filepath)
        {
            // These lookups find the sample file by exact path; an unknown path gives 0 or an
            // empty string instead of an error.
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.Path == filepath)
                    return sf.GetTagOccurenceCount(tagname);
            }
            return 0;
        }

        internal string GetTagOccurence(string tagname, string filepath, int idx)
        {
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.Path == filepath)
                    return sf.GetTagOccurence(tagname, idx);
            }
            return "";
        }

        internal int GetSameOccurenceCount(string tagname, string filepath, int idx)
        {
            foreach (SampleFile sf in sampleFiles)
            {
                if (sf.Path == filepath)
                    return sf.GetSameOccurenceCount(tagname, idx);
            }
            return 0;
        }

        internal string GetTagInfo(string tagname)
        {
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (tt.Name == tagname)
                    return tt.GetInfo();
            }
            return "";
        }

        internal string GetAttributeInfo(string tagname, string attname)
        {
            foreach (XmlTag_v2 tt in handledTags)
            {
                if (tt.Name == tagname)
                    return tt.GetInfo(attname);
            }
            return "";
        }

        public void AddSupportedEntityGroup(XmlEntityGroups e)
        {
            if (!supportedEntityGroupes.Contains(e))
            {
                Dirty = true;
                supportedEntityGroupes.Add(e);
            }
        }

        public void RemoveSupportedEntityGroup(XmlEntityGroups e)
        {
            // ArrayList.Remove drops only the first match, so the loop repeats until the count
            // stops falling. For [A, B, A], removing A goes 3 to 2, then 2 to 1 inside the loop,
            // with Dirty set, then stops. A group not in the list leaves Dirty unchanged.
            int count = supportedEntityGroupes.Count;
            supportedEntityGroupes.Remove(e);
            while (count > supportedEntityGroupes.Count)
            {
                count = supportedEntityGroupes.Count;
                supportedEntityGroupes.Remove(e);
                Dirty = true;
            }
        }

        internal void PopulateEntityListFromSampleFiles()
        {
            bool dirty = false;
            foreach (SampleFile sf in sampleFiles)
            {
                // Names already known as custom entities are taken out of each sample file's list;
                // because handledEntities grows as files are processed, a name found in two sample
                // files is added only once.
                List<string> entlist = sf.GetEntities();
                foreach (XmlEntity_v2 xtg in handledEntities)
                    if (entlist.Contains(xtg.Name))
                        entlist.Remove(xtg.Name);

                foreach (string entname in entlist)
                {
                    handledEntities.Add(new XmlEntity_v2(entname));
                    dirty = true;
                }
            }
            if (dirty)
            {
                Dirty = true;
                if (EntityListChangedEvenet != null)
                    EntityListChangedEvenet();
            }
        }

        internal List<string> GetCustomEntityNames()
        {
            List<string> retval = new List<string>();
            foreach (XmlEntity_v2 ent in handledEntities)
            {
                if (!retval.Contains(ent.Name))
                    retval.Add(ent.Name);
            }
            return retval;
        }

        internal string GetCustomEntityInformation(string name)
        {
            foreach (XmlEntity_v2 ent in handledEntities)
            {
                if (ent.Name == name)
                    return ent.GetInfo();
            }
            return "";
        }

        internal string GetCustomEntityCharacter(string name)
        {
            foreach (XmlEntity_v2 ent in handledEntities)
            {
                // A code of 0 or below gives an empty string. Codes above 0xFFFF up to 0x10FFFF
                // become a surrogate pair through char.ConvertFromUtf32, so 0x1F600 is two chars.
                // Smaller codes are cast to a single char, so 0x41 gives "A".
                if (ent.Name == name)
                    return (ent.Character <= 0) ? "" : ((ent.Character > 0xFFFF && ent.Character <= 0x10FFFF) ? char.ConvertFromUtf32(ent.Character) : ((char)ent.Character).ToString());
            }
            return "";
        }

        internal string GetCustomEntityCode(string name)
        {
            foreach (XmlEntity_v2 ent in handledEntities)
            {
                // The code is returned as decimal text, so 233 gives "233"; codes of 0 or below
                // give an empty string.
                if (ent.Name == name)
                    return (ent.Character <= 0) ? "" : ent.Character.ToString();
            }
            return "";
        }

        internal XmlEntity_v2 GetCustomEntity(string name)
        {
            foreach (XmlEntity_v2 ent in handledEntities)
            {
                if (ent.Name == name)
                    return ent;
            }
            return null;
        }

        internal void RemoveEntity(string name)
        {
            bool dirty = false;
            for (int i = handledEntities.Count - 1; i >= 0; --i)
            {
                if ((handledEntities[i] as XmlEntity_v2).Name == name)
                {
                    handledEntities.RemoveAt(i);
                    dirty = true;
                }
            }
            if (dirty)
            {
                Dirty = true;
                if (EntityListChangedEvenet != null)
                    EntityListChangedEvenet();
            }
        }

        public void AddHandledEntity(string name, EntityRepresentationType ert, int code)
        {
            // The entity is appended even when one with that name exists; name lookups such as
            // GetCustomEntity then return the earlier one.
            XmlEntity_v2 ent = new XmlEntity_v2(name);
            ent.Type = ert;
            ent.Character = code;
            handledEntities.Add(ent);

            if (EntityListChangedEvenet != null)
                EntityListChangedEvenet();
        }

        internal List<XmlEntityGroups> GetSupportedEntityGroupes()
        {
            List<XmlEntityGroups> retval = new List<XmlEntityGroups>();

            // Returns a deduplicated copy, so callers cannot change the stored group list through
            // it.
            foreach (XmlEntityGroups xeg in supportedEntityGroupes)
            {
                if (!retval.Contains(xeg))
                    retval.Add(xeg);
            }

            return retval;
        }

        internal bool CheckEntityConsistency()
        {
            // For example, two Character entities with code 160 make this return false as soon as
            // the second one is reached.
            List<int> conflictcodes = new List<int>();
            foreach (XmlEntity_v2 tmpent in handledEntities)
            {
                // Only entities of type Character can cause a clash, and only their codes are
                // recorded; so an inline-tag entity followed by a Character entity with the same
                // code does not count as a conflict.
                if (conflictcodes.Contains(tmpent.Character) && tmpent.Type == EntityRepresentationType.Character)
                    return false;
                else if (tmpent.Type == EntityRepresentationType.Character)
                    conflictcodes.Add(tmpent.Character);
            }
            return true;
        }

        internal List<XmlEntity_v2> GetInconsistentEntities()
        {
            List<XmlEntity_v2> retval = new List<XmlEntity_v2>();
            List<int> conflictcodes = new List<int>();
            List<int> encounteredcodes = new List<int>();

            // The first pass records codes that appear more than once among Character entities;
            // the second returns copies of every Character entity with such a code, the first one
            // included. For A(160), B(160), C(169) the result is copies of A and B.
            foreach (XmlEntity_v2 tmpent in handledEntities)
            {
                if (!encounteredcodes.Contains(tmpent.Character) && tmpent.Type == EntityRepresentationType.Character)
                    encounteredcodes.Add(tmpent.Character);
                else if (tmpent.Type == EntityRepresentationType.Character)//there is a conflict
                    conflictcodes.Add(tmpent.Character);
                else
                    continue;
            }

            foreach (XmlEntity_v2 tmpent in handledEntities)
            {
                if (conflictcodes.Contains(tmpent.Character) && tmpent.Type == EntityRepresentationType.Character)
                {
                    XmlEntity_v2 toadd = new XmlEntity_v2(tmpent.Name);
                    toadd.Type = tmpent.Type;
                    toadd.Character = tmpent.Character;
                    retval.Add(toadd);
                }
            }

            return retval;
        }

        /// <summary>
        /// The lists are cleared before reading from orig, so orig must not be this object.
        /// Entities, tags and sample files are deep-copied, but sample files keep only path and
        /// encoding; imported entity items and import rules are shared references. The processors
        /// are dropped, so ReadTagLists must run again before tag population uses them.
        /// </summary>
        internal void CopyData(MuLiXMLConfig orig, bool copyname)
        {
            dtdproc = null;
            xsdproc = null;

            handledEntities.Clear();
            foreach (XmlEntity_v2 xe in orig.handledEntities)
            {
                handledEntities.Add(new XmlEntity_v2(xe.Name, xe.Type, xe.Character));
            }

            handledTags.Clear();
            foreach (XmlTag_v2 xtt in orig.handledTags)
            {
                handledTags.Add(new XmlTag_v2(xtt));
            }

            if (copyname)
                name = orig.name;
            normalizeWhiteSpace = orig.normalizeWhiteSpace;
            treatNewLineAsSegmentBreak = orig.treatNewLineAsSegmentBreak;
            observeSpaceAttribute = orig.observeSpaceAttribute;
            ImportPIsAsInlineTags = orig.ImportPIsAsInlineTags;
            tryProcessingIncompFiles = orig.tryProcessingIncompFiles;

            keepCorrection = orig.keepCorrection;
            TargetImportMode = orig.TargetImportMode;

            inputEncodingKey = orig.inputEncodingKey;
            sampleDTDPath = orig.sampleDTDPath;
            sampleXSDPath = orig.sampleXSDPath;

            xsltTransform = orig.xsltTransform;

            currentTargetLanguage = orig.currentTargetLanguage;

            sampleFiles.Clear();
            foreach (SampleFile sf in orig.sampleFiles)
            {
                SampleFile ssf = new SampleFile(sf.Path, sf.EncodingKey);
                sampleFiles.Add(ssf);
            }

            supportedEntityGroupes.Clear();
            foreach (XmlEntityGroups xeg in orig.supportedEntityGroupes)
            {
                // Groups are re-added through AddSupportedEntityGroup, which removes duplicates
                // and marks the copy Dirty whenever orig has any group.
                AddSupportedEntityGroup(xeg);
            }

            iec = new ImportedEntityCollection_v2();
            foreach (ImportedEntityCollection_v2.Entity_v2 ev in orig.iec.chars)
                this.iec.chars.Add(ev);

            // EmptyOpenTags is checked for null on both sides before it is refilled in place.
            if (this.EmptyOpenTags == null)
                this.EmptyOpenTags = new List<string>();
            this.EmptyOpenTags.Clear();
            if (orig.EmptyOpenTags != null)
                this.EmptyOpenTags.AddRange(orig.EmptyOpenTags);

            this.importRules.Clear();
            this.importRules.AddRange(orig.importRules);
        }

        public void ClearImportedEntities()
        {
            // Ensures a collection exists before clearing, so this works even on a config whose
            // iec was set to null.
            if (this.iec == null)
                this.iec = new ImportedEntityCollection_v2();
            iec.chars.Clear();
        }

        public bool HasContextOrCommentSettings
        {
            get
            {
                foreach (XmlTag_v2 tt in handledTags)
                {
                    if (tt.HasContextOrCommentSettings)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Get an entity that has the given name. If the entity is not found an empty entity will be returned. This method first tries to find a custom
        /// entity with the given name, second it tries to find a standard entity that exists in one of the standard entity groups.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public XmlEntity_v2 GetEntity(string p)
        {
            // A matching custom entity is returned as a copy, so callers can change the result
            // without touching the configuration.
            foreach (XmlEntity_v2 xe in handledEntities)
            {
                if (xe.Name == p)
                    return new XmlEntity_v2(xe.Name, xe.Type, xe.Character);
            }
            // The fallback is an InlineTag entity with code -1, returned when neither the custom
            // list nor any enabled group knows the name.
            XmlEntity_v2 result = new XmlEntity_v2(p, EntityRepresentationType.InlineTag, -1);
            int code = -1;
            for (int i = 0; i < supportedEntityGroupes.Count && result.Type != EntityRepresentationType.Character; ++i)
            {
                switch ((XmlEntityGroups)supportedEntityGroupes[i])
                {
                    #region cases
                    case XmlEntityGroups.XMLPredefined:
                        {
                            code = EntityGroups.XMLPredefined.getEntity(p);
                            // This continue moves on to the next group in the for loop; the break
                            // after a hit only leaves the switch, and the loop condition then
                            // stops the search so later groups cannot overwrite the hit.
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.HTMLSymbol:
                        {
                            code = EntityGroups.HTMLSymbol.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.HTMLSpecial:
                        {
                            code = EntityGroups.HTMLSpecial.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.HTMLLatin1:
                        {
                            code = EntityGroups.HTMLLatin1.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSAAddedMathSymbols_Arrows:
                        {
                            code = EntityGroups.ISOAMSAArrows.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSBAddedMathSymbols_BinaryOperators:
                        {
                            code = EntityGroups.ISOAMSBBinaryOperators.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSCAddedMathSymbols_Delimiters:
                        {
                            code = EntityGroups.ISOAMSCDelimiters.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSNAddedMathSymbols_NegatedRelations:
                        {
                            code = EntityGroups.ISOAMSNNegatedRelations.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSOAddedMathSymbols_Ordinary:
                        {
                            code = EntityGroups.ISOAMSOOrdinary.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOAMSRAddedMathSymbols_Relations:
                        {
                            code = EntityGroups.ISOAMSRRelations.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOTECHGeneralTechnical:
                        {
                            code = EntityGroups.ISOTECH.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISOPUBPublishing:
                        {
                            code = EntityGroups.ISOPUB.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISODIADiacriticalMarcs:
                        {
                            code = EntityGroups.ISODIA.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.ISONUMNumericAndLineDrawing:
                        {
                            code = EntityGroups.ISONUM.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.MMLALIASMathMLAliases:
                        {
                            code = EntityGroups.MMLALIAS.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    case XmlEntityGroups.MMLEXTRAMathMLAdditions:
                        {
                            code = EntityGroups.MMLEXTRA.getEntity(p);
                            if (code == -1)
                                continue;
                            result.Character = code;
                            result.Type = EntityRepresentationType.Character;
                            break;
                        }
                    // A group value without a lookup case here is passed over and the search moves
                    // on.
                    default:
                        continue;
                        #endregion            
                }
            }
            return result;
        }

        internal long GetTagListUpdateMaxProgress()
        {
            long result = 0;
            // Sum of each sample file's own maximum, used as the total for the tag list update
            // progress.
            foreach (SampleFile sf in sampleFiles)
            {
                result += sf.GetTagListUpdateMaxProgress();
            }
            return result;
        }
        internal void ReadEntityLists(IMuLiXMLTaglistUpdateProcessFormController tupf)
        {
            // Builds the processors lazily in the same way as ReadTagLists, so either call makes
            // the DTD or XSD data available.
            foreach (SampleFile sf in sampleFiles)
            {
                sf.ReadEntityList(tupf); 
            }
            if (dtdproc == null)
                if (!string.IsNullOrEmpty(this.sampleDTDPath))
                    dtdproc = new DtdProcessor(sampleDTDPath);
            if (xsdproc == null)
                if (!string.IsNullOrEmpty(this.sampleXSDPath))
                    xsdproc = new XsdPreprocessor(sampleXSDPath, new string[0]);
        }

        public bool IsInlineTag(string tagname)
        {
            // A null name or an unconfigured tag counts as not inline.
            if (tagname == null)
                return false;
            XmlTag_v2 tt = GetTag(tagname);
            if (tt == null)
                return false;
            return tt.Inline;
        }

        public bool IsInlineTag(System.Xml.XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
                return false;
            return IsInlineTag(reader.Name);
        }

        public bool IsMqChInline()
        {
            XmlTag_v2 chTag = GetTag("mq:ch");
            // An mq:ch tag that is not configured counts as inline; the synthetic one in TagList
            // is not consulted here.
            return chTag == null || chTag.Inline;
        }

        public bool ContainsCustomEntity(string entName)
        {
            return GetCustomEntity(entName) != null;
        }

        public override void PruneAfterImport()
        {
            pruneTagListAfterImport();
        }

        private void pruneTagListAfterImport()
        {
            if (handledTags == null)
                return;

            // The tags are copied to a list first, because removing items from the ArrayList while
            // enumerating it would throw. A tag with no attributes passes All trivially and is
            // removed too.
            List<XmlTag_v2> orgList = new List<XmlTag_v2>(handledTags.Cast<XmlTag_v2>());

            foreach (var tag in orgList.Where(tag => tag.GetAllAttributes().All(a => !TagHelper.IsTranslatableAttribute(a))))
                handledTags.Remove(tag);
        }
    }
}
