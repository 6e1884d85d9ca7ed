/*
 * Reads one file element of a bilingual XLIFF and turns it into a project translation document
 * record with its rows and extracted side files. A caller drives it per file element:
 * ResetBeforeNewFileImport, then ReadFileOpenTag for the file element's attributes, then
 * ReadHeader, then StartBodyImport, then ReadRow once per trans-unit, then FinishFile when the
 * file element closes. ReadHeader unpacks an optional base64 zip package holding the document
 * record, translation data, skeleton, preview and other files. It also reads the export path, the
 * attribute dialect, the abstract flag and a serialized filter configuration. When the header
 * brought no record, FinishFile builds one from the file's attributes. In both cases FinishFile
 * puts the collected rows into the document.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Text;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Activator.Common;
using RentaZo.DocConverterFramework;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.ApplicationFramework;
using RentaZo.Translation;
// Built in 120's project by path (193's BilingXliff policy interface and base are built there): the older record
// TranslationDocInfo is the project's ProjectTranslationDocumentInfo, IDocumentInfo 071's, the filter
// configuration base the SDK's.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
// The file's XML record (and a record made new for a file without one) is 018's LegacyTranslationDocInfo (the
// older TranslationDocInfo layout), made the project's record by the migration's ConverterFactory, as BiLingImporter does.
using PackageDocInfo = RentaZo.Migration.Document.LegacyTranslationDocInfo;
using RentaZo.Project.Migration;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using DocumentConverterConfigurationBase = RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase;
// SerializationHelper, LanguageCodeMapper, TimeStamp and ByteBuffer are Bridarix.Utils' (033).
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Translation.Exchange
{
    /// <summary>
    /// Contains and manages the info from a file in an MWF.
    /// </summary>
    public class TranslationDocXliffImportPolicy : ImportPolicyBase, IImportPolicy
    {
        #region IImportPolicy Members

        /// <summary>
        /// Value of the file element's original attribute, or empty when absent; it names a
        /// document built by FinishFile, the fallback skeleton file, and the first folder for
        /// extracted files.
        /// </summary>
        private string original;
        /// <summary>
        /// Text of the export-path element, or empty when the header has none; FinishFile copies it
        /// to a newly built record.
        /// </summary>
        private string exportpath;
        /// <summary>
        /// Language codes exactly as the file element gives them; they are mapped through
        /// LanguageCodeMapper.GetIsoLanguageCodeFromNonIso wherever a language pair or target code
        /// is built.
        /// </summary>
        private string sourceLang;
        private string targetLang;
        /// <summary>
        /// True when the header's docinformation element carries the abstract attribute at all; its
        /// value is not read. FinishFile ORs it into the record's flag.
        /// </summary>
        private bool isabstract;
        /// <summary>
        /// The file element's datatype attribute; for the mq dialect FinishFile strips its first
        /// two characters before choosing a converter name.
        /// </summary>
        private string datatype = null;
        /// <summary>
        /// Set by ReadContext once any row has an x-mmq-context context; FinishFile copies it to a
        /// document it builds.
        /// </summary>
        private bool stringIDContext = false;
        /// <summary>
        /// Document id taken from the file element's id attribute, or from DocumentGuid; ReadHeader
        /// and FinishFile use it when a record has no id of its own.
        /// </summary>
        private Guid originalId;

        /// <summary>
        /// The record being filled for the current file. ReadHeader sets it when the package holds
        /// an .xml entry, FinishFile when it is still null; ResetBeforeNewFileImport clears it.
        /// </summary>
        private TranslationDocInfo docInfo;
        /// <summary>
        /// May be null; every use below checks for null first, and a cancelled listener stops
        /// extraction loops early.
        /// </summary>
        private IProgressListener progressListener;

        /// <summary>
        /// Parsed from the tool element's tool-version attribute in ReadHeader; a reset leaves it
        /// as it was.
        /// </summary>
        private RentaZoVersion creatorToolVersion;
    /// <summary>
    /// Folder that ReadHeader fills with files unpacked from the embedded package; created there
    /// when missing.
    /// </summary>
    private string tempWorkingDir;
        /// <summary>
        /// Name of the record imported for the current file, set when the record is created; a
        /// reset leaves it as it was.
        /// </summary>
        private string docNameByImport;

        /// <summary>
        /// Chooses the attribute dialect used by ReadHeader, ReadRow and ReadErrorWarnings: x_mmq
        /// reads x-mmq- prefixed attributes without a namespace, mq reads plain names in the
        /// MQXliff namespace.
        /// </summary>
        private XLIFFVersion version;
        /// <summary>
        /// Filter configuration deserialized from the header's filterinformation element;
        /// FinishFile only uses it on a document it builds itself.
        /// </summary>
        private DocumentConverterConfigurationBase filterConfig;

        /// <summary>
        /// A dokkonverterekkel ellentétben itt a null is lehet Progresslistener!
        /// </summary>
        /// <value>The progress listener.</value>
        public IProgressListener ProgressListener
        {
            get { return progressListener; }
            set { progressListener = value; }
        }

        /// <summary>
        /// Returns the list object itself, so callers see every skeleton, preview and other file
        /// path that ReadHeader adds while extracting.
        /// </summary>
        public List<string> SkeletalFiles
        {
            get { return skeletalFiles; }
        }

        public RentaZoVersion CreatorToolVersion
        {
            get { return creatorToolVersion; }
        }

        /// <summary>
        /// Null after a reset until ReadHeader finds a record in the package or FinishFile builds
        /// one; FinishFile uses this null check to decide which path to take.
        /// </summary>
        public IDocumentInfo DocumentInfo
        {
            get { return docInfo; }
        }

        /// <summary>
        /// Needs docInfo to be set; reading it between a reset and the point where a record exists
        /// dereferences null.
        /// </summary>
        public string CurrentDocName
        {
            get
            {
                return docInfo.Name;
            }
        }

        public string TempWorkingDirectory
        {
            get { return tempWorkingDir; }
            set { tempWorkingDir = value; }
        }

        /// <summary>
        /// Besides storing the value, it locates the fallback TempImport folder in ReadHeader and
        /// the project's Documents folder, one level up, in convertPackageDocInfo.
        /// </summary>
        public string WorkingDirectory
        {
            get { return workingDir; }
            set { workingDir = value; }
        }

        public string DocNameByImport
        {
            get { return docNameByImport; }
        }

        public string DocumentDirectory
        {
            get { return AppBase.Instance.DocTypeManager.GetDocumentTypeMapping(typeof(TranslationDocument).ToTypeName()).WorkingDirectory; } // the translation documents' working folder (the older static DocumentType)
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private bool skipCurrentDoc;
        public bool SkipCurrentDoc
        {
            get { return skipCurrentDoc; }
            set { skipCurrentDoc = value; }
        }

        /// <summary>
        /// ReadHeader sets it to true when the header had no embedded package and an empty skeleton
        /// file was created instead.
        /// </summary>
        private bool whitoutSkeleton = true;
        /// <summary>
        /// Clears the per-file values before the next file element is read, so a file without
        /// export path, datatype or record cannot inherit them from the one before. The version
        /// goes back to x_mmq, which is the dialect used when a header has no export-path element.
        /// Row collections, the temp folder, tool version, import name and skip lists are not
        /// touched.
        /// </summary>
        public void ResetBeforeNewFileImport()
        {
            original = null;
            exportpath = null;
            datatype = null;
            isabstract = false;
            docInfo = null;
            stringIDContext = false;
            sourceLang = targetLang = null;
            filterConfig = null;
            version = XLIFFVersion.x_mmq;
        }

        /// <summary>
        /// The getter hands out a copy, so changing the returned list leaves this one as it is.
        /// </summary>
        List<Guid> documentGuidsToSkip = new List<Guid>();
        public List<Guid> DocumentGuidsToSkip
        {
            get { return new List<Guid>(documentGuidsToSkip); }
        }
        /// <summary>
        /// Fallback id: ReadFileOpenTag uses it when the file element has neither a plain nor an
        /// MQXliff id attribute; Guid.Empty means no fallback.
        /// </summary>
        Guid documentGuid = Guid.Empty;
        public Guid DocumentGuid
        {
            get
            {
                return documentGuid;
            }
            set
            {
                documentGuid = value;
            }
        }

        /// <summary>
        /// Needs a record with its Document set, as ReadHeader does for an .mtd entry and
        /// FinishFile always does; before that it dereferences null.
        /// </summary>
        public bool PreferUpdateDocumentSegmentBySegment
        {
            get
            {
                return docInfo.Document.NoSplitJoin;
            }
        }

        /// <summary>
        /// The two attribute dialects a file can use, told apart in ReadHeader by the name of the
        /// export-path element.
        /// </summary>
        enum XLIFFVersion
        {
            x_mmq,
            mq
        }

        /// <summary>
        /// Expects ReadFileOpenTag to have run, because originalId, original and the language
        /// fields are used here. The first element after whitespace must be skl for a package to be
        /// looked for. Inside it, the first internal-file element found before skl closes holds the
        /// base64 zip. When there is no such element, an empty skeleton is created instead. After
        /// the package, the reader scans forward in the header for tool, export-path,
        /// docinformation and filterinformation, stopping each scan at body.
        /// </summary>
        public void ReadHeader(XmlTextReader xliff)
        {
            // Moves from the position the caller left onto the next node; skipping whitespace puts
            // the reader on the first real header child.
            xliff.Read();

            while (xliff.NodeType == XmlNodeType.Whitespace)
                xliff.Read();

            bool headerExceptionFound = false;
            if (xliff.Name == "skl")
            {
                // internal file
                xliff.Read(); // left in XLIFFConverter skl start tag

                // Skips any nodes between the skl start tag and its internal-file, such as an
                // external skeleton reference, until internal-file appears or skl closes.
                while (xliff.Name != "skl" && xliff.Name != "internal-file")
                    // there can be a reference skeleton too
                    xliff.Read();

                if (xliff.Name == "internal-file")
                {
                    // internal file

                    MemoryStream ms = new MemoryStream();
                    // The whole decoded package is collected in memory before unzipping, because
                    // the base64 text must be read to its end first.
                    BinaryWriter inputMS = new BinaryWriter(ms);
                    // One 64 KiB buffer serves both the base64 decoding and every zip entry read
                    // below.
                    byte[] decodedMWF = new byte[65536];
                    int decodedCount = 0;

                    while (true) // While there is data in the stream
                    {
                        // ReadBase64 decodes the element's text in chunks of up to 65536 bytes and
                        // returns 0 once the content is used up, which ends the loop.
                        decodedCount = xliff.ReadBase64(decodedMWF, 0, 65536);

                        if (decodedCount == 0)
                            break;

                        for (int i = 0; i < decodedCount; ++i)
                            inputMS.Write(decodedMWF[i]);
                    }

                    // Rewinds the collected bytes so the zip reader starts at the first entry.
                    ms.Position = 0;

                    using (ZipInputStream zis = new ZipInputStream(ms))
                    {
                        if (Directory.Exists(tempWorkingDir) == false)
                        {
                            Directory.CreateDirectory(tempWorkingDir);
                        }

                        if (progressListener != null)
                            progressListener.HandleProgressChange(2, 1);

                        // File names for .mrd and .preview entries start from the original
                        // attribute and switch to the record's name once the .xml entry is read.
                        // An entry before the .xml one therefore lands under the original name,
                        // and one after it under the record's name.
                        string name = original;
                        ZipEntry entry;

                        while ((entry = zis.GetNextEntry()) != null)
                        {
                            // A cancelled listener ends ReadHeader at once: later entries, the
                            // export path, flags and filter configuration are not read, and the
                            // reader stays inside internal-file.
                            if (progressListener != null && progressListener.IsCancelled)
                            {
                                return;
                            }

                            // The .xml and .mtd checks ignore case; the .mrd and .preview checks
                            // below are case-sensitive, so an entry ending in .MRD falls through
                            // to the last branch.
                            if (entry.Name.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml"))
                            {
                                // doc data
                                using (MemoryStream msDoc = new MemoryStream())
                                {
                                    while (true)
                                    {
                                        int bytesread = zis.Read(decodedMWF, 0, decodedMWF.Length);

                                        if (bytesread <= 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            msDoc.Write(decodedMWF, 0, bytesread);
                                        }
                                    }
                                    msDoc.Seek(0, System.IO.SeekOrigin.Begin);
                                    // The entry is the XML-serialized older record layout, which
                                    // convertPackageDocInfo turns into the project's record.
                                    PackageDocInfo packageDocInfo = (PackageDocInfo)SerializationHelper.DeserializeXMLFromMemory(typeof(PackageDocInfo), msDoc);
                                    // A record without an id takes the one read from the file
                                    // element, so ReadFileOpenTag must have set originalId before
                                    // this runs.
                                    if (packageDocInfo.DocumentGuid == Guid.Empty)
                                        packageDocInfo.DocumentGuid = originalId;

                                    // ez azért kell, hogy a klasszikus xliffeket is importálni tudjuk
                                    if (packageDocInfo.documentLanguagePair == null)
                                    {
                                        packageDocInfo.documentLanguagePair = new PackageDocInfo.__DocInfoLanguagePairForXmlSerialization(LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(sourceLang),
                                            LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(targetLang));
                                    }
                                    // From here the record exists, so FinishFile later keeps it
                                    // and only adds rows to it.
                                    docInfo = convertPackageDocInfo(packageDocInfo);
                                    
                                    docNameByImport = docInfo.Name;
                                    name = docInfo.Name;
                                }
                            }
                            else if (entry.Name.ToLower(CultureInfo.InvariantCulture).EndsWith(".mtd"))
                            {
                                // translation data
                                using (MemoryStream msDoc = new MemoryStream())
                                {
                                    // A cancelled listener stops copying early, and the partly
                                    // read data is still deserialized below.
                                    while (progressListener == null || progressListener.IsCancelled == false)
                                    {
                                        int bytesread = zis.Read(decodedMWF, 0, decodedMWF.Length);

                                        if (bytesread <= 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            msDoc.Write(decodedMWF, 0, bytesread);
                                        }
                                    }

                                    msDoc.Seek(0, System.IO.SeekOrigin.Begin);

                                    //ez azért kell, mert visszafelé is be kell importáni!!
                                    docInfo.Document = new TranslationDocument(docInfo.TargetLangCode);

                                    // If the stream holds some other type, the as-cast yields null
                                    // and the next line throws.
                                    TranslationDocData tmpData = SerializationHelper.DeserializeFromMemory(msDoc) as TranslationDocData;

                                    //ha nem volt target-language az xliffben
                                    if(tmpData.TargetLangCode ==null)
                                        tmpData.TargetLangCode = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(targetLang);

                                    // The data is attached first, then OnDeserialized runs, then
                                    // its segment ids are set against the record's id and checked.
                                    docInfo.Document.Data = tmpData;

                                    docInfo.Document._data.OnDeserialized();

                                    docInfo.Document._data.SetGuidOnFromPre40MigrationAndValidate(docInfo.DocumentGuid);

                                    docInfo.Document.Name = docInfo.Name;
                                }
                            }
                            else if (entry.Name.EndsWith(".mrd"))
                            {

                                // skeleton
                                using (FileStream writer = File.Open(tempWorkingDir + "\\" + name + ".mrd", FileMode.Create, FileAccess.Write))
                                {
                                    skeletalFiles.Add(tempWorkingDir + "\\" + docInfo.Name + ".mrd");
                                    while (progressListener == null || progressListener.IsCancelled == false)
                                    {
                                        int bytesread = zis.Read(decodedMWF, 0, decodedMWF.Length);

                                        if (bytesread <= 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            writer.Write(decodedMWF, 0, bytesread);
                                        }
                                    }
                                }
                            }
                            else if (entry.Name.EndsWith(".preview"))
                            {
                                // The last 8 characters, the .preview suffix, are cut from the
                                // entry name, the rest goes through ConvertToUTF8String and is
                                // placed under a name.preview folder. For example, entry
                                // img/a.png.preview with name Doc1 gives
                                // tempWorkingDir\Doc1.preview\ followed by the converted
                                // img/a.png.
                                DirectoryInfo dr = new DirectoryInfo(tempWorkingDir + "\\" + name + ".preview");
                                string fileName = dr.FullName + "\\" + ConvertToUTF8String(entry.Name.Remove(entry.Name.Length - 8));
                                // Both the preview folder and the file's full path must stay
                                // inside their parent folders; an entry that resolves elsewhere is
                                // skipped without being read.
                                if (!IsUnderDirectory(dr.FullName, tempWorkingDir) || !IsUnderDirectory(fileName, dr.FullName))
                                    continue;
                                // Creates any subfolders the entry name implies before the file is
                                // opened.
                                if (Directory.Exists(Path.GetDirectoryName(fileName)) == false)
                                {
                                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                                }
                                using (FileStream writer = File.Open(fileName, FileMode.Create, FileAccess.Write))
                                {
                                    skeletalFiles.Add(dr.FullName + "\\" + ConvertToUTF8String(entry.Name.Remove(entry.Name.Length - 8)));
                                    while (progressListener == null || progressListener.IsCancelled == false)
                                    {
                                        int bytesread = zis.Read(decodedMWF, 0, decodedMWF.Length);

                                        if (bytesread <= 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            writer.Write(decodedMWF, 0, bytesread);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other entry is written straight under the temp folder by its
                                // converted name, and is skipped when its full path leaves that
                                // folder.
                                if (!IsUnderDirectory(tempWorkingDir + "\\" + ConvertToUTF8String(entry.Name), tempWorkingDir))
                                    continue;
                                using (FileStream writer = File.Open(tempWorkingDir + "\\" + ConvertToUTF8String(entry.Name), FileMode.Create, FileAccess.Write))
                                {
                                    skeletalFiles.Add(tempWorkingDir + "\\" + ConvertToUTF8String(entry.Name));
                                    while (progressListener == null || progressListener.IsCancelled == false)
                                    {
                                        int bytesread = zis.Read(decodedMWF, 0, decodedMWF.Length);

                                        if (bytesread <= 0)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            writer.Write(decodedMWF, 0, bytesread);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                else
                    headerExceptionFound = true;

                if (progressListener != null)
                    progressListener.HandleProgressChange(2, 2);
            }
            else
                headerExceptionFound = true;

            // Reached when the header did not start with skl or skl held no internal-file. An
            // empty .mrd named after the original attribute is created under
            // WorkingDirectory\TempImport and added to the list.
            if (headerExceptionFound)
            {
                // skeleton descriptor is missing
                string curDocDir = WorkingDirectory + "\\" + "TempImport";
                if (!Directory.Exists(curDocDir))
                    Directory.CreateDirectory(curDocDir);
                var emptySkeleton=File.Open(curDocDir + "\\" + original + ".mrd", FileMode.Create, FileAccess.Write);
                skeletalFiles.Add(curDocDir + "\\" + original + ".mrd");
                emptySkeleton.Close();
            }

            whitoutSkeleton = headerExceptionFound;

            // Stops at the tool element to read tool-version. If body comes first, the attribute
            // lookup is done on body instead and the version normally stays unset.
            while (!xliff.EOF && (xliff.Name != "body" && xliff.Name != "tool"))
                xliff.Read();

            if (xliff.MoveToAttribute("tool-version"))
                this.creatorToolVersion = new RentaZoVersion(xliff.Value);

            // The export-path element decides the dialect. x-mmq-export-path gives x_mmq, while
            // export-path in the MQXliff namespace gives mq. Without either, the reset value x_mmq
            // stays and the export path is empty.
            while (!xliff.EOF && xliff.Name != "body" && xliff.Name != "x-mmq-export-path" && (xliff.LocalName != "export-path" || xliff.NamespaceURI != "MQXliff"))
                xliff.Read();

            if (xliff.Name == "x-mmq-export-path" || (xliff.LocalName == "export-path" && xliff.NamespaceURI == "MQXliff"))
            {
                version = xliff.Name == "x-mmq-export-path" ? XLIFFVersion.x_mmq : XLIFFVersion.mq;
                // ReadString returns the element's text content.
                exportpath = xliff.ReadString();
            }
            else
                exportpath = "";

            // The abstract flag is read from the docinformation element in the dialect just
            // chosen, or from body when that comes first.
            while (!xliff.EOF && xliff.Name != "body" && xliff.Name != "x-mmq-docinformation" && (xliff.LocalName != "docinformation" || xliff.NamespaceURI != "MQXliff"))
                xliff.Read();

            if (version == XLIFFVersion.x_mmq)
                isabstract = xliff.MoveToAttribute("x-mmq-isabstract");
            else
                isabstract = xliff.MoveToAttribute("isabstract", "MQXliff");

            // Runs on to the MQXliff filterinformation element; at body the LocalName test below
            // fails and no configuration is read.
            while (!xliff.EOF && xliff.Name != "body" && (xliff.LocalName != "filterinformation" || xliff.NamespaceURI != "MQXliff"))
                xliff.Read();

            if (xliff.LocalName == "filterinformation")
            {
                xliff.Read();
                // Only a text node right after the start tag counts; an empty element leaves
                // filterConfig null.
                if (xliff.NodeType == XmlNodeType.Text)
                {
                    // The text is base64 of a zip whose first entry alone is read; the other
                    // entries are not opened.
                    byte[] custom = Convert.FromBase64String(xliff.Value);

                    MemoryStream ums = new MemoryStream();
                    ums.Write(custom, 0, custom.Length);
                    ums.Position = 0;

                    ICSharpCode.SharpZipLib.Zip.ZipInputStream zips = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(ums);

                    ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zips.GetNextEntry();

                    MemoryStream ms = new MemoryStream();
                    byte[] decodedMWF = new byte[65536];
                    int bytesread;

                    while (true)
                    {
                        bytesread = zips.Read(decodedMWF, 0, decodedMWF.Length);

                        if (bytesread <= 0)
                        {
                            break;
                        }
                        else
                        {
                            ms.Write(decodedMWF, 0, bytesread);
                        }
                    }
                    ms.Position = 0;
                    // The unzipped bytes are binary-serialized and must yield a
                    // DocumentConverterConfigurationBase, or the cast throws.
                    BinaryFormatter bf = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
                    filterConfig = (DocumentConverterConfigurationBase)bf.Deserialize(ms);
                }
            }
        }

        /// <summary>
        /// Reads the file element's attributes and must run before ReadHeader, which uses these
        /// values. Missing original or datatype gives an empty string, while missing language
        /// attributes throw ApplicationException. The id is tried as a plain id, then as an MQXliff
        /// id, then DocumentGuid when not empty; without any of these it throws. A malformed id
        /// makes the Guid constructor throw FormatException.
        /// </summary>
        public void ReadFileOpenTag(XmlTextReader xliff)
        {
            if (xliff.MoveToAttribute("original"))
                this.original = xliff.Value;
            else
                this.original = "";

            if (xliff.MoveToAttribute("datatype"))
                this.datatype = xliff.Value;
            else
                this.datatype = "";

            if (xliff.MoveToAttribute("source-language"))
                this.sourceLang = xliff.Value;
            else
                throw new ApplicationException("Source language attribute not found.");

            if (xliff.MoveToAttribute("target-language"))
                this.targetLang = xliff.Value;
            else
                throw new ApplicationException("Target language attribute not found.");

            if (xliff.MoveToAttribute("id"))
                originalId = new Guid(xliff.Value);
            else if (xliff.MoveToAttribute("id", "MQXliff"))
                originalId = new Guid(xliff.Value);
            else if (DocumentGuid != Guid.Empty)
                originalId = DocumentGuid;
            else
                throw new ApplicationException("Document id attribute not found.");
        }

        /// <summary>
        /// Per-file row collections; StartBodyImport must create them before the first ReadRow, and
        /// FinishFile hands them to the document.
        /// </summary>
        SegmentCollection source;
        SegmentCollection target;
        TranslationStatusCollection tss;

        public void StartBodyImport()
        {
            source = new SegmentCollection();
            target = new SegmentCollection();
            tss = new TranslationStatusCollection();
        }

        /// <summary>
        /// Reads one trans-unit, with the reader on its start tag, and appends a source segment, a
        /// target segment and a status at the same index in the three collections. An early return
        /// at any step leaves all three collections untouched, so they stay aligned.
        /// </summary>
        public void ReadRow(XmlTextReader xliff)
        {
            Segment s = new Segment();
            Segment t = new Segment();
            TranslationSegmentStatus ts = new TranslationSegmentStatus();

            if (version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-status")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("status", "MQXliff"))
            {
                string status = xliff.Value;

                // Statuses not listed leave the status object's default state.
                switch (status)
                {
                    case "AssembledFromFragments":
                        ts.TranslationState = TranslationState.AssembledFromFragments;
                        break;

                    case "AutoJoined":
                        ts.TranslationState = TranslationState.JoinedByRules; // the older AutoJoined
                        break;

                    case "AutoSplit":
                        ts.TranslationState = TranslationState.SplitByRules; // the older AutoSplit
                        break;

                    case "AutoSplitAndEmpty":
                        ts.TranslationState = TranslationState.SplitByRules; // the older AutoSplitAndEmpty (the row's target is empty in the file)
                        break;

                    case "ManuallyConfirmed":
                        ts.TranslationState = TranslationState.ManuallyConfirmed;
                        break;

                    case "NotStarted":
                        ts.TranslationState = TranslationState.NotStarted;
                        break;

                    case "PartiallyEdited":
                        ts.TranslationState = TranslationState.PartiallyEdited;
                        break;

                    case "PreTranslated":
                        ts.TranslationState = TranslationState.PreTranslated;
                        break;
                }
            }
            // Flags such as repetition, propagated and proofread are true when their attribute is
            // present, whatever its value.
            if (version == XLIFFVersion.x_mmq)
                ts.Repetition = xliff.MoveToAttribute("x-mmq-rep");
            else
                ts.Repetition = xliff.MoveToAttribute("rep", "MQXliff");

            if (version == XLIFFVersion.x_mmq)
                ts.Propagated = xliff.MoveToAttribute("x-mmq-propagated");
            else
                ts.Propagated = xliff.MoveToAttribute("propagated", "MQXliff");


            if (version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-percent")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("percent", "MQXliff"))
            {
                // int.Parse throws on a non-numeric percent; without the attribute the match rate
                // is 0.
                ts.MatchRate = int.Parse(xliff.Value);
            }
            else
                ts.MatchRate = 0;

            // translate="no" needs the locked attribute of the current dialect as well. Without it
            // the problem is reported through ProcessingNoncriticalException.Throw and the row is
            // dropped.
            if (xliff.MoveToAttribute("translate") && xliff.Value == "no")
            {
                if (version != XLIFFVersion.x_mmq || !xliff.MoveToAttribute("x-mmq-locked"))
                {
                    if (version != XLIFFVersion.mq || !xliff.MoveToAttribute("locked", "MQXliff"))
                    {
                        string errorString = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.InconsistentTranslateAndLockedAttributes");
                        AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorString);
                        return;
                    }
                }
                ts.Locked = true;
            }

            if (version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-segmentguid")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("segmentguid", "MQXliff"))
            {
                // Source and target segments take the same id from the one segmentguid attribute;
                // without it, both keep what new Segment() gave them.
                s.Id = new Guid(xliff.Value);
                t.Id = new Guid(xliff.Value);
            }

            ts.ProofRead = version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-segmentproofread")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("segmentproofread", "MQXliff");

            // Attributes read only in the mq dialect. Timestamps go through DateTime.Parse under
            // the current culture, and the last-changed time is turned into UTC before being
            // wrapped in a TimeStamp.
            if (version == XLIFFVersion.mq)
            {
                ts.FragmentAssembledMatch = xliff.MoveToAttribute("fragmentassembledmatch", "MQXliff");
                ts.TranslatorCommitMatchRate = xliff.MoveToAttribute("translatorcommitmatchrate", "MQXliff")
                    ? int.Parse(xliff.Value) : 0;
                ts.TranslatorCommitUserName = xliff.MoveToAttribute("translatorcommitusername", "MQXliff")
                    ? xliff.Value : null;
                if (xliff.MoveToAttribute("translatorcommittimestamp", "MQXliff"))
                    ts.TranslatorCommitTimestamp = DateTime.Parse(xliff.Value);
                ts.Reviewer1CommitUserName = xliff.MoveToAttribute("reviewer1commitusername", "MQXliff")
                    ? xliff.Value : null;
                if (xliff.MoveToAttribute("reviewer1committimestamp", "MQXliff"))
                    ts.Reviewer1CommitTimestamp = DateTime.Parse(xliff.Value);
                ts.Reviewer2CommitUserName = xliff.MoveToAttribute("reviewer2commitusername", "MQXliff")
                    ? xliff.Value : null;
                if (xliff.MoveToAttribute("reviewer2committimestamp", "MQXliff"))
                    ts.Reviewer2CommitTimestamp = DateTime.Parse(xliff.Value);
                if (xliff.MoveToAttribute("lastchangedtimestamp", "MQXliff"))
                    ts.LastModifiedTime = new TimeStamp(DateTime.Parse(xliff.Value).ToUniversalTime());
                if (xliff.MoveToAttribute("maxlengthchars", "MQXliff"))
                    ts.MaxLengthChars = int.Parse(xliff.Value);
                // bool.Parse accepts true or false in any case and throws on other text; true
                // marks both segments as not to be split or joined.
                if (xliff.MoveToAttribute("nosplitjoin", "MQXliff"))
                {
                    if (bool.Parse(xliff.Value))
                    {
                        s.AddNoSplitJoinReason();
                        t.AddNoSplitJoinReason();
                    }
                }
            }

            // Each status gets its own empty DocumentStatusInfo.
            ts.DocumentStatusInfo = new DocumentStatusInfo();

            // When ReadToTag returns true, the row is abandoned before anything is added.
            if (ReadToTag(xliff, "source"))
                return;

            bool hasFollowingObject = false;
            string segpart = "";

            // The segpart and hasfollowingobject attributes are read from the source element, and
            // the same segpart value is later given to the target as well.
            if (version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-segpart")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("segpart", "MQXliff"))
            {
                segpart = xliff.Value;
            }

            if (version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-hasfollowingobject")
                || version == XLIFFVersion.mq && xliff.MoveToAttribute("hasfollowingobject", "MQXliff"))
            {
                hasFollowingObject = true;
            }

            ReadSegment(xliff, s, true);

            // A SegmentPart tag closes the source at its current length; for source text Hello its
            // pos is 5. The target below gets a part with the same value, but HasFollowingObject
            // is set only on the source.
            SegmentPart sp = new SegmentPart(segpart);
            sp.HasFollowingObject = hasFollowingObject;
            sp.pos = s.Text.Length;
            s.Tags.Add(sp);
            // Tag buffers are cleared and segment health checked after the part tag is added, so
            // the check covers the complete tag list.
            s.ClearTagBuffers();
            s.CheckSegmentHealth(true);

            if (ReadToTag(xliff, "target"))
                return;

            ReadSegment(xliff, t, false);

            sp = new SegmentPart(segpart);
            sp.pos = t.Text.Length;
            t.Tags.Add(sp);
            t.ClearTagBuffers();
            t.CheckSegmentHealth(true);

            ReadWhiteSpace(xliff);

            // Handles the elements that may follow the target in any order, each once per pass,
            // until another element comes. The switch uses LocalName, so the unprefixed x-mmq-
            // names and the MQXliff local names both land in their cases. Older errors and
            // warnings lists are skipped whole, while errors40 and warnings40 are parsed and tied
            // to the source segment's id.
            while (xliff.Name == "context-group" || xliff.Name == "note" ||
                xliff.Name == "x-mmq-errors" || xliff.Name == "x-mmq-warnings" ||
                (xliff.NamespaceURI == "MQXliff" && xliff.LocalName == "errors") ||
                (xliff.NamespaceURI == "MQXliff" && xliff.LocalName == "warnings") ||
                (xliff.NamespaceURI == "MQXliff" && xliff.LocalName == "errors40") ||
                (xliff.NamespaceURI == "MQXliff" && xliff.LocalName == "warnings40"))
            {
                switch (xliff.LocalName)
                {
                    case "context-group":
                        ReadContext(xliff, s);
                        break;

                    case "note":
                        // Each note replaces the one before, so with several notes the last one is
                        // kept.
                        ReadNote(xliff, ts);
                        break;

                    case "errors":
                    case "x-mmq-errors":
                        xliff.Skip();
                        break;

                    case "errors40":
                        ReadErrorWarnings(xliff, ts.Errors, true, version);
                        if (ts.Errors != null)
                        {
                            foreach (SegmentInfo si in ts.Errors)
                            {
                                si.SegmentId = s.Id;
                            }
                        }
                        break;

                    case "warnings":
                    case "x-mmq-warnings":
                        xliff.Skip();
                        break;

                    case "warnings40":
                        ReadErrorWarnings(xliff, ts.Warnings, false, version);
                        if (ts.Warnings != null)
                        {
                            foreach (SegmentInfo si in ts.Warnings)
                            {
                                si.SegmentId = s.Id;
                            }
                        }
                        break;
                }
                ReadWhiteSpace(xliff);
            }

            // Leading and trailing whitespace of both segments is built from their text only after
            // all child elements are read.
            s.CreateEndingWSFromActualText();
            s.CreateStartingWSFromActualText();
            t.CreateStartingWSFromActualText();
            t.CreateEndingWSFromActualText();
            source.Add(s);
            target.Add(t);
            tss.Add(ts);
        }

        /// <summary>
        /// Reads an errors40 or warnings40 list into sis, stopping at the list's end tag. Each
        /// errorwarning needs a code of exactly 5 characters: the first two become the category and
        /// the last three the number, so 03012 gives category 3 and number 12. A missing or
        /// other-length code is reported as a noncritical problem and ends the method, leaving the
        /// reader inside the list. Items read before it stay in sis.
        /// </summary>
        private void ReadErrorWarnings(XmlTextReader xliff, SegmentInfoCollection sis, bool errors, XLIFFVersion version)
        {
            // An empty list element has no end tag, so both the loop and the final ReadEndElement
            // are skipped for it.
            bool isEmptyList = xliff.IsEmptyElement;
            xliff.Read();

            while (!isEmptyList && xliff.LocalName != (errors ? "errors40" : "warnings40"))
            {
                ReadWhiteSpace(xliff);

                if (xliff.Name == "x-mmq-errorwarning" || (xliff.LocalName == "errorwarning" && xliff.NamespaceURI == "MQXliff"))
                {
                    // Noted before attributes are visited, since IsEmptyElement then refers to the
                    // attribute and not to the element.
                    bool isEmptyElement = xliff.IsEmptyElement;

                    if (!(version == XLIFFVersion.x_mmq && xliff.MoveToAttribute("x-mmq-errorwarning-code")
                        || version == XLIFFVersion.mq && xliff.MoveToAttribute("errorwarning-code", "MQXliff"))
                        || xliff.Value.Length != 5)
                    {
                        string errorString = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.ErrorWarningCodeMissing");
                        AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorString);
                        return;
                    }
                    int category = int.Parse(xliff.Value.Substring(0, 2));
                    int number = int.Parse(xliff.Value.Substring(2));

                    string shorttext = "";

                    if (xliff.MoveToAttribute("x-mmq-errorwarning-shorttext")
                        || xliff.MoveToAttribute("errorwarning-shorttext", "MQXliff"))
                    {
                        shorttext = xliff.Value;
                    }

                    bool ignorable = false;

                    if (xliff.MoveToAttribute("x-mmq-errorwarning-ignorable")
                        || xliff.MoveToAttribute("errorwarning-ignorable", "MQXliff"))
                    {
                        ignorable = true;
                    }

                    bool ignored = false;

                    if (xliff.MoveToAttribute("x-mmq-errorwarning-ignored")
                        || xliff.MoveToAttribute("errorwarning-ignored", "MQXliff"))
                    {
                        ignored = true;
                    }

                    string problemName = null;
                    if (xliff.MoveToAttribute("errorwarning-problemname", "MQXliff"))
                    {
                        problemName = xliff.Value;
                    }

                    bool dataSpecific = false;
                    if (xliff.MoveToAttribute("errorwarning-dataspecific", "MQXliff"))
                    {
                        dataSpecific = true;
                    }

                    string ignoreNote = null;
                    if (xliff.MoveToAttribute("errorwarning-ignorenote", "MQXliff"))
                    {
                        ignoreNote = xliff.Value;
                    }

                    // Range information counts only when all four of segment hash, start, length
                    // and source position are present; any missing one turns it off.
                    bool rangeInfo = true;
                    int segmentHash = 0;
                    if (xliff.MoveToAttribute("errorwarning-segmenthash", "MQXliff"))
                    {
                        segmentHash = int.Parse(xliff.Value);
                    }
                    else
                        rangeInfo = false;

                    int combinedPositionStart = 0;
                    if (xliff.MoveToAttribute("errorwarning-combinedposstart", "MQXliff"))
                    {
                        combinedPositionStart = int.Parse(xliff.Value);
                    }
                    else
                        rangeInfo = false;

                    int combinedPositionLength = 0;
                    if (xliff.MoveToAttribute("errorwarning-combinedposlength", "MQXliff"))
                    {
                        combinedPositionLength = int.Parse(xliff.Value);
                    }
                    else
                        rangeInfo = false;

                    bool posInSource = false;
                    if (xliff.MoveToAttribute("errorwarning-posinsource", "MQXliff"))
                    {
                        posInSource = true;
                    }
                    else
                        rangeInfo = false;

                    Segment correction = new Segment();
                    bool correctionFound = false;
                    if (xliff.MoveToAttribute("errorwarning-correction", "MQXliff"))
                    {
                        // A correction that fails to decode or load is ignored and correctionFound
                        // stays false.
                        try
                        {
                            string base64correction = xliff.Value;
                            byte[] narray = Convert.FromBase64String(base64correction);
                            ByteBuffer bb = new ByteBuffer(narray, narray.Length);
                            correction.CompactLoad(bb);
                            correctionFound = true;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    string documentName = "";
                    Guid documentGuid = Guid.Empty;
                    // Without a record, as when the header had no package, the document name falls
                    // back to the original attribute and the id stays Guid.Empty.
                    if (this.docInfo != null)
                    {
                        documentName = docInfo.Document.Name;
                        documentGuid = docInfo.Document.DocumentGuid;
                    }
                    else
                    {
                        documentName = original;
                    }

                    // The current notice (105's SegmentInfo) keeps the provider (the category), the code, the ignore flag, the
                    // problem name and the document; the older notice's short text, data-specific flag, ignore note, text range
                    // and correction have no place in it (its provider gives them again when the document is checked).
                    SegmentInfo si = new SegmentInfo { GeneratorId = category, Code = number, TranslationDocId = documentGuid };
                    si.ProblemName = problemName;
                    // The ignored attribute sets Ignore by its presence alone.
                    si.Ignore = ignored;

                    if (!isEmptyElement)
                    {
                        // MoveToElement returns from the last visited attribute to the element, so
                        // Read steps into the element's content and not past an attribute.
                        xliff.MoveToElement();
                        xliff.Read();

                        // The content must be base64, or Convert.FromBase64String throws
                        // FormatException.
                        byte[] ignNuttsAsBytes = Convert.FromBase64String(xliff.Value);
                        ByteBuffer bufferIgNutts = new ByteBuffer(ignNuttsAsBytes, ignNuttsAsBytes.Length);

                        // Steps over the text node so that ReadEndElement meets the errorwarning
                        // end tag.
                        if (xliff.NodeType == XmlNodeType.Text || xliff.NodeType == XmlNodeType.Whitespace
                            || xliff.NodeType == XmlNodeType.SignificantWhitespace)
                        {
                            xliff.Read();
                        }
                        xliff.ReadEndElement();
                    }
                    else
                        xliff.Read();

                    sis.Add(si);

                    ReadWhiteSpace(xliff);
                }
                else if (xliff.LocalName != (errors ? "errors40" : "warnings40"))
                    xliff.Read();
            }

            if (!isEmptyList)
                xliff.ReadEndElement();
        }

        /// <summary>
        /// Compares full paths with a trailing backslash on the folder, ignoring case, so
        /// C:\Temp2\a does not count as under C:\Temp. Relative parts such as .. are resolved by
        /// GetFullPath before the comparison.
        /// </summary>
        private static bool IsUnderDirectory(string path, string directory)
        {
            string root = Path.GetFullPath(directory).TrimEnd('\\') + "\\";
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void ReadNote(XmlTextReader xliff, TranslationSegmentStatus ts)
        {
            // Moves into the note and takes its text; ReadEndElement then expects the note end
            // tag.
            xliff.Read();
            ts.Note = xliff.ReadString();
            xliff.ReadEndElement();
        }

        private void ReadContext(XmlTextReader xliff, Segment s)
        {
            // Reads the group's children until one is an x-mmq-context context or the group's end
            // tag comes. A match sets the file flag, sets the document flag when a record exists,
            // and stores the text as the segment's context.
            xliff.Read();

            while (xliff.Name != "context-group")
            {
                if (xliff.Name == "context" && xliff.MoveToAttribute("context-type") && xliff.Value == "x-mmq-context")
                {
                    stringIDContext = true;
                    if (docInfo != null)
                        docInfo.Document.StringIDContext = true;

                    s.Context = xliff.ReadString();
                    break;
                }

                xliff.Read();
            }

            // Moves on to the group's end tag and consumes it, whether or not a matching context
            // was found.
            ReadToTag(xliff, "context-group");
            xliff.ReadEndElement();
        }
        #endregion


        // meghívódik mindig amikor egy file tag végére érünk. (fileclose)
        public void FinishFile()
        {
            // Runs when a file element closes. Without a record from the header, one is built here
            // from the file's attributes. Its converter name is chosen by datatype, with two
            // leading characters dropped for the mq dialect, so a shorter datatype makes Substring
            // throw. One datatype value marks the record abstract with an empty converter name,
            // and an unknown one is reported as a noncritical problem. The collected rows then go
            // into the document either way.
            if (DocumentInfo == null)
            {
                PackageDocInfo packageDocInfo = new PackageDocInfo(); // the older TranslationDocInfo.CreateNew(originalId)
                packageDocInfo.DocumentGuid = originalId;
                datatype = version == XLIFFVersion.mq ? datatype.Substring(2) : datatype;

                switch (datatype)
                {
                    case "xml":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.XML.XMLConverter";
                        break;
                    case "xliff":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.XLIFF.XLIFFConverter";
                        break;
                    case "ttx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.TTX.TTXConverter";
                        break;
                    case "trados-rtf":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter";
                        break;
                    case "resx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.RESX.ResXConverter";
                        break;
                    case "plaintext":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.PlainText.PlainTextConverter";
                        break;
                    case "rtf":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MSWord.MSWordConverter";
                        break;
                    case "ppt":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter";
                        break;
                    case "mif":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MIF.MifConverter";
                        break;
                    case "inx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.INX.InxConverter";
                        break;
                    case "xls":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MSExcel.MSExcelConverter";
                        break;
                    case "html":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.HTML.HTMLConverter";
                        break;
                    case "pptx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.PPTX.PPTXConverter";
                        break;
                    case "docx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.DOCX.DOCXConverter";
                        break;
                    case "xlsx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.XLSX.XLSXConverter";
                        break;
                    case "pdfptx":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter";
                        break;
                    case "javaprop":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter";
                        break;
                    case "authit":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.AuthorIT.AuthorITConverter";
                        break;
                    case "dita":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.DITA.DITAConverter";
                        break;
                    case "excel2003":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter";
                        break;
                    case "freemind":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.FreeMind.FreeMindConverter";
                        break;
                    case "msvisiochart":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter";
                        break;
                    case "mshelp":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter";
                        break;
                    case "resxflood":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.RESXFlood.RESXConverter";
                        break;
                    case "svg":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter";
                        break;
                    case "typo3":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.Typo3.Typo3Converter";
                        break;
                    case "idml":
                        packageDocInfo.FilterName = "RentaZo.DocConverters.IDML.IdmlConverter";
                        break;
                    case "rentazo":
                        packageDocInfo.IsAbstractDocument = true;
                        packageDocInfo.FilterName = "";
                        break;
                    default:
                        AsyncProcessingBase.ProcessingNoncriticalException.Throw("Unknown filtername.");
                        break;
                }

                // A built record takes the original attribute as source path and as the name of
                // both record and document.
                packageDocInfo.SourceFilePath = original;

                // The language pair is built from the file element's codes mapped to ISO.
                packageDocInfo.documentLanguagePair = new PackageDocInfo.__DocInfoLanguagePairForXmlSerialization(LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(sourceLang),
                    LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(targetLang));
                packageDocInfo.Name = original;
                // The segment count equals the rows read by ReadRow.
                packageDocInfo.AllSegmentCount = source.Count;
                docInfo = convertPackageDocInfo(packageDocInfo);
                docInfo.Document = new TranslationDocument(docInfo.TargetLangCode);
                docInfo.ExportPath = this.exportpath;
                docInfo.Document.OriginalDocPath = original;
                docInfo.Document.Name = original;
                docInfo.Name = original;
                // The record stays abstract if conversion already marked it, and becomes so when
                // the header carried the abstract attribute.
                this.docInfo.IsAbstractDocument = this.docInfo.IsAbstractDocument || this.isabstract;
                docInfo.Document.StringIDContext = stringIDContext;

                docNameByImport = docInfo.Name;
                // The filter configuration is attached only here, to a record built from
                // attributes; a record from the package keeps its own.
                if (filterConfig != null)
                {
                    docInfo.Document.CommonConfiguration = filterConfig; // the older FilterConfigUsedDuringImport (the same data)
                }
            }

            // Replaces the document's rows with those collected since StartBodyImport, also for a
            // record that came with .mtd data from the package. The ids are then set and checked
            // and the accessor reset, so it sees the new collections.
            docInfo.Document._data._source = source;
            docInfo.Document._data._target = target;
            docInfo.Document._data._translationStatusCollection = tss;
            docInfo.Document._data.SetGuidOnFromPre40MigrationAndValidate(docInfo.DocumentGuid);
            docInfo.Document.ResetAccessor();

            // Finds the latest row change, starting from TimeStamp.MinValue; rows changed at 10:00
            // and 12:30 give 12:30, and a file without rows keeps MinValue.
            TimeStamp max = TimeStamp.MinValue;
            foreach (TranslationSegmentStatus tstatus in tss)
            {
                if (tstatus.LastModifiedTime > max)
                {
                    max = tstatus.LastModifiedTime;
                }
            }

            /***************a bugok miatt felvéve!***************/
            docInfo.Document._data.LastModifiedInLocalDB = max;
            // (the current record's LastChanged is the time it is saved: the document data above keeps the rows' latest change)
        }

        /// <summary>
        /// The file's record (018's LegacyTranslationDocInfo, the older TranslationDocInfo layout) made the project's
        /// record, as BiLingImporter does: a document folder of its own under the project's Documents (the project
        /// folder is the one above WorkingDirectory, the translation documents' working folder).
        /// </summary>
        private TranslationDocInfo convertPackageDocInfo(PackageDocInfo packageDocInfo)
        {
            // With workingDir C:\P\Translation, the documents folder passed on is C:\P\Documents,
            // because GetDirectoryName drops the last folder.
            return ConverterFactory.ConvertProjectTranslationInfo(packageDocInfo, Path.Combine(Path.GetDirectoryName(workingDir), "Documents"), workingDir);
        }
    }
}
