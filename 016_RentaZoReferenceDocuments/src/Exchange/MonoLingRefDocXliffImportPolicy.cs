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
using RentaZo.Common.ActivationHandler;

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

        private string origFileName;
        private string originalExtension;
        private List<DocumentRow> rows = new List<DocumentRow>();

        protected string sourceLanguage;
		protected string targetLanguage;

        private string temporaryPreviewDataFolder;

        private DocumentConverterConfigurationBase filterConfig;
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

        public RentaZoVersion CreatorToolVersion
        {
            get { return ActivationHandler.Activator.GetMainProductVersion(true); }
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
        /// Reads the header elements in document order; each ReadToFollowing moves forward only, so
        /// the order of these reads must match the file.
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

        public void ReadFileOpenTag(XmlTextReader orig)
        {
            orig.MoveToAttribute("original");
            origFileName = Path.GetFileNameWithoutExtension(orig.Value);
            originalExtension = Path.GetExtension(orig.Value);
            
            orig.MoveToAttribute("source-language");
            // The target language is never read here, so targetLanguage stays null for monolingual
            // documents.
            sourceLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);
        }

        public void ReadRow(XmlTextReader orig)
        {
            orig.MoveToAttribute("id");
            // uint.Parse throws on a missing or non-numeric id, and DateTime.Parse below on a bad
            // timestamp, which aborts the import.
            uint id = uint.Parse(orig.Value);

			string username = "";
			orig.MoveToAttribute("modifyingusername", "MQXliff-MonoLingRefDoc");
			username = orig.Value;

			orig.MoveToAttribute("lastmodificationtime", "MQXliff-MonoLingRefDoc");
			DateTime lastmodified = DateTime.Parse(orig.Value);

            orig.ReadToFollowing("source");
			orig.MoveToAttribute("segpart", "MQXliff-MonoLingRefDoc");
			string segpart = orig.Value;
            Segment currentSrc = new Segment();
			base.ReadSegment(orig, currentSrc, true);

            // The segment part is stored as a tag at the end of the text so the row keeps its link
            // to the original segment.
            SegmentPart sp = new SegmentPart(segpart);
            sp.HasFollowingObject = true;
            sp.pos = currentSrc.Text.Length;
            currentSrc.Tags.Add(sp);
			currentSrc.ClearTagBuffers();
            currentSrc.CheckSegmentHealth(true);

			MonoLingRowTag rt = new MonoLingRowTag();
			rt.UserName = username;
			rt.LastChanged = lastmodified;

			// The row tag is serialised into a buffer and then cut to the bytes actually written,
			// since the raw buffer may be longer.
			var bb = new ByteBuffer(1);
			rt.CompactSave(bb);
			var bytes = new byte[bb.Position];
			Array.Copy(bb.GetRawBuffer(), bytes, bb.Position);

			DocumentRow dr = new DocumentRow(id, currentSrc, null, bytes, username, lastmodified);
			rows.Add(dr);
        }

        /// <summary>
        /// All rows gathered by ReadRow are added as one document when the file ends; rows are
        /// never cleared, so the policy serves one file only.
        /// </summary>
        public void FinishFile()
        {
            CorpusProxy.IDocumentAdder adder = corpusProxy.GetDocumentAdder();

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

            MonoLingDocument doc = new MonoLingDocument();
            doc = new MonoLingDocument(rfi);
            List<MonoLingRowData> mlrd = new List<MonoLingRowData>();
            foreach (DocumentRow dr in rows)
                mlrd.Add(new MonoLingRowData(dr));
            doc.Data = mlrd;

            adder.AddDocument(doc, temporaryPreviewDataFolder, filterConfig);

            // The preview folder is only temporary input for AddDocument; failures to delete it
            // are ignored so they do not fail the import.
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
