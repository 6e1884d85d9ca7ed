/*
 * Holds the post-translation analysis of one document: a summary item with the summed counts plus
 * one item per user. Instances come from one user's statistics, from ready-made parts, or from a
 * compact byte buffer. Add merges another report into this one by summing summaries and the user
 * items whose names match. CompactSave and the ByteBuffer constructor must write and read the same
 * sequence: flags, document GUID, summary, then the user array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class PostTransAnalysisReportForDocument : ICompactSerializable
    {
        /// <summary>
        /// Public and writable; report lookups and merges match documents by this GUID.
        /// </summary>
        public Guid DocumentGuid;
        private readonly PostTransAnalysisReportItem summary;
        private readonly List<PostTransAnalysisReportForUser> byUser;
        public PostTransAnalysisReportItem Summary
        {
            get
            {
                return summary;
            }
        }
        public List<PostTransAnalysisReportForUser> ByUser
        {
            get
            {
                return byUser;
            }
        }
        /// <summary>
        /// Looks up this document in the user's per-document statistics. If it is found, ByUser
        /// gets one item and the summary is built from that item's data. If it is not found, ByUser
        /// stays empty and the summary is built from an empty list, so it holds only fresh counters
        /// and an empty Details collection.
        /// </summary>
        public PostTransAnalysisReportForDocument(ReportDocumentMetaInfo documentInfo, StatisticsResult.PostTranslationCountInfo userInfo)
        {
            this.DocumentGuid = documentInfo.DocumentGuid;
            this.byUser = new List<PostTransAnalysisReportForUser>();

            var documentDetailsForEachUser = new List<PostTransAnalysisReportItem>();

            StatisticsResult.PostTranslationCountInfoForDocument docStat = userInfo
                .ByDocument.Find(delegate (StatisticsResult.PostTranslationCountInfoForDocument x)
                {
                    return x.DocumentInfo.DocumentGuid == documentInfo.DocumentGuid;
                });

            if (docStat != null)
            {
                var userReport = new PostTransAnalysisReportForUser(userInfo.UserName, docStat);
                ByUser.Add(userReport);
                documentDetailsForEachUser.Add(userReport.Data);
            }

            this.summary = new PostTransAnalysisReportItem(documentInfo, documentDetailsForEachUser);
        }
        /// <summary>
        /// Stores the given summary and list by reference, without copying. ReplaceSomeUserNames
        /// passes the source report's Summary here, so both reports then share that summary item.
        /// </summary>
        public PostTransAnalysisReportForDocument(Guid documentGuid, PostTransAnalysisReportItem summary, List<PostTransAnalysisReportForUser> byUser)
        {
            this.DocumentGuid = documentGuid;
            this.summary = summary;
            this.byUser = byUser;
        }
        /// <summary>
        /// Changes this report in place. Users are matched by exact, case-sensitive name. For
        /// example, if this report holds ann and the other holds ann and bob, ann's counts are
        /// summed and bob is added. Unmatched users are copied into a new item with summary
        /// counters, so later sums here do not change the other report's objects.
        /// </summary>
        public void Add(PostTransAnalysisReportForDocument other)
        {
            this.Summary.Add(other.Summary);
            foreach (var theirData in other.ByUser)
            {
                bool foundIt = false;
                foreach (var ourData in this.ByUser)
                {
                    if (theirData.Username == ourData.Username)
                    {
                        ourData.Add(theirData);
                        foundIt = true;
                        break;
                    }
                }

                if (!foundIt)
                {
                    var newUserItem = new PostTransAnalysisReportForUser(theirData.Username);
                    newUserItem.Add(theirData);
                    this.ByUser.Add(newUserItem);
                }
            }
        }
        /// <summary>
        /// No flags are set here. Each user is written inline as its name string followed by its
        /// item data, and the reading constructor depends on that layout.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            csh.SaveFlags();

            buf.WriteGUID(DocumentGuid);
            summary.CompactSave(buf);
            buf.CompactSaveArray<PostTransAnalysisReportForUser>(byUser, false, delegate (PostTransAnalysisReportForUser i, ByteBuffer b)
            {
                b.WriteString(i.Username);
                i.Data.CompactSave(b);
            }, false, null);
        }
        public PostTransAnalysisReportForDocument(ByteBuffer buf)
        {
            // Reads the flags header written by CompactSave; the checks at the end move the buffer
            // to the end of the helper's skip region when it reports one.
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            DocumentGuid = buf.ReadGUID();
            this.summary = new PostTransAnalysisReportItem(buf);
            // Mirrors the save delegate: the name string first, then the item.
            this.byUser = buf.CreateAndCompactLoadArray<PostTransAnalysisReportForUser>(false, delegate (ByteBuffer b)
            {
                string x = b.ReadString();
                PostTransAnalysisReportItem item = new PostTransAnalysisReportItem(b);
                return new PostTransAnalysisReportForUser(x, item);
            }).ToList();

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
    }
}
