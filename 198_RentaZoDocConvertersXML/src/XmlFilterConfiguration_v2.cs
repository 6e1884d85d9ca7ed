/*
 * Holds the settings of an XML document filter and writes them to and reads them from a stream.
 * The settings cover sample files, a DTD or XSD sample, handled tags and attributes, supported
 * entity groups, custom entities, encoding options and an optional XSLT preview stylesheet. Sample
 * files and the cached DTD and XSD processors feed tag, attribute and entity discovery, and the
 * results land in the handled tag and entity lists that the lookup members then read. The
 * stylesheet is kept as the bytes of a zipped folder, built by SetXsltTransform and unpacked again
 * by GetXslCompiledTransform. SaveDataContent writes elements in a fixed order that
 * LoadDataContent reads back one after another, so the two must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Serialized both by binary serialization and by its own XML format in SaveDataContent and
    /// LoadDataContent; the XmlInclude attributes let XmlSerializer recognise the listed types when
    /// it meets them as object values.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(XmlTag_v2))]
    [XmlInclude(typeof(XmlEntity_v2))]
    [XmlInclude(typeof(SampleFile))]
	public class XmlFilterConfiguration_v2 : DocumentConverterConfigurationBase
	{
        /// <summary>
        /// Reads the shared file system abstraction on every use; as a property it adds nothing to
        /// the serialized state.
        /// </summary>
        private IFileSystem fileSystem => DocConverterFileSystem.Default;
        public override string AdditionalResourceInfoProperty => DtdNameOrNsUri;
        
        public override List<string[]> AdditionalResourceInfoPropertyExtensions
        {
            get
            {
                // No root tag name gives null rather than an empty list; otherwise the result is
                // one entry holding a one-element array, so RootTagName "book" gives [["book"]].
                if (RootTagName == null || RootTagName == "") return null;
                var rtn = new List<string[]>();
                rtn.Add(new[] { RootTagName });
                return rtn;
            }
        }

        public override ChainingInformation ChainingInformation
        {
            // A new object is built on every read, with the seven flags passed straight to
            // ChainingInformation.
            get { return new ChainingInformation(true, true, true, false, true, false, true); }
        }

        /// <summary>
        /// Names of the synthetic inline tags and attributes that TagList appends after the handled
        /// tags; EntityTagName and its attribute are also reported by GetInlineTagsInfo.
        /// </summary>
        public const string EntityTagName = "mq:ch";
		public const string EntityAttributeName = "val";
        public const string InlineNonTransTagName = "mq:nt";
        public const string InlineNonTransAttributeName = "val";
		public const string CommentTagName = "mq:cmt";
		public const string CommentTranslatableValueAttribute = "val";
		public const string CommentPreviewValueAttribute = "prv";
		public const string CommentCatalogIdAttribute = "id";
		public const string ProcessingInstructionTagName = "mq:pi";
		public const string ProcessinInstructionAttributeName = "instruction";
        internal const string PINameAttribute = "name";
        internal const string PIValueAttribute = "value";

        public enum ConfigImportResult { Success, UsedName, IncorrectFile, SuccessMigration }
		private string name;
		/// <summary>
		/// Holds SampleFile objects only, since every loop casts its items to SampleFile;
		/// AddSampleFile keeps the paths unique.
		/// </summary>
		private readonly ArrayList sampleFiles = new ArrayList();
		/// <summary>
		/// Through the properties at most one of the DTD and XSD sample paths is set, because each
		/// setter clears the other.
		/// </summary>
		private string sampleDTDPath;
		private string sampleXSDPath;
		/// <summary>
		/// Full path of the stylesheet as given to SetXsltTransform; GetXslCompiledTransform
		/// combines it with xsltTransformSubdirNr to find the same file inside the unpacked zip.
		/// </summary>
		private string xsltTransformPath = string.Empty;
        private XmlType xmlType;

        /// <summary>
        /// Cache built from the sample DTD path by ReadTagLists or ReadEntityLists; it is not
        /// serialized, and the path setters and CopyData drop it so that it gets rebuilt.
        /// </summary>
        [NonSerialized]
		private DtdProcessor dtdproc;
        [NonSerialized]
        private XsdPreprocessor xsdproc;
        /// <summary>
        /// Zip bytes of the folder holding the stylesheet and its referenced files; null means no
        /// stylesheet is set.
        /// </summary>
        private byte[] xsltTransform;
        /// <summary>
        /// Number of directory levels between the stylesheet's own folder and the packed root; 0
        /// means the stylesheet sits directly in the root.
        /// </summary>
        private int xsltTransformSubdirNr;
        private bool logWarnings;
        /// <summary>
        /// Returned by SetXsltTransform: True after storing or clearing the stylesheet, False when
        /// compiling it throws an XsltException.
        /// </summary>
        public enum xsltSettingResult
        {
            True = 1,
            False = 2,
            Cancel = 3
        }

        public XmlType XmlType
        {
            get { return xmlType; }
            set { xmlType = value; }
        }

        internal Dictionary<string, List<string>> XsdNamespaces
        {
            get
            {
                // Built afresh on every read; with no XSD processor loaded, for example right
                // after deserialization and before ReadTagLists, the dictionary stays empty.
                var namespaces = new Dictionary<string, List<string>>();
                if (xsdproc == null) return namespaces;
                xsdproc.FillNamespaceAbbrevs(namespaces);
                return namespaces;
            }
        }

        /// <summary>
        /// Writes the stored zip bytes to pack.zip in the target folder, unpacks them there and
        /// deletes the zip, leaving the stylesheet tree. It needs xsltTransform to be set and the
        /// folder to exist.
        /// </summary>
        internal void ExtractXslResources(string tmpExtractPath)
        {
            var tmpFile = Path.Combine(tmpExtractPath, "pack.zip");
            using (var outstream = fileSystem.File.Create(tmpFile))
            using (var br = new BinaryWriter(outstream))
            {
                br.Write(xsltTransform);
            }
            ZipIOHelper.ExtractFile(tmpFile, tmpExtractPath);
            IOHelper.DeleteFileRetry(tmpFile);
        }
        /// <summary>
        /// Unpacks the stored stylesheet into extractPath, compiles it and reports through
        /// isHtmlResult whether it produces HTML. With no stylesheet it returns null and true; on
        /// any failure it logs and returns null. basePathForXsltRelativeUris serves relative URIs
        /// that have no base of their own.
        /// </summary>
        internal XslCompiledTransform GetXslCompiledTransform(out bool isHtmlResult, string extractPath, string basePathForXsltRelativeUris)
        {
            if (xsltTransform == null)
            {
                isHtmlResult = true;
                return null;
            }
            if (!fileSystem.Directory.Exists(extractPath)) fileSystem.Directory.CreateDirectory(extractPath);
            // Set to true before the try, so a failure inside it leaves the caller with the same
            // value as the no-stylesheet case.
            isHtmlResult = true;
            // get the stylesheet
            try
            {
                ExtractXslResources(extractPath);

                // get full path
                // first: remove parts from full path specified by subdir nr
                var xsltsubdir = fileSystem.Directory.GetParent(xsltTransformPath).FullName;
                // Example: path C:\a\b\x\main.xsl with subdir number 2 starts at C:\a\b\x and
                // climbs to C:\a\b, then C:\a. Removing C:\a leaves \b\x\main.xsl, and stripping
                // leading separators gives b\x\main.xsl. That is the path relative to parentDir
                // that SetXsltTransform packed, and it is looked up under extractPath.
                for (var i = 0; i < xsltTransformSubdirNr; i++) xsltsubdir = fileSystem.Directory.GetParent(xsltsubdir).FullName;

                // second: rest of full path should match
                var xsltfiledir = xsltTransformPath.Replace(xsltsubdir, "");
                while (xsltfiledir.StartsWith(Path.DirectorySeparatorChar.ToString())) xsltfiledir = xsltfiledir.Remove(0, 1);

                // the result must be a relative path
                var path = Path.Combine(extractPath, xsltfiledir);

                // load the stylesheet
                var settings = new XmlReaderSettings { CheckCharacters = false, DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                // The stylesheet path serves as the reader's base URI, so relative includes and
                // imports inside it resolve against its folder in the unpacked tree.
                // CheckCharacters is off, and DTD parsing with a null resolver accepts an inline
                // DTD without fetching external ones.
                var basepath = path;
                using (var sr = new StreamReader(fileSystem.File.OpenRead(path)))
                using (var xmlReader = XmlReader.Create(sr, settings, basepath))
                {
                    var transform = new XslCompiledTransform();
                    // The document() function is enabled and embedded script blocks are disabled.
                    var xsltSettings = new XsltSettings(true, false);
                    // Includes and imports read through the base path resolver, which only steps
                    // in for URIs that arrive without a base URI.
                    transform.Load(xmlReader, xsltSettings, new XmslUrlResolverWithBasePath(basePathForXsltRelativeUris));
                    xmlReader.Close();
                    sr.Close();
                    // An explicit html output method counts as HTML; xml and text output methods
                    // give false; auto-detect is decided by scanning the stylesheet below.
                    if(transform.OutputSettings.OutputMethod == System.Xml.XmlOutputMethod.Html) isHtmlResult = true;
                    else if (transform.OutputSettings.OutputMethod == System.Xml.XmlOutputMethod.AutoDetect)
                    {
                        // For auto-detect the stylesheet file is read a second time to find the
                        // first element outside the XSLT namespace. An element named html in any
                        // case gives true; any other element, or non-blank text before such an
                        // element, gives false.
                        using (var fsr = fileSystem.File.OpenRead(path))
                        using (var innerReader = XmlReader.Create(fsr))
                        {
                            while (!innerReader.EOF)
                            {
                                innerReader.Read();
                                if (innerReader.NodeType == XmlNodeType.Element)
                                {
                                    if (innerReader.Name.ToLowerInvariant() == "html") isHtmlResult = true;
                                    else if (innerReader.NamespaceURI == "http://www.w3.org/1999/XSL/Transform") continue; // go deeper to find the first real element node that is not hmtl
                                    else isHtmlResult = false;
                                    break;
                                }
                                else if (innerReader.NodeType == XmlNodeType.Text && !string.IsNullOrEmpty(innerReader.Value.Trim()))
                                {
                                    isHtmlResult = false; // non empty text node before finding an element means it's not html
                                    break;
                                }
                            }
                            // EOF is only true here when the scan never broke out, so no element
                            // or text settled the question, and that counts as not HTML.
                            if (innerReader.EOF) isHtmlResult = false;
                        }
                    }
                    else isHtmlResult = false;
                    return transform;
                }
            }
            catch (Exception e)
            {
                // the transformation, if any, will be disabled.
                var msg = "XML preview creation failed due to XSLT transformation exception.";
                // The exception is logged and swallowed, so callers get null and carry on without
                // a preview transform.
                Logger.WriteError(msg, e);
                return null;
            }
        }
        
		/// <summary>
		/// Runs before binary serialization and clears all three event subscriber lists, so the
		/// handlers' targets are not pulled into the serialized graph. The live object loses its
		/// subscribers too, and they must attach again.
		/// </summary>
		[OnSerializing]
		public void RemoveEventHandlersBeforeSerialization(StreamingContext sc)
		{
			SampleFileListChangedEvent = null;
			TagListChangedEvent = null;
			EntityListChangedEvenet = null;
		}

        [DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
        public string XsltTransformPath { get { return xsltTransformPath; } }

        /// <summary>
        /// Number of levels up the directory tree is stored in value (zero if value has the same directory as given parameter of 'FilterConfiguration.SetXsltTransform')
        /// </summary>
        public int XsltTransformSubdirNr { get { return xsltTransformSubdirNr; } }
        public bool HasXslt { get { return xsltTransform != null; } }

        /// <summary>
        /// True when there is no stylesheet, when it cannot be compiled, or when
        /// GetXslCompiledTransform judges its output to be HTML. False only for a stylesheet that
        /// compiles and produces non-HTML output. Every read unpacks and compiles the stylesheet in
        /// a scoped temporary folder.
        /// </summary>
        public bool HasSupportedXslt
        {
            get
            {
                if (xsltTransform == null) return true;
                bool isHtmlResult;
                string extractPath;
                using (TempPathHelper.GetTempFolderForScope(out extractPath))
                {
                    var xct = GetXslCompiledTransform(out isHtmlResult, extractPath, null);
                    if (xct == null) return true; // in case of error in XSLT it was not BMP related, cause GetXslCompiledTransform does not supress BMP char exceptions.
                }
                return isHtmlResult;
            }
        }
        /// <summary>
        /// Marked optional so binary data saved without it still loads; binary deserialization runs
        /// no field initializers, so such data leaves it null rather than empty.
        /// </summary>
        [OptionalField]
        private string finalTransformationLocation = "";
        [DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
        public string FinalTransformationLocation { get { return finalTransformationLocation; } }
        /// <summary>
        /// Copies the referenced files into a temporary xslt folder, keeping their paths relative
        /// to parentDir, and checks that the stylesheet compiles. It then stores that folder as zip
        /// bytes, together with the original path and the stylesheet's depth below parentDir. An
        /// empty path clears every stylesheet field and returns True. parentDir must be a leading
        /// part of filepath and of every referenced file, and must end with a directory separator.
        /// </summary>
        public xsltSettingResult SetXsltTransform(string filepath, string[] referencedFiles, string parentDir, string finalTransformationLocation, ref string errMsg)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                xsltTransformPath = string.Empty;
                xsltTransformSubdirNr = 0;
                xsltTransform = null;
                return xsltSettingResult.True;
            }
            // Stored before the stylesheet is checked, so it keeps the new value even when False
            // is returned.
            this.finalTransformationLocation = finalTransformationLocation;
            string outputdir;
            using (TempPathHelper.GetTempFolderForScope(out outputdir))
            {
                if (!fileSystem.Directory.Exists(outputdir))
                    fileSystem.Directory.CreateDirectory(outputdir); // create it at this level because the transformation may be chained
                var transformersdir = Path.Combine(outputdir, "xslt");
                if (!fileSystem.Directory.Exists(transformersdir))
                    fileSystem.Directory.CreateDirectory(transformersdir);
                // save the referenced files as well
                foreach (var reff in referencedFiles)
                {
                    // Example: with parentDir C:\a\, the file C:\a\inc\common.xsl is copied to
                    // xslt\inc\common.xsl, so the same tree is rebuilt under the temporary folder.
                    var targetpath = Path.Combine(transformersdir, reff.Remove(0, parentDir.Length));
                    if (!fileSystem.Directory.Exists(Path.GetDirectoryName(targetpath)))
                        fileSystem.Directory.CreateDirectory(Path.GetDirectoryName(targetpath));
                    // File.Copy is called without overwrite, so a path listed twice in
                    // referencedFiles throws an IOException.
                    fileSystem.File.Copy(reff, targetpath);
                    // Read-only flags carried over from the source are cleared so the copies in
                    // the temporary folder can be packed and deleted.
                    CheckIfReadOnly(targetpath);
                }

                // filepath itself is not copied by this method, only opened from the xslt folder,
                // so it must also appear in referencedFiles.
                var finalpathname = Path.Combine(transformersdir, filepath.Remove(0, parentDir.Length));
                CheckIfReadOnly(finalpathname);

                // load the stylesheet
                var settings = new XmlReaderSettings { CheckCharacters = false, DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                var basepath = finalpathname;
                using (var sr = new StreamReader(fileSystem.File.OpenRead(finalpathname)))
                using (var xmlReader = XmlReader.Create(sr, settings, basepath))
                {
                    var transform = new XslCompiledTransform();
                    try
                    {
                        // Load only proves that the stylesheet compiles; this transform is
                        // dropped, and GetXslCompiledTransform compiles again from the zip.
                        transform.Load(xmlReader);
                        xsltTransformPath = filepath;
                        filepath = fileSystem.Directory.GetParent(filepath).FullName;
                        xsltTransformSubdirNr = 0;
                        // Example: with parentDir C:\a\ and filepath C:\a\b\x\main.xsl, the loop
                        // starts at C:\a\b\x, climbs to C:\a\b (count 1) and to C:\a (count 2).
                        // There C:\a\ equals parentDir and the loop stops at 2. The comparison is
                        // exact and case-sensitive, so parentDir must match the form that
                        // GetParent returns.
                        while ((filepath[filepath.Length - 1] == Path.DirectorySeparatorChar ? filepath : filepath + Path.DirectorySeparatorChar) != parentDir)
                        {
                            filepath = fileSystem.Directory.GetParent(filepath).FullName;
                            xsltTransformSubdirNr++;
                        }

                        // construct the resulting zip file from the directory the transformer was located at
                        var tmpzip = Path.Combine(outputdir, "pack.zip");
                        // Packs the whole xslt folder, not only the stylesheet, so its imports and
                        // includes travel inside the stored bytes.
                        ZipIOHelper.CompressDirectory(transformersdir, tmpzip, null, null, true, false);
                        xsltTransform = fileSystem.File.ReadAllBytes(tmpzip);
                        xmlReader.Close();
                        sr.Close();
                        try
                        {
                            // Failures while deleting the temporary folder are ignored, because
                            // the zip bytes are already in memory.
                            if (fileSystem.Directory.Exists(outputdir))
                                fileSystem.Directory.Delete(outputdir, true);
                        }
                        catch { }
                        return xsltSettingResult.True;
                    }
                    catch (XsltException e)
                    {
                        // Only XSLT compile errors become False with their message; any other
                        // exception, for example from a missing file, reaches the caller.
                        errMsg = e.Message;
                        return xsltSettingResult.False;
                    }
                }
            }
        }
        private static void CheckIfReadOnly(string fileName)
        {
            var fileInfo = DocConverterFileSystem.Default.FileInfo.New(fileName);
            if (fileInfo.IsReadOnly)
                fileInfo.IsReadOnly = false;
        }

        /// <summary>
        /// Handled tags as XmlTag_v2 items. Both AddHandledTag overloads and
        /// PopulateHandledTagsFromSampleFiles skip names already present; LoadDataContent appends
        /// loaded tags without that check.
        /// </summary>
        protected ArrayList handledTags = new ArrayList();
		/// <summary>
		/// XmlEntityGroupes values in insertion order; the order decides which group answers in the
		/// two entity group lookups.
		/// </summary>
		private readonly ArrayList supportedEntityGroupes = new ArrayList();
		/// <summary>
		/// Custom entities as XmlEntity_v2 items; GetEntity and the custom entity lookups search
		/// this list before any supported group.
		/// </summary>
		private readonly ArrayList handledEntities = new ArrayList();
		private ImportedEntityCollection_v2 iec = new ImportedEntityCollection_v2();
        /// <summary>
        /// Matched by TreatOpenTagAsEmpty against a lowercased query, so an entry only matches when
        /// it is stored in lower case.
        /// </summary>
        protected List<string> EmptyOpenTags = new List<string>();
        public ImportedEntityCollection_v2 ImportedEntities => iec;
        public bool HasProcessingInstructionAttributes { get { return hasProcessingInstructionAttributes; } set { hasProcessingInstructionAttributes = value; } }

		protected bool importComments;
		[OptionalField]
		protected CommentHandlingTypes commentHandling;
		private bool detectEncoding = true;
		/// <summary>
		/// An output key of -1 means use the input encoding. By default input uses the UTF-8 code
		/// page, 65001, and output is -1, so RealOutputEncodingKey yields 65001.
		/// </summary>
		public const int SameAsOriginalEncodingKey = -1;
		protected int inputEncodingKey = Encoding.UTF8.CodePage;
		protected int outputEncodingKey = SameAsOriginalEncodingKey;
		private bool writeBom = true;
        private bool treatNewLineAsSegmentBreak = false;
        private bool importPIsAsInlineTags = false;
        private bool restoreCustomEntities;
		private string dtdNameOrNsUri;
        [OptionalField]
        private string rootTagName;
		private bool normalizeWhiteSpace = true;
        /// <summary>
        /// The members of this class only ever set it to true; callers clear it through the Dirty
        /// property. It is neither written by SaveDataContent nor copied by CopyData.
        /// </summary>
        private bool dirty;
		[OptionalField]
		private bool changeLangAtExport = true;
		private bool observeSpaceAttribute = true;
        private bool hasProcessingInstructionAttributes;

        [OptionalField]
		private bool saveNumericalCharacterReferencesAsEntities = true;

        [OptionalField]
        private int? previewWpm;

        [OptionalField]
        private int? previewCps;
        [OptionalField]
        private int? previewLineLengthLimit;

        // xml version constants
        private const string Val_Yes = "yes";
        /// <summary>
        /// Booleans are saved as yes and no. On load any value other than yes reads as false,
        /// except isdtd, where only no selects the XSD path.
        /// </summary>
        private const string Val_No = "no";
        // node names for "v1" configuration
        private const string Tag_SampleFileList = "SampleFileList";
        private const string Att_Name = "name";
        private const string Att_Version = "version";
        private const string Tag_SampleDTDPath = "SampleDTDPath";
        private const string Att_Value = "value";
        private const string Att_IsDTD = "isdtd";
        private const string Tag_GeneralOptions = "GeneralOptions";
        private const string Att_LogWarnings = "logwarnings";
        private const string Att_ImportComments = "importcomments";
        private const string Att_CommentHandling = "commenthandling";
        private const string Att_DetectEncoding = "detectencoding";
        private const string Att_InputEncodingKey = "inputencodingkey";
        private const string Att_OutputEncodingKey = "outputencodingkey";
        private const string Att_NormalizeWS = "normalizews";
		private const string Att_ObserveXmlSpaceAttribute = "observexmlspace";
        private const string Att_RestoreEntities = "restoreentities";
        private const string Att_SaveNumericalCharacterReferencesAsEntities = "savenumericcharreferences";
        private const string Att_AssocDTD = "assocdtd";
        private const string Att_RootTagName = "roottagname";
        private const string Att_TreatNewLinesAsSegmentBreak = "treatnewlinesassegmentbreak";
        private const string Att_ImportPIsAsInlineTags = "importpisasinlinetags";
        /// <summary>
        /// Unlike its neighbours this attribute name is mixed case; XML names are case-sensitive,
        /// so it is written and read exactly in this form.
        /// </summary>
        private const string Att_ChangeLangAtExport = "ChangeLangAtExport";
        private const string Att_HasProcessingInstructionAttributes = "hasprocessinginstructionattributes";
        private const string Att_WriteBOM = "writebom";
        private const string Att_XmlType = "xmltype";
        private const string Tag_HandledTags = "HandledTags";
        private const string Tag_EntityGroupes = "EntityGroupes";
        private const string Tag_EntityGroupe = "EntityGroupe";
        private const string Tag_CustomEntities = "CustomEntities";
        private const string Tag_XsltData = "XsltData";
        private const string Att_OrigXsltFilePath = "originalfilepath";
        private const string Att_OrigXsltFileSubdirNr = "originalfilesubdirnumber";
        private const string Att_FinalTransformationLocation = "finaltransformationlocation";
		private const string Tag_EmptyOpenTags = "EmptyOpenTags";
		private const string Tag_EmptyOpenTag = "EmptyOpenTag";
		private const string Att_EmptyOpenTagName = "name";
        /// <summary>
        /// Written as the filtername attribute and required verbatim by LoadDataContent, which
        /// rejects data carrying any other value.
        /// </summary>
        public const string Val_FilterName = "XML Filter";
        private const string Att_PreviewWpm = "PreviewWpm";
        private const string Att_PreviewCps = "PreviewCps";
        private const string Att_PreviewLineLengthLimit = "PreviewLineLengthLimit";

        public XmlFilterConfiguration_v2() : this(true, false)
        {
        }
        public XmlFilterConfiguration_v2(bool xmlc, bool basicf)
            : base(xmlc, basicf, false)
        {
            // Every new configuration starts with the XML predefined entity group; because that
            // goes through AddSupportedEntityGroup, a fresh instance is already dirty.
            AddSupportedEntityGroup(XmlEntityGroupes.XMLPredefined);
        }
		public event SimpleEventHandler SampleFileListChangedEvent;
		public event SimpleEventHandler TagListChangedEvent;
		public event SimpleEventHandler EntityListChangedEvenet;

        /// <summary>
        /// Reports each inline handled tag with all its attributes, passing each attribute's name,
        /// required flag and whether its translatability is yes. The entity tag is then appended as
        /// required with its one attribute. Structural tags and the other synthetic tags are left
        /// out.
        /// </summary>
        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            var inlinetags = new List<TagDefinitionElement>();
            for (var i = 0; i < handledTags.Count; i++)
            {
                if (!(handledTags[i] as XmlTag_v2).Inline) continue;
                var t = handledTags[i] as XmlTag_v2;
                var attributes = new List<TagDefinitionAttribute>();
                var attnames = t.GetAttributeNames();
                for (var j = 0; j < t.AttributeCount; j++)
                {
                    var attr = t.GetAttribute(attnames[j]);
                    attributes.Add(new TagDefinitionAttribute(attr.Name, false, attr.Required, attr.Translatable == AttributeTranslatabilityType.yes, true));
                }
                inlinetags.Add(new TagDefinitionElement(t.Name, t.Required, attributes));
            }
            var commentatts = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute(EntityAttributeName, false, false, false, true)
            };
            inlinetags.Add(new TagDefinitionElement(EntityTagName, TagDefinitionElement.RequiredType.Required, commentatts));
            return inlinetags;
        }

        private XmlTag_v2.XmlConfigVersion CurrentVersion
        {
            get { return XmlTag_v2.XmlConfigVersion.V2; }
        }

        /// <summary>
        /// Example: a query for "BR" is lowercased to "br" and matches only a stored "br".
        /// </summary>
        public virtual bool TreatOpenTagAsEmpty(string tagname)
        {
            return EmptyOpenTags.Contains(tagname.ToLower(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// For a configuration named inx, any tag gets a prototype built from the passed attribute
        /// names, all filtered. Otherwise only a handled tag gets one, built from its own
        /// attributes and their filtered flags, and attnames is not used. TextHolderSegment starts
        /// at -1 in both cases.
        /// </summary>
        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            if (this.name == "inx")
            {
                var exTag = new ExITag();
                exTag.Name = name;
                exTag.Attributes = new ExAttr[attnames.Count];
                for (var j = 0; j < exTag.Attributes.Length; j++)
                {
                    exTag.Attributes[j] = new ExAttr();
                    exTag.Attributes[j].Name = attnames[j];
                    exTag.Attributes[j].Filtered = true;
                    exTag.Attributes[j].TextHolderSegment = -1;
                }
                return exTag;
            }
            var t = GetTag(name);
            // An unknown tag yields null; the lookup is case-sensitive because GetTag is called
            // without the case-insensitive flag.
            if (t == null) return null;
            var exi = new ExITag {Name = t.Name};
            var j2 = t.GetAttributeNames();
            exi.Attributes = new ExAttr[j2.Count];
            for (var k = 0; k < j2.Count; k++)
            {
                var atr = t.GetAttribute(j2[k]);
                exi.Attributes[k] = new ExAttr();
                var exAttr = exi.Attributes[k];
                exAttr.Name = atr.Name;
                exAttr.Filtered = atr.Filtered;
                exAttr.TextHolderSegment = -1;
            }
            return exi;
        }

        /// <summary>
		/// Associated T3 filter name.
		/// </summary>
		public override string Name
		{
			get { return name; }
			set { name = value; }
		}

        /// <summary>
        /// Path of SbFL sample file.
        /// </summary>
        [DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
        public string SampleDTDPath
		{
			get { return sampleDTDPath; }
			set
			{
				// The same value changes nothing. A new value clears the XSD path and both cached
				// processors, so the next ReadTagLists builds a processor for the new file.
				if (sampleDTDPath == value) return;
				// we cannot have both a sample dtd and a sample xsd
				dtdproc = null;
				xsdproc = null;
				sampleXSDPath = null;
				Dirty = true;
				sampleDTDPath = value;
			}
		}

		/// <summary>
		/// Path of SbFL sample xsd file.
		/// </summary>
		[DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
		public string SampleXSDPath
        {
            get
            {
                return sampleXSDPath;
            }
            set
            {
                // Mirror of the DTD setter: a new XSD path clears the DTD path and both processors
                // and marks the configuration dirty.
                if (sampleXSDPath == value) return;
                // we cannot have both a sample dtd and a sample xsd
                xsdproc = null;
                dtdproc = null;
                sampleDTDPath = null;
                Dirty = true;
                sampleXSDPath = value;
            }
        }

        public bool LogWarnings
        {
            get { return logWarnings; }
            set
            {
                if (logWarnings == value) return;
                Dirty = true;
                logWarnings = value;
            }
        }

		/// <summary>
		/// Plain flag with no guard or event; the guarded setters below set it only when their
		/// value really changes.
		/// </summary>
		public bool Dirty
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
			}
		}

		public bool ImportComments
		{
			get { return importComments; }
			set
			{
				if (importComments == value) return;
				Dirty = true;
				importComments = value;
			}
		}

		public CommentHandlingTypes CommentHandling
        {
            get
            {
                return commentHandling;
            }
            set
            {
                if (commentHandling == value) return;
                Dirty = true;
                commentHandling = value;
            }
        }

        public bool DetectEncoding
        {
            get { return detectEncoding; }
            set
            {
                if (detectEncoding == value) return;
                Dirty = true;
                detectEncoding = value;
            }
        }

        public bool NormalizeWhiteSpaceByDef
        {
            get { return normalizeWhiteSpace; }
            set
            {
                if (normalizeWhiteSpace == value) return;
                Dirty = true;
                normalizeWhiteSpace = value;
            }
        }

        /// <summary>
        /// Unlike the guarded setters around it, this setter, ImportPIsAsInlineTags and the preview
        /// values do not mark the configuration dirty.
        /// </summary>
        public bool TreatNewLineAsSegmentBreak
        {
            get { return treatNewLineAsSegmentBreak; }
            set { treatNewLineAsSegmentBreak = value; }
        }

        public bool ImportPIsAsInlineTags
        {
            get { return importPIsAsInlineTags; }
            set { importPIsAsInlineTags = value; }
        }
		
		public bool ChangeLangAtExport
		{
			get { return changeLangAtExport; }
			set
			{
				if (changeLangAtExport == value) return;
				Dirty = true;
				changeLangAtExport = value;
			}
		}

		public bool ObserveSpaceAttribute
        {
            get { return observeSpaceAttribute; }
            set
            {
                if (observeSpaceAttribute == value) return;
                Dirty = true;
                observeSpaceAttribute = value;
            }
        }

		public bool RestoreCustomEntities
        {
            get { return restoreCustomEntities; }
            set
            {
                if (restoreCustomEntities == value) return;
                Dirty = true;
                restoreCustomEntities = value;
            }
        }

		public bool SaveNumericalCharacterReferencesAsEntities
        {
            get { return saveNumericalCharacterReferencesAsEntities; }
            set
            {
                if (saveNumericalCharacterReferencesAsEntities == value) return;
                Dirty = true;
                saveNumericalCharacterReferencesAsEntities = value;
            }
        }

        /// <summary>
        /// A code page number; SelectInputEncodingBasedOnFileAndConfig falls back to it when
        /// detection is off or finds nothing.
        /// </summary>
        public virtual int InputEncodingKey
        {
            get { return inputEncodingKey; }
            set
            {
                if (inputEncodingKey == value) return;
                Dirty = true;
                inputEncodingKey = value;
            }
        }

        /// <summary>
        /// May hold SameAsOriginalEncodingKey; read RealOutputEncodingKey for the concrete code
        /// page.
        /// </summary>
        public override int OutputEncodingKey
        {
            get { return outputEncodingKey; }
            set
            {
                if (outputEncodingKey == value) return;
                Dirty = true;
                outputEncodingKey = value;
            }
        }

        public bool WriteBom
        {
            get { return writeBom; }
            set
            {
                if (writeBom == value) return;
                Dirty = true;
                writeBom = value;
            }
        }

        /// <summary>
        /// DTD file path or namespace Uri.
        /// </summary>
        [DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
        public string DtdNameOrNsUri
        {
            get { return dtdNameOrNsUri; }
            set
            {
                if (dtdNameOrNsUri == value) return;
                Dirty = true;
                dtdNameOrNsUri = value;
            }
        }

        /// <summary>
        /// Root tag name of the imported document.
        /// </summary>
        [DocConverterTelemetryAttribute(DocConverterTelemetryAttributeAction.BoolFlag)]
        public string RootTagName
        {
            get { return rootTagName; }
            set
            {
                if (rootTagName == value) return;
                Dirty = true;
                rootTagName = value;
            }
        }

        /// <summary>
        /// Null means not set. Saving writes an empty attribute for null, and loading then leaves
        /// the field null because an empty value does not parse.
        /// </summary>
        public int? PreviewWpm
        {
            get
            {
                return previewWpm;
            }
            set
            {
                previewWpm = value;
            }
        }
        public int? PreviewCps
        {
            get
            {
                return previewCps;
            }
            set
            {
                previewCps = value;
            }
        }

        public int? PreviewLineLengthLimit
        {
            get
            {
                return previewLineLengthLimit;
            }
            set
            {
                previewLineLengthLimit = value;
            }
        }
        
		/// <summary>
		/// Add a sample file to the filter's sample files that the filter can work with. The filter will analyze sample files to suggest elements and attributes to handle.
		/// </summary>
		/// <param name="files">
		/// Path of file to add.
		/// </param>
		/// <param name="encoding">
		/// The identified encoding for files. 
		/// </param>
        public void AddSampleFile(string[] files, Encoding encoding = null)
		{
			// Adds each path not yet present, all with the given encoding when there is one. The
			// changed event fires and Dirty is set once, and only if at least one file was new.
			var rtn = false;
			foreach (var fn in files)
			{
				var b = AddSampleFile(fn, encoding);
				// The single-file add runs on the line before, so every file is added; putting the
				// call after rtn in the || would stop adding after the first success.
				rtn = b || rtn;
			}
			if (rtn)
			{
				if (SampleFileListChangedEvent != null) SampleFileListChangedEvent();
				Dirty = true;
			}
		}

		/// <summary>
		/// Remove a sample file from the filter's sample files that the filter can work with.
		/// </summary>
		/// <param name="files">
		/// Path of file to remove.
		/// </param>
		public void RemoveSampleFile(string[] files)
		{
			// Paths not in the list are ignored; the event fires once if anything was removed.
			var rtn = false;
			foreach (var fn in files)
			{
				var b = RemoveSampleFile(fn);
				rtn |= b;
			}
			if (rtn)
			{
				Dirty = true;
				if (SampleFileListChangedEvent != null) SampleFileListChangedEvent();
			}
		}

		/// <summary>
		/// Removes all the sample files.
		/// </summary>
		public void RemoveAllSampleFiles()
		{
			// Event and Dirty only when the list held something before it was cleared.
			var b = sampleFiles.Count > 0;
			sampleFiles.Clear();
			if (b)
			{
				Dirty = true;
				if (SampleFileListChangedEvent != null) SampleFileListChangedEvent();
			}
		}

		private bool RemoveSampleFile(string s)
		{
			// Returning right after Remove keeps the foreach from going on over a list it has just
			// changed; paths are unique, so one removal is enough.
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path != s) continue;
				sampleFiles.Remove(sf);
				return true;
			}
			return false;
		}

		private bool AddSampleFile(string path, Encoding enc = null)
		{
			// Paths compare by exact, case-sensitive string equality; a duplicate returns false
			// and adds nothing.
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path == path) return false;
			}
			SampleFile sfl;
			if (enc != null) sfl = new SampleFile(path, enc.CodePage);
			else sfl = new SampleFile(path);
			sampleFiles.Add(sfl);
			return true;
		}

		public string[] SampleFilePaths
		{
			get
			{
				var rtn = new string[sampleFiles.Count];
				for (var i = 0; i < sampleFiles.Count; i++)
				{
					rtn[i] = (sampleFiles[i] as SampleFile).Path;
				}
				return rtn;
			}
		}

		/// <summary>
		/// Return the encoding of a specified sample file based on the encoding saved for the sample file. If an error occured (no such sample file) -1 is returned.
		/// </summary>
		/// <param name="path">
		/// The path of the sample file.
		/// </param>
		/// <returns>
		/// The Windows key for the encoding used or -1.
		/// </returns>
		public int GetStoredEncodingForFile(string path)
		{
			foreach (SampleFile s in sampleFiles)
			{
				if (s.Path == path) return s.EncodingKey;
			}
			return -1;
		}

		public void SetStoredEncodingForFile(string path, int key)
		{
			// Sets the key and Dirty only when the stored key differs; an unknown path does
			// nothing.
			foreach (SampleFile s in sampleFiles)
			{
				if (s.Path != path) continue;
				if (s.EncodingKey == key) return;
				Dirty = true;
				s.EncodingKey = key;
				return;
			}
		}

		/// <summary>
		/// Reads possible tags and attribute for this file and update current handled tags by the file as well. Does not affects current state of handled tags.
		/// </summary>
		internal void ReadTagLists(IXmlTaglistUpdateProcessFormController tupfController)
		{
			// Sample files missing on disk are skipped instead of failing the whole read.
			foreach (SampleFile sf in sampleFiles)
			{
                if ( ! fileSystem.File.Exists(sf.Path) ) continue;
				sf.ReadTagList(tupfController);
			}
			// A processor is built only when none is cached, the path is set and the file exists;
			// otherwise the cached one or null stays.
			if (dtdproc == null && !string.IsNullOrEmpty(sampleDTDPath) && fileSystem.File.Exists(sampleDTDPath))
			{
				dtdproc = new DtdProcessor(sampleDTDPath);
			}
            if (xsdproc == null && !string.IsNullOrEmpty(sampleXSDPath) && fileSystem.File.Exists(sampleXSDPath))
            {
                xsdproc = new XsdPreprocessor(sampleXSDPath, new string[0]);
            }
		}

		/// <summary>
		/// Adds a new tag to handled tags by name.
		/// </summary>
		/// <param name="name">
		/// Name of the new tag to add.
		/// </param>
		internal void AddHandledTag(string name)
		{
			// An exact name match makes this a no-op; a new tag starts with the XmlTag_v2 defaults
			// and raises TagListChangedEvent.
			foreach (XmlTag_v2 xt in handledTags)
			{
				if (xt.Name == name) return;
			}
			Dirty = true;
			handledTags.Add(new XmlTag_v2(name));
            if (TagListChangedEvent != null) TagListChangedEvent();
		}

        /// <summary>
        /// Merges tag names from every sample file, then from the DTD, then from the XSD, keeping
        /// first-seen order and dropping duplicates. XSD names are first rewritten with the
        /// caller's namespace abbreviations so that they compare with names from the files.
        /// </summary>
        internal List<string> GetSampleFileTagNames(Dictionary<string, string> uri2abbrev)
        {
            var tags = new List<string>();
            foreach (SampleFile sf in sampleFiles)
            {
                var tstrs = sf.GetTagNames();
                foreach (var t in tstrs)
                {
                    if (!tags.Contains(t)) tags.Add(t);
                }
            }
            if (dtdproc != null)
            {
                var t2 = dtdproc.FoundTagNames;
                foreach (var t in t2)
                {
                    if (!tags.Contains(t)) tags.Add(t);
                }
            }
            if (xsdproc != null)
            {
                var t2 = xsdproc.FoundTagNames;
                t2 = ConvertXsdNames(t2, uri2abbrev);

                foreach (var t in t2)
                {
                    if (!tags.Contains(t)) tags.Add(t);
                }
            }

            return tags;
        }

        /// <summary>
        /// Example: a name whose namespace part is N and local part item becomes p:item when
        /// uri2abbrev maps N to p. It becomes item when N maps to an empty string, when N is not a
        /// key, or when the name has no namespace part.
        /// </summary>
        private string[] ConvertXsdNames(string[] xsdnames, Dictionary<string, string> uri2abbrev)
        {
            var result = new string[xsdnames.Length];
            for (var i = 0; i < xsdnames.Length; i++)
            {
                var tnm = xsdnames[i];
                var ns = XsdElement.NsAbbrev(tnm);
                var lnm = XsdElement.LocalName(tnm);
                if (string.IsNullOrEmpty(ns)) // no prefix
                {
                    result[i] = lnm;
                }
                else
                {
                    if (uri2abbrev.ContainsKey(ns))
                    {
                        lnm = string.IsNullOrEmpty(uri2abbrev[ns]) ? lnm : uri2abbrev[ns] + ":" + lnm;
                    }
                    result[i] = lnm;
                }
            }
            return result;
        }


		/// <summary>
		/// Writes one root element with these children in order: sample files, DTD or XSD path,
		/// general options, handled tags, entity groups, custom entities, imported entities, XSLT
		/// data and empty open tags. LoadDataContent walks the same order.
		/// </summary>
		public override void SaveDataContent(Stream stream)
		{
            // The wrapper lets disposing the writer flush without closing the caller's stream.
            using (var nstream = new NonClosingStream(stream))
            using (var config = new XmlTextWriter(nstream, Encoding.UTF8))
			{
				config.Formatting = Formatting.Indented;
				config.WriteStartElement("RentaZoFilterConfiguration");
				config.WriteAttributeString("filtername", Val_FilterName);
				config.WriteAttributeString(Att_Version, CurrentVersion.ToString());
				config.WriteAttributeString(Att_Name, name);
                config.WriteStartElement(Tag_SampleFileList);
				foreach (SampleFile s in sampleFiles)
				{
					s.Save(config);
				}
				// List containers always get a full end tag, never a self-closing one, because the
				// load loops stop only when they reach a node bearing the container's name.
				config.WriteFullEndElement();
				config.WriteStartElement(Tag_SampleDTDPath);
                var path = "";
                var dtd = true;
				// The DTD path wins when both are set; with neither, an empty value is written
				// with isdtd yes.
				if (sampleDTDPath != null)
				{
					path = sampleDTDPath;
				}
                else if (sampleXSDPath != null)
                {
                    path = sampleXSDPath;
                    dtd = false;
                }
				config.WriteAttributeString(Att_Value, path);
				config.WriteAttributeString(Att_IsDTD, dtd ? Val_Yes : Val_No);
				config.WriteEndElement();
				config.WriteStartElement(Tag_GeneralOptions);
				config.WriteAttributeString(Att_LogWarnings, logWarnings ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ImportComments, importComments ? Val_Yes: Val_No);
				config.WriteAttributeString(Att_CommentHandling, commentHandling.ToString());
				config.WriteAttributeString(Att_DetectEncoding, detectEncoding ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_InputEncodingKey, inputEncodingKey.ToString());
                config.WriteAttributeString(Att_OutputEncodingKey, outputEncodingKey.ToString());
                config.WriteAttributeString(Att_NormalizeWS, normalizeWhiteSpace ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_ObserveXmlSpaceAttribute, observeSpaceAttribute ? Val_Yes:Val_No);
                config.WriteAttributeString(Att_RestoreEntities, restoreCustomEntities ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_SaveNumericalCharacterReferencesAsEntities, saveNumericalCharacterReferencesAsEntities ? Val_Yes : Val_No);
				config.WriteAttributeString(Att_AssocDTD, dtdNameOrNsUri);
                config.WriteAttributeString(Att_RootTagName, rootTagName);
                config.WriteAttributeString(Att_TreatNewLinesAsSegmentBreak, treatNewLineAsSegmentBreak ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_ImportPIsAsInlineTags, importPIsAsInlineTags ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_ChangeLangAtExport, changeLangAtExport ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_HasProcessingInstructionAttributes, hasProcessingInstructionAttributes ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_WriteBOM, writeBom ? Val_Yes : Val_No);
                config.WriteAttributeString(Att_XmlType, xmlType.ToString());
                // A null preview value prints as an empty string, so the attribute is written
                // empty.
                config.WriteAttributeString(Att_PreviewWpm, PreviewWpm.ToString());
                config.WriteAttributeString(Att_PreviewCps, PreviewCps.ToString());
                config.WriteAttributeString(Att_PreviewLineLengthLimit, PreviewLineLengthLimit.ToString());
                config.WriteEndElement();
				config.WriteStartElement(Tag_HandledTags);
				foreach (XmlTag_v2 tt in handledTags)
				{
					tt.Save(config);
				}
				config.WriteFullEndElement();
				config.WriteStartElement(Tag_EntityGroupes);
				foreach (XmlEntityGroupes e in supportedEntityGroupes)
				{
					config.WriteStartElement(Tag_EntityGroupe);
					config.WriteAttributeString(Att_Value, e.ToString());
					config.WriteEndElement();
				}
				config.WriteFullEndElement();
				config.WriteStartElement(Tag_CustomEntities);
				foreach (XmlEntity_v2 e in handledEntities)
				{
					e.Save(config);
				}
				config.WriteFullEndElement();
                // The imported entity collection writes its own element here, between custom
                // entities and XsltData, where LoadDataContent reads it.
                iec.Save(config);
                config.WriteStartElement(Tag_XsltData);
                config.WriteAttributeString(Att_OrigXsltFilePath, xsltTransformPath);
                config.WriteAttributeString(Att_OrigXsltFileSubdirNr, xsltTransformSubdirNr.ToString());
                config.WriteAttributeString(Att_FinalTransformationLocation, finalTransformationLocation);
                // The stylesheet zip is written as base64 text content of the XsltData element; no
                // content is written when there is none.
                SaveXsltTransform(config);

                config.WriteFullEndElement();

			    config.WriteStartElement(Tag_EmptyOpenTags);
                // A null list still gets an empty EmptyOpenTags element, so the loader always
                // finds it.
                if (EmptyOpenTags != null)
                {
                    foreach (var emptyOpenTag in EmptyOpenTags)
                    {
                        config.WriteStartElement(Tag_EmptyOpenTag);
                        config.WriteAttributeString(Att_EmptyOpenTagName, emptyOpenTag);
                        config.WriteEndElement();
                    }
                }
                config.WriteFullEndElement();
				config.WriteFullEndElement(); // close root node
			}
		}

        private void SaveXsltTransform(XmlTextWriter config)
        {
            if (xsltTransform == null) return;
            config.WriteBase64(xsltTransform, 0, xsltTransform.Length);
        }

        /// <summary>
        /// Reads the format written by SaveDataContent, moving forward element by element, and
        /// throws InvalidDataException for a missing required element, a wrong filter name or
        /// version, or an unknown list item. Loaded sample files, tags and entities are appended to
        /// the current lists rather than replacing them.
        /// </summary>
        public override void LoadDataContent(Stream stream)
		{
			using (var config = new XmlTextReader(stream))
			{
				// Only significant whitespace is reported, so the indentation SaveDataContent
				// writes does not appear as nodes between the list items the loops walk.
				config.WhitespaceHandling = WhitespaceHandling.Significant;
				if (!config.ReadToFollowing("RentaZoFilterConfiguration")) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (!config.MoveToAttribute("filtername")) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (config.Value != Val_FilterName) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                // The name attribute must exist, but its value is not read, so Name keeps its
                // current value.
                if (!config.MoveToAttribute("name")) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!config.MoveToAttribute(Att_Version)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                XmlTag_v2.XmlConfigVersion ver;
                var vs = config.Value;
                // Only the literal V2 is accepted; any other version string is treated as corrupt.
                if (vs == "V2") ver = XmlTag_v2.XmlConfigVersion.V2;
                else throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (ver != XmlTag_v2.XmlConfigVersion.V2) return;
				if (!config.ReadToFollowing(Tag_SampleFileList)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				// After Read the reader sits on the first item or on the end tag. Each Load call
				// must move the reader past the item it read, and the loop stops at the node named
				// SampleFileList, normally its end tag.
				config.Read();
				while (config.Name != Tag_SampleFileList && !config.EOF)
				{
					var sf = SampleFile.Load(config, ver);
					if (sf == null) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					sampleFiles.Add(sf);
				}
				if (!config.ReadToFollowing(Tag_SampleDTDPath)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                var dtd = true;
                // Only isdtd="no" routes the value to the XSD path, so a missing isdtd attribute
                // means DTD.
                if (config.MoveToAttribute(Att_IsDTD) && config.Value == Val_No) dtd = false;
				if (config.MoveToAttribute(Att_Value))
                {
                    if (dtd) sampleDTDPath = config.Value;
                    else sampleXSDPath = config.Value;
                }
				if (!config.ReadToFollowing(Tag_GeneralOptions)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (config.MoveToAttribute(Att_LogWarnings)) logWarnings = (config.Value == Val_Yes);
				if (config.MoveToAttribute(Att_ImportComments)) importComments = (config.Value == Val_Yes);
				// TryParse writes its out value even when it fails, so an unreadable value resets
				// the field to the enum default, or to 0 for the encoding keys, rather than
				// keeping the old value.
				if (config.MoveToAttribute(Att_CommentHandling)) Enum.TryParse(config.Value, out commentHandling);
                if (config.MoveToAttribute(Att_DetectEncoding)) detectEncoding = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_InputEncodingKey)) int.TryParse(config.Value, out inputEncodingKey);
                if (config.MoveToAttribute(Att_OutputEncodingKey)) int.TryParse(config.Value, out outputEncodingKey);
                if (config.MoveToAttribute(Att_WriteBOM)) writeBom = (config.Value == Val_Yes);
                XmlType xt;
                // Parsing into a local first means an unreadable xmltype leaves the current value
                // untouched, unlike the direct TryParse calls above.
                if (config.MoveToAttribute(Att_XmlType) && Enum.TryParse(config.Value, out xt)) xmlType = xt;
                if (config.MoveToAttribute(Att_NormalizeWS)) normalizeWhiteSpace = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_ObserveXmlSpaceAttribute)) observeSpaceAttribute = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_RestoreEntities)) restoreCustomEntities = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_SaveNumericalCharacterReferencesAsEntities)) saveNumericalCharacterReferencesAsEntities = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_AssocDTD)) dtdNameOrNsUri = config.Value;
                if (config.MoveToAttribute(Att_RootTagName)) rootTagName = config.Value;
                if (config.MoveToAttribute(Att_TreatNewLinesAsSegmentBreak)) treatNewLineAsSegmentBreak = (config.Value == Val_Yes);
                // A missing attribute resets this option to false, while the other options keep
                // their current value when absent.
                if (config.MoveToAttribute(Att_ImportPIsAsInlineTags)) importPIsAsInlineTags = (config.Value == Val_Yes);
                else importPIsAsInlineTags = false;
                if (config.MoveToAttribute(Att_ChangeLangAtExport)) changeLangAtExport = (config.Value == Val_Yes);
                if (config.MoveToAttribute(Att_HasProcessingInstructionAttributes)) hasProcessingInstructionAttributes = (config.Value == Val_Yes);

                if (config.MoveToAttribute(Att_PreviewWpm))
                {
                    // Parsing into a local means an empty or unreadable value leaves the field
                    // unchanged, null on a fresh instance.
                    var value = 0;
                    if (int.TryParse(config.Value, out value)) previewWpm = value;
                }

                if (config.MoveToAttribute(Att_PreviewCps))
                {
                    var value = 0;
                    if (int.TryParse(config.Value, out value)) previewCps = value;
                }

                if (config.MoveToAttribute(Att_PreviewLineLengthLimit))
                {
                    var value = 0;
                    if (int.TryParse(config.Value, out value)) previewLineLengthLimit = value;
                }

                if (!config.ReadToFollowing(Tag_HandledTags)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				// Same pattern as the sample file list: each Load call consumes one tag and the
				// loop ends at the HandledTags end tag.
				config.Read();
				while (config.Name != Tag_HandledTags && !config.EOF)
				{
					var tt = XmlTag_v2.Load(config, ver);
					if (tt == null) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					handledTags.Add(tt);
				}
				if (!config.ReadToFollowing(Tag_EntityGroupes)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				config.Read();
				// Each EntityGroupe element is read by its value attribute. A group name outside
				// the known list, or any other element inside the list, rejects the data.
				// Duplicates, including the XMLPredefined group the constructor already added, are
				// ignored by AddSupportedEntityGroup.
				while (config.Name != Tag_EntityGroupes && !config.EOF)
				{
					if (config.Name != Tag_EntityGroupe) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					if (config.MoveToAttribute("value"))
					{
						switch (config.Value)
						{
                            case "XMLPredefined":
								AddSupportedEntityGroup(XmlEntityGroupes.XMLPredefined);
								break;
							case "HTMLSymbol":
								AddSupportedEntityGroup(XmlEntityGroupes.HTMLSymbol);
								break;
							case "HTMLSpecial":
								AddSupportedEntityGroup(XmlEntityGroupes.HTMLSpecial);
								break;
							case "HTMLLatin1":
								AddSupportedEntityGroup(XmlEntityGroupes.HTMLLatin1);
								break;
                            case "ISOAMSAAddedMathSymbols_Arrows":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows);
								break;
                            case "ISOAMSBAddedMathSymbols_BinaryOperators":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators);
								break;
                            case "ISOAMSCAddedMathSymbols_Delimiters":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters);
								break;
                            case "ISOAMSNAddedMathSymbols_NegatedRelations":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations);
								break;
                            case "ISOAMSOAddedMathSymbols_Ordinary":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary);
								break;
                            case "ISOAMSRAddedMathSymbols_Relations":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations);
								break;
                            case "ISOTECHGeneralTechnical":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOTECHGeneralTechnical);
								break;
                            case "ISOPUBPublishing":
								AddSupportedEntityGroup(XmlEntityGroupes.ISOPUBPublishing);
								break;
                            case "ISODIADiacriticalMarcs":
								AddSupportedEntityGroup(XmlEntityGroupes.ISODIADiacriticalMarcs);
								break;
                            case "ISONUMNumericAndLineDrawing":
								AddSupportedEntityGroup(XmlEntityGroupes.ISONUMNumericAndLineDrawing);
								break;
                            case "MMLALIASMathMLAliases":
								AddSupportedEntityGroup(XmlEntityGroupes.MMLALIASMathMLAliases);
								break;
                            case "MMLEXTRAMathMLAdditions":
								AddSupportedEntityGroup(XmlEntityGroupes.MMLEXTRAMathMLAdditions);
								break;
							default:
								throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
						}
					}
					// Read from an attribute or element position moves to the next node after the
					// element, which is the next group or the end tag.
					config.Read();
				}
				if (!config.ReadToFollowing(Tag_CustomEntities)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				config.Read();
				while (config.Name != Tag_CustomEntities && !config.EOF)
				{
					var e2 = XmlEntity_v2.Load(config, ver);
					if (e2 == null) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
					handledEntities.Add(e2);
				}

                // Replaces the collection instead of appending, reading from the current reader
                // position after the custom entities.
                iec = ImportedEntityCollection_v2.Load(config);

                // A missing XsltData element clears every stylesheet field; note that
                // ReadToFollowing skips forward past anything in between.
                if (config.ReadToFollowing(Tag_XsltData))
                {
                    var filepath = "";
                    if (config.MoveToAttribute(Att_OrigXsltFilePath))
                    {
                        filepath = config.Value;
                        // The reader returns to the element after each attribute because
                        // ReadBase64 reads the element's content and needs the element as its
                        // position.
                        config.MoveToElement();
                    }
                    if (config.MoveToAttribute(Att_OrigXsltFileSubdirNr))
                    {
                        // Parsed as a 16-bit number; a non-numeric value throws a FormatException
                        // out of the load.
                        xsltTransformSubdirNr = Convert.ToInt16(config.Value);
                        config.MoveToElement();
                    }
                    else xsltTransformSubdirNr = 0;
                    if (config.MoveToAttribute(Att_FinalTransformationLocation))
                    {
                        finalTransformationLocation = config.Value;
                        config.MoveToElement();
                    }
                    const int bufSize = 65536;
                    var buffer = new byte[bufSize];
                    var data = new List<byte>();
                    // Example: 70000 bytes of data arrive as reads of 65536 and 4464. The first
                    // round adds the full buffer and removes nothing; the second adds 65536 bytes
                    // and removes the last 61072, leaving 70000. A read of 0 ends the loop.
                    var read = config.ReadBase64(buffer, 0, bufSize);
                    while (read > 0)
                    {
                        data.AddRange(buffer);
                        data.RemoveRange(data.Count - (bufSize - read), bufSize - read);
                        read = config.ReadBase64(buffer, 0, bufSize);
                    }
                    // Empty content stores null, so HasXslt is false for a bare XsltData element.
                    if (data.Count > 0)
                        xsltTransform = data.ToArray();
                    else xsltTransform = null;
                    xsltTransformPath = filepath;
                }
                else
                {
                    xsltTransformPath = string.Empty;
                    xsltTransformSubdirNr = 0;
                    xsltTransform = null;
                }

			    // Always reset before reading, so data without an EmptyOpenTags element leaves an
			    // empty list.
			    EmptyOpenTags = new List<string>();

			    // After ReadBase64 the reader may already stand on EmptyOpenTags; ReadToFollowing
			    // would look only past the current node and miss it, so the current name is
			    // checked first.
			    var hasEmptyOpenTags = config.Name.Equals(Tag_EmptyOpenTags);
			    if (!hasEmptyOpenTags)
			    {
			        hasEmptyOpenTags = config.ReadToFollowing(Tag_EmptyOpenTags);
			    }
				if (hasEmptyOpenTags)
				{
					config.Read();
					// Walks the items until the EmptyOpenTags end tag; any element with another
					// name rejects the data, and an item without a name attribute is skipped.
					while (!(config.Name.Equals(Tag_EmptyOpenTags) && config.NodeType == XmlNodeType.EndElement))
					{
                        if (!config.Name.Equals(Tag_EmptyOpenTag)) throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                        if (config.MoveToAttribute(Att_EmptyOpenTagName)) EmptyOpenTags.Add(config.Value);
                        config.Read();
					}
				}
			}
		}

		/// <summary>
		/// Saves the configuration to a new or truncated file and returns false on any exception
		/// instead of throwing.
		/// </summary>
		public static bool ExportConfiguration(XmlFilterConfiguration_v2 config, string exportpath)
		{
			try
			{
                using (var fout = config.fileSystem.FileStream.New
                    (exportpath, FileMode.Create, FileAccess.Write, FileShare.None))
					config.SaveDataContent(fout);
				var fInfo = config.fileSystem.FileInfo.New(exportpath);
                // All three timestamps are set to the current local time after writing.
                fInfo.CreationTime = System.DateTime.Now;
                fInfo.LastWriteTime = System.DateTime.Now;
                fInfo.LastAccessTime = System.DateTime.Now;
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Skips a duplicate name and otherwise keeps the given instance; unlike the string
		/// overload, it neither sets Dirty nor raises an event.
		/// </summary>
		public void AddHandledTag(XmlTag_v2 tt)
		{
			foreach (XmlTag_v2 xt in handledTags)
			{
				if (xt.Name == tt.Name) return;
			}
			handledTags.Add(tt);
		}

        /// <summary>
        /// New tag names found in samples, DTD or XSD are added with the inline heuristic.
        /// Attributes from the same sources are then merged into every found tag, old or new. Dirty
        /// and the event follow only from new tags, not from added attributes.
        /// </summary>
        internal void PopulateHandledTagsFromSampleFiles(Dictionary<string, string> uri2abbrev)
        {
            var fromFiles = GetSampleFileTagNames(uri2abbrev);

            var handledNames = GetTagNames();
            var hasChange = false;

            foreach (var tname in fromFiles)
            {
                XmlTag_v2 ft = null;
                if (!handledNames.Contains(tname)) // add it
                {
                    hasChange = true;
                    ft = new XmlTag_v2(tname);
                    ft.Inline = GetInlineHeuristicForTag(ft.Name);
                    handledTags.Add(ft);
                }
                else ft = GetTag(tname);
                PopulateAttributesFromSampleFiles(ft, uri2abbrev);
            }
            if (hasChange)
            {
                Dirty = true;
                if (TagListChangedEvent != null) TagListChangedEvent();
            }
        }

        /// <summary>
        /// A tag counts as inline as soon as any one sample file's heuristic says so; with no
        /// sample files it is structural.
        /// </summary>
        private bool GetInlineHeuristicForTag(string tagname)
        {
            foreach (SampleFile sampleFile in sampleFiles)
            {
                if (sampleFile.GetInlineHeuristiForTag(tagname)) return true;
            }
            return false;
        }

        /// <summary>
        /// Collects attribute names for the tag from each sample file, the DTD and the XSD.
        /// xml:lang is stripped each time before the names are added to the tag.
        /// </summary>
        private void PopulateAttributesFromSampleFiles(XmlTag_v2 acttag, Dictionary<string, string> uri2abbrev)
        {
            foreach (SampleFile sf in sampleFiles)
            {
                var sfa = sf.GetTagAttributes(acttag.Name);
                acttag.AddAttributes(RemoveXmlLang(sfa.ToArray()));
            }
            if (dtdproc != null)
            {
                var dtda = dtdproc.GetTagAttributes(acttag.Name);
                acttag.AddAttributes(RemoveXmlLang(dtda.ToArray()));
            }
            if (xsdproc != null)
            {
                // For a tag named p:item, every key whose abbreviation is p is tried as key:item
                // against the XSD processor, then the name itself. All results are converted back
                // with ConvertXsdNames.
                var pref = XsdElement.NsAbbrev(acttag.Name);
                var allnames = new List<string>();
                foreach (var uri in uri2abbrev)
                {
                    if (uri.Value != pref) continue;
                    var ssnm = acttag.Name;
                    ssnm = uri.Key + ":" + XsdElement.LocalName(ssnm);
                    allnames.AddRange(xsdproc.GetTagAttributes(ssnm));
                }
                allnames.AddRange(xsdproc.GetTagAttributes(acttag.Name));
                var xsda = ConvertXsdNames(allnames.ToArray(), uri2abbrev);
                acttag.AddAttributes(RemoveXmlLang(xsda));
            }
        }

        private string[] RemoveXmlLang(string[] attnames)
        {
            // must remove xml:lang, because we handle that automatically
            var allnames = new List<string>(attnames);
            // Walks backwards so RemoveAt does not shift entries not yet checked; the comparison
            // ignores case, so XML:LANG is removed as well.
            for (var i = allnames.Count - 1; i >= 0; i--)
            {
                if (allnames[i].ToLowerInvariant() == "xml:lang")
                    allnames.RemoveAt(i);
            }
            return allnames.ToArray();
        }

		/// <summary>
		/// Distinct names in list order; handledTags does not hold the synthetic tags that TagList
		/// adds.
		/// </summary>
		public List<string> GetTagNames()
		{
			var names = new List<string>();
			foreach (XmlTag_v2 a in handledTags)
			{
				if (!names.Contains(a.Name)) names.Add(a.Name);
			}
			return names;
		}

		/// <summary>
		/// Get the list of names of tags that are registered as inline.
		/// </summary>
		/// <returns>
		/// The list of names of tags that are registered as inline.
		/// </returns>
		public List<string> GetInlineTagNames()
		{
			var names = new List<string>();
			foreach (XmlTag_v2 a in handledTags)
			{
				// Only inline tags are listed, each name once, in list order.
				if (!names.Contains(a.Name) && a.Inline) names.Add(a.Name);
			}
			return names;
		}

		public XmlTag_v2 GetTag(string name, bool handleTagNamesCaseInsensitive)
		{
			// Returns the first tag matching exactly, or, with the flag set, matching after
			// invariant lowercasing; null when none matches.
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == name ||
				    (handleTagNamesCaseInsensitive && t.Name.ToLower(CultureInfo.InvariantCulture) == name.ToLower(CultureInfo.InvariantCulture)))
					return t;
			}
			return null;
		}

		public XmlTag_v2 GetTag(string name)
		{
			return GetTag(name, false);
		}

		internal void RemoveTag(string name)
		{
			var b = false;
			// Removes every tag with that name, walking backwards so indices stay valid; Dirty and
			// the event follow only when something was removed.
			for (var i = handledTags.Count - 1; i >= 0; i--)
			{
				if ((handledTags[i] as XmlTag_v2).Name != name) continue;
				handledTags.RemoveAt(i);
				b = true;
			}
			if (b)
			{
				Dirty = true;
				if (TagListChangedEvent != null) TagListChangedEvent();
			}
		}

		internal void AddHandledAtt(string tagname, string attname)
		{
			// Adds the attribute to every handled tag with that name and sets Dirty only when such
			// a tag exists; no event is raised.
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name != tagname) continue;
				t.AddAttributes(new string[] { attname });
				Dirty = true;
			}
		}

		internal void Clear()
		{
			// An empty list changes nothing, so no event fires for it.
			if(handledTags.Count == 0) return;
			Dirty = true;
			handledTags.Clear();
			if (TagListChangedEvent != null) TagListChangedEvent();
		}

		internal void RemoveAttribute(string tagname, string attname)
		{
			// Dirty is set for every matching tag, whether or not that tag had the attribute.
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name != tagname) continue;
				Dirty = true;
				t.RemoveAttribute(attname);
			}
		}

		internal string[] GetSampleFilePaths(string name)
		{
			var sfps = new List<string>();
			// Lists each sample file that contains the tag name, each path once.
			foreach (SampleFile sf in sampleFiles)
			{
				if (!sf.GetTagNames().Contains(name) || sfps.Contains(sf.Path)) continue;
				sfps.Add(sf.Path);
			}
			return sfps.ToArray();
		}

		public int GetTagOccurenceCount(string tagname, string filepath)
		{
			// The first sample file with exactly that path answers; an unknown path gives 0 here,
			// an empty string from GetTagOccurence and 0 from GetSameOccurenceCount.
			foreach (SampleFile sf in sampleFiles)
			{
				if (sf.Path == filepath)
					return sf.GetTagOccurenceCount(tagname);
			}
			return 0;
		}

		public string GetTagOccurence(string tagname, string filepath, int idx)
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
			// First tag with the exact name answers; an unknown tag gives an empty string, as does
			// GetAttributeInfo.
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
					return t.GetInfo();
			}
			return "";
		}

		internal string GetAttributeInfo(string tagname, string attname)
		{
			foreach (XmlTag_v2 t in handledTags)
			{
				if (t.Name == tagname)
					return t.GetInfo(attname);
			}
			return "";
		}

		public void AddSupportedEntityGroup(XmlEntityGroupes e)
		{
			// Keeps the list free of duplicates, and sets Dirty only when the group is new.
			if (supportedEntityGroupes.Contains(e)) return;
			Dirty = true;
			supportedEntityGroupes.Add(e);
		}

		public void RemoveSupportedEntityGroup(XmlEntityGroupes e)
		{
			// Removes every occurrence: the loop repeats while the last Remove shrank the list.
			// Dirty is set once at least one occurrence was removed.
			var c = supportedEntityGroupes.Count;
			supportedEntityGroupes.Remove(e);
			while (c > supportedEntityGroupes.Count)
			{
				c = supportedEntityGroupes.Count;
				supportedEntityGroupes.Remove(e);
				Dirty = true;
			}
		}

		internal void PopulateEntityListFromSampleFiles()
		{
			var b = false;
			// For each sample file, names already among the custom entities are dropped and the
			// rest are added. Later files are checked against entities added from earlier ones, so
			// a name shared by files is added once.
			foreach (SampleFile sf in sampleFiles)
			{
				var sfl = sf.GetEntities();
				foreach (XmlEntity_v2 e2 in handledEntities)
				{
					if (sfl.Contains(e2.Name)) sfl.Remove(e2.Name);
				}
				foreach (string s in sfl)
				{
					handledEntities.Add(new XmlEntity_v2(s));
					b = true;
				}
			}
			if (b)
			{
				Dirty = true;
				if (EntityListChangedEvenet != null) EntityListChangedEvenet();
			}
		}

		public List<string> GetCustomEntityNames()
		{
			var names = new List<string>();
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (!names.Contains(e.Name)) names.Add(e.Name);
			}
			return names;
		}

		internal string GetCustomEntityInformation(string name)
		{
			foreach (XmlEntity_v2 e in handledEntities)
			{
				if (e.Name == name) return e.GetInfo();
			}
			return "";
		}

		internal string GetCustomEntityCharacter(string name)
		{
			foreach (XmlEntity_v2 t in handledEntities)
			{
				// Example: code 0x1D400 lies above 0xFFFF and becomes a two-char surrogate pair;
				// 0xA0 becomes one char; zero or a negative code gives an empty string.
				if (t.Name == name)
					return t.Character > 0 ? (t.Character > 0xFFFF && t.Character <= 0x10FFFF ? char.ConvertFromUtf32(t.Character) : "" + (char)t.Character) : "";
			}
			return "";
		}
		/// <summary>
		/// Maps a character (e.g. 0x200B) to the name of a custom entity, used to avoid encoding errors.
		/// </summary>
		/// <param name="c">The character</param>
		/// <returns>The name of the entity</returns>
		internal string GetCustomCharEntityName(char c)
		{
		    foreach (XmlEntity_v2 t in handledEntities)
		    {
		        // The code is compared with a single char, so only codes up to 0xFFFF can match;
		        // the first matching entity's name is returned.
		        if (t.Character > 0 && t.Character == c) return t.Name;
		    }
		    return null;
		}

		internal string GetCustomEntityCode(string name)
		{
			foreach (XmlEntity_v2 t in handledEntities)
			{
				// Example: code 160 gives "160"; zero or a negative code gives an empty string,
				// the same as an unknown name.
				if (t.Name == name)
					return t.Character > 0 ? "" + t.Character : "";
			}
			return "";
		}

		internal XmlEntity_v2 GetCustomEntity(string name)
		{
			// Returns the stored instance, not a copy, so changes to it alter the configuration;
			// GetEntity returns copies instead.
			return handledEntities.Cast<XmlEntity_v2>().FirstOrDefault(e => e.Name == name);
		}

		public void RemoveEntity(string name)
		{
			var b = false;
			for (var i = handledEntities.Count - 1; i >= 0; i--)
			{
				if ((handledEntities[i] as XmlEntity_v2).Name != name) continue;
				handledEntities.RemoveAt(i);
				b = true;
			}
			if (b)
			{
				Dirty = true;
				if (EntityListChangedEvenet != null) EntityListChangedEvenet();
			}
		}

		public void AddHandledEntity(string name, EntityRepresentationType ert, int code)
		{
			// No duplicate check and no Dirty; only the entity changed event fires.
			var et = new XmlEntity_v2(name) {Type = ert, Character = code};
			handledEntities.Add(et);
			if (EntityListChangedEvenet != null) EntityListChangedEvenet();
		}

		internal List<XmlEntityGroupes> GetSupportedEntityGroupes()
		{
			// Returns a new list, so callers cannot change the stored groups through it.
			var rtn = new List<XmlEntityGroupes>();
			foreach (XmlEntityGroupes x in supportedEntityGroupes)
			{
				if (!rtn.Contains(x)) rtn.Add(x);
			}
			return rtn;
		}

		internal bool CheckEntityConsistency()
		{
			// Only Character entities take part in the check; entities of other types may share
			// any code.
			var ins = new List<int>();
			foreach (XmlEntity_v2 x in handledEntities)
			{
				// The check fails when a Character-type entity reuses a code already seen from an
				// earlier Character-type entity.
				if (ins.Contains(x.Character) && x.Type == EntityRepresentationType.Character) return false;
				if (x.Type == EntityRepresentationType.Character) ins.Add(x.Character);
			}
			return true;
		}

		internal List<XmlEntity_v2> GetInconsistentEntities()
		{
			var ent = new List<XmlEntity_v2>();
			var e1 = new List<int>();
			var e2 = new List<int>();
			// The first pass records each code seen once in e2 and each repeat in e1. The second
			// pass copies every Character entity whose code is in e1, so the first holder is
			// included. Example: A=160, B=160, C=65 returns copies of A and B.
			foreach (XmlEntity_v2 x in handledEntities)
			{
				if (!e2.Contains(x.Character) && x.Type == EntityRepresentationType.Character)
					e2.Add(x.Character);
				else if (x.Type == EntityRepresentationType.Character)
					e1.Add(x.Character);
			}
			foreach (XmlEntity_v2 x in handledEntities)
			{
				if (!e1.Contains(x.Character) || x.Type != EntityRepresentationType.Character) continue;
				var e = new XmlEntity_v2(x.Name) {Type = x.Type, Character = x.Character};
				ent.Add(e);
			}
			return ent;
		}

		/// <summary>
		/// Copies every setting from orig, rebuilding tags, entities and sample files as new
		/// objects, and the name only when copyname is set. Processors are dropped so they rebuild
		/// from the copied paths. Events and the dirty flag are not copied.
		/// </summary>
		internal void CopyData(XmlFilterConfiguration_v2 orig, bool copyname)
		{
		    detectEncoding = orig.detectEncoding;
			dtdNameOrNsUri = orig.dtdNameOrNsUri;
			rootTagName = orig.rootTagName;
		    dtdproc = null;
		    xmlType = orig.xmlType;
            xsdproc = null;
			handledEntities.Clear();
			foreach (XmlEntity_v2 o in orig.handledEntities)
			{
				handledEntities.Add(new XmlEntity_v2(o.Name, o.Type, o.Character));
			}
			handledTags.Clear();
			foreach (XmlTag_v2 t in orig.handledTags)
			{
				handledTags.Add(new XmlTag_v2(t));
			}
			importComments = orig.importComments;
			commentHandling = orig.commentHandling;
			inputEncodingKey = orig.inputEncodingKey;
			logWarnings = orig.logWarnings;
			if (copyname) name = orig.name;
			normalizeWhiteSpace = orig.normalizeWhiteSpace;
            treatNewLineAsSegmentBreak = orig.treatNewLineAsSegmentBreak;
            importPIsAsInlineTags = orig.importPIsAsInlineTags;
            changeLangAtExport = orig.changeLangAtExport;
			observeSpaceAttribute = orig.observeSpaceAttribute;
			outputEncodingKey = orig.outputEncodingKey;
            writeBom = orig.writeBom;
			restoreCustomEntities = orig.restoreCustomEntities;
			saveNumericalCharacterReferencesAsEntities = orig.saveNumericalCharacterReferencesAsEntities;
			sampleDTDPath = orig.sampleDTDPath;
            sampleXSDPath = orig.sampleXSDPath;
            // The array is assigned directly, so both configurations hold the same stylesheet
            // bytes until one of them stores a new array.
            xsltTransform = orig.xsltTransform;
            xsltTransformPath = orig.xsltTransformPath;
            xsltTransformSubdirNr = orig.xsltTransformSubdirNr;
            hasProcessingInstructionAttributes = orig.hasProcessingInstructionAttributes;
            finalTransformationLocation = orig.finalTransformationLocation;
            previewWpm = orig.PreviewWpm;
            previewCps = orig.PreviewCps;
            previewLineLengthLimit = orig.PreviewLineLengthLimit;

			sampleFiles.Clear();
			foreach (SampleFile sf in orig.sampleFiles)
			{
				sampleFiles.Add(new SampleFile(sf.Path, sf.EncodingKey));
			}
			supportedEntityGroupes.Clear();
			foreach (XmlEntityGroupes xe in orig.supportedEntityGroupes)
			{
				// Adding through AddSupportedEntityGroup marks the copy dirty whenever orig has
				// any group.
				AddSupportedEntityGroup(xe);
			}
			iec = new ImportedEntityCollection_v2();
			// A new collection receives orig's entries, so adding or removing entries later on one
			// side leaves the other list as it is.
			foreach (ImportedEntityCollection_v2.Entity_v2 c in orig.iec.chars)
				iec.chars.Add(c);

			if (EmptyOpenTags == null)
			{
			    EmptyOpenTags = new List<string>();
			}

			EmptyOpenTags.Clear();

			if (orig.EmptyOpenTags != null)
			{
			    EmptyOpenTags.AddRange(orig.EmptyOpenTags);
			}
		}

		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			// The base class copies first; this class's data is copied only for a different
			// XmlFilterConfiguration_v2 instance, always including the name.
			baseCopyData(config);
			if (config == this) return;
			if (!(config is XmlFilterConfiguration_v2)) return;
			var cnf = config as XmlFilterConfiguration_v2;
			CopyData(cnf, true);
		}

		public void ClearImportedEntities()
		{
			// Creates the collection when it is null, so the collection exists after this call.
			if (iec == null) iec = new ImportedEntityCollection_v2();
			iec.chars.Clear();
		}

		public bool HasContextOrCommentSettings
		{
			get
			{
				// True as soon as one handled tag reports context or comment settings; the
				// synthetic tags are not consulted.
				foreach (XmlTag_v2 t in handledTags)
				{
					if (t.HasContextOrCommentSettings) return true;
				}
				return false;
			}
		}

		public bool HasExternalPreviewSettings
		{
			get
			{
				foreach (XmlTag_v2 t in handledTags)
				{
					if (t.HasExternalPreviewSettings) return true;
				}
				return false;
			}
		}

		public XmlEntity_v2 GetEntity(string p)
		{
			// A custom entity with that name wins and comes back as a copy; only without one are
			// the supported groups searched.
			foreach (XmlEntity_v2 sEntity in handledEntities)
			{
				if(sEntity.Name == p) return new XmlEntity_v2(sEntity.Name, sEntity.Type, sEntity.Character);
			}
			// RentaZoTag marks "not found". Every supported group is searched and a later match
			// overwrites an earlier one; with no match at all the entity falls back to InlineTag.
			var rtn = new XmlEntity_v2(p, EntityRepresentationType.RentaZoTag, -1);
			var c = -1;
			for (var i = 0; i < supportedEntityGroupes.Count; i++)
			{
				switch ((XmlEntityGroupes) supportedEntityGroupes[i])
				{
					case XmlEntityGroupes.XMLPredefined:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.XMLPredefined.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.HTMLSymbol:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLSymbol.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.HTMLSpecial:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLSpecial.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.HTMLLatin1:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLLatin1.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSAArrows.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSBBinaryOperators.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSCDelimiters.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSNNegatedRelations.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSOOrdinary.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSRRelations.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOTECHGeneralTechnical:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOTECH.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISOPUBPublishing:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOPUB.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISODIADiacriticalMarcs:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISODIA.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISONUM.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.MMLALIASMathMLAliases:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.MMLALIAS.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
					case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
						c = DocConverterFramework.Sdk.XmlUtils.EntityGroups.MMLEXTRA.getEntity(p);
						if (c == -1) continue;
						rtn.Character = c;
						rtn.Type = EntityRepresentationType.Character;
						continue;
				}
			}
			if(rtn.Type == EntityRepresentationType.RentaZoTag) rtn.Type = EntityRepresentationType.InlineTag;
			return rtn;
		}

		/// <summary>
		/// Walks the supported groups in list order and returns the first one that knows the code
		/// as a new Character entity, unlike GetEntity by name, where the last matching group wins.
		/// It returns null when no group knows the code.
		/// </summary>
		public XmlEntity_v2 GetEntityOnlyFromSupportedEntityGroupes(int id)
		{
			string ent = null;
			for (var i = 0; i < supportedEntityGroupes.Count; i++)
			{
				switch ((XmlEntityGroupes) supportedEntityGroupes[i])
				{
					case XmlEntityGroupes.XMLPredefined:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.XMLPredefined.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.HTMLSymbol:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLSymbol.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.HTMLSpecial:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLSpecial.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.HTMLLatin1:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.HTMLLatin1.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSAAddedMathSymbols_Arrows:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSAArrows.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSBAddedMathSymbols_BinaryOperators:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSBBinaryOperators.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSCAddedMathSymbols_Delimiters:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSCDelimiters.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSNAddedMathSymbols_NegatedRelations:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSNNegatedRelations.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSOAddedMathSymbols_Ordinary:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSOOrdinary.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOAMSRAddedMathSymbols_Relations:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOAMSRRelations.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOTECHGeneralTechnical:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOTECH.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISOPUBPublishing:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISOPUB.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISODIADiacriticalMarcs:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISODIA.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.ISONUMNumericAndLineDrawing:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.ISONUM.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.MMLALIASMathMLAliases:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.MMLALIAS.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
					case XmlEntityGroupes.MMLEXTRAMathMLAdditions:
						ent = DocConverterFramework.Sdk.XmlUtils.EntityGroups.MMLEXTRA.getEntity(id);
						if (ent != null) return new XmlEntity_v2(ent, EntityRepresentationType.Character, id);
						break;
				}
			}
			return null;
		}

		public List<string> GetStructuralTagNames()
		{
			// TagList always returns a List<XmlTag_v2>, so the cast holds; the synthetic tags are
			// all inline and therefore never listed here.
			return ((List<XmlTag_v2>)TagList).Where(x => !x.Inline).Select(x => x.Name).ToList();
		}

		public XmlEntity_v2 GetEntity(int id)
		{
			// A custom entity with that code wins, the first one in list order, returned as a
			// copy; then the supported groups are asked.
			foreach (XmlEntity_v2 sEntity in handledEntities)
			{
				if(sEntity.Character == id) return new XmlEntity_v2(sEntity.Name, sEntity.Type, sEntity.Character);
			}
			var rtn = GetEntityOnlyFromSupportedEntityGroupes(id);
			if (rtn != null) return rtn;
			return null;
		}

		public override bool IsValidXmlConfig
		{
		get { return true; }
		}

		public override object TagList
		{
			get
			{
                // Returns a new list holding the handled tags followed by four synthetic inline
                // tags: entity, non-translated, comment and processing instruction. The list is
                // built on every read.
                var rtn = new List<XmlTag_v2>();
                foreach (XmlTag_v2 x in handledTags)
                {
                    rtn.Add(x);
                }

			    var ent = new XmlTag_v2(EntityTagName) {Inline = true, IsContextID = false, NonTranslated = false, WSHandling = WSHandlingType.Inherit};
			    ent.AddAttribute(new XmlAttribute_v2(EntityAttributeName));
                rtn.Add(ent);
                //We have to add an inline non translated tag to the tag list
                // because otherwise the 'mq:nt' tags won't be serialized to xml preview and rtf
			    var nt = new XmlTag_v2(InlineNonTransTagName) { Inline = true, IsContextID = false, NonTranslated = false, WSHandling = WSHandlingType.Inherit };
			    nt.AddAttribute(new XmlAttribute_v2(InlineNonTransAttributeName));
			    rtn.Add(nt);

			    var cmmnt = new XmlTag_v2(CommentTagName) {Inline = true, IsContextID = false, NonTranslated = false, WSHandling = WSHandlingType.Inherit};
			    // The comment's val attribute is translatable only while ImportComments is set;
			    // the id attribute is filtered.
			    cmmnt.AddAttribute(new XmlAttribute_v2(CommentTranslatableValueAttribute) { Translatable = importComments ? AttributeTranslatabilityType.yes : AttributeTranslatabilityType.no});
			    cmmnt.AddAttribute(new XmlAttribute_v2(CommentPreviewValueAttribute));
			    cmmnt.AddAttribute(new XmlAttribute_v2(CommentCatalogIdAttribute) { Filtered = true });
			    rtn.Add(cmmnt);

			    var pi = new XmlTag_v2(ProcessingInstructionTagName) { Inline = true, IsContextID = false, NonTranslated = false, WSHandling = WSHandlingType.Inherit };
			    pi.AddAttribute(new XmlAttribute_v2(ProcessinInstructionAttributeName));
			    rtn.Add(pi);

                return rtn;
			}
		}

		public override object EntityList
		{
			get
			{
				// Counts Character entities by code: the first entity with a code creates the
				// entry, and every further one raises its occurrence count.
				var entCharDict = new Dictionary<int, TagDefinitionEntityInformation>();
				foreach (XmlEntity_v2 xmlEntity in handledEntities)
				{
					if(xmlEntity.Type != EntityRepresentationType.Character) continue;
					var charCode = xmlEntity.Character;
					var charName = xmlEntity.Name;
					if (entCharDict.ContainsKey(charCode))
					{
						entCharDict[charCode].IncreaseOccurence();
					}
					else entCharDict.Add(charCode, new TagDefinitionEntityInformation(charCode));
					// The group lookup returns the same code, whose entry was just made, so a
					// custom entity whose code a supported group also knows is counted once more.
					// Example: a custom entity with code 160 while HTMLLatin1 is supported bumps
					// the 160 entry a second time.
					var supportedEntity = GetEntityOnlyFromSupportedEntityGroupes(charCode);
					if (supportedEntity != null)
					{
						if (entCharDict.ContainsKey(supportedEntity.Character))
							entCharDict[supportedEntity.Character].IncreaseOccurence();
					}
				}
				return entCharDict;
			}
		}

		internal long GetTagListUpdateMaxProgress()
		{
			long res = 0;
			// Sums every sample file's own maximum, giving the total for one tag list update.
			foreach (SampleFile sampleFile in sampleFiles)
			{
				res += sampleFile.GetTagListUpdateMaxProgress();
			}
			return res;
		}

		internal void ReadEntityLists(IXmlTaglistUpdateProcessFormController tupfController)
		{
			// Reads entities from each sample file, then builds a missing DTD or XSD processor
			// from any non-empty path; this method makes no file existence checks.
			foreach (SampleFile sampleFile in sampleFiles)
			{
			    sampleFile.ReadEntityList(tupfController);
			}
            if (dtdproc == null && !string.IsNullOrEmpty(sampleDTDPath))
            {
                dtdproc = new DtdProcessor(sampleDTDPath);
            }
            if (xsdproc == null && !string.IsNullOrEmpty(sampleXSDPath))
            {
                xsdproc = new XsdPreprocessor(sampleXSDPath, new string[0]);
            }
		}

        public bool IsInlineTag(string tagname, bool handleTagNamesCaseInsensitive)
        {
            // A null name, an unknown tag or a structural tag gives false.
            if (tagname == null) return false;
            var t = GetTag(tagname, handleTagNamesCaseInsensitive);
            if (t == null) return false;
            return t.Inline;
        }


		public bool ContainsCustomEntity(string entName)
		{
			return GetCustomEntity(entName) != null;
		}

		public override bool IsTargetLanguageDependent
		{
			get
			{
				return true;
			}
		}

        public int RealOutputEncodingKey
        {
            // Example: output key -1 with input key 1252 yields 1252; any other output key is
            // returned as it stands.
            get { return OutputEncodingKey == SameAsOriginalEncodingKey ? InputEncodingKey : OutputEncodingKey; }
        }

        public override void PruneAfterImport()
        {
            PruneTagListAfterImport();
        }

        private void PruneTagListAfterImport()
        {
            // Keeps only tags needed for export, each replaced by its pruned version, in their
            // previous order.
            if (handledTags == null) return;
            var original = new List<XmlTag_v2>(handledTags.Cast<XmlTag_v2>());
            handledTags.Clear();
            foreach (var t in original)
            {
                if (t.isNeededForExport()) handledTags.Add(t.getPrunedVersion());
            }
        }

	    public Encoding SelectInputEncodingBasedOnFileAndConfig(string filePath)
	    {
	        Encoding fileEncoding = null;
	        // With detection on, the encoding declared in the file and the one found from its byte
	        // order mark are both read, each from a fresh stream. If only one is found it is used.
	        // If both are found, the BOM wins only when both belong to the same UTF-16 or UTF-32
	        // family; otherwise the declaration wins. Without a result the input encoding key is
	        // used.
	        if (DetectEncoding)
	        {
	            string encodingInFile;
	            using ( var inputstream = fileSystem.File.OpenRead(filePath) )
	                encodingInFile = RentaZoXmlReader.DetermineEncoding(inputstream, false);
	            string encodingInBOM;
	            using (var inputstream = fileSystem.File.OpenRead(filePath))
	                encodingInBOM = RentaZoXmlReader.DetermineEncodingByBOM(inputstream);
	            if (encodingInFile != null && encodingInBOM == null)
	            {
	                fileEncoding = Encoding.GetEncoding(encodingInFile);
	            }
	            else if (encodingInFile == null && encodingInBOM != null)
	            {
	                fileEncoding = Encoding.GetEncoding(encodingInBOM);
	            }
	            else if (encodingInFile != null)
	            {
	                string endianX;
	                var utfMainName1 = GetUtfMainName(encodingInBOM, out endianX);
	                string endian2;
	                var utfMainName2 = GetUtfMainName(encodingInFile, out endian2);
	                // Example: a BOM result of utf-16BE and a declaration of UTF-16 share the main
	                // name utf-16, so the BOM name wins; a BOM of utf-8 has no main name, so the
	                // declaration wins.
	                if (utfMainName1 != null && utfMainName1 == utfMainName2)
	                {
	                    fileEncoding = Encoding.GetEncoding(encodingInBOM);
	                }
	                else
	                {
	                    fileEncoding = Encoding.GetEncoding(encodingInFile);
	                }
	            }
	        }
	        if (fileEncoding == null) fileEncoding = Encoding.GetEncoding(InputEncodingKey);
	        return fileEncoding;
	    }

	    /// <summary>
	    /// Lowercases the name and splits a UTF-16 or UTF-32 name after its sixth character. For
	    /// example, utf-16le gives utf-16 with endian le, and utf-32 gives utf-32 with an empty
	    /// endian. Other names and null give null.
	    /// </summary>
	    private string GetUtfMainName(string ieName, out string endian)
	    {
	        endian = null;
	        if (ieName == null) return null;
	        ieName = ieName.ToLowerInvariant();
	        if (ieName.StartsWith("utf-16") || ieName.StartsWith("utf-32"))
            {
                endian = ieName.Substring("utf-xx".Length);
                return ieName.Substring(0, "utf-xx".Length);
            }
            return null;
	    }

	    /// <summary>
	    /// Resolves a relative URI against the given base when there is one, otherwise against the
	    /// fixed base path passed in.
	    /// </summary>
	    private class XmslUrlResolverWithBasePath : XmlUrlResolver
        {
            private readonly string basePathForRelativeUri;

            public XmslUrlResolverWithBasePath(string basePathForRelativeUri)
            {
                this.basePathForRelativeUri = basePathForRelativeUri;
            }

            public override Uri ResolveUri(Uri baseUri, string relativeUri)
            {
                if (baseUri != null)
                {
                    return base.ResolveUri(baseUri, relativeUri);
                }
                if (basePathForRelativeUri != null)
                {
                    // The base path must be absolute for the Uri constructor to accept it.
                    return base.ResolveUri(new Uri(basePathForRelativeUri), relativeUri);
                }
                // With neither a base URI nor a base path, relativeUri must itself be absolute, or
                // the Uri constructor throws.
                return new Uri(relativeUri);
            }
        }
    }
}
