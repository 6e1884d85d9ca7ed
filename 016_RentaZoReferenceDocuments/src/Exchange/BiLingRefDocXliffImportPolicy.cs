using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Serialization; // ByteBuffer
using RentaZo.CoreStructures; // the rows' segments and their XLIFF reader
using Segment = RentaZo.CoreStructures.Segment; // the segment the document rows hold

namespace RentaZo.ReferenceDocuments.Exchange
{
	/// <summary>
	/// Import policy that collects the rows of one bilingual reference file in memory and adds them
	/// to the collection as a single document only when FinishFile runs.
	/// </summary>
	class BiLingRefDocXliffImportPolicy : ImportPolicyBase, IImportPolicy
	{
		#region fields

        private string fileName;
        private CorpusInfo corpusInfo;
        private CorpusProxy corpusProxy;

        private string origFileName;
        private string originalExtension;

        private List<DocumentRow> rows = new List<DocumentRow>();
        protected string sourceLanguage;
        protected string targetLanguage;
        private List<string> keywords = new List<string>();

        private string temporaryPreviewDataFolder;
        private RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase filterConfig;

		#endregion		

		public BiLingRefDocXliffImportPolicy(string filename, CorpusInfo corpusInfo, CorpusProxy corpusProxy)
		{
			this.fileName = filename;
            
            this.corpusInfo = corpusInfo;
			this.corpusProxy = corpusProxy;
		}

		#region IXliffImportForReference Tagjai

        public string DocumentDirectory
        {
            get { return null; }
        }

        public bool SkipCurrentDoc
        {
            get { return false; }
            set { ;}
        }

        public void ResetBeforeNewFileImport()
        {
            ;
        }

        public List<Guid> DocumentGuidsToSkip
        {
            get { return new List<Guid>(); }
        }

        public Guid DocumentGuid
        {
            get
            {
                return Guid.Empty;
            }
            set { ; }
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
            get { return null; }
            set { ;}
        }
        public List<string> SkeletalFiles
        {
            get { return new List<string>(); }
        }

        public RentaZo.Activator.Common.RentaZoVersion CreatorToolVersion
        {
            get { return RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion(); }
        }
        
        public RentaZo.CoreStructures.IDocumentInfo DocumentInfo
        {
            get { return null; }
        }

        public string TempWorkingDirectory
        {
            get
            {
                return null;
            }
            set
            {;}
        }

        public string WorkingDirectory
        {
            get
            {
                return null;
            }
            set
            {
                ;
            }
        }


        /// <summary>
        /// in the header we get the temporary catalogue to off the rtf map to which we write the preview data
        /// </summary>
        /// <param name="orig"></param>
        public void ReadHeader(XmlTextReader orig)
        {            
            // Header elements are read strictly in document order: the preview folder, then
            // keywords, then filter information. ReadToFollowing only moves forward, so reordering
            // these reads would skip elements.
            orig.ReadToFollowing("internal-file");
            string temporaryPreviewDataFolderRelativePath = orig.ReadString();

            // Kept so FinishFile can hand the folder to the document adder and then delete it.
            temporaryPreviewDataFolder = base.CreatePreviewFolder(temporaryPreviewDataFolderRelativePath);

            orig.ReadToFollowing("keywords", "MQXliff-BiLingRefDoc");
            keywords = ReadKeyWords(orig);

            orig.ReadToFollowing("filterinformation", "MQXliff-BiLingRefDoc");
            string filterConfigString = orig.ReadString();

            filterConfig = base.CreateFilterConfig(filterConfigString);
        }

        public void ReadFileOpenTag(XmlTextReader orig)
        {
            orig.MoveToAttribute("original");
            // The file name and extension are stored separately, so that "a.docx" gives Name "a"
            // and OriginalExtension ".docx".
            origFileName = Path.GetFileNameWithoutExtension(orig.Value);
            originalExtension = Path.GetExtension(orig.Value);

            orig.MoveToAttribute("source-language");
            sourceLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);

            // The target language is optional. Without the attribute it stays null, and FinishFile
            // passes null on as TargetLangCode.
            if (orig.MoveToAttribute("target-language"))
            {
                targetLanguage = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(orig.Value);
            }
            else
            {
                targetLanguage = null;
            }
        }

        public void StartBodyImport()
        {
            // Nothing to prepare: the rows are gathered by ReadRow and stored by FinishFile.
        }

        /// <summary>
        /// Reads a translation unit into a document row.
        /// </summary>
        /// <param name="orig"></param>
        public void ReadRow(XmlTextReader orig)
        {
            //Get the orignal reference text:
            orig.MoveToAttribute("id");
            // uint.Parse throws on a missing, negative or non-numeric id, which aborts the import
            // of the whole file.
            uint id = uint.Parse(orig.Value);

            string modifyingUserName = "";
            orig.MoveToAttribute("modifyingusername", "MQXliff-BiLingRefDoc");
            modifyingUserName = orig.Value;

            orig.MoveToAttribute("lastmodificationtime", "MQXliff-BiLingRefDoc");
            // DateTime.Parse uses the current culture, so the same timestamp text may parse
            // differently on machines with other regional settings.
            DateTime lastModification = DateTime.Parse(orig.Value);

            orig.MoveToAttribute("status", "MQXliff-BiLingRefDoc");
            BiLingRowStatusValues rowStatus;
            // Only these three status strings are accepted. Any other value, including an empty
            // one, throws.
            switch (orig.Value)
            {
                case "NotConfirmed":
                    rowStatus = BiLingRowStatusValues.NotConfirmed;
                    break;
                case "Confirmed":
                    rowStatus = BiLingRowStatusValues.Confirmed;
                    break;
                case "Proofread":
                    rowStatus = BiLingRowStatusValues.Proofread;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The source element is read before the target, because ReadToFollowing cannot move
            // back.
            orig.ReadToFollowing("source");
            // The segment part is the row's structural label: the row tag keeps it now (the older
            // segment ended with a SegmentPart tag).
            int srcSegPart = -1;
            if (orig.MoveToAttribute("segpart", "MQXliff-BiLingRefDoc"))
                srcSegPart = int.TryParse(orig.Value, out int label) ? label : -1;
            Segment srcSeg = readSegment(orig, "source", id);

            orig.ReadToFollowing("target");
            int trgSegPart = -1;
            if (orig.MoveToAttribute("segpart", "MQXliff-BiLingRefDoc"))
                trgSegPart = int.TryParse(orig.Value, out int label) ? label : -1;
            Segment trgSeg = readSegment(orig, "target", id);

            //The tag section (the row tag keeps one label range for the row: the source's; the target's part is read past)
            var tag = new BiLingRowTag("", null, lastModification, modifyingUserName, rowStatus, srcSegPart, srcSegPart, FormattedString.Empty, FormattedString.Empty);

            //Save the tag data:
            ByteBuffer buffer = new ByteBuffer(1);
            tag.CompactSave(buffer);
            // Only the bytes actually written are copied. The raw buffer can be longer than
            // Position.
            byte[] tagData = new byte[buffer.Position];
            Array.Copy(buffer.GetRawBuffer(), 0, tagData, 0, buffer.Position);

            DocumentRow row = new DocumentRow(id, srcSeg, trgSeg, tagData, modifyingUserName, lastModification);
            rows.Add(row);
        }

        /// <summary>
        /// Reads the source or target element the reader stands on (at one of its attributes) into
        /// the segment model the rows hold; an empty element gives an empty segment. The alignment
        /// import policy reads its elements with it too.
        /// </summary>
        internal static Segment readSegment(XmlTextReader orig, string name, uint id)
        {
            orig.MoveToElement();
            if (orig.IsEmptyElement)
                return Segment.Empty;
            orig.ReadStartElement(name);
            return XliffImportPolicyBase.ReadSegmentFromXliff(orig, name, id.ToString(), null).Segment;
        }

        /// <summary>
        /// Rows are added only here. If this is not called, everything read from the file is
        /// dropped.
        /// </summary>
        public void FinishFile()
        {
            IDocumentAdder documentAdder = corpusProxy.GetDocumentAdder();

            RefDocInfo refDocInfo = new RefDocInfo();
            refDocInfo.KeyWords = new List<string>();
            refDocInfo.KeyWords.AddRange(keywords);
            // The modification time is the import time, not any time taken from the file.
            refDocInfo.ModifiedAt = DateTime.Now;
            refDocInfo.MyCorpusInfo = corpusInfo;
            refDocInfo.Name = origFileName;
            refDocInfo.OriginalExtension = originalExtension;
            refDocInfo.SourceLangCode = sourceLanguage;
            refDocInfo.TargetLangCode = targetLanguage;
            refDocInfo.DocType = RefDocType.Bilingual;

            List<BiLingRowData> data = new List<BiLingRowData>();

            foreach (DocumentRow row in rows)
            {
                data.Add(new BiLingRowData(row));
            }
            BiLingDocumentCore biLingdocument = new BiLingDocumentCore(refDocInfo, data);

            // The older file holds a filter config but no tag definition or external preview; the
            // adder stores the document and is finished once it is added.
            documentAdder.AddDocument(biLingdocument, temporaryPreviewDataFolder, null, null);
            documentAdder.Finish();

            // The temporary preview folder is removed after the document has been added. A failed
            // delete is ignored, so a folder may be left behind without any error.
            if (temporaryPreviewDataFolder != null)
            {
                try
                {
                    //Clean up - i.e. delete temporary directory.
                    Directory.Delete(temporaryPreviewDataFolder, true);
                }
                catch
                {
                    ;
                }
            }
        }

		#endregion

	}
}
