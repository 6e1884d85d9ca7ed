/*
 * Holds an alignment document as a list of rows, each pairing a source segment, a target segment
 * or both with a tag that carries metas, split positions and link data. Rows come from storage,
 * from two unaligned row lists or from a given list, and CreateSaveDocument writes them back as
 * serialized DocumentRows. DoInitialAlignment turns the rows into aligner units and links with
 * ConvertForAlignerAligorithm, runs the Aligner, and replaces the rows with
 * ConvertFromAlignerAlgorithm. The origRowInfo map, keyed by source unit RowID, carries each
 * source row's original row guid and segment through realignment, splits and joins.
 */
namespace RentaZo.ReferenceDocuments
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using RentaZo.ReferenceDocuments.Common;
    using RentaZo.CoreStructures;
    using RentaZo.ReferenceDocuments.Alignment;
    using RentaZo.CoreStructures.RowDecorations;

    public class AlignmentDocumentCore : CorpusDocumentBase
    {
        /// <summary>
        /// The data of this alignment document
        /// </summary>
        private List<AlignmentDocumentRow> data;
        /// <summary>
        /// Row order is document order; ConvertFromAlignerAlgorithm, ReloadDocument and ResetData
        /// replace the whole list rather than editing it in place.
        /// </summary>
        public List<AlignmentDocumentRow> Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Storage service for this alignment document
        /// </summary>
        private IDocumentStorageService storageService;

        /// <summary>
        /// the time of the last modification. Includes the modification time on source segments.
        /// </summary>
        public DateTime LastChanged = DateTime.MinValue;

        /// <summary>
        /// Folder for documents of this alignment document
        /// </summary>
        public readonly string PreviewFolder;

        /// <summary>
        /// Set only by the storage constructor and the source/target constructor; the row-list
        /// constructor leaves it false. It is passed to every AlignerUnitCollection and
        /// DocumentPairForAlignment built here.
        /// </summary>
        public readonly bool StructuralAlignment;

        /// <summary>
        /// Cross links taken from the Aligner's FutureCrossLinks; null until DoInitialAlignment has
        /// run.
        /// </summary>
        private List<RentaZo.ReferenceDocuments.Common.AlignmentLink> futureCrossL;

        public List<RentaZo.ReferenceDocuments.Common.AlignmentLink> FutureCrossL
        {
            get
            {
                return this.futureCrossL;
            }
        }

        private Dictionary<Guid, Guid> origNewGuids = new Dictionary<Guid, Guid>();

        public override RefDocType RefDocumentType
        {
            get
            {
                return RefDocType.Alignment;
            }
        }

        /// <summary>
        /// Maps a source unit's RowID to its original row guid and original source segment. Entries
        /// are added only when the key is absent, so the first row seen for a RowID wins. It is
        /// null after the source/target and row-list constructors until ConvertForAlignerAligorithm
        /// creates it.
        /// </summary>
        private Dictionary<System.Guid, SourceRowInfo> origRowInfo;

        public Dictionary<System.Guid, SourceRowInfo> OrigRowInfo
        {
            get
            {
                return this.origRowInfo;
            }
            set { origRowInfo = value; }
        }

        /// <summary>
        /// Loads the stored rows, decodes each tag and raises LastChanged to the latest tag time,
        /// then reads the preview folder and builds origRowInfo from the loaded rows. A DocInfo of
        /// another type throws before storage is touched.
        /// </summary>
        public AlignmentDocumentCore(RefDocInfo docInfo, IDocumentStorageService storageServ, bool structural) : base(docInfo)
        {
            if (docInfo.DocType != RefDocType.Alignment)
            {
                throw new ArgumentException("DocType is not Alignment");
            }
            this.storageService = storageServ;
            this.data = new List<AlignmentDocumentRow>();
            DocumentRow[] rows = this.storageService.RetrieveDocument();
            for (int i = 0; i != rows.Length; ++i)
            {
                AlignmentDocumentRow adr = new AlignmentDocumentRow(rows[i]);
                this.ActualizeChanged(adr.RowTag.LastChanged);
                this.data.Add(adr);
            }
            this.PreviewFolder = this.storageService.GetPreviewFolder();
            this.StructuralAlignment = structural;
            this.buildOrigRowInfos();
        }

        /// <summary>
        /// Only rows with a tag, a non-empty original row guid and an original source segment
        /// contribute. A target-only half of a cross link (CrossGuid set, no SourceMeta) is keyed
        /// by its source-side partner, which must be exactly one row whose SourceMeta.RowID equals
        /// that CrossGuid; zero or several matches throw. Other rows are keyed by their own
        /// SourceMeta.RowID.
        /// </summary>
        private void buildOrigRowInfos()
        {
            this.origRowInfo = new Dictionary<Guid, SourceRowInfo>();
            foreach (AlignmentDocumentRow row in data)
            {
                if (row.RowTag != null && row.RowTag.OriginalRowGuid != Guid.Empty && row.RowTag.OriginalSourceSegment != null)
                {
                    if (row.RowTag.CrossGuid != Guid.Empty && row.RowTag.SourceMeta == null)
                    {
                        List<AlignmentDocumentRow> foundPair = this.data.FindAll(u => u.RowTag.SourceMeta != null && u.RowTag.SourceMeta.RowID == row.RowTag.CrossGuid);
                        if (foundPair.Count != 1)
                        {
                            throw new Exception("No pair found/multiple pairs found for cross link!");
                        }

                        // Because the match was on SourceMeta.RowID equal to CrossGuid, this value
                        // is that CrossGuid; the search serves as the exactly-one check.
                        Guid finalGuid = foundPair[0].RowTag.SourceMeta.RowID;
                        if (!origRowInfo.ContainsKey(finalGuid))
                        {
                            origRowInfo.Add(finalGuid, new SourceRowInfo(row.RowTag.OriginalRowGuid, row.RowTag.OriginalSourceSegment));
                        }
                    }
                    else
                    {
                        if (!origRowInfo.ContainsKey(row.RowTag.SourceMeta.RowID))
                        {
                            origRowInfo.Add(row.RowTag.SourceMeta.RowID, new SourceRowInfo(row.RowTag.OriginalRowGuid, row.RowTag.OriginalSourceSegment));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an unaligned document: every source row first, then every target row, each alone
        /// on its row with empty split and lookup lists and one shared UTC timestamp. Row indices
        /// run on across both lists, e.g. 3 source and 2 target rows give indices 0 to 2 for the
        /// source rows and 3 and 4 for target[0] and target[1]. No storage, preview folder or
        /// origRowInfo is set.
        /// </summary>
        public AlignmentDocumentCore(RefDocInfo rDocInfo, IList<TranslationRowImpl> source, IList<TranslationRowImpl> target, bool structural)
            : base(rDocInfo)
        {
            DateTime newTime = DateTime.UtcNow;
            this.data = new List<AlignmentDocumentRow>();
            for (int i = 0; i < source.Count; ++i)
            {
                AlignmentRowTag artSrc = new AlignmentRowTag(
                    source[i].Meta, null,
                    new List<int>(), new List<int>(), new List<SubSegmentLookupInfo>(), new List<SubSegmentLookupInfo>(), SourceRowInfo.Empty);
                artSrc.LastChanged = newTime;
                AlignmentDocumentRow adrSrc = new AlignmentDocumentRow(i, source[i].Source, null, artSrc);
                this.data.Add(adrSrc);
            }
            int end = source.Count;
            // i starts at source.Count, so target[i - end] walks the target list from its first
            // entry.
            for (int i = end; i < end + target.Count; ++i)
            {
                AlignmentRowTag artTrg = new AlignmentRowTag(
                    null, target[i - end].Meta,
                    new List<int>(), new List<int>(), new List<SubSegmentLookupInfo>(), new List<SubSegmentLookupInfo>(), null);
                artTrg.LastChanged = newTime;
                AlignmentDocumentRow adrTrg = new AlignmentDocumentRow(i, null, target[i - end].Source, artTrg);
                this.data.Add(adrTrg);
            }
            this.StructuralAlignment = structural;
        }

        /// <summary>
        /// Takes the given rows as they are; StructuralAlignment stays false and origRowInfo stays
        /// null until ConvertForAlignerAligorithm creates it.
        /// </summary>
        public AlignmentDocumentCore(RefDocInfo rDocInfo, List<AlignmentDocumentRow> rows)
            : base(rDocInfo)
        {
            this.ResetData(rows.ToArray());
        }

        /// <summary>
        /// Replaces the row list with a new list holding the same row objects; LastChanged and
        /// origRowInfo are not updated.
        /// </summary>
        public void ResetData(AlignmentDocumentRow[] rows)
        {
            data = new List<AlignmentDocumentRow>(rows.Length);
            foreach (AlignmentDocumentRow row in rows)
            {
                data.Add(row);
            }
        }

        /// <summary>
        /// Creates and saves the rows of this document. Uses the passed storage.
        /// </summary>
        /// <param name="storageService">A place to save the document.</param>
        public void CreateSaveDocument(IDocumentStorageService storageService)
        {
            // Each tag is serialized into the stored row's tag bytes, with the tag's user and
            // last-changed time as the row's modification data. The rows go to the storage passed
            // as the parameter, not to the one given to the constructor.
            DocumentRow[] rows = new DocumentRow[this.Data.Count];
            for (int i = 0; i != rows.Length; ++i)
            {
                AlignmentDocumentRow adr = this.Data[i];
                rows[i] = new DocumentRow(
                    adr.RowIdx,
                    adr.SourceSegment,
                    adr.TargetSegment,
                    Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(this.Data[i].RowTag),
                    adr.RowTag.UserName,
                    adr.RowTag.LastChanged);
                // LastChanged only grows: it is raised to any later source segment or tag time
                // found among the rows.
                if (rows[i].SourceSegModifTime > this.LastChanged)
                    this.LastChanged = rows[i].SourceSegModifTime;
                if (rows[i].TagModifTime > this.LastChanged)
                    this.LastChanged = rows[i].TagModifTime;
            }
            storageService.CreateDocument(rows);
        }

        /// <summary>
        /// Changes last changed time based on the time given.
        /// </summary>
        public void ActualizeChanged(DateTime time)
        {
            // Keeps the later of the two times, so an older time never moves LastChanged back.
            this.LastChanged = time > this.LastChanged ? time : this.LastChanged;
        }

        /// <summary>
        /// Reads all rows again from the given storage and replaces the row list; a null result
        /// throws before the current rows are dropped. LastChanged is only raised, never reset, and
        /// origRowInfo is left as it was.
        /// </summary>
        public void ReloadDocument(IDocumentStorageService storageService)
        {
            DocumentRow[] rows = storageService.RetrieveDocument();
            if (rows == null)
            {
                throw new ArgumentNullException();
            }
            data = new List<AlignmentDocumentRow>();
            for (int i = 0; i != rows.Length; ++i)
            {
                AlignmentDocumentRow adr = new AlignmentDocumentRow(rows[i]);
                this.ActualizeChanged(adr.RowTag.LastChanged);
                this.data.Add(adr);
            }
        }

        /// <summary>
        /// Converts the rows to aligner input, runs the Aligner, then rebuilds the rows from its
        /// source units, target units and links, so all current rows are replaced. The structural
        /// argument goes to the Aligner, while the result pair uses StructuralAlignment. mergeable,
        /// tagDef and jobInfo are set on the aligner before it runs.
        /// </summary>
        public void DoInitialAlignment(RentaZo.Common.Job.JobInfo jobInfo, AlignmentOptions options, bool structural, bool monolingual, Dictionary<Guid, List<Int32>> mergeable, TagDefinition tagDef = null)
        {
            DocumentPairForAlignment alignment = this.ConvertForAlignerAligorithm();

            Aligner aligner = new Aligner(alignment.SourceAlignerUnits.GetEnumerator(), alignment.TargetAlignerUnits.GetEnumerator(), alignment.AlignmentLinks, options, structural, true, monolingual);
            aligner.MergabeableSrcIndices = mergeable;
            aligner.TagDefinition = tagDef;
            aligner.OtherJobInfo = jobInfo;

            // Only a ProcessingCancelledException is caught, and the aligner's units and links at
            // that point are still turned into rows. Any other exception propagates with the row
            // list unchanged.
            try
            {
                aligner.DoJob();
            }
            catch (RentaZo.Common.ProcessingCancelledException)
            {
                // It is okay, we can present a partial result.
            }

            futureCrossL = aligner.FutureCrossLinks;

            DocumentPairForAlignment result = this.buildAlignedDocumentPair(aligner);

            this.ConvertFromAlignerAlgorithm(result);
        }

        private DocumentPairForAlignment buildAlignedDocumentPair(Aligner aligner)
        {
            DocumentPairForAlignment res = new DocumentPairForAlignment(
                aligner.Source, aligner.Target, aligner.Links, this.StructuralAlignment);
            return res;
        }

        /// <summary>
        /// Each row yields one unit per present side plus one link whose indices are the positions
        /// of those units in the source and target collections, with -1 for a missing side. For
        /// rows [source+target, source only, target only] the links are (0,0), (1,-1) and (-1,1).
        /// Each source unit's RowID is also recorded in origRowInfo if not yet present.
        /// </summary>
        public DocumentPairForAlignment ConvertForAlignerAligorithm()
        {
            AlignerUnitCollection srcCol = new AlignerUnitCollection(new List<AlignerUnit>(), this.StructuralAlignment);
            AlignerUnitCollection trgCol = new AlignerUnitCollection(new List<AlignerUnit>(), this.StructuralAlignment);
            AlignmentLinkCollection linkCol = new AlignmentLinkCollection(new List<AlignmentLink>());
            if (this.origRowInfo == null)
            {
                this.origRowInfo = new Dictionary<Guid, SourceRowInfo>();
            }

            foreach (AlignmentDocumentRow row in this.Data)
            {
                // The four-argument row constructor requires each present segment to have its
                // meta; the RowID reads in these branches rely on that.
                if (row.SourceSegment != null && row.TargetSegment != null)
                {
                    if (!this.origRowInfo.ContainsKey(row.RowTag.SourceMeta.RowID))
                    {
                        this.origRowInfo.Add(row.RowTag.SourceMeta.RowID, new SourceRowInfo(row.RowTag.OriginalRowGuid, row.RowTag.OriginalSourceSegment));
                    }

                    srcCol.Add(new AlignerUnit(row.SourceSegment, row.RowTag.SourceMeta, row.RowTag.SourceMeta.RowID, row.RowTag.SplitJoinByUser, row.RowTag.SourceSplitPositions, row.RowTag.SourceSideSubSegmentLookupInfos));
                    // The target unit receives the target-side split positions and lookup
                    // infos taken from the same tag.
                    trgCol.Add(new AlignerUnit(row.TargetSegment, row.RowTag.TargetMeta, row.RowTag.TargetMeta.RowID, row.RowTag.SplitJoinByUser, row.RowTag.TargetSplitPositions, row.RowTag.TargetSideSugSegmLookupInfos));
                    linkCol.Add(new AlignmentLink(srcCol.Count - 1, trgCol.Count - 1, row.RowTag.Type, row.RowTag.Confidence));
                }
                else if (row.SourceSegment != null && row.TargetSegment == null)
                {
                    if (!this.origRowInfo.ContainsKey(row.RowTag.SourceMeta.RowID))
                    {
                        this.origRowInfo.Add(row.RowTag.SourceMeta.RowID, new SourceRowInfo(row.RowTag.OriginalRowGuid, row.RowTag.OriginalSourceSegment));
                    }
                    srcCol.Add(new AlignerUnit(row.SourceSegment, row.RowTag.SourceMeta, row.RowTag.SourceMeta.RowID, row.RowTag.SplitJoinByUser, row.RowTag.SourceSplitPositions, row.RowTag.SourceSideSubSegmentLookupInfos));
                    linkCol.Add(new AlignmentLink(srcCol.Count - 1, -1, row.RowTag.Type, row.RowTag.Confidence));
                }
                else if (row.SourceSegment == null && row.TargetSegment != null)
                {
                    // A target-only row without CrossGuid keeps its target split positions and
                    // lookup infos in the source-side tag fields, as ConvertFromAlignerAlgorithm
                    // stores them; the target half of a cross link keeps them in the target-side
                    // fields.
                    trgCol.Add(new AlignerUnit(row.TargetSegment, row.RowTag.TargetMeta, row.RowTag.TargetMeta.RowID, row.RowTag.SplitJoinByUser,
                        row.RowTag.CrossGuid != Guid.Empty ? row.RowTag.TargetSplitPositions : row.RowTag.SourceSplitPositions,
                        row.RowTag.CrossGuid != Guid.Empty ? row.RowTag.TargetSideSugSegmLookupInfos : row.RowTag.SourceSideSubSegmentLookupInfos));
                    linkCol.Add(new AlignmentLink(-1, trgCol.Count - 1, row.RowTag.Type, row.RowTag.Confidence));
                }
                else
                {
                    // A row with neither segment cannot become a unit and stops the whole
                    // conversion.
                    throw new Exception("One of source and target indeces must be non-negative.");
                }
            }

            return new DocumentPairForAlignment(srcCol.GetEnumerator(), trgCol.GetEnumerator(), linkCol.GetEnumerator(), this.StructuralAlignment);
        }

        /// <summary>
        /// Walks the links in order and appends rows, each numbered by the list length at that
        /// moment, so indices stay consecutive from 0. All new tags share one UTC timestamp, and
        /// rows with a source unit get their original row guid and segment back from origRowInfo by
        /// that unit's RowID. A link with both indices -1 adds no row.
        /// </summary>
        public void ConvertFromAlignerAlgorithm(DocumentPairForAlignment alignedDoc)
        {
            DateTime newTime = DateTime.UtcNow;
            this.data = new List<AlignmentDocumentRow>();
            foreach (AlignmentLink link in alignedDoc.AlignmentLinks)
            {
                if (link.SourceIndex != -1 && link.TargetIndex != -1)
                {
                    // A plain link becomes one row holding both units with the link's type and
                    // confidence.
                    if (link.Type != AlignmentLinkType.CrossLink)
                    {
                        SourceRowInfo ori = null;
                        if (this.origRowInfo != null && alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta != null && this.origRowInfo.ContainsKey(alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID))
                        {
                            ori = this.origRowInfo[alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID];
                        }

                        AlignmentRowTag artSS = new AlignmentRowTag(
                           alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta, alignedDoc.TargetAlignerUnits[link.TargetIndex].Meta,
                           alignedDoc.SourceAlignerUnits[link.SourceIndex].SplitPosList, alignedDoc.TargetAlignerUnits[link.TargetIndex].SplitPosList,
                           alignedDoc.SourceAlignerUnits[link.SourceIndex].SubSegmentLookupInfos, alignedDoc.TargetAlignerUnits[link.TargetIndex].SubSegmentLookupInfos, null);
                        artSS.Confidence = link.Confidence;
                        artSS.Type = link.Type;
                        artSS.LastChanged = newTime;
                        if (ori != null)
                        {
                            artSS.OriginalRowGuid = ori.SourceRowGuid;
                            artSS.OriginalSourceSegment = ori.SourceSegment;
                        }
                        this.data.Add(new AlignmentDocumentRow(this.data.Count, alignedDoc.SourceAlignerUnits[link.SourceIndex].Segment, alignedDoc.TargetAlignerUnits[link.TargetIndex].Segment, artSS));
                    }
                    else
                    {
                        // A cross link becomes two rows, the source half first and the target half
                        // right after it, each storing the other's RowID in CrossGuid; only the
                        // source half gets the original row info.
                        SourceRowInfo ori = null;
                        if (this.origRowInfo != null && alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta != null && this.origRowInfo.ContainsKey(alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID))
                        {
                            ori = this.origRowInfo[alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID];
                        }

                        AlignmentRowTag artS = new AlignmentRowTag(
                            alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta,
                            null,
                            alignedDoc.SourceAlignerUnits[link.SourceIndex].SplitPosList, new List<Int32>(), alignedDoc.SourceAlignerUnits[link.SourceIndex].SubSegmentLookupInfos, new List<SubSegmentLookupInfo>(), null);
                        artS.Type = link.Type;
                        artS.LastChanged = newTime;
                        if (ori != null)
                        {
                            artS.OriginalRowGuid = ori.SourceRowGuid;
                            artS.OriginalSourceSegment = ori.SourceSegment;
                        }
                        AlignmentRowTag artT = new AlignmentRowTag(
                           null,
                            alignedDoc.TargetAlignerUnits[link.TargetIndex].Meta,
                            new List<Int32>(), alignedDoc.TargetAlignerUnits[link.TargetIndex].SplitPosList, new List<SubSegmentLookupInfo>(), alignedDoc.TargetAlignerUnits[link.TargetIndex].SubSegmentLookupInfos, null);
                        artT.Type = link.Type;
                        artT.LastChanged = newTime;
                        artS.CrossGuid = artT.TargetMeta.RowID;
                        artT.CrossGuid = artS.SourceMeta.RowID;

                        this.data.Add(new AlignmentDocumentRow(this.data.Count, alignedDoc.SourceAlignerUnits[link.SourceIndex].Segment, null, artS));
                        this.data.Add(new AlignmentDocumentRow(this.data.Count, null, alignedDoc.TargetAlignerUnits[link.TargetIndex].Segment, artT));
                    }
                }
                else if (link.SourceIndex == -1 && link.TargetIndex != -1)
                {
                    // The target unit's split positions and lookup infos go into the source-side
                    // tag fields, which ConvertForAlignerAligorithm reads back for target-only
                    // rows without CrossGuid.
                    AlignmentRowTag art = new AlignmentRowTag(
                         null,
                         alignedDoc.TargetAlignerUnits[link.TargetIndex].Meta,
                        alignedDoc.TargetAlignerUnits[link.TargetIndex].SplitPosList, new List<Int32>(), alignedDoc.TargetAlignerUnits[link.TargetIndex].SubSegmentLookupInfos, new List<SubSegmentLookupInfo>(), null);
                    art.Confidence = link.Confidence;
                    art.LastChanged = newTime;
                    this.data.Add(new AlignmentDocumentRow(this.data.Count, null, alignedDoc.TargetAlignerUnits[link.TargetIndex].Segment, art));
                }
                else if (link.SourceIndex != -1 && link.TargetIndex == -1)
                {
                    SourceRowInfo ori = null;
                    if (this.origRowInfo != null && alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta != null && this.origRowInfo.ContainsKey(alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID))
                    {
                        ori = this.origRowInfo[alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta.RowID];
                    }

                    AlignmentRowTag art = new AlignmentRowTag(
                        alignedDoc.SourceAlignerUnits[link.SourceIndex].Meta,
                       null,
                        alignedDoc.SourceAlignerUnits[link.SourceIndex].SplitPosList, new List<int>(), alignedDoc.SourceAlignerUnits[link.SourceIndex].SubSegmentLookupInfos, new List<SubSegmentLookupInfo>(), null);
                    art.Confidence = link.Confidence;
                    art.LastChanged = newTime;

                    if (ori != null)
                    {
                        art.OriginalRowGuid = ori.SourceRowGuid;
                        art.OriginalSourceSegment = ori.SourceSegment;
                    }
                    this.data.Add(new AlignmentDocumentRow(this.data.Count, alignedDoc.SourceAlignerUnits[link.SourceIndex].Segment, null, art));
                }
            }
        }

        /// <summary>
        /// Returns the original source segment recorded for a source unit RowID, or null when the
        /// map is missing or has no entry.
        /// </summary>
        public Segment FindOriginalSegmentContentToGuid(Guid guid)
        {
            if (this.origRowInfo != null && this.origRowInfo.ContainsKey(guid))
            {
                return this.origRowInfo[guid].SourceSegment;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as above, giving Guid.Empty when there is no entry.
        /// </summary>
        public Guid FindOriginalRowGuidToGuid(Guid guid)
        {
            if (origRowInfo != null && origRowInfo.ContainsKey(guid))
            {
                return origRowInfo[guid].SourceRowGuid;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// After a source unit is split, moves the entry of its old RowID to each new RowID, so all
        /// pieces share the same SourceRowInfo object. Nothing happens if the old RowID has no
        /// entry, and a new RowID that is already a key makes Add throw.
        /// </summary>
        public void ChangeSplitAUSrcOrigRowInfo(Guid previousGuid, List<Guid> newGuids)
        {
            if (origRowInfo != null && origRowInfo.Count > 0 && origRowInfo.ContainsKey(previousGuid))
            {
                SourceRowInfo foundSourceInfo = origRowInfo[previousGuid];
                origRowInfo.Remove(previousGuid);

                foreach (Guid newGuid in newGuids)
                {
                    origRowInfo.Add(newGuid, foundSourceInfo);
                }
            }
        }

        /// <summary>
        /// After units are joined, removes the entries of all previous RowIDs and stores the last
        /// one found under the new RowID; for [a, b] with both present, b's info is kept and
        /// returned. If none is found, the new RowID is mapped to null. A new RowID still present
        /// as a key throws, but one listed in prevGuids has just been removed. With a null or empty
        /// map nothing changes and null is returned.
        /// </summary>
        public SourceRowInfo RestoreGuidAfterJoin(Guid newGuid, List<Guid> prevGuids)
        {
            SourceRowInfo foundSourceInfo = null;
            if (origRowInfo != null && origRowInfo.Count > 0)
            {
                foreach (Guid prevGuid in prevGuids)
                {
                    if (origRowInfo.ContainsKey(prevGuid))
                    {
                        foundSourceInfo = origRowInfo[prevGuid];
                        origRowInfo.Remove(prevGuid);
                    }
                }

                if (!origRowInfo.ContainsKey(newGuid))
                {
                    origRowInfo.Add(newGuid, foundSourceInfo);
                }
                else
                {
                    throw new Exception("Guid duplication!");
                }
            }
            return foundSourceInfo;
        }
    }
}
