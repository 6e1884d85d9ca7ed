using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Project.POVReports;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// Post-translation analysis for one language: a grand total, a per-user breakdown and a
    /// per-document breakdown.
    /// </summary>
    [Serializable]
    public class PostTransAnalysisReport
    {
        private readonly string language;
        private readonly PostTransAnalysisReportForUser summary;
        private readonly List<PostTransAnalysisReportForUser> byUser;
        private readonly List<PostTransAnalysisReportForDocument> byDocument;

        public string Language
        {
            get
            {
                return language;
            }
        }
        public PostTransAnalysisReportForUser Summary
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
        public List<PostTransAnalysisReportForDocument> ByDocument
        {
            get
            {
                return byDocument;
            }
        }
        public PostTransAnalysisReport()
            : this(null)
        {
        }
        /// <summary>
        /// The summary is a user entry named "#summary#" with zeroed counts, so it can take Add
        /// calls right away.
        /// </summary>
        internal PostTransAnalysisReport(string lang)
        {
            language = lang;
            summary = new PostTransAnalysisReportForUser("#summary#");
            byUser = new List<PostTransAnalysisReportForUser>();
            byDocument = new List<PostTransAnalysisReportForDocument>();
        }
        public PostTransAnalysisReport(string lang, PostTransAnalysisReportForUser summ)
        {
            language = lang;
            summary = summ;
            byUser = new List<PostTransAnalysisReportForUser>();
            byDocument = new List<PostTransAnalysisReportForDocument>();
        }

        /// <summary>
        /// Converts a member of StatisticsReport to a PostTransAnalysisReport
        /// It's easier to maintain such a redundant structure.
        /// </summary>
        public PostTransAnalysisReport(string lang, StatisticsResult.PostTranslationCounts stat) : this(lang)
        {
            // Runs after this(lang) has already built empty members, so an empty language throws
            // after that setup.
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("lang");

            foreach (StatisticsResult.PostTranslationCountInfo item in stat)
            {
                PostTransAnalysisReportForUser post = new PostTransAnalysisReportForUser(item);
                ByUser.Add(post);
                // The summary takes each user's totals, so it is the sum across all users.
                this.summary.Add(post);

                foreach (StatisticsResult.PostTranslationCountInfoForDocument docStat in item.ByDocument)
                {
                    PostTransAnalysisReportForDocument docReport = byDocument.Find(delegate (PostTransAnalysisReportForDocument existing)
                    {
                        return existing.DocumentGuid == docStat.DocumentInfo.DocumentGuid;
                    });

                    // A document seen before from another user is merged into the existing entry,
                    // so each document GUID appears once.
                    if (docReport == null)
                    {
                        byDocument.Add(new PostTransAnalysisReportForDocument(new ReportDocumentMetaInfo(docStat.DocumentInfo), item));
                    }
                    else
                    {
                        docReport.Add(new PostTransAnalysisReportForDocument(new ReportDocumentMetaInfo(docStat.DocumentInfo), item));
                    }
                }
            }
        }

        /// <summary>
        /// Combines multiple reports created for individual documents into a batch report.
        /// </summary>
        public PostTransAnalysisReport(string lang, IEnumerable<PostTransAnalysisReportForDocument> reportsForDocuments) : this(lang)
        {
            // Each document report is stored by reference, so later Add calls on users here can
            // change the input reports.
            if (string.IsNullOrEmpty(lang)) throw new ArgumentNullException("lang");

            foreach (var docReport in reportsForDocuments)
            {
                // Document summaries are appended to the summary's own item through Data.Add.
                this.summary.Data.Add(docReport.Summary);
                this.byDocument.Add(docReport); // don't use the getter method

                foreach (var uReport in docReport.ByUser)
                {
                    PostTransAnalysisReportForUser existingUserItem = byUser.FirstOrDefault(x => x.Username == uReport.Username);
                    if (existingUserItem == null)
                    {
                        // The first report for a user is kept by reference and later ones are
                        // added into it, so the source document's user entry also gets the added
                        // counts.
                        byUser.Add(uReport);
                    }
                    else
                    {
                        existingUserItem.Add(uReport);
                    }
                }
            }
        }

        /// <summary>
        /// Merges another report into this one; language is not checked. Users new to this report
        /// get a fresh copy, so other stays unchanged, but summary and documents are handled
        /// differently: only the summary is added and ByDocument is left untouched.
        /// </summary>
        public void Add(PostTransAnalysisReport other)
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
        /// Creates a new report instance that includes brand new reports combined for sub-vendors
        /// (some or all). Users whose translations are to be analyzed together can be assigned with the same
        /// sub-vendor name when this report is analyzed, in which case the original report is kept
        /// as is, and the one we're returning here will have modified user names in "by user" and "by document + user" report items,
        /// with the same number of total entities in those lists. All new merged entries will retain
        /// the same total sum, but have new entries for the merged translators. The new structure will
        /// make report exporters easier to work with and specially not require the users of this class
        /// to maintain multiple data structures (user names and "final groups").
        /// 
        /// The grouping is only done between reports that are built for the same language: this function can
        /// be executed only on reports built for single languages. The language itself is kept at all
        /// levels of the results tree (which works in situations when an exporter only gets to process one
        /// report instance at a time).
        /// 
        /// This newly created instance's "by document" report will have new instances of
        /// <see cref="PostTransAnalysisReportForDocument"/> that also have their own copy
        /// of (02) the new <see cref="PostTransAnalysisReportForDocument.ByUser"/> list that
        /// has all user names replaced, and thus all the items will have the actual number
        /// of translations etc. relevant for the new merged translation group.
        /// 
        /// The number of vendors might change after a merge, so the new report
        /// object will only keep the resluts for the vendors this report reported about.
        /// Names of translators that are not mentioned in the mapping are kept as-is.
        /// </summary>
        /// <remarks>
        /// Note: this scenario became tricky when first implemented:
        /// Decide which of (01) creating a new <see cref="PostTransAnalysisReport"/> from
        /// an existing one by simply replacing user names,
        /// or (02) allowing it to be imperfect at the two inner levels ("by user" and "by document"),
        /// then add (03) replaceSomeUserNames function to each of those classes.
        /// 
        /// We decided to go with this "imperfect" approach.
        /// </remarks>
        public PostTransAnalysisReport ReplaceSomeUserNames(Dictionary<string, string> userToSubvendorGroupMapping)
        {
            // Built with the same language; every list is new, so the original lists are not
            // reordered or extended.
            var finalReport = new PostTransAnalysisReport(language);

            // the totals stay untouched...
            finalReport.summary.Add(this.summary);

            // by user
            finalReport.byUser.AddRange(replaceUsersWithSubvendorGroupName(byUser, userToSubvendorGroupMapping));

            // by document
            foreach (var docReport in this.byDocument)
            {
                // The document summary object is shared with the original report, not copied.
                finalReport.byDocument.Add(new PostTransAnalysisReportForDocument(
                    docReport.DocumentGuid,
                    docReport.Summary,
                    replaceUsersWithSubvendorGroupName(docReport.ByUser, userToSubvendorGroupMapping)));
            }

            return finalReport;
        }

        /// <summary>
        /// Helper method, useful for <see cref="ReplaceSomeUserNames(Dictionary{string, string})"/>.
        /// </summary>
        private static List<PostTransAnalysisReportForUser> replaceUsersWithSubvendorGroupName(
            IEnumerable<PostTransAnalysisReportForUser> byUser,
            Dictionary<string, string> userToSubvendorGroupMapping)
        {
            var newByUserList = new List<PostTransAnalysisReportForUser>();
            foreach (var userReport in byUser)
            {
                // Users with no mapping keep their original entry object.
                if (!userToSubvendorGroupMapping.ContainsKey(userReport.Username))
                {
                    newByUserList.Add(userReport);
                    continue;
                }

                var newUserName = userToSubvendorGroupMapping[userReport.Username];
                var existingNewUserItem = newByUserList.FirstOrDefault(x => x.Username == newUserName);
                if (existingNewUserItem == null)
                {
                    // The first mapped user's Data object is reused as the group's counts, so
                    // adding more users to the group also changes that user's entry in the
                    // original report.
                    newByUserList.Add(new PostTransAnalysisReportForUser(newUserName, userReport.Data));
                }
                else
                {
                    existingNewUserItem.Add(userReport);
                }
            }
            return newByUserList;
        }
    }
}
