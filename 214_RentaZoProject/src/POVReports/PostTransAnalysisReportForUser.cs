/*
 * Pairs a user name with one PostTransAnalysisReportItem of counts. The constructors build that
 * item from a user's statistics summary, from one document's counts, from empty summary counters,
 * or take an existing item by reference. Add sums another user's counts into this item without
 * comparing names.
 */
using System;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class PostTransAnalysisReportForUser
    {
        private readonly string userName;
        private readonly PostTransAnalysisReportItem data;
        public string Username
        {
            get
            {
                return userName;
            }
        }

        public PostTransAnalysisReportItem Data
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Fresh summary-marked counters. Merges use this as the target, so summing never changes
        /// the source user's item.
        /// </summary>
        internal PostTransAnalysisReportForUser(string username)
        {
            this.userName = username;
            this.data = new PostTransAnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary());
        }

        public PostTransAnalysisReportForUser(StatisticsResult.PostTranslationCountInfo ci)
        {
            this.userName = ci.UserName;
            this.data = new PostTransAnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), ci.Summary);
        }

        public PostTransAnalysisReportForUser(string userName, StatisticsResult.PostTranslationCountInfoForDocument pt)
        {
            this.userName = userName;
            this.data = new PostTransAnalysisReportItem(pt.DocumentInfo, pt);
        }

        /// <summary>
        /// Keeps pt by reference. When several users map to one subvendor group, the first user's
        /// Data becomes the group item, and later Adds also change that original item.
        /// </summary>
        public PostTransAnalysisReportForUser(string userName, PostTransAnalysisReportItem pt)
        {
            this.userName = userName;
            this.data = pt;
        }

        public void Add(PostTransAnalysisReportForUser other)
        {
            this.data.Add(other.Data);
        }
    }

}
