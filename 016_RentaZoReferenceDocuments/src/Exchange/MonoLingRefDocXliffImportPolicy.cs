/*
 * Serves as the import policy that the XLIFF importer calls back while it reads a monolingual
 * reference document. ReadHeader takes the preview folder, keywords and filter settings.
 * ReadFileOpenTag takes the original file name, extension and source language. ReadRow turns each
 * row into a DocumentRow, and FinishFile builds the document from all of this and hands it to the
 * corpus. The callbacks share their results only through private fields, so FinishFile depends on
 * the header, the file tag and the rows having been read first. The other properties, apart from
 * CreatorToolVersion, return fixed empty or null values and discard assignments.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using System.Xml;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters;
using RentaZo.Common.Utils;
using RentaZo.DocConverters.XLIFF;
using RentaZo.Activator.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using System.Runtime.InteropServices;
using RentaZo.DocConverterFramework;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info, as 193's policy interfaces take it
using ActivationHandler = RentaZo.Common.Activation.ActivationHandler;
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments and their XLIFF reader
using Segment = RentaZo.CoreStructures.Segment; // the segment the document rows hold

namespace RentaZo.ReferenceDocuments.Exchange
{
    /// <summary>
    /// Mostly a stub class for BilingXliffImporter, since we only use it for parsing MonoLingRefDoc xliffs
    /// </summary>
	class MonoLingRefDocXliffImportPolicy : ImportPolicyBase, IImportPolicy
	{
        private string fileName;
        private CorpusInfo corpusInfo;

        private CorpusProxy corpusProxy;

        /// <summary>
        /// The original file's name without its extension, which FinishFile uses as the document
        /// name.
        /// </summary>
        private string origFileName;
        private string originalExtension;
        /// <summary>
        /// Rows gathered by ReadRow in file order; FinishFile wraps each one in a MonoLingRowData.
        /// </summary>
        private List<DocumentRow> rows = new List<DocumentRow>();

        protected string sourceLanguage;
		protected string targetLanguage;

        /// <summary>
        /// Folder made from the header's internal-file text; FinishFile passes it to the adder and
        /// then deletes it.
        /// </summary>
        private string temporaryPreviewDataFolder;

        private RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase filterConfig;
        /// <summary>
        /// Header keywords that FinishFile copies into the document info; the list stays empty if
        /// the header is never read.
        /// </summary>
        private List<string> keywords = new List<string>();

        public MonoLingRefDocXliffImportPolicy(string filename, CorpusInfo corpusInfo, CorpusProxy corpusProxy)
        {
            fileName = filename;
            this.corpusInfo = corpusInfo;
            this.corpusProxy = corpusProxy;
        }

        #region IImportPolicy Members

        public string DocumentDirectory
        {
            get { return null; }
        }

        public bool SkipCurrentDoc
        {
            get
            {
                return false;
            }
            set
            {}
        }

        public void ResetBeforeNewFileImport()
        {}

        /// <summary>
        /// A new empty list is returned on each call, so no document is skipped.
        /// </summary>
        public List<Guid> DocumentGuidsToSkip
        {
            get
            {
                return new List<Guid>();
            }
        }

        public Guid DocumentGuid
        {
            get
            {
                return Guid.Empty;
            }
            set
            {}
        }

        public string DocNameByImport
        {
            get { return ""; }
        }

        public string CurrentDocName
        {
            get { return ""; }
        }

        public IProgressListener ProgressListener
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public List<string> SkeletalFiles
        {
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Reports the version of the running main product instead of a fixed value.
        /// </summary>
        public RentaZoVersion CreatorToolVersion
        {
            get { return ActivationHandler.GetMainProductVersion(); }
        }

        public IDocumentInfo DocumentInfo
        {
            get
            {
                return null;
            }
        }

        public string TempWorkingDirectory
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public string WorkingDirectory
        {
            get
            {
                return null;
            }
            set
            {}
        }

        /// <summary>
        /// Reads forward only, so the internal-file, keywords and filterinformation elements are
        /// expected in that order. ReadToFollowing skips anything between them, and the last two
        /// are matched only in the document's own XML namespace.
        /// </summary>
        public void ReadHeader(XmlTextReader orig)
        {
            orig.ReadToFollowing("internal-file");
			var iifolder = orig.ReadString();

			temporaryPreviewDataFolder = CreatePreviewFolder(iifolder);

			orig.ReadToFollowing("keywords", "MQXliff-MonoLingRefDoc");
            keywords = ReadKeyWords(orig);

            orig.ReadToFollowing("filterinformation", "MQXliff-MonoLingRefDoc");
            var filterinformation = orig.ReadString();
            
            filterConfig = CreateFilterConfig(filterinformation);
        }

        /// <summary>
        /// MoveToAttribute puts the reader on the attribute, so Value is the attribute text. For
        /// example, an original of report.docx gives the name report and the extension .docx. The
        /// source language code is then mapped to its ISO form.
        /// </summary>
        public void ReadFileOpenTag(XmlTextReader orig)
        {
            orig.MoveToAttribute("original");
            origFileName = Path.GetFileNameWithoutExtension(orig.Value);
            originalExtension = Path.GetExtension(orig.Value);
            
            orig.MoveToAttribute("source-language");
            sourceLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);
        }

        public void StartBodyImport()
        {
            // Nothing to prepare: the rows are gathered by ReadRow and stored by FinishFile.
        }

        /// <summary>
        /// Builds one DocumentRow from the current row element, taking the id, modifying user and
        /// modification time from its attributes and the segment from its source child. uint.Parse
        /// and DateTime.Parse throw on malformed text, which stops the import.
        /// </summary>
        public void ReadRow(XmlTextReader orig)
        {
            orig.MoveToAttribute("id");
            uint id = uint.Parse(orig.Value);

			string username = "";
			orig.MoveToAttribute("modifyingusername", "MQXliff-MonoLingRefDoc");
			username = orig.Value;

			orig.MoveToAttribute("lastmodificationtime", "MQXliff-MonoLingRefDoc");
			// DateTime.Parse uses the current culture, so the stored time text must be in a format
			// that culture accepts.
			DateTime lastmodified = DateTime.Parse(orig.Value);

            orig.ReadToFollowing("source");
			// The segment part is the row's structural label: the row tag keeps it now (the older
			// segment ended with a SegmentPart tag), so the row keeps its link to the original segment.
			int segpart = -1;
			if (orig.MoveToAttribute("segpart", "MQXliff-MonoLingRefDoc"))
				segpart = int.TryParse(orig.Value, out int label) ? label : -1;
			// MoveToElement moves the reader from the attribute back to the source element, which
			// IsEmptyElement and ReadStartElement both need.
			orig.MoveToElement();
			Segment currentSrc = Segment.Empty;
			// An empty source element keeps Segment.Empty. Otherwise the reader steps inside the
			// element and the segment is parsed with the row id as its identifier.
			if (!orig.IsEmptyElement)
			{
				orig.ReadStartElement("source");
				currentSrc = XliffImportPolicyBase.ReadSegmentFromXliff(orig, "source", id.ToString(), null).Segment;
			}

			MonoLingRowTag rt = new MonoLingRowTag("", null, lastmodified, username, segpart, segpart, FormattedString.Empty, FormattedString.Empty);

			var bb = new ByteBuffer(1);
			rt.CompactSave(bb);
			// Only the first Position bytes of the raw buffer hold the serialised tag, so exactly
			// that many are copied into the array the row keeps.
			var bytes = new byte[bb.Position];
			Array.Copy(bb.GetRawBuffer(), bytes, bb.Position);

			// The target segment is null because the document is monolingual.
			DocumentRow dr = new DocumentRow(id, currentSrc, null, bytes, username, lastmodified);
			rows.Add(dr);
        }

        /// <summary>
        /// Builds the document info from the state gathered by the earlier callbacks and stamps it
        /// with the current local time. It then wraps the rows and stores the document through a
        /// new adder taken from the corpus proxy.
        /// </summary>
        public void FinishFile()
        {
            IDocumentAdder adder = corpusProxy.GetDocumentAdder();

            RefDocInfo rfi = new RefDocInfo();
            rfi.KeyWords = new List<string>();
            rfi.KeyWords.AddRange(keywords);
            rfi.ModifiedAt = DateTime.Now;
            rfi.MyCorpusInfo = corpusInfo;
            rfi.Name = origFileName;
            rfi.OriginalExtension = originalExtension;
            rfi.SourceLangCode = sourceLanguage;
            rfi.TargetLangCode = targetLanguage;
            rfi.DocType = RefDocType.Monolingual;

            List<MonoLingRowData> mlrd = new List<MonoLingRowData>();
            foreach (DocumentRow dr in rows)
                mlrd.Add(new MonoLingRowData(dr));
            MonoLingDocumentCore doc = new MonoLingDocumentCore(rfi, mlrd);

            // The older file holds a filter config but no tag definition or external preview; the
            // adder stores the document and is finished once it is added.
            adder.AddDocument(doc, temporaryPreviewDataFolder, null, null);
            adder.Finish();

            // Any exception while deleting the preview folder is swallowed, so FinishFile does not
            // fail after the document has already been added.
            if (temporaryPreviewDataFolder != null)
            {
                try
                {
                    Directory.Delete(temporaryPreviewDataFolder, true);
                }
                catch { }
            }
        }
        
        #endregion
    }
}
