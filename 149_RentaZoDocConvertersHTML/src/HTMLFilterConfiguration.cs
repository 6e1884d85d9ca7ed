/*
 * Holds the HTML filter's settings on top of the XML filter configuration and moves them through
 * three paths: a hand-written XML layout (LoadDataContent and SaveDataContent), member copying
 * (CopyData), and field serialization with an OnDeserialized fix-up. The HTML code-page fields
 * mirror the base input and output encoding keys, and each path brings the two pairs back in line.
 * Tag and entity lists are filled lazily: the first read of TagList or EntityList loads either the
 * stored alternative XML settings or a shared preset from an assembly resource, then copies its
 * base settings into this instance. Setting ImportType also switches the base flags for XML
 * commands and basic formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml;

namespace RentaZo.DocConverters.HTML
{
    [Serializable]
    public class HTMLFilterConfiguration : XmlFilterConfiguration_v2
    {
        /// <summary>
        /// Only V1 exists. LoadDataContent rejects any other version string, and SaveDataContent
        /// writes CurrentVersion by its member name.
        /// </summary>
        internal enum HTMLConfigurationVersions
        {
            V1
        }

        public const string Val_FilterName = "HTML Filter";
        private const string Att_Version = "version";
        private const string Att_ImportType = "importtype";

        /// <summary>
        /// The member names themselves are written to and matched from the importtype attribute, so
        /// renaming a member stops saved files from loading.
        /// </summary>
        internal enum HtmlImportType
        {
            UseLegacyHtmlFilter,
            UseXmlFilter,
        }

        internal HtmlImportType ImportType
        {
            // After every set, exactly one of the two base flags is true: UseXmlFilter enables XML
            // commands and UseLegacyHtmlFilter enables basic formatting.
            set
            {
                importType = value;
                supportsXmlCommands = (importType == HtmlImportType.UseXmlFilter);
                supportsBasicFormatings = (importType == HtmlImportType.UseLegacyHtmlFilter);
            }
            get
            {
                return importType;
            }
        }

        /// <summary>
        /// The field initializer bypasses the ImportType setter, so at construction the two support
        /// flags come from the base constructor, not from this value.
        /// </summary>
        HtmlImportType importType = HtmlImportType.UseXmlFilter;

        private const string Tag_LegacyOptions = "LegacyOptions";
        private const string Att_ShowComments = "showcomments";
        private const string Att_KeepWhiteSpaces = "keepwhitespaces";
        private const string Att_IgnoreDropDownLegacy = "ignoredropdown";
        private const string Att_ImportNbspAsTag = "importnbspastag";
        /// <summary>
        /// A boolean attribute reads as true only when it is exactly yes. Any other text, including
        /// Yes or YES, reads as false.
        /// </summary>
        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        private const string Tag_XmlBasedOptions = "XmlBasedOptions";
        /// <summary>
        /// This shares its attribute value with Att_IgnoreDropDownLegacy but sits on the
        /// XmlBasedOptions element, so the two never collide.
        /// </summary>
        private const string Att_IgnoreDropDownContentXml = "ignoredropdown";
        private const string Att_ImportNBSPAsEntity = "importnbspasentity";
        private const string Att_EnforceEmtpyTags = "enforceemptytags";
        private const string Att_TreatBRAsInline = "treatbrasinline";
        private const string Att_ImportAccessKeys = "importaccesskeys";
        private const string Att_ImportHTMLEntitiesAsChars = "importhtmlentitiesaschars";
        private const string Att_EnforceHTMLEntitiesInExport = "enforcehtmlentitiesinexport";
        private const string Att_InportCodePageKeyIfNotSpec = "importcodepageifnotspec";
        private const string Att_EnforceSelectedImportEncoding = "enforceselectedimportcdepage";
        private const string Att_UsedImportCodePage = "usedimportcodepage";
        private const string Att_ExportCodePage = "exportcodepage";
        private const string Att_BodyTagFound = "bodytagfound";
        private const string Att_TreatPreservedNewLinesAsSegmentBreak = "treatpreservednewlinesassegmentbreak";
        private const string Att_ImportPIsAsInlineTags = "importpisasinlinetags";
        private const string Att_WriteBOM = "writebom";

        private const string Tag_ExcludedTagNames = "ExcludedTagNames";
        private const string Tag_ExcludedTagName = "ExcludedTagName";
        private const string Att_Name = "name";

        private const string Tag_AlternativeXmlSettings = "AlternativeXmlSettings";

        private const string Att_InterpretPhpTextAsHtml = "interpretphptextashtml";
        private const string Tag_FunctionNames = "PhpFunctionNames";
        private const string Tag_FunctionName = "PhpFunctionName";

        private bool showHTMLComments = false;
        private bool keepWhitespaces = false;
        private bool ignoreDropDownListLegacy = false;
        private bool importNbspAsTag = false;
        private bool ignoreDropdownContentXml = false;
        private bool importNonBreakingSpaceAsEntity = true;
        private bool enforceEmptyTags = true;
        private bool treatBRAsInline = true;
        private bool importAccessKeys = true;
        private bool importHTMLEntitiesAsCharacters = true;
        private bool exportHTMLEntitiesAsEntites = false;
        private bool enforceSelectedImportCodepage = false;
        private bool bodyTagFound = false;
        /// <summary>
        /// Code pages default to UTF-8. usedImportCodePage and exportCodePageKey mirror the base
        /// inputEncodingKey and outputEncodingKey, and every load, copy and deserialize path resets
        /// one pair from the other.
        /// </summary>
        private int importCodepageKeyIfNotSpecified = Encoding.UTF8.CodePage;
        private int usedImportCodePage = Encoding.UTF8.CodePage;
        private int exportCodePageKey = Encoding.UTF8.CodePage;
        private bool importPIsAsInlineTags = false;

        /// <summary>
        /// The ExcludedTagnames setter and AddExcludedTagname keep these entries lower-cased with
        /// the invariant culture and free of duplicates.
        /// </summary>
        private List<string> excludedTagnames = new List<string>();

        private const string Att_ImportPPH = "importphp";
        private const string Att_ImportFunctionStrings = "importfunctionstrings";
        private bool importPPH = false;
        private bool importFunctionStrings = true;
        /// <summary>
        /// This default list lasts only until LoadDataContent runs, which clears it and keeps just
        /// the names found in the file, so a file without any names leaves it empty.
        /// </summary>
        private List<String> phpFunctions = 
            new List<string>(new string[] { "die", "echo", "exit", "print", "printf" });

        private bool treatPreservedNewLinesAsSegmentBreak = true;

        /// <summary>
        /// Marked optional so deserialization still succeeds when the stream lacks this field; the
        /// field then keeps the default of its type.
        /// </summary>
        [OptionalField]
        private bool interpretPhpTextAsHtml = false;

        /// <summary>
        /// This field is excluded from serialization, so a deserialized instance starts with false
        /// here and refills its tag and entity lists on the next TagList or EntityList read.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private bool presetXmlSettingsFilled = false;

        /// <summary>
        /// Raw XML filter configuration text. When it is non-empty, it replaces the embedded preset
        /// as the source for tag and entity lists.
        /// </summary>
        [OptionalField]
        private string alternativeXmlSettings = null;

        /// <summary>
        /// Shared by all instances and parsed from the assembly resource at most once per
        /// successful null check. fillXMLConfig writes into it, which is why
        /// AssurePresetXmlSettingsFilled locks it.
        /// </summary>
        static XmlFilterConfiguration_v2 presetXmlFilterConfig = null;

        public override RentaZo.DocConverterFramework.Sdk.ChainingInformation ChainingInformation
        { 
            get
            {
                return new RentaZo.DocConverterFramework.Sdk.ChainingInformation(true, true, true, false, true, false, true);
            }
        }

        public HTMLFilterConfiguration()
            : base(true, false)
        {
            // The base constructor has already run, so these lines align the base encoding keys
            // with the UTF-8 defaults of the mirror fields.
            outputEncodingKey = exportCodePageKey;
            inputEncodingKey = usedImportCodePage;
        }

        public bool ShowComments
        {
            get { return showHTMLComments; }
            set
            {
                showHTMLComments = value;
            }
        }

        /// <summary>
        /// Is false, multiple blanks will be convererted to single blanks.
        /// (This should not be done within <pre> tags by default)
        /// </summary>
        public bool KeepWhitespaces
        {
            get { return keepWhitespaces; }
            set
            {
                keepWhitespaces = value;
            }
        }

        /// <summary>
        /// Indicates, if the content of comboboxes and drop down lists are ignored (true)
        /// or translation is performed. (Legacy HTML Filter only)
        /// </summary>
        public bool IgnoreDropDownListLegacy
        {
            get { return ignoreDropDownListLegacy; }
            set
            {
                ignoreDropDownListLegacy = value;
            }
        }

        /// <summary>
        /// Indicates, if nbsp entities (code 160) are imported as tag (true) or as space (false).
        /// (Legacy HTML Filter only)
        /// </summary>
        public bool ImportNbspAsTag
        {
            get { return importNbspAsTag; }
            set { importNbspAsTag = value; }
        }

        public bool IgnoreDropDownContentXml
        {
            get { return ignoreDropdownContentXml; }
            set { ignoreDropdownContentXml = value; }
        }

        public bool ImportNonBreakingSpaceAsEntity
        {
            get { return importNonBreakingSpaceAsEntity; }
            set { importNonBreakingSpaceAsEntity = value; }
        }

        public bool EnforceEmptyTags
        {
            get { return enforceEmptyTags; }
            set { enforceEmptyTags = value; }
        }

        public bool TreatBRAsInline
        {
            get { return treatBRAsInline; }
            set
            {
                treatBRAsInline = value;
            }
        }

        public bool ImportAccessKeys
        {
            get { return importAccessKeys; }
            set { importAccessKeys = value; }
        }

        public bool ImportHTMLEntitiesAsCharacters
        {
            get { return importHTMLEntitiesAsCharacters; }
            set { importHTMLEntitiesAsCharacters = value; }
        }

        public bool ExportHTMLEntitiesAsEntities
        {
            get { return exportHTMLEntitiesAsEntites; }
            set { exportHTMLEntitiesAsEntites = value; }
        }

        public bool EnforceSelectedImportCodepage
        {
            get { return enforceSelectedImportCodepage; }
            set { enforceSelectedImportCodepage = value; }
        }

        public int ImportCodepageKeyIfNotSpecified
        {
            get { return importCodepageKeyIfNotSpecified; }
            set { importCodepageKeyIfNotSpecified = value; }
        }

        public override int InputEncodingKey
        {
            // Only the setter is overridden, so reads use the base getter. Writes update both the
            // base key and usedImportCodePage, so SaveDataContent and OnDeserialized see the same
            // value.
            set
            {
                base.InputEncodingKey = value;
                usedImportCodePage = value;
            }
        }

        public override int OutputEncodingKey
        {
            // As with InputEncodingKey, a write keeps exportCodePageKey equal to the base output
            // key.
            set
            {
                base.OutputEncodingKey = value;
                exportCodePageKey = value;
            }
        }

        public string [] ExcludedTagnames
        {
            get
            {
                // Returns a new array, so changing it does not alter the stored list.
                return excludedTagnames.ToArray();
            }

            set
            {
                // The stored list is emptied first, then refilled with lower-cased, de-duplicated
                // names. A null array or a null entry throws before or during the refill.
                excludedTagnames.Clear();
                foreach (var tagName in value)
                {
                    if (!excludedTagnames.Contains(tagName.ToLower(CultureInfo.InvariantCulture)))
                    {
                        excludedTagnames.Add(tagName.ToLower(CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for null, empty or already present names, compared after lower-casing. For
        /// example, adding DIV when div is stored returns false and changes nothing.
        /// </summary>
        public bool AddExcludedTagname(string tagname)
        {
            if (string.IsNullOrEmpty(tagname))
            {
                return false;
            }

            tagname = tagname.ToLower(CultureInfo.InvariantCulture);
            
            if (excludedTagnames.Contains(tagname))
            {
                return false;
            }
            
            excludedTagnames.Add(tagname);
            return true;
        }

        public bool BodyTagFound
        {
            get
            {
                return bodyTagFound;
            }
            set
            {
                bodyTagFound = value;
            }
        }

        public bool TreatPreservedNewLinesAsSegmentBreak 
        {
            get
            {
                return treatPreservedNewLinesAsSegmentBreak;
            }
            set
            {
                treatPreservedNewLinesAsSegmentBreak = value;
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

        public bool InterpretPhpTextAsHtml
        {
            get
            {
                return interpretPhpTextAsHtml;
            }

            set
            {
                interpretPhpTextAsHtml = value;
            }
        }

        public bool ImportPhp
        {
            get { return importPPH; }
            set { importPPH = value; }
        }
        public bool ImportFunctionStrings
        {
            get { return importFunctionStrings; }
            set 
            {
                importFunctionStrings = value; 
            }
        }

        public string [] PhpFunctions
        {
            get
            {
                return phpFunctions.ToArray();
            }

            set
            {
                // Duplicates are removed with case-sensitive comparison, and the given order is
                // kept; this setter does not sort.
                phpFunctions.Clear();
                foreach (var functionName in value)
                {
                    if (!phpFunctions.Contains(functionName))
                        phpFunctions.Add(functionName);
                }
            }
        } // funtion names
        /// <summary>
        /// Each successful add re-sorts the whole list with the default string comparer, so names
        /// added one by one end up in sorted order.
        /// </summary>
        public bool AddFunctionName(string functionName)
        {
            // empty not allowed
            if (String.IsNullOrEmpty(functionName))
                return false;

            // avoid duplicates
            if (phpFunctions.Contains(functionName))
                return false;

            phpFunctions.Add(functionName);
            phpFunctions.Sort();
            return true;
        }
        /// <summary>
        /// Matching is case-sensitive. Returns false and leaves the list unchanged when the name is
        /// absent.
        /// </summary>
        public bool RemoveFunctionName(string functionName)
        {
            if (phpFunctions.Contains(functionName))
            {
                phpFunctions.Remove(functionName);
                return true;
            }
            else
                return false;
        }

        public bool IsUserTryingToRemoveLastFunction(string functionName)
        {
            // True only when the name is present and is the single entry, so a caller can check
            // this before RemoveFunctionName would leave the list empty.
            if (phpFunctions.Contains(functionName) && phpFunctions.Count == 1)
            {
                return true;
            }
            return false;
        }

        private HTMLConfigurationVersions CurrentVersion => HTMLConfigurationVersions.V1;

        /// <summary>
        /// Reads the layout that SaveDataContent writes. A missing root, filtername, version,
        /// importtype, LegacyOptions or XmlBasedOptions throws InvalidDataException. Any other
        /// absent attribute keeps the current field value, except the PHP attributes and
        /// importpisasinlinetags, which fall back to fixed values. Code-page attributes go through
        /// int.Parse, so non-numeric text throws FormatException.
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader r = new XmlTextReader(stream))
            {
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the file.
                r.XmlResolver = null;
                r.WhitespaceHandling = WhitespaceHandling.Significant;
                if (!r.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!r.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // The filter name must match exactly, so a configuration saved by a different
                // filter is rejected here.
                if (r.Value != Val_FilterName)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!r.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                HTMLConfigurationVersions loadedVersion;
                string readValue = r.Value;

                if (readValue == "V1")
                {
                    loadedVersion = HTMLConfigurationVersions.V1;
                }
                else
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (loadedVersion)
                {
                    case HTMLConfigurationVersions.V1:
                        /*Import type*/
                        if (!r.MoveToAttribute(Att_ImportType))
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }


                        switch (r.Value)
                        {
                            case nameof(HtmlImportType.UseLegacyHtmlFilter):
                                // Assigning through the property rather than the field runs the
                                // setter, so the base support flags follow the loaded type.
                                ImportType = HtmlImportType.UseLegacyHtmlFilter;
                                break;
                            case nameof(HtmlImportType.UseXmlFilter):
                                ImportType = HtmlImportType.UseXmlFilter;
                                break;
                            default:
                                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }
                        /*Legacy options*/
                        if (!r.ReadToFollowing(Tag_LegacyOptions))
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }

                        // MoveToAttribute picks attributes of the current element by name, so
                        // attribute order within an element does not matter.
                        if (r.MoveToAttribute(Att_ShowComments))
                        {
                            showHTMLComments = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_KeepWhiteSpaces))
                        {
                            keepWhitespaces = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_IgnoreDropDownLegacy))
                        {
                            ignoreDropDownListLegacy = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_ImportNbspAsTag))
                        {
                            importNbspAsTag = (r.Value == Val_Yes);
                        }

                        /*XML Based Options*/
                        if (!r.ReadToFollowing(Tag_XmlBasedOptions))
                        {
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        }

                        if (r.MoveToAttribute(Att_IgnoreDropDownContentXml))
                        {
                            ignoreDropdownContentXml = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_ImportNBSPAsEntity))
                        {
                            importNonBreakingSpaceAsEntity = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_EnforceEmtpyTags))
                        {
                            enforceEmptyTags = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_TreatBRAsInline))
                        {
                            treatBRAsInline = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_ImportAccessKeys))
                        {
                            importAccessKeys = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_ImportHTMLEntitiesAsChars))
                        {
                            importHTMLEntitiesAsCharacters = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_EnforceHTMLEntitiesInExport))
                        {
                            exportHTMLEntitiesAsEntites = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_InportCodePageKeyIfNotSpec))
                        {
                            // Stored as-is without checking that the number is a valid code page.
                            importCodepageKeyIfNotSpecified = int.Parse(r.Value);
                        }

                        if (r.MoveToAttribute(Att_EnforceSelectedImportEncoding))
                        {
                            enforceSelectedImportCodepage = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_UsedImportCodePage))
                        {
                            // Sets the base field and its mirror together without going through
                            // the InputEncodingKey override.
                            inputEncodingKey = usedImportCodePage = int.Parse(r.Value);
                        }

                        if (r.MoveToAttribute(Att_ExportCodePage))
                        {
                            outputEncodingKey = exportCodePageKey = int.Parse(r.Value);
                        }

                        if (r.MoveToAttribute(Att_BodyTagFound))
                        {
                            bodyTagFound = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_TreatPreservedNewLinesAsSegmentBreak))
                        {
                            treatPreservedNewLinesAsSegmentBreak = (r.Value == Val_Yes);
                        }

                        // This local shadows the field. Its value is applied only through the
                        // property after the lists and alternative settings are read, and an
                        // absent attribute means false.
                        bool importPIsAsInlineTags;
                        if (r.MoveToAttribute(Att_ImportPIsAsInlineTags))
                        {
                            importPIsAsInlineTags = (r.Value == Val_Yes);
                        }
                        else
                        {
                            importPIsAsInlineTags = false;
                        }

                        if (r.MoveToAttribute(Att_WriteBOM))
                        {
                            WriteBom = (r.Value == Val_Yes);
                        }

                        if (r.MoveToAttribute(Att_InterpretPhpTextAsHtml))
                        {
                            interpretPhpTextAsHtml = (r.Value == Val_Yes);
                        }
                        else
                        {
                            // A file without the attribute loads as true, whereas a newly
                            // constructed instance starts at false.
                            interpretPhpTextAsHtml = true; // default for compatibility
                        }

                        if (r.MoveToAttribute(Att_ImportPPH))
                        {
                            importPPH = (r.Value == Val_Yes);
                        }
                        else
                        {
                            importPPH = false; // default for compatilility
                        }

                        if (r.MoveToAttribute(Att_ImportFunctionStrings))
                        {
                            importFunctionStrings = (r.Value == Val_Yes);
                        }
                        else
                        {
                            importFunctionStrings = true; // default for compatilility
                        }

                        // The return value is ignored. If the element is missing, the reader ends
                        // up past the data, r.Name no longer matches, and the list stays empty.
                        r.ReadToFollowing(Tag_FunctionNames);
                        phpFunctions.Clear();
                        // read the list of function names
                        if (r.Name == Tag_FunctionNames && !r.IsEmptyElement)
                        {
                            // The loop runs until the closing PhpFunctionNames tag. Each name goes
                            // through AddFunctionName, so empty names and duplicates are dropped
                            // and the list ends up sorted.
                            while (r.Name != Tag_FunctionNames || r.NodeType != XmlNodeType.EndElement)
                            {
                                r.Read(); // next tag
                                if (r.Name == Tag_FunctionName)
                                {
                                    if (r.MoveToAttribute(Att_Name))
                                        AddFunctionName(r.Value);
                                }

                            }
                        }

                        /*Excluded Tagnames*/
                        r.ReadToFollowing(Tag_ExcludedTagNames);
                        excludedTagnames.Clear();
                        if (r.Name == Tag_ExcludedTagNames && !r.IsEmptyElement)
                        {
                            // Same loop shape as for function names. AddExcludedTagname
                            // lower-cases each entry and drops duplicates.
                            while (r.Name != Tag_ExcludedTagNames || r.NodeType != XmlNodeType.EndElement)
                            {
                                r.Read();
                                if (r.Name == Tag_ExcludedTagName)
                                {
                                    if (r.MoveToAttribute(Att_Name))
                                    {
                                        AddExcludedTagname(r.Value);                                    
                                    }
                                }
                            }
                        }

                        /*Alternative Xml settings*/
                        r.ReadToFollowing(Tag_AlternativeXmlSettings);
                        // An empty or missing element leaves alternativeXmlSettings at whatever
                        // value it had before the load, rather than clearing it.
                        if (r.Name == Tag_AlternativeXmlSettings && !r.IsEmptyElement)
                        {
                            // Steps into the element's content. ReadContentAsString then returns
                            // the text unescaped, which undoes the escaping that WriteString
                            // applied on save.
                            r.Read();
                            alternativeXmlSettings = r.ReadContentAsString().Trim();
                        }
                        // Applied last so that nothing read earlier in the method can overwrite
                        // it.
                        this.ImportPIsAsInlineTags = importPIsAsInlineTags;

                        break;
                }
            }
        }

        /// <summary>
        /// Writes every option, even at its default value, so a reload restores all of them
        /// exactly, apart from the fallback rules in LoadDataContent.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream preStream = new NonClosingStream(stream))
            using (XmlTextWriter w = new XmlTextWriter(preStream, Encoding.UTF8))
            {
                w.Formatting = Formatting.Indented;
                w.WriteStartElement("RentaZoFilterConfiguration");
                w.WriteAttributeString("filtername", Val_FilterName);
                w.WriteAttributeString(Att_Version, CurrentVersion.ToString());
                w.WriteAttributeString(Att_ImportType, importType.ToString());
                /*Legacy Options*/
                w.WriteStartElement(Tag_LegacyOptions);
                w.WriteAttributeString(Att_ShowComments, showHTMLComments ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_IgnoreDropDownLegacy, ignoreDropDownListLegacy ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_KeepWhiteSpaces, keepWhitespaces ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportNbspAsTag, importNbspAsTag ? Val_Yes : Val_No);
                w.WriteEndElement();

                /*Xml Based Options*/
                w.WriteStartElement(Tag_XmlBasedOptions);
                w.WriteAttributeString(Att_IgnoreDropDownContentXml, ignoreDropdownContentXml ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportNBSPAsEntity, importNonBreakingSpaceAsEntity ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_EnforceEmtpyTags, enforceEmptyTags ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_TreatBRAsInline, treatBRAsInline ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportAccessKeys, importAccessKeys ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportHTMLEntitiesAsChars, importHTMLEntitiesAsCharacters ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_EnforceHTMLEntitiesInExport, exportHTMLEntitiesAsEntites ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_InportCodePageKeyIfNotSpec, importCodepageKeyIfNotSpecified.ToString());
                w.WriteAttributeString(Att_EnforceSelectedImportEncoding, enforceSelectedImportCodepage ? Val_Yes : Val_No);
                // Writes the base keys rather than the mirror fields; every setter and load path
                // keeps the two equal.
                w.WriteAttributeString(Att_UsedImportCodePage, inputEncodingKey.ToString());
                w.WriteAttributeString(Att_ExportCodePage, outputEncodingKey.ToString());
                w.WriteAttributeString(Att_BodyTagFound, bodyTagFound ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_TreatPreservedNewLinesAsSegmentBreak, treatPreservedNewLinesAsSegmentBreak ? Val_Yes : Val_No);
                // Goes through the properties rather than the fields, so any override of these
                // getters decides what is stored.
                w.WriteAttributeString(Att_ImportPIsAsInlineTags, ImportPIsAsInlineTags ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_WriteBOM, WriteBom ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_InterpretPhpTextAsHtml, InterpretPhpTextAsHtml ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportPPH, ImportPhp ? Val_Yes : Val_No);
                w.WriteAttributeString(Att_ImportFunctionStrings, ImportFunctionStrings ? Val_Yes : Val_No);
                /*Function allow list*/
                w.WriteStartElement(Tag_FunctionNames);
                foreach (var funcName in phpFunctions)
                {
                    w.WriteStartElement(Tag_FunctionName);
                    w.WriteAttributeString(Att_Name, funcName);
                    w.WriteEndElement();
                }
                // Forces a separate end tag even when the list is empty. The loader's
                // IsEmptyElement check accepts both forms.
                w.WriteFullEndElement();
                /*Excluded Tagnames*/
                w.WriteStartElement(Tag_ExcludedTagNames);
                foreach (var tagName in excludedTagnames)
                {
                    w.WriteStartElement(Tag_ExcludedTagName);
                    w.WriteAttributeString(Att_Name, tagName);
                    w.WriteEndElement();
                }
                w.WriteFullEndElement();
                /*Alternative XML settings*/
                w.WriteStartElement(Tag_AlternativeXmlSettings);
                if (!string.IsNullOrEmpty(alternativeXmlSettings))
                {
                    w.WriteString(alternativeXmlSettings);
                }
                w.WriteFullEndElement();

                // Closes XmlBasedOptions; the following line then closes the root element.
                w.WriteEndElement();

                w.WriteFullEndElement();
            }
        }
        
        /// <summary>
        /// Copying onto itself does nothing. From a configuration of another type, only the base
        /// settings are copied and every HTML field keeps its value. From another
        /// HTMLFilterConfiguration, every HTML field, the contents of both lists and the
        /// preset-filled flag are copied.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            if (config == this)
            {
                return;
            }

            base.CopyData(config);
            // Re-running the setter with the current value makes the two base support flags match
            // importType again after the base copy.
            ImportType = ImportType;

            if (!(config is HTMLFilterConfiguration))
            {
                return;
            }

            HTMLFilterConfiguration hconfig = config as HTMLFilterConfiguration;
            /*HTML Specific Configuration*/
            enforceEmptyTags = hconfig.enforceEmptyTags;
            treatBRAsInline = hconfig.treatBRAsInline;
            exportCodePageKey = hconfig.exportCodePageKey;
            // Copies the base key together with its mirror, so the pair stays in line.
            outputEncodingKey = hconfig.outputEncodingKey;
            exportHTMLEntitiesAsEntites = hconfig.exportHTMLEntitiesAsEntites;
            ignoreDropdownContentXml = hconfig.ignoreDropdownContentXml;
            ignoreDropDownListLegacy = hconfig.ignoreDropDownListLegacy;
            importAccessKeys = hconfig.importAccessKeys;
            importCodepageKeyIfNotSpecified = hconfig.importCodepageKeyIfNotSpecified;
            usedImportCodePage = hconfig.usedImportCodePage;
            enforceSelectedImportCodepage = hconfig.enforceSelectedImportCodepage;
            importHTMLEntitiesAsCharacters = hconfig.importHTMLEntitiesAsCharacters;
            importNbspAsTag = hconfig.importNbspAsTag;
            importNonBreakingSpaceAsEntity = hconfig.importNonBreakingSpaceAsEntity;
            ImportType = hconfig.ImportType;
            keepWhitespaces = hconfig.keepWhitespaces;
            showHTMLComments = hconfig.showHTMLComments;
            bodyTagFound = hconfig.bodyTagFound;
            treatPreservedNewLinesAsSegmentBreak = hconfig.treatPreservedNewLinesAsSegmentBreak;
            importPIsAsInlineTags = hconfig.importPIsAsInlineTags;
            WriteBom = hconfig.WriteBom;            
            interpretPhpTextAsHtml = hconfig.interpretPhpTextAsHtml;
            /*HTML as PHP plugin*/
            importPPH = hconfig.importPPH;
            importFunctionStrings = hconfig.importFunctionStrings;
            phpFunctions.Clear();
            // The source's entries are copied into this instance's own list, so later changes to
            // one list do not affect the other.
            phpFunctions.AddRange(hconfig.phpFunctions);
            /*Excluded tag names*/
            excludedTagnames.Clear();
            excludedTagnames.AddRange(hconfig.excludedTagnames);
            /*Alterantive Xml settings*/
            alternativeXmlSettings = hconfig.alternativeXmlSettings;
            // Copying this flag means that when the source's lists were already filled, this
            // instance does not reload them on its next TagList or EntityList read.
            presetXmlSettingsFilled = hconfig.presetXmlSettingsFilled;
        }

        public override bool TreatOpenTagAsEmpty(string tagname)
        {
            // Lookup is case-insensitive through invariant lower-casing; a null tag name throws.
            return EmptyOpenTags.Contains(tagname.ToLower(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// used for the raw HTML format
        /// </summary>
        internal void ClearPreservedNewLineHandlingForAllTags()
        {
            // Turns off segment breaking at preserved new lines for every tag in the base
            // handledTags list.
            foreach (XmlTag_v2 tag in handledTags)
            {
                tag.BreakSegmentAtNewLineIfTagIsWsPreserve = false;
            }
        }

        public void AssurePresetXmlSettingsFilled()
        {
            // Runs its work at most once per instance until presetXmlSettingsFilled is reset,
            // which happens on deserialization or by copying from a source whose flag is false.
            if (presetXmlSettingsFilled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(alternativeXmlSettings))
            {
                // The alternative text is parsed into a new configuration that only this call
                // uses, so no lock is needed on this branch.
                XmlFilterConfiguration_v2 xmlFilterConfig = new XmlFilterConfiguration_v2();
                using (MemoryStream ms = new MemoryStream(
                    Encoding.UTF8.GetBytes(alternativeXmlSettings)))
                {
                    xmlFilterConfig.LoadDataContent(ms);
                }
                fillXMLConfig(xmlFilterConfig);
            }
            else 
            {
                // The preset resource is parsed on first need and then reused by every instance
                // without alternative settings.
                if (presetXmlFilterConfig == null)
                {
                    XmlFilterConfiguration_v2 xmlFilterConfig = new XmlFilterConfiguration_v2();
                    using (Stream presetData = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.HTML.xmlfilterconfig.xml"))
                    {
                        xmlFilterConfig.LoadDataContent(presetData);
                    }
                    presetXmlFilterConfig = xmlFilterConfig;
                }
                // fillXMLConfig writes this instance's values into the shared preset before
                // copying from it. The lock stops two instances from interleaving those writes and
                // the copy.
                lock (presetXmlFilterConfig)
                {
                    fillXMLConfig(presetXmlFilterConfig);
                }
            }
        }

        public override object EntityList
        {
            get
            {
                // Fills the lists lazily before handing back the base value; TagList below does
                // the same.
                AssurePresetXmlSettingsFilled();
                return base.EntityList;
            }
        }

        public override object TagList
        {
            get
            {
                AssurePresetXmlSettingsFilled();
                return base.TagList;
            }
        }

        public override bool UseRawHTMLModeInPreview
        {
            get
            {
                // Always true, whatever the settings.
                return true;
            }
        }

        private void fillXMLConfig(XmlFilterConfiguration_v2 xmlFilterConfig)
        {
            // These three values are pushed into the source first, so the copy back through
            // CopyData does not replace them with the source's own values.
            xmlFilterConfig.ImportPIsAsInlineTags = ImportPIsAsInlineTags;
            xmlFilterConfig.HasProcessingInstructionAttributes = this.HasProcessingInstructionAttributes;
            xmlFilterConfig.WriteBom = WriteBom;
            // The source is not an HTMLFilterConfiguration, so only base settings are copied in.
            // The next two lines then restore the base encoding keys from this filter's mirror
            // fields, whatever the copy set them to.
            CopyData(xmlFilterConfig);
            outputEncodingKey = exportCodePageKey;
            inputEncodingKey = usedImportCodePage;
            presetXmlSettingsFilled = true;
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {            
            // After deserialization, the mirror fields win whenever they differ from the base
            // keys, and the base keys are reset from them.
            if (outputEncodingKey != exportCodePageKey)
            {
                outputEncodingKey = exportCodePageKey;
            }

            if (inputEncodingKey != usedImportCodePage)
            {
                inputEncodingKey = usedImportCodePage;
            }
        }
    }
}
