/*
 * Stores one block of post-translation counts: a total, several match-band buckets, repetitions,
 * cross-translated and fragments, plus optional child items in Details. The constructors fill the
 * counters from statistics, from zero, or by summing other items. Add sums all eleven counters,
 * and the explicit interface members expose the counters under the fuzzy-breakdown names.
 * CompactSave and the ByteBuffer constructor share a fixed field order and a flag that marks
 * whether children follow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class PostTransAnalysisReportItem : IReportItemFuzzyBreakdown, ICompactSerializable
    {
        /// <summary>
        /// Describes which document, slice or summary these counts belong to; IsSummary reads it.
        /// </summary>
        public readonly ReportDocumentMetaInfo DocumentInfo;
        public readonly ReportItem All;
        public readonly ReportItem XTranslated;
        public readonly ReportItem AutoProp;
        public readonly ReportItem Hit101;
        public readonly ReportItem Hit100;
        public readonly ReportItem Hit95_99;
        public readonly ReportItem Hit85_94;
        public readonly ReportItem Hit75_84;
        public readonly ReportItem Hit50_74;
        public readonly ReportItem Fragments;
        public readonly ReportItem NoMatch;
        /// <summary>
        /// OptionalField lets serialized data without this member still load. The field stays null
        /// unless a constructor sets it: the statistics constructor sets it only when slice results
        /// exist, the summing constructor always sets it (possibly empty), and the details
        /// constructor sets null for null input.
        /// </summary>
        [OptionalField]
        public readonly ReadOnlyCollection<PostTransAnalysisReportItem> Details;

        /// <summary>
        /// Every counter starts as a new ReportItem, giving a target for the summing constructor
        /// and for Add.
        /// </summary>
        internal PostTransAnalysisReportItem(ReportDocumentMetaInfo documentInfo)
        {
            this.DocumentInfo = documentInfo;
            this.All = new ReportItem();
            this.XTranslated = new ReportItem();
            this.AutoProp = new ReportItem();
            this.Hit101 = new ReportItem();
            this.Hit100 = new ReportItem();
            this.Hit95_99 = new ReportItem();
            this.Hit85_94 = new ReportItem();
            this.Hit75_84 = new ReportItem();
            this.Hit50_74 = new ReportItem();
            this.Fragments = new ReportItem();
            this.NoMatch = new ReportItem();
        }

        /// <summary>
        /// Copies each counter through ReportItem.CreateFrom; AutoProp is read from the statistics'
        /// AutoProagated member.
        /// </summary>
        public PostTransAnalysisReportItem(ReportDocumentMetaInfo documentInfo, StatisticsResult.CountInfos ci)
        {
            this.DocumentInfo = documentInfo;
            this.All = ReportItem.CreateFrom(ci.All);
            this.XTranslated = ReportItem.CreateFrom(ci.XTranslated);
            this.AutoProp = ReportItem.CreateFrom(ci.AutoProagated);
            this.Hit101 = ReportItem.CreateFrom(ci.Match101);
            this.Hit100 = ReportItem.CreateFrom(ci.Match100);
            this.Hit95_99 = ReportItem.CreateFrom(ci.Match95_99);
            this.Hit85_94 = ReportItem.CreateFrom(ci.Match85_94);
            this.Hit75_84 = ReportItem.CreateFrom(ci.Match75_84);
            this.Hit50_74 = ReportItem.CreateFrom(ci.Match50_74);
            this.Fragments = ReportItem.CreateFrom(ci.Fragments);
            this.NoMatch = ReportItem.CreateFrom(ci.NoMatch);
        }

        /// <summary>
        /// After the counters are copied, each slice result becomes a child item whose meta info
        /// combines the document with that slice's info.
        /// </summary>
        public PostTransAnalysisReportItem(IDocumentInfo documentInfo, StatisticsResult.PostTranslationCountInfoForDocument ci)
            : this(new ReportDocumentMetaInfo(documentInfo), ci)
        {
            if (ci.SliceResults != null)
            {
                this.Details = ci.SliceResults.Select(x => new PostTransAnalysisReportItem(new ReportDocumentMetaInfo(documentInfo, x.Key.SliceInfo), x.Value)).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Sums the elements into fresh counters and collects their children one level deep. For
        /// example, elements with 2, 0 and 3 children give 5 Details entries, and those children
        /// keep their own Details. No elements gives fresh counters and an empty, non-null Details.
        /// </summary>
        public PostTransAnalysisReportItem(ReportDocumentMetaInfo documentInfo, IEnumerable<PostTransAnalysisReportItem> elements)
            : this(documentInfo)
        {
            foreach (PostTransAnalysisReportItem element in elements)
                this.Add(element);
            this.Details = elements.Where(i => i.Details != null).SelectMany(i => i.Details).ToList().AsReadOnly();
        }

        public PostTransAnalysisReportItem(ReportDocumentMetaInfo documentInfo, StatisticsResult.CountInfos ci, IEnumerable<PostTransAnalysisReportItem> details)
            : this(documentInfo, ci)
        {
            this.Details = (details != null) ? new ReadOnlyCollection<PostTransAnalysisReportItem>(details.ToList()) : null;
        }

        /// <summary>
        /// Sums counters only; DocumentInfo and Details of this item stay unchanged, so children of
        /// other are not carried over.
        /// </summary>
        public void Add(PostTransAnalysisReportItem other)
        {
            this.All.Add(other.All);
            this.XTranslated.Add(other.XTranslated);
            this.AutoProp.Add(other.AutoProp);
            this.Hit101.Add(other.Hit101);
            this.Hit100.Add(other.Hit100);
            this.Hit95_99.Add(other.Hit95_99);
            this.Hit85_94.Add(other.Hit85_94);
            this.Hit75_84.Add(other.Hit75_84);
            this.Hit50_74.Add(other.Hit50_74);
            this.Fragments.Add(other.Fragments);
            this.NoMatch.Add(other.NoMatch);
        }
        public bool IsSummary()
        {
            return this.DocumentInfo.IsSummary();
        }
        ReportItem IReportItemFuzzyBreakdown.XTranslated
        {
            get
            {
                return XTranslated;
            }
        }
        /// <summary>
        /// The interface's Repetition bucket is served by AutoProp; each other interface member
        /// maps to the counter of the matching name.
        /// </summary>
        ReportItem IReportItemFuzzyBreakdown.Repetition
        {
            get
            {
                return AutoProp;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits101
        {
            get
            {
                return Hit101;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits100
        {
            get
            {
                return Hit100;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits95_99
        {
            get
            {
                return Hit95_99;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits85_94
        {
            get
            {
                return Hit85_94;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits75_84
        {
            get
            {
                return Hit75_84;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.TMHits50_74
        {
            get
            {
                return Hit50_74;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.Fragments
        {
            get
            {
                return Fragments;
            }
        }
        ReportItem IReportItemFuzzyBreakdown.NoMatch
        {
            get
            {
                return NoMatch;
            }
        }

        /// <summary>
        /// Flag 1 is set only when Details has entries, so an empty Details is written like null
        /// and loads back as null.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);

            if (Details != null && Details.Count > 0)
                csh.SetFlag(1);

            csh.SaveFlags();

            DocumentInfo.CompactSave(buf);

            // This write order differs from the field declaration order; the reading constructor
            // must keep exactly this sequence or every counter after the change loads into the
            // wrong field.
            All.CompactSave(buf);
            NoMatch.CompactSave(buf);
            Hit50_74.CompactSave(buf);
            Hit75_84.CompactSave(buf);
            Hit85_94.CompactSave(buf);
            Hit95_99.CompactSave(buf);
            Hit100.CompactSave(buf);
            Hit101.CompactSave(buf);
            AutoProp.CompactSave(buf);
            XTranslated.CompactSave(buf);
            Fragments.CompactSave(buf);
            // Children are written after all counters and are read back only when flag 1 is set.
            if (Details != null && Details.Count > 0)
                buf.CompactSaveArray<PostTransAnalysisReportItem>(Details, false);
        }
        public PostTransAnalysisReportItem(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            // Same order as CompactSave: meta info, All, NoMatch, the match bands from low to
            // high, AutoProp, XTranslated, Fragments.
            this.DocumentInfo = new ReportDocumentMetaInfo(buf);
            this.All = new ReportItem(buf);
            this.NoMatch = new ReportItem(buf);
            this.Hit50_74 = new ReportItem(buf);
            this.Hit75_84 = new ReportItem(buf);
            this.Hit85_94 = new ReportItem(buf);
            this.Hit95_99 = new ReportItem(buf);
            this.Hit100 = new ReportItem(buf);
            this.Hit101 = new ReportItem(buf);
            this.AutoProp = new ReportItem(buf);
            this.XTranslated = new ReportItem(buf);
            this.Fragments = new ReportItem(buf);
            if (csh.IsFlagSet(1))
            {
                this.Details = new ReadOnlyCollection<PostTransAnalysisReportItem>(buf.CreateAndCompactLoadArray<PostTransAnalysisReportItem>(false, delegate (ByteBuffer b)
                {
                    return new PostTransAnalysisReportItem(b);
                }));
            }

            // Moves to the end of the helper's skip region when it reports one, after all known
            // fields are read.
            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
    }
}
