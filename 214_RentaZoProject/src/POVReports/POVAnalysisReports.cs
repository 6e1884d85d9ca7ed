/*
 * Builds fuzzy-match analysis reports from statistics results and merges them into per-language
 * and cross-language totals. An AnalysisReport holds one summary item and a list of per-document
 * items. Each AnalysisReportItem keeps one ReportItem per match band and can add another item's
 * bands into its own. AnalysisReports stores a report per language code, counts the non-summary
 * documents it receives, and aggregates languages by calling AnalysisReport.Add. Items and
 * settings also write a compact binary form: a flag header comes first and the machine-translation
 * counts sit in a skippable region, so the save and load orders must match field for field.
 */
using System;
using System.Collections.Generic;
using RentaZo.Activator.Common;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using System.Linq;
using RentaZo.Common.Model;
using RentaZo.Project.Reports.AnalysisWithMT;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// An analysis report. Describes one or more languages, and contains the building blocks
    /// of those reports.
    /// </summary>
    [Serializable]
    public class AnalysisReport
    {
        /// <summary>
        /// Stays null only when the parameterless constructor is used; every other constructor
        /// rejects a null or empty language.
        /// </summary>
        private readonly string language;
        private readonly AnalysisReportItem summary;
        private readonly List<AnalysisReportItem> byDocument;

        /// <summary>
        /// The language this report describes.
        /// </summary>
        public string Language { get { return this.language; } }

        /// <summary>
        /// The report summary.
        /// </summary>
        public AnalysisReportItem Summary { get { return this.summary; } }

        /// <summary>
        /// The report details broken down by document.
        /// </summary>
        public List<AnalysisReportItem> ByDocument { get { return this.byDocument; } }

        /// <summary>
        /// Create analysis report linked to the Analysis results query for MT results
        /// </summary>
        public static AnalysisReport CreateForAnalysisWithMT(string lang, StatisticsResult.TMAnalysisInfo summaryData, IEnumerable<StatisticsResult.DocumentInfo> documentData)
        {
            // The summary is taken directly from summaryData, and each document goes through
            // AnalysisReportItem.CreateForAnalysisWithMT, which reads AnalysisWithMTInfo rather
            // than TMAnalysisInfo and builds no slice details; the lazy Select is materialized by
            // the list copy in the main constructor.
            return new AnalysisReport(lang
                , new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), summaryData)
                , documentData.Select(AnalysisReportItem.CreateForAnalysisWithMT));
        }

        /// <summary>
        /// Create a new analysis report.
        /// </summary>
        public AnalysisReport()
        {
            // All bands of this summary start at zero and there are no documents, so the report
            // can act as an empty accumulator for Add; Language is left null.
            this.summary = new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary());
            this.byDocument = new List<AnalysisReportItem>();
        }

        /// <summary>
        /// Create a new analysis report.
        /// </summary>
        public AnalysisReport(
            string lang,
            StatisticsResult.TMAnalysisInfo summaryData,
            IEnumerable<StatisticsResult.DocumentInfo> documentData)
            : this(lang, new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), summaryData),
            documentData.Select(d => new AnalysisReportItem(d)))
        {
        }

        /// <summary>
        /// Create a new analysis report.
        /// </summary>
        public AnalysisReport(
            string lang,
            AnalysisReportItem summaryData,
            IEnumerable<AnalysisReportItem> documentData)
        {
            // An empty string is rejected the same way as null, and both raise
            // ArgumentNullException.
            if (string.IsNullOrEmpty(lang))
            {
                throw new ArgumentNullException("lang");
            }
            this.language = lang;
            this.summary = summaryData;
            // Copies the sequence into a new list, which forces any lazy Select to run once and
            // means later Add calls on this report never touch the caller's collection;
            // summaryData is stored by reference, not copied.
            this.byDocument = new List<AnalysisReportItem>(documentData);
        }

        /// <summary>
        /// Create a new analysis report. The summary data is generated from the document data.
        /// </summary>
        public AnalysisReport(
            string lang,
            IEnumerable<AnalysisReportItem> documentData)
            : this(lang, buildSummaryFromDocuments(documentData), documentData)
        {
        }

        /// <summary>
        /// Sums every document item into a fresh summary-tagged item; documentData is enumerated
        /// here and again by the list copy in the main constructor, so a lazy sequence that builds
        /// new items on each pass gives document items that are different objects from the ones
        /// summed here.
        /// </summary>
        private static AnalysisReportItem buildSummaryFromDocuments(IEnumerable<AnalysisReportItem> documentData)
        {
            // Starting from the summary metadata marks the result as a summary, so IsSummary is
            // true for it and AnalysisReports leaves it out of document counts and listings.
            AnalysisReportItem ret = new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary());
            foreach (AnalysisReportItem item in documentData)
            {
                ret.Add(item);
            }
            return ret;
        }

        /// <summary>
        /// Collect data from another analysis report.
        /// </summary>
        public void Add(AnalysisReport other)
        {
            // Summaries are merged unconditionally and independently of document matching, so the
            // summary stays the total even when documents do not line up by name.
            this.summary.Add(other.Summary);

            foreach (AnalysisReportItem otherItem in other.ByDocument)
            {
                bool found = false;

                // Linear search for each incoming document, so merging n documents into m existing
                // ones costs n times m comparisons.
                foreach (AnalysisReportItem localItem in this.ByDocument)
                {
                    // Documents are matched by name, not by guid, and the first match wins; two
                    // different documents that share a name have their counts merged into one
                    // item.
                    if (localItem.DocumentInfo.DocumentName == otherItem.DocumentInfo.DocumentName)
                    {
                        localItem.Add(otherItem);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // The new item gets zeroed bands of its own and then has the other item's
                    // counts added, so this report never shares ReportItem objects with the other
                    // report and later merges here do not alter it; Details are not carried over.
                    AnalysisReportItem newItem = new AnalysisReportItem(otherItem.DocumentInfo);
                    newItem.Add(otherItem);
                    this.ByDocument.Add(newItem);
                }
            }
        }
    }

    /// <summary>
    /// An analysis report describes data in a fuzzy analysis.
    /// </summary>
    [Serializable]
    public class AnalysisReportItem : IReportItemFuzzyBreakdown, ICompactSerializable
    {
        /// <summary>
        /// Flag ids for the compact header of an item; their values are part of the stored format
        /// and must stay stable.
        /// </summary>
        private const int FLAG_Details = 1;
        private const int FLAG_MachineTranslated = 2;

        /// <summary>
        /// Metadata for the document this report item describes.
        /// </summary>
        public readonly ReportDocumentMetaInfo DocumentInfo;

        /// <summary>
        /// Total number.
        /// </summary>
        public readonly ReportItem TMAll;

        /// <summary>
        /// Match rate: none. 
        /// </summary>
        public readonly ReportItem TMNoHits;

        /// <summary>
        /// Match rate: 50–74%
        /// </summary>
        public readonly ReportItem TMHits50_74;

        /// <summary>
        /// Match rate: 75-84%
        /// </summary>
        public readonly ReportItem TMHits75_84;

        /// <summary>
        /// Match rate: 85-94%
        /// </summary>
        public readonly ReportItem TMHits85_94;

        /// <summary>
        /// Match rate: 95-99%
        /// </summary>
        public readonly ReportItem TMHits95_99;

        /// <summary>
        /// Match rate: 100%
        /// </summary>
        public readonly ReportItem TMHits100;

        /// <summary>
        /// Match rate: context match
        /// </summary>
        public readonly ReportItem TMHits101;

        /// <summary>
        /// Repetitions
        /// </summary>
        public readonly ReportItem TMRepetition;

        /// <summary>
        /// XTranslated
        /// </summary>
        public readonly ReportItem XTranslated;

        /// <summary>
        /// Fragments
        /// </summary>
        public readonly ReportItem Fragments;

        /// <summary>
        /// Machine translated
        /// </summary>        
        [OptionalField]
        public readonly ReportItem MachineTranslated = new ReportItem();

        /// <summary>
        /// Breakdown of data by slice. May be null.
        /// </summary>
        [OptionalField]
        public readonly System.Collections.ObjectModel.ReadOnlyCollection<AnalysisReportItem> Details;

        /// <summary>
        /// Create an analysis report item. This means one hierarchy level in the analysis, usually a single document.
        /// </summary>
        public AnalysisReportItem(ReportDocumentMetaInfo documentInfo)
        {
            // Every band, including MachineTranslated, starts as an empty ReportItem; Details
            // stays null.
            this.DocumentInfo = documentInfo;
            TMAll = new ReportItem();
            TMNoHits = new ReportItem();
            TMHits50_74 = new ReportItem();
            TMHits75_84 = new ReportItem();
            TMHits85_94 = new ReportItem();
            TMHits95_99 = new ReportItem();
            TMHits100 = new ReportItem();
            TMHits101 = new ReportItem();
            TMRepetition = new ReportItem();
            XTranslated = new ReportItem();
            Fragments = new ReportItem();
            MachineTranslated = new ReportItem();
        }

        /// <summary>
        /// Create an analysis report item. This means one hierarchy level in the analysis, usually a single document.
        /// </summary>
        public AnalysisReportItem(
            ReportDocumentMetaInfo documentInfo,
            StatisticsResult.TMAnalysisInfo tmi,
            IEnumerable<AnalysisReportItem> details)
            : this(documentInfo, tmi)
        {
            // A null sequence leaves Details null; otherwise the items are copied into a read-only
            // list, so later changes to the caller's sequence do not show here.
            this.Details = details == null
                ? null
                : new System.Collections.ObjectModel.ReadOnlyCollection<AnalysisReportItem>(
                    details.ToList());
        }

        /// <summary>
        /// Create an analysis report item. This means one hierarchy level in the analysis, usually a single document.
        /// </summary>
        public AnalysisReportItem(
            ReportDocumentMetaInfo documentInfo,
            StatisticsResult.TMAnalysisInfo tmi)
        {
            // Only tmi is checked; documentInfo is stored as given and may be null.
            if (tmi == null)
            {
                throw new ArgumentNullException("tmi");
            }
            this.DocumentInfo = documentInfo;
            this.TMAll = ReportItem.CreateFrom(tmi.TMAll);
            this.TMNoHits = ReportItem.CreateFrom(tmi.TMNoHits);
            this.TMHits50_74 = ReportItem.CreateFrom(tmi.TMHits50_74);
            this.TMHits75_84 = ReportItem.CreateFrom(tmi.TMHits75_84);
            this.TMHits85_94 = ReportItem.CreateFrom(tmi.TMHits85_94);
            this.TMHits95_99 = ReportItem.CreateFrom(tmi.TMHits95_99);
            this.TMHits100 = ReportItem.CreateFrom(tmi.TMHits100);
            this.TMHits101 = ReportItem.CreateFrom(tmi.TMHits101);
            this.TMRepetition = ReportItem.CreateFrom(tmi.TMRepetition);
            this.XTranslated = ReportItem.CreateFrom(tmi.XTranslated);
            // Fragments is never filled from tmi and always starts at zero; the compact form does
            // not store it either, so it is zero after a load.
            this.Fragments = new ReportItem(0, 0, 0, 0, 0, 0);
            this.MachineTranslated = ReportItem.CreateFrom(tmi.MachineTranslated);
        }

        /// <summary>
        /// Builds a document item from the MT-aware analysis data; unlike the constructor that
        /// takes the same DocumentInfo, it builds no slice Details.
        /// </summary>
        public static AnalysisReportItem CreateForAnalysisWithMT(
            StatisticsResult.DocumentInfo data)
        {
            return new AnalysisReportItem(
                new ReportDocumentMetaInfo(data.DocInfo),
                data.AnalysisGroup.AnalysisWithMTInfo);
        }

        /// <summary>
        /// Create an analysis report item. This means one hierarchy level in the analysis, usually a single document.
        /// </summary>
        public AnalysisReportItem(StatisticsResult.DocumentInfo data)
            : this(
            new ReportDocumentMetaInfo(data.DocInfo),
            data.AnalysisGroup.TMAnalysisInfo)
        {
            // With slice data, each slice becomes a child item whose metadata combines the
            // document and the slice and whose counts come from that slice's TMAnalysis; the
            // children have no Details of their own. Without slice data, Details stays null.
            if (data.SliceAnalysisData != null)
            {
                this.Details = data.SliceAnalysisData
                    .Select(x => new AnalysisReportItem(
                        new ReportDocumentMetaInfo(data.DocInfo, x.Slice),
                        x.TMAnalysis))
                    .ToList()
                    .AsReadOnly();
            }
        }

        /// <summary>
        /// Add the data for another report item to this item.
        /// </summary>
        public void Add(AnalysisReportItem other)
        {
            // Merges band by band through ReportItem.Add; DocumentInfo and Details are left
            // untouched, so merged items keep their own metadata and slices.
            TMAll.Add(other.TMAll);
            TMNoHits.Add(other.TMNoHits);
            TMHits50_74.Add(other.TMHits50_74);
            TMHits75_84.Add(other.TMHits75_84);
            TMHits85_94.Add(other.TMHits85_94);
            TMHits95_99.Add(other.TMHits95_99);
            TMHits100.Add(other.TMHits100);
            TMHits101.Add(other.TMHits101);
            TMRepetition.Add(other.TMRepetition);
            XTranslated.Add(other.XTranslated);
            Fragments.Add(other.Fragments);
            MachineTranslated.Add(other.MachineTranslated);
        }

        /// <summary>
        /// Delegates to the metadata, so an item counts as a summary exactly when its DocumentInfo
        /// does.
        /// </summary>
        public bool IsSummary()
        {
            return this.DocumentInfo.IsSummary();
        }

        /// <summary>
        /// These explicit implementations map the interface onto the fields; Repetition reads
        /// TMRepetition and NoMatch reads TMNoHits, while TMAll and MachineTranslated have no
        /// member here.
        /// </summary>
        ReportItem IReportItemFuzzyBreakdown.XTranslated { get { return XTranslated; } }
        ReportItem IReportItemFuzzyBreakdown.Repetition { get { return TMRepetition; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits101 { get { return TMHits101; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits100 { get { return TMHits100; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits95_99 { get { return TMHits95_99; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits85_94 { get { return TMHits85_94; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits75_84 { get { return TMHits75_84; } }
        ReportItem IReportItemFuzzyBreakdown.TMHits50_74 { get { return TMHits50_74; } }
        ReportItem IReportItemFuzzyBreakdown.Fragments { get { return Fragments; } }
        ReportItem IReportItemFuzzyBreakdown.NoMatch { get { return TMNoHits; } }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            // Flags must be set before SaveFlags because the header is written ahead of all
            // payload fields.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, true, false);
            // An empty Details list is treated like null: it gets no flag and no payload, so it
            // loads back as null rather than as an empty list.
            if (this.Details != null && this.Details.Count > 0)
            {
                helper.SetFlag(FLAG_Details);
            }
            // MachineTranslated is set by every constructor here and by the deserialization hook,
            // so this flag is normally written.
            if (MachineTranslated != null)
            {
                helper.SetFlag(FLAG_MachineTranslated);
            }
            helper.SaveFlags();

            // The loading constructor reads fields in this exact order; Fragments is not written.
            this.DocumentInfo.CompactSave(buf);
            this.TMAll.CompactSave(buf);
            this.TMNoHits.CompactSave(buf);
            this.TMHits50_74.CompactSave(buf);
            this.TMHits75_84.CompactSave(buf);
            this.TMHits85_94.CompactSave(buf);
            this.TMHits95_99.CompactSave(buf);
            this.TMHits100.CompactSave(buf);
            this.TMHits101.CompactSave(buf);
            this.TMRepetition.CompactSave(buf);
            this.XTranslated.CompactSave(buf);
            if (this.Details != null && this.Details.Count > 0)
            {
                // The items are written without their flag headers being skipped, since each child
                // item saves itself through this same method.
                buf.CompactSaveArray(this.Details, false);
            }
            // Putting MachineTranslated in a skippable region lets a reader that does not know
            // this field jump over it, and lets data saved without the region still load.
            helper.StartSkipBytesRegion();
            if (MachineTranslated != null)
            {
                MachineTranslated.CompactSave(buf);
            }
            helper.EndSkipBytesRegion();
        }

        public AnalysisReportItem(ByteBuffer buf)
        {
            // Creating the helper reads the flag header written by SaveFlags, so it must happen
            // before any field is read.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.DocumentInfo = new ReportDocumentMetaInfo(buf);
            TMAll = new ReportItem(buf);
            TMNoHits = new ReportItem(buf);
            TMHits50_74 = new ReportItem(buf);
            TMHits75_84 = new ReportItem(buf);
            TMHits85_94 = new ReportItem(buf);
            TMHits95_99 = new ReportItem(buf);
            TMHits100 = new ReportItem(buf);
            TMHits101 = new ReportItem(buf);
            TMRepetition = new ReportItem(buf);
            XTranslated = new ReportItem(buf);
            // Fragments is not in the stream, so it is reset to zero on every load.
            Fragments = new ReportItem(0, 0, 0, 0, 0, 0);
            // Details are read before the skip region, matching the save order; without the flag,
            // Details stays null.
            if (helper.IsFlagSet(FLAG_Details))
            {
                this.Details = new System.Collections.ObjectModel.ReadOnlyCollection<AnalysisReportItem>(
                    buf.CreateAndCompactLoadArray<AnalysisReportItem>(false, b => new AnalysisReportItem(b)));
            }
            // When the stream has no skip region, MachineTranslated keeps the empty item from its
            // field initializer, which runs before this constructor body.
            if (helper.GetSkipBytes())
            {
                if (helper.IsFlagSet(FLAG_MachineTranslated))
                {
                    MachineTranslated = new ReportItem(buf);
                }
                else
                {
                    MachineTranslated = new ReportItem();
                }

                // Moves past any bytes left in the region, so fields that a newer writer appends
                // after MachineTranslated do not shift the data that follows.
                helper.SkipToEndOfSkipRegion();
            }
        }
        #endregion

        /// <summary>
        /// Runt time support for update serialization
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            // Formatter deserialization does not run field initializers, so a stream saved before
            // MachineTranslated existed leaves it null; reflection is needed because the field is
            // readonly.
            if (MachineTranslated == null) typeof(AnalysisReportItem).GetField("MachineTranslated").SetValue(this, new ReportItem());
        }
    }

    /// <summary>
    /// The top-level analysis report. Contains analysis data per target language.
    /// </summary>
    [Serializable]
    public class AnalysisReports : Report
    {
        /// <summary>
        /// Exposes the base settings as this report's settings type.
        /// </summary>
        public AnalysisReportSettings Settings
        {
            get
            {
                return (AnalysisReportSettings)settings;
            }
        }

        public AnalysisReports(
            ReportInfo info,
            AnalysisReportSettings settings)
            :
            base(info, settings)
        {
            // Changes the caller's ReportInfo object itself: the report type is set first, then
            // the file name.
            info.ReportType = ReportType.Analysis;
            info.SetFileNameForNewInfo();
        }

        public void Add(string langCode, AnalysisReport report)
        {
            // Summary items are left out of the count, and each call adds its own count: two
            // languages with four documents each give a total of eight.
            info.NumberOfDocuments +=
                report.ByDocument
                .Where(doc => !doc.IsSummary())
                .Count();
            add(langCode, report);
        }

        public override object CreateAggregated(IList<string> targetLangs)
        {
            // Languages are merged with AnalysisReport.Add, so their documents are matched by name
            // while the summaries are summed.
            return createAggregatred<AnalysisReport>(targetLangs, (aggregate, other) => aggregate.Add(other));
        }

        public override IEnumerable<Guid> ListDocuments()
        {
            // Summary items are skipped, and each remaining document is identified by the guid in
            // its metadata.
            return listDocuments<AnalysisReport, AnalysisReportItem>(listDocs, guidSelector, reportItem => !reportItem.IsSummary());
        }

        public IEnumerable<AnalysisReportItem> EnumerateByDocumentResults()
        {
            return enumerateByDocumentResults<AnalysisReport, AnalysisReportItem>(listDocs);
        }

        public override IEnumerable<object> ListContentByDocument()
        {
            return this.EnumerateByDocumentResults();
        }

        public AnalysisReportItem GetReportOfDocument(Guid docGuid)
        {
            return getReportOfDocument<AnalysisReport, AnalysisReportItem>(docGuid, listDocs, guidSelector);
        }

        /// <summary>
        /// Shared selectors that tell the generic base helpers how to reach the document items of a
        /// report and the guid of an item.
        /// </summary>
        private static readonly Func<AnalysisReport, IEnumerable<AnalysisReportItem>> listDocs = report => report.ByDocument;
        private static readonly Func<AnalysisReportItem, Guid> guidSelector = reportItem => reportItem.DocumentInfo.DocumentGuid;
    }

    /// <summary>
    /// KnownType lets data-contract serialization accept the MT settings subclass wherever this
    /// type is expected.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AnalysisWithMTReportSettings))]
    public class AnalysisReportSettings : ReportSettings, ICompactSerializable
    {
        /// <summary>
        /// Flag ids for the stored settings header; changing a value would make saved settings load
        /// into a different option.
        /// </summary>
        private const int FLAG_ProjectTMsAndCorpora = 1;
        private const int FLAG_Homogenity = 2;
        private const int FLAG_IncludeLockedRows = 3;
        private const int FLAG_DisableCrossFileRepetition = 4;
        private const int FLAG_ShowWeightedCounts = 5;

        /// <summary>
        /// Indicates whether the project's TMs and corpora should be used
        /// instead of the TD/corpora given in <see cref="ReportSettings"/>.
        /// </summary>
        public readonly bool ProjectTmsAndCorpora;

        /// <summary>
        /// Homogenity.
        /// </summary>
        public readonly bool Homogenity;

        /// <summary>
        /// If locked rows are considered
        /// </summary>
        public readonly bool IncludeLockedRows;

        /// <summary>
        /// Disable cross file repetition
        /// </summary>
        [OptionalField]
        public readonly bool DisableCrossFileRepetition;

        /// <summary>
        /// Show weighted counts
        /// </summary>
        [OptionalField]
        public readonly bool ShowWeightedCounts;

        /// <summary>
        /// The base constructor receives fixed 0, 0, false and false for the parameters this
        /// constructor does not take from its caller.
        /// </summary>
        public AnalysisReportSettings(
            double tagWeightChar,
            double tagWeightWord,
            bool includeSpacesInCharCount,
            short wordCountMode,
            bool projectTmsAndCorpora,
            bool homogenity,
            bool includeLockedRows,
            bool repetitionPreferenceOver100,
            bool disableCrossFileRepetition,
            bool showWeightedCounts)
            :
            base(
                tagWeightChar,
                tagWeightWord,
                includeSpacesInCharCount,
                wordCountMode,
                repetitionPreferenceOver100,
                0,
                0,
                false,
                false)
        {
            this.DisableCrossFileRepetition = disableCrossFileRepetition;
            this.ProjectTmsAndCorpora = projectTmsAndCorpora;
            this.Homogenity = homogenity;
            this.IncludeLockedRows = includeLockedRows;
            this.ShowWeightedCounts = showWeightedCounts;
        }

        public override void CompactSave(ByteBuffer buf)
        {
            // The base settings are written first, and the loading constructor reads them first
            // through base(buf); the flags follow.
            base.CompactSave(buf);

            // This class writes only a flag header: all five options are booleans, so no payload
            // follows.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (ProjectTmsAndCorpora)
            {
                helper.SetFlag(FLAG_ProjectTMsAndCorpora);
            }
            if (this.Homogenity)
            {
                helper.SetFlag(FLAG_Homogenity);
            }
            if (this.IncludeLockedRows)
            {
                helper.SetFlag(FLAG_IncludeLockedRows);
            }
            if (this.DisableCrossFileRepetition)
            {
                helper.SetFlag(FLAG_DisableCrossFileRepetition);
            }
            if (this.ShowWeightedCounts)
            {
                helper.SetFlag(FLAG_ShowWeightedCounts);
            }
            helper.SaveFlags();
        }

        public AnalysisReportSettings(ByteBuffer buf) :
            base(buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            this.ProjectTmsAndCorpora = helper.IsFlagSet(FLAG_ProjectTMsAndCorpora);
            this.Homogenity = helper.IsFlagSet(FLAG_Homogenity);
            this.IncludeLockedRows = helper.IsFlagSet(FLAG_IncludeLockedRows);
            this.DisableCrossFileRepetition = helper.IsFlagSet(FLAG_DisableCrossFileRepetition);
            this.ShowWeightedCounts = helper.IsFlagSet(FLAG_ShowWeightedCounts);
            // A skip region, if the stream has one, is passed over unread, so the flag header is
            // the only data this class reads after the base settings.
            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
            }
        }
    }
}
