using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Doc;
using RentaZo.Common.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.RESX;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using System.IO.Compression;

namespace RentaZo.Translation
{
    /// <summary>
    /// <para>Translation Document Data is essentially 3 parallel collections:
    /// one for the source texts, one for the translations, and one for the
    /// status of the translation of each segment.</para>
    /// <para>These collections can be accessed with <c>source</c>,
    /// <c>target</c>, and <c>translationStatusCollection</c>, respectively.</para>
    /// <para>This class also contains metadata about the document.</para>
    /// </summary>
    [Serializable]
    public partial class TranslationDocData : ICompactSerializer
    {
        #region Variables
        /// <summary>
        /// Translated segments
        /// </summary>
        protected internal SegmentCollection target;
        /// <summary>
        /// Source segments
        /// </summary>
        protected internal SegmentCollection source;
        /// <summary>
        /// Metadata information for segments
        /// </summary>
        protected internal TranslationStatusCollection translationStatusCollection;
        /// <summary>
        /// Checked/Set during document load to know if this document is corrupt. Important for project conversions.
        /// </summary>
        internal bool isDataCorrupt;
        /// <summary>
        /// Target language code of the document
        /// </summary>
        public string TargetLangCode;
        /// <summary>
        /// Document GUID
        /// </summary>
        public Guid DocumentGuid;
        /// <summary>
        /// This SegmentHashHashTable is used to decide if a given segment is repeated twice or more times inside the same document.
        /// </summary>
        public SegmentHashTable repetitionInsideDoc;
        /// <summary>
        /// The path of the original document on disc
        /// </summary>
        public string originalDocPath;
        /// <summary>
        /// The current status of the document
        /// </summary>
        DocumentStatus documentStatus;
        /// <summary>
        /// Event listeners of this document (i.e. whoever wants to check if the status changes)
        /// </summary>
        [NonSerialized]
        OnDocumentStatusChange eventListeners;
        /// <summary>
        /// Common, factory-independent configuration parameters
        /// </summary>
        public DocumentConverterConfigurationBase commonConfiguration;
        /// <summary>
        /// for resx only
        /// </summary>
        public bool StringIDContext;
        /// <summary>
        /// For documents that are actually views.
        /// </summary>
        public ViewSourceInfo viewInfo;
        /// <summary>
        /// configuration bool for DOCX documents only
        /// </summary>
        public bool NoSplitJoin;
        /// <summary>
        /// The version of rentaZo that created the information in this TranslationDocData structure. 
        /// </summary>
        public RentaZoVersion CreatorVersion = new RentaZoVersion(0, 0, 0);
        /// <summary>
        /// The time the last LastModifiedInLocalDB time when this document was saved to local project db
        /// </summary>
        public TimeStamp LastModifiedInLocalDB;

        public List<string> ErrorTrace;

        #region Server variables
        /// <summary>
        /// this is possibly some temporary variable in local client to remember where a given document's data came from
        /// </summary>
        [NonSerialized]
        public bool IsServerSideData;
        /// <summary>
        /// Only important for client server translation docs:
        /// This number is set to RentaZo.Common.SqlCeDBLayer.ServerTranslationDocAssignment.Role::...
        /// It tells in which role the user enters the translation document. (origin, translation, or review)
        /// </summary>
        [NonSerialized]
        public byte DocumentAssignmentRole;
        /// <summary>
        /// ONLY important for client-server documents
        /// This indicates whether this doc is client server or not, and if it is, it says
        /// to which server does it belong (by url)
        /// No configuration page should depend on this, as this information is not available everywhere during editing a doc
        /// </summary>
        [NonSerialized]
        byte translationDocumentType;
        /// <summary>
        /// Only used by the Light client.
        /// </summary>
        [NonSerialized]
        public bool DoNotCommitToServer;
        /// <summary>
        /// Only important for client-server documents:
        /// This is the url of the origin server as noted in the document data where the document originates from.
        /// </summary>
        [NonSerialized]
        public string DocumentOriginServer;
        /// <summary>
        /// Only important for client-server documents:
        /// The guid of the project/document on Server
        /// </summary>
        [NonSerialized]
        public Guid DocumentProjectIdOnServer;
        /// <summary>
        /// Only important for client server translation documents.
        /// It cries for single use: TranslationDocData.LastModifiedInServerDB, and if the document
        /// is opened for a second time and it finds it is a newer version at the server, it warns the user
        /// that his document is not up to date.
        /// </summary>
        public TimeStamp LastModifiedInServerDB = TimeStamp.MinValue;
        /// <summary>
        /// Only important for client server translation documents.
        /// Helps us decide if a client server document got new content since we last gave it to the translator for editing.
        /// </summary>
        [NonSerialized]
        internal DocumentStatusInfo documentStatusInfo = new DocumentStatusInfo();
        /// <summary>
        /// Only important for client server translation documents.
        /// </summary>
        public TimeStamp LastImportedTime = TimeStamp.MinValue;

        #endregion

        /// <summary>
        /// true if this document was broken up in a previous rentaZo version.
        /// </summary>
        [NonSerialized]
        public bool fullSaveNeeded;

        #endregion

        /// <summary>
        /// Sets the creator version to the version of the running application.
        /// </summary>
        public void SetCurrentAppVersion()
        {
            CreatorVersion = ActivationHandler.GetMainProductVersion();
        }

        #region Public properties

        /// <summary>
        /// Segment collection for the source
        /// </summary>
        public SegmentCollection _source
        {
            get { return source; }
            set { source = value; }
        }
        /// <summary>
        /// Segment collection for the translations
        /// </summary>
        public SegmentCollection _target
        {
            get { return target; }
            set { target = value; }
        }
        /// <summary>
        /// Segment collection for the status
        /// </summary>
        public TranslationStatusCollection _translationStatusCollection
        {
            get { return translationStatusCollection; }
            set { translationStatusCollection = value; }
        }

        /// <summary>
        /// Number of rows in the <c>_source</c>, <c>_target</c>, and
        /// <c>_translationStatusCollection</c> variables.
        /// </summary>
        public int FullRowCount
        {
            get
            {
                return (source.Count);
            }
        }

        public CollectionAccessor GetAccessor()
        {
            return new CollectionAccessor(this);
        }

        /// <summary>
        /// Gets sourceText hash for segment idx <c>source[row].Hash</c>
        /// </summary>
        public int GetSourceHash(int row)
        {
            return source[row].Hash;
        }

        public void SetSourceHash(int row, bool caseSense, bool withFormat)
        {
            source[row].Hash = source[row].GetHashCode(caseSense, withFormat);
            translationStatusCollection[row].dirty = true;
        }

        public bool IsRowDirty(int idx)
        {
            return translationStatusCollection[idx].dirty;
        }

        public void InitializeFromSourceAfterImport()
        {
            target.Clear();
            translationStatusCollection.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                var seg = new Segment(source[i].SegmentParts[0].PartID);
                seg.BuildWords();
                seg.EnterForcedEnd = source[i].EnterForcedEnd;
                seg.SetNoSplitJoinCounterFrom(source[i]);
                seg.StartingWS = source[i].StartingWS;
                seg.EndingWS = source[i].EndingWS;
                seg.Id = source[i].Id;
                target.Add(seg);

                var status = new TranslationSegmentStatus();
                status.Note = source[i].Comment;
                status.DocumentStatusInfo = documentStatusInfo;
                source[i].Comment = null;
                translationStatusCollection.Add(status);
            }
        }

        public void EnforceInvariantsAfterImport()
        {
            for (int i = 0; i != source.Count; i++)
            {
                target[i].BuildWords();
                target[i].EnterForcedEnd = source[i].EnterForcedEnd;
                target[i].SetNoSplitJoinCounterFrom(source[i]);
                target[i].StartingWS = source[i].StartingWS;
                target[i].EndingWS = source[i].EndingWS;
                target[i].Id = source[i].Id;
                SegPartMatcher.MatchSegPartsSourceToTarget(source[i], target[i]);
                TranslationSegmentStatus tss;
                tss = translationStatusCollection[i];
                tss.DocumentStatusInfo = documentStatusInfo;
            }
        }

        public void ConvertTextHolderAddressing(SegmentCollection.TextHolderAddressingType addrType)
        {
            source.ConvertTextHolderAddressing(addrType);
            target.ConvertTextHolderAddressing(addrType);
        }

        public void FixFilteredPropertyForIAtts()
        {
            foreach (Segment s in source)
                FixFilteredPropertyForIAtts(s);
            foreach (Segment s in target)
                FixFilteredPropertyForIAtts(s);
        }

        public void FillSegmentGuidsIfNeeded()
        {
            for (int i = 0; i != source.Count; i++)
            {
                if (source[i].Id == Guid.Empty)
                    source[i].Id = Guid.NewGuid();
                if (target[i].Id == Guid.Empty)
                    target[i].Id = source[i].Id;
                else if (target[i].Id != source[i].Id)
                    throw new Exception("Target segment GUID does not match source segment GUID");
            }
        }

        public void FillTargetWS()
        {
            for (int i = 0; i < source.Count; i++)
            {
                target[i].StartingWS = source[i].StartingWS;
                target[i].EndingWS = source[i].EndingWS;
            }
        }

        internal void fillDocStatusInfo(int rowIX)
        {
            translationStatusCollection[rowIX].DocumentStatusInfo = documentStatusInfo;
        }

        public void FillDocStatusInfo()
        {
            if (translationStatusCollection != null)
            {
                for (int i = 0; i != translationStatusCollection.Count; i++)
                    fillDocStatusInfo(i);
            }
        }

		public void CheckTargetSegmentHealth ()
		{
			CheckTargetSegmentHealth (0, source.Count - 1);
		}

        /// <summary>
        /// Check if the source and source have the same otherwise illegal tags, and also check structural problems.
        /// This function also sets the error message string in the t.s.d.
        /// </summary>
        public void CheckTargetSegmentHealth(int firstrow, int lastrow)
        {
            for (int i = firstrow; i <= lastrow; i++)
            {
                target[i].CheckSegmentHealth(true);
            }
        }

		public void PerformDataMigration ()
		{
			for (int i = 0; i != _source.Count; i++) {
				_source [i].MigrateSegment (CreatorVersion);
				_target [i].MigrateSegment (CreatorVersion);
				SegPartMatcher.MatchSegPartsSourceToTarget (_source [i], _target [i]);
			}
		}

		public void NormalizeAfterImport ()
		{
			for (int i = 0; i != _source.Count; i++)
			{
				_source[i].RemoveInvisibleSegParts();
				_target[i].RemoveInvisibleSegParts();
				_source[i].NormalizeCharFormats ();
				_target[i].NormalizeCharFormats ();
			}
		}

        /// <summary>
        /// Client-server only (server-side or local copy of server-side opened data):
        /// Information about the status of the document locally
        /// </summary>
        public DocumentStatusInfo DocumentStatusInfo
        {
            get
            {
                return documentStatusInfo;
            }
            set
            {
                documentStatusInfo = value;
                FillDocStatusInfo();
            }
        }

        /// <summary>
        /// Method to set the <c>DocumentStatus</c> of this translation.
        /// Executes an eventListener if the status has changed.
        /// </summary>
        public DocumentStatus DocumentStatus
        {
            get
            {
                return (documentStatus);
            }
            set
            {
                if (documentStatus != value)
                {
                    DocumentStatus oldValue = documentStatus;
                    documentStatus = value;
                    if (eventListeners != null)
                        eventListeners(value, oldValue);
                }
            }
        }

        public delegate void OnDocumentStatusChange(DocumentStatus status, DocumentStatus oldValue);

        /// <summary>
        /// Event listener to the <c>OnDocumentStatusChange</c> event
        /// </summary>
        public event OnDocumentStatusChange DocumentStatusChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { eventListeners += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { eventListeners -= value; }
        }

        /// <summary>
        /// Returns true if this translation document is file view.
        /// </summary>
        public bool IsView
        {
            get
            {
                return (viewInfo != null);
            }
        }

        /// <summary>
        /// The document type. See TranslationDocumentType class for more info.
        /// </summary>
        public byte TranslationDocumentType
        {
            get
            {
                return translationDocumentType;
            }
            set
            {
                RentaZo.Common.Doc.TranslationDocumentType.AssertValidValue(value);
                translationDocumentType = value;
            }
        }

        /// <summary>
        /// Method for client server translation documents.
        /// The documentType, serverUrl, serverProjectGuid, and docAssignmentRole are assigned
        /// in bulk.
        /// </summary>
        /// <param name="documentType"></param>
        /// <param name="serverUrl"></param>
        /// <param name="serverProjectGuid"></param>
        /// <param name="docAssignmentRole"></param>
        public void SetServerDocumentProperties(byte documentType, string serverUrl, Guid serverProjectGuid, byte docAssignmentRole)
        {
            RentaZo.Common.Doc.TranslationDocumentType.AssertValidValue(documentType);
            if (!RentaZo.Common.Doc.TranslationDocumentType.IsServer(documentType))
                throw new InvalidOperationException("This method must only be called for server documents.");
            TranslationDocumentType = documentType;
            DocumentOriginServer = serverUrl;
            DocumentProjectIdOnServer = serverProjectGuid;
            DocumentAssignmentRole = docAssignmentRole;
        }

        /// <summary>
        /// Used after EditClient
        /// doc_toClient, doc_fromClient all in the same transaction as
        /// SyncInChDoc
        /// </summary>
        public void ReplaceDataWithServerSideData(TranslationDocData serverSideData)
        {
            _source = serverSideData._source;
            _target = serverSideData._target;
            _translationStatusCollection = serverSideData._translationStatusCollection;
            LastImportedTime = serverSideData.LastImportedTime;
            LastModifiedInServerDB = serverSideData.LastModifiedInServerDB;
        }

        [NonSerialized]
        int modifTransactionCount;
        /// <summary>
        /// This flag must be set while leaving or entering modification inside a project db transaction
        /// </summary>
        public bool InsideModifTransaction
        {
            get
            {
                int v = Interlocked.Add(ref modifTransactionCount, 0);
                return (v != 0);
            }
            set
            {
                if (value)
                {
                    int v = Interlocked.Add(ref modifTransactionCount, 1);
                    if (v != 1)
                    {
                        Interlocked.Add(ref modifTransactionCount, -1);
                        throw new InvalidOperationException("Attempting to repeatedly enter modif transaction");
                    }
                }
                else
                {
                    int v = Interlocked.Add(ref modifTransactionCount, -1);
                    if (v != 0)
                    {
                        Interlocked.Add(ref modifTransactionCount, +1);
                        throw new InvalidOperationException("Attempting to repeatedly leave modif transaction");
                    }
                }
            }
        }

        internal bool segsCacheReady;
        internal bool lockedSegsCountCacheReady;
        internal int segsConfirmed;
        internal int segsProofread;
        internal int segsLocked;

        /// <summary>
        /// This value is cached.
        /// </summary>
        public int SegsConfirmed
        {
            get
            {
                if (!segsCacheReady)
                    countSegsCache();

                return segsConfirmed;
            }
        }

        /// <summary>
        /// This value is cached.
        /// </summary>
        public int SegsProofread
        {
            get
            {
                if (!segsCacheReady)
                    countSegsCache();

                return segsProofread;
            }
        }

        private void countSegsCache()
        {
            segsConfirmed = segsProofread = segsLocked = 0;
            foreach (TranslationSegmentStatus status in translationStatusCollection) {
                if (status.TranslationState == TranslationState.Confirmed) {
                    if (status.ProofRead)
                        segsProofread++;
                    else
                        segsConfirmed++;
                }
                if (status.Locked)
                {
                    segsLocked++;
                }
            }
            segsCacheReady = true;
        }

        /// <summary>
        /// Separate counter for locked segments. This value is cached.
        /// </summary>
        public int SegsLocked
        {
            get
            {
                if (!lockedSegsCountCacheReady)
                    countLockedSegsCache();
                return segsLocked;
            }
        }

        private void countLockedSegsCache()
        {
            segsLocked = 0;
            foreach (TranslationSegmentStatus status in translationStatusCollection)
            {
                if (status.Locked)
                {
                    segsLocked++;
                }
            }
            lockedSegsCountCacheReady = true;
        }

        public void ForceInvalidateLockedSegsCache()
        {
            lockedSegsCountCacheReady = false;
        }

        /// <summary>
        /// This method must only called from ProjectEditor!
        /// </summary>
        internal void SilentMigrateAfterLoad()
        {
            PerformDataMigration();
        }

        internal void FixFilteredPropertyForIAtts(Segment s)
        {
            if (commonConfiguration != null)
            {
                for (int i = 0; i < s.Tags.Count; i++)
                {
                    if (!(s.Tags[i] is ITag))
                        continue;
                    ITag tag = s.Tags[i] as ITag;

                    var tagAttrs = new List<string>();
                    foreach (Attr a in tag.Attributes)
                        tagAttrs.Add(a.Name);
                    ExITag prototype = commonConfiguration.GetHandledTagPrototype(tag.Name, tagAttrs);
                    if (prototype == null)
                        continue;

                    for (int j = 0; j < tag.Attributes.Length; j++)
                    {
                        ExAttr prototypeAtt = null;
                        for (int k = 0; k < prototype.Attributes.Length; k++)
                        {
                            if (prototype.Attributes[k].Name == tag.Attributes[j].Name)
                            {
                                prototypeAtt = prototype.Attributes[k];
                                break;
                            }
                        }
                        if (prototypeAtt != null)
                            tag.Attributes[j].Filtered = prototypeAtt.Filtered;
                        else
                            tag.Attributes[j].Filtered = false;
                    }
                }
            }
            /* rentaZo 3.0-3.5 fp0 had a little defect in that xliff export marked every tw:it segment as 
             * non-filtered. This function does the iat migration.
             */ 
            foreach (Tag txt in s.Tags) {
                /* - loop all tags that are acolades 
                 * - if they are tw:it, mark every attribute filtered - should be done only once for a document
                 */ 
                if (txt is ITag) {
                    ITag tag = txt as ITag;
                    if (tag.Name!="tw:it")
                        continue;
                    foreach (Attr a in tag.Attributes) {
                        switch (a.Name) {
                            case "dt":
                                a.Filtered = false;
                                break;
                            default:
                                a.Filtered = true;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a document clone containing translation fragments starting at from, for a length of len.
        /// </summary>
        internal TranslationDocData CloneForSaving(int from, int len)
        {
            var that = new TranslationDocData();
            that.DocumentGuid = DocumentGuid;
            that.TargetLangCode = TargetLangCode;
            that.LastModifiedInServerDB = LastModifiedInServerDB;
            that.LastImportedTime = LastImportedTime;
            that.IsServerSideData = IsServerSideData;
            that.DocumentAssignmentRole = DocumentAssignmentRole;
            that.TranslationDocumentType = TranslationDocumentType;
            that.DocumentOriginServer = DocumentOriginServer;
            that.DocumentProjectIdOnServer = DocumentProjectIdOnServer;
            that.commonConfiguration = commonConfiguration;
            that.fullSaveNeeded = fullSaveNeeded;
            that.NoSplitJoin = NoSplitJoin;
            that.originalDocPath = originalDocPath;

            that.InitCollections();
            for (int i = from; i < from + len; i++)
            {
                that.source.Add(source[i]);
                that.target.Add(target[i]);
                that.translationStatusCollection.Add(translationStatusCollection[i]);
            }
            that.StringIDContext = StringIDContext;
            if (viewInfo != null)
            {
                that.viewInfo = viewInfo.CloneRange(from, len);
            }
            else
            {
                that.viewInfo = null;
            }
            return that;
        }

        internal TranslationDocData CloneForLoading()
        {
            TranslationDocData td = CloneForSaving(0, source.Count);
            td.viewInfo = viewInfo.Clone();

            List<DocIndexTtpe> list = td.viewInfo.rowIndexList;
            list.Sort(new DocIndexTtpe.Comparer());
            td.viewInfo.rowIndexList = new List<DocIndexTtpe>();

            //expland list to include entries +1 and -1
            for (int i = 0; i < list.Count; ++i)
            {
                DocIndexTtpe idxData = list[i];
                if (idxData.docIdx > 0)
                {
                    if (i <= 0 || list[i - 1].docID != idxData.docID || list[i - 1].docIdx != idxData.docIdx - 1)
                    {//we dont' have -1 element add it
                        td.viewInfo.rowIndexList.Add(new DocIndexTtpe(idxData.docID, idxData.docIdx - 1));
                    }
                }
                td.viewInfo.rowIndexList.Add(idxData);

                if (i >= list.Count - 1 || list[i + 1].docID != idxData.docID || list[i + 1].docIdx != idxData.docIdx + 1)
                {//we dont' have +1 element add it
                    td.viewInfo.rowIndexList.Add(new DocIndexTtpe(idxData.docID, idxData.docIdx + 1));
                }
            }
            return td;
        }

        internal void NaturalSortView()
        {
            int[] idcs = new int[source.Count];
            for (int i = 0; i < source.Count; i++)
                idcs[i] = i;

            Array.Sort(idcs, new FuncIComparer<int>(
                delegate(int i, int j)
                {
                    return
                        viewInfo.rowIndexList[i].docID >= viewInfo.rowIndexList[j].docID ?
                        (viewInfo.rowIndexList[i].docID <= viewInfo.rowIndexList[j].docID ?
                        (viewInfo.rowIndexList[i].docIdx >= viewInfo.rowIndexList[j].docIdx ?
                        (viewInfo.rowIndexList[i].docIdx <= viewInfo.rowIndexList[j].docIdx ?
                        0 : 1) : -1) : 1) : -1;
                }));

            var newList = new List<DocIndexTtpe>(idcs.Length);
            SegmentCollection newSource = new SegmentCollection();
            newSource.Capacity = idcs.Length;
            SegmentCollection newtarget = new SegmentCollection();
            newtarget.Capacity = idcs.Length;
            TranslationStatusCollection newStatusCollection = new TranslationStatusCollection();
            newStatusCollection.Capacity = idcs.Length;
            for (int i = 0; i < idcs.Length; i++)
            {
                newList.Add(viewInfo.rowIndexList[idcs[i]]);
                newSource.Add(source[idcs[i]]);
                newtarget.Add(target[idcs[i]]);
                newStatusCollection.Add(translationStatusCollection[idcs[i]]);
            }
            viewInfo.rowIndexList = newList;
            source = newSource;
            target = newtarget;
            translationStatusCollection = newStatusCollection;
        }

        /// <summary>
        /// Load the header of the translation document.
        /// This is a shorter process than the complete document load since it doesn't need to read in all of the segment data.
        /// </summary>
        /// <param name="buf">the byte buffer to be loaded</param>
        /// <param name="idx">the starting position of the load inside the buffer</param>
        public void CompactLoadHeader(byte[] buf, int idx)
        {
            MemoryStream ms = new MemoryStream(buf, idx, buf.Length - idx);
            IFormatter formatter = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };

            byte marker = (byte)ms.ReadByte();
            if ((marker & 128) > 0)
            {
                byte flags = (byte)ms.ReadByte();
                TargetLangCode = (string)formatter.Deserialize(ms);
                DocumentGuid = (Guid)formatter.Deserialize(ms);
                if ((flags & 0x1) != 0)
                {
                    string verstr = (string)formatter.Deserialize(ms);
                    CreatorVersion = new RentaZoVersion(verstr);
                }
                if ((flags & 0x2) != 0) {
                    LastModifiedInLocalDB = new TimeStamp();
                    LastModifiedInLocalDB = new TimeStamp((uint)formatter.Deserialize(ms));
                }
            }
            if ((marker & 64) > 0)
                this.documentStatus = (DocumentStatus)ms.ReadByte();
            if ((marker & 1) > 0)
            {
                object obj = formatter.Deserialize(ms);
                commonConfiguration = (DocumentConverterConfigurationBase)obj;
                commonConfiguration.OnDeserialized();
            }
            else
                commonConfiguration = null;
            StringIDContext = (marker & 2) > 0;
            if ((marker & 4) > 0)
                this.viewInfo = (ViewSourceInfo)formatter.Deserialize(ms);
            else
                this.viewInfo = null;
            if ((marker & 8) > 0)
                this.originalDocPath = (string)formatter.Deserialize(ms);
            else
                this.originalDocPath = null;
            NoSplitJoin = ((marker & 16) > 0);
            ms.Close();
        }

        public void CompactLoad(ByteBuffer buf)
        {
            int startPos = buf.Position;
            if (buf.ReadByte() != 'M' || buf.ReadByte() != 'Q')
                throw new Exception("Invalid file format.");
            buf.ReadByte();
            buf.ReadByte();  // documentVersionMajor, documentVersionMinor

            int headerLength = buf.Read3ByteUint();
            CompactLoadHeader(buf.GetRawBuffer(), startPos + 7);
            buf.Position = startPos + 7 + headerLength;

            source = new SegmentCollection();
            target = new SegmentCollection();
            translationStatusCollection = new TranslationStatusCollection();

            while (!buf.EndReached)
            {
                Segment seg = new Segment();
                seg.CompactLoad(buf);
                source.Add(seg);
                seg = new Segment();
                seg.CompactLoad(buf);
                target.Add(seg);
                TranslationSegmentStatus ts = new TranslationSegmentStatus();
                ts.CompactLoad(buf);
                translationStatusCollection.Add(ts);
            }

            /* initialize the hash table */
            repetitionInsideDoc = new SegmentHashTable();
            for (int i = 0; i < source.Count; i++)
            {
                repetitionInsideDoc.AddNewIndex(source[i].Hash, i);
            }
        }

        public byte[] CompactSaveHeader()
        {
            var ms = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();

            byte flagsByte1 = 0;
            bool hasResXOldType = false;
            if (this.commonConfiguration != null)
                flagsByte1 |= 1;
            if (this.StringIDContext)
                flagsByte1 |= 2;
            if (this.IsView)
                flagsByte1 |= 4;
            if (this.originalDocPath != null)
                flagsByte1 |= 8;
            if (this.NoSplitJoin)
                flagsByte1 |= 16;
            if (hasResXOldType)
                flagsByte1 |= 32;
            flagsByte1 |= 64;
            flagsByte1 |= 128;                         /* Always a 'MQ' header */
            ms.WriteByte(flagsByte1);

            byte flagsByte2 = 0;
            flagsByte2 |= (1 << 0); // 1: Document has creator and version
            flagsByte2 |= (1 << 1); // 2: Document has LastModifiedInLocalDB
            ms.WriteByte(flagsByte2);
            
            formatter.Serialize(ms, TargetLangCode);
            formatter.Serialize(ms, DocumentGuid);

            formatter.Serialize(ms, CreatorVersion.ToString());
            formatter.Serialize(ms, LastModifiedInLocalDB.Time);

            ms.WriteByte((byte)this.documentStatus);
            if (this.commonConfiguration != null)
            {
                this.commonConfiguration.OnSerializing();
                formatter.Serialize(ms, this.commonConfiguration);
            }
            if (this.IsView)
                formatter.Serialize(ms, this.viewInfo);
            if (this.originalDocPath != null)
                formatter.Serialize(ms, this.originalDocPath);
            byte[] res0 = ms.GetBuffer();
            var res = new byte[ms.Length];
            for (int j = 0; j < ms.Length; j++)
                res[j] = res0[j];
            ms.Close();
            return res;
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteByte((byte)'M');
            buf.WriteByte((byte)'Q');
            buf.WriteByte(DBVersionInfo.currentDBVersionMajor);
            buf.WriteByte(DBVersionInfo.currentDBVersionMinor);

            byte[] headerbuf = CompactSaveHeader();
            buf.Write3ByteUint(headerbuf.Length);
            for (int i = 0; i < headerbuf.Length; i++)
                buf.WriteByte(headerbuf[i]);

            for (int i = 0; i < source.Count; i++)
            {
                source[i].CompactSave(buf);
                target[i].CompactSave(buf);
                translationStatusCollection[i].CompactSave(buf);
            }
        }

        private void markOutOfOrderLabels()
        {
            int lastLabel = -1;
            for (int i = 0; i < source.Count; i++)
            {
                int label = source[i].SegmentParts[0].GetLabelIndex();
                if (label > 0)
                {
                    if (lastLabel > label)
                    {
                        source[i].outOfOrderLabels = true;
                        target[i].outOfOrderLabels = true;
                    }
                    else
                        lastLabel = label;
                }
            }
        }

        private void setSequenceNumbers()
        {
            for (int i = 0; i != FullRowCount; i++)
            {
                source[i].sequenceNumber = i;
                target[i].sequenceNumber = i;
                translationStatusCollection[i].dirty = true;
            }
        }

        public void AddHealthCheckInfoOnImport()
        {
            setSequenceNumbers();
            markOutOfOrderLabels();
        }

        public void AddHealthCheckInfoOnOpen()
        {
            int rows = FullRowCount;
            if (rows == 0) return;
            if (source[0].sequenceNumber == -1 && source[rows - 1].sequenceNumber == -1 && source[rows / 2].sequenceNumber == -1)
            {
                AddHealthCheckInfoOnImport();
                return;
            }
            if (rows > 1 && source[0].sequenceNumber == 0 && source[rows - 1].sequenceNumber == 0)
            {
                AddHealthCheckInfoOnImport();
            }
        }

        public void InitCollections()
        {
            source = new SegmentCollection();
            target = new SegmentCollection();
            translationStatusCollection = new TranslationStatusCollection();
        }

        public TranslationDocData CopyWithoutCollections()
        {
            TranslationDocData that = this.CloneForSaving(0, 0);
            return that;
        }

        public void PrepareSerializationIntoStream()
        {
            if (this.commonConfiguration == null)
                return;
            this.commonConfiguration.OnSerializing();

            /* Migration from 3.0 legacy formats */
            if (this.commonConfiguration is XmlFilterConfiguration_v2)
            {
                this.commonConfiguration = XMLFilterConfiguration.ConvertToLegacyFormat(this.commonConfiguration as XmlFilterConfiguration_v2);
            }
            if (this.commonConfiguration is RentaZo.DocConverters.RESX.ResXFilterConfiguration)
            {
                this.resxConfiguration = new ResXFilterConfiguration((RentaZo.DocConverters.RESX.ResXFilterConfiguration)this.commonConfiguration);
            }
            else if (this.commonConfiguration is XMLFilterConfiguration)
                this.filterConfiguration = this.commonConfiguration as XMLFilterConfiguration;
            else
            {
                this.filterConfiguration = new XMLFilterConfiguration();
                this.filterConfiguration.SupportsBasicFormating = commonConfiguration.SupportsBasicFormating;
                this.filterConfiguration.SupportsXmlCommands = commonConfiguration.SupportsXmlCommands;
                this.filterConfiguration.OnSerializing();
            }
        }

        public void OnDeserialized()
        {
            if (this.translationStatusCollection != null)
            {
                for (int i = 0; i != source.Count; i++) {
                    target[i].Id = source[i].Id;
                    var status = translationStatusCollection[i];
                    if (status != null) {
                        status.LoadPermanentErrorsWarnings();
                        if (status.Errors != null) {
                            foreach (SegmentInfo info in status.Errors)
                                info.SegmentId = source[i].Id;
                        }
                        if (status.Warnings != null) {
                            foreach (SegmentInfo info in status.Warnings)
                                info.SegmentId = source[i].Id;
                        }
                    }
                }
            }

            if (this.commonConfiguration == null)
                return;

            /* Migration from 3.0 legacy formats */
            if (this.commonConfiguration is XMLFilterConfiguration)
            {
                if ((commonConfiguration as XMLFilterConfiguration).NewTypeConfig != null)
                    commonConfiguration = (commonConfiguration as XMLFilterConfiguration).NewTypeConfig as XmlFilterConfiguration_v2;
                else
                {
                    commonConfiguration = XMLFilterConfiguration.Migrate(commonConfiguration as XMLFilterConfiguration);
                }
            }
            if (this.commonConfiguration != null)
            {
                this.commonConfiguration.OnDeserialized();
                return;
            }
            else if (resxConfiguration != null)
                this.commonConfiguration = this.resxConfiguration.Migrate();
            if (this.filterConfiguration != null)
                this.commonConfiguration = filterConfiguration;
            if (this.commonConfiguration != null)
                this.commonConfiguration.OnDeserialized();
        }

        /// <summary>
        /// Validate DocumentGUID against an expected, already pre-set GUID. See MemoViewUtils.OpenForView
        /// This method is used only for views. Views are constructed based on their 'base document', and each view must have its documentID set
        /// TranslationDocData loaded from the db contains an empty GUID, because 'views' aren't serialized in db, only the returned view data is serialized along with the document ID. view document GUID has to be set then
        /// </summary>
        /// <param name="expectedGuid"></param>
        public void SetGuidOnFromPre40MigrationAndValidate(Guid expectedGuid)
        {
            if (expectedGuid == Guid.Empty)
                throw new Exception("expectedGuid can not be Guid.Empty");
            if (DocumentGuid == Guid.Empty)
            {
                DocumentGuid = expectedGuid;
            }
            else
            {
                if (DocumentGuid != expectedGuid)
                    throw new Exception("Inconsistent document GUIDs.");
            }
        }

		/// <summary>
		/// Resets the target strings to an initial state.
		/// </summary>
		public void ResetTargetAndStatusToInitialState()
		{
			for (int i = 0; i < _target.Count; ++i) {
				Segment old = _target [i];
				_target [i] = Segment.CreateSegmentWithText ("");
				_target [i].EnterForcedEnd = old.EnterForcedEnd;
				_target [i].SetNoSplitJoinCounterFrom(old);
				_target [i].sequenceNumber = old.sequenceNumber;
				_target [i].StartingWS = old.StartingWS;
				_target [i].EndingWS = old.EndingWS;
				_target [i].outOfOrderLabels = old.outOfOrderLabels;
				SegPartMatcher.MatchSegPartsSourceToTarget(_source [i], _target [i]);
				TranslationSegmentStatus tss = _translationStatusCollection [i];
				tss.dirty = true;
				tss.ContentDirty = false;
				tss.Errors = null;
				tss.MatchRate = 0;
				tss.MultipleExactMatches = false;
				tss.Warnings = null;
				tss.TranslationState = TranslationState.Empty;
				_translationStatusCollection [i] = tss;
			}
		}

        #endregion

        protected XMLFilterConfiguration filterConfiguration;
        protected ResXFilterConfiguration resxConfiguration;

        public XMLFilterConfiguration XmlFilterConfig
        {
            get
            {
                return this.filterConfiguration;
            }
        }

        public ResXFilterConfiguration ResxFilterConfig
        {
            get
            {
                return this.resxConfiguration;
            }
            set
            {
                this.resxConfiguration = value;
            }
        }
    }
}
