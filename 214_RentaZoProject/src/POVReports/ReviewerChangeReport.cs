/*
 * Builds per-language reviewer change tables from per-document, per-editor statistic rows and
 * merges them across languages. The main constructor first prunes each document's editor rows to
 * the configured users and adds zero-change rows for the assigned translator and reviewers. It
 * then groups the rows either by document (editor rows sorted, TOTAL last) or by user (documents
 * sorted, a computed summary appended, groups ordered by name). Add merges another report's groups
 * into this one, summing matching rows and the TOTAL rows. ByDocument lazily builds and caches a
 * per-document sum that ignores TOTAL rows.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ReviewerChangeReport
    {
        /// <summary>
        /// Keyed by document name when grouped by document and by editor name when grouped by user.
        /// After keepTotalRowsOnlyInResultGroups it holds a single TOTAL key. Before that step,
        /// each list ends with its summary row.
        /// </summary>
        public Dictionary<string, List<ReviewerChangeReportItem>> ResultGroups; 
        
        /// <summary>
        /// Filled on the first read of ByDocument and never cleared, so it reflects ResultGroups as
        /// they stood at that moment.
        /// </summary>
        List<ReviewerChangeReportItem> byDocument;

        /// <summary>
        /// Counts distinct document GUIDs, so a document that appears in several user groups counts
        /// once. Summary rows from createTotalItemAtTheEnd carry no DocumentInfo, so they are left
        /// out even after keepTotalRowsOnlyInResultGroups renames them to user names.
        /// </summary>
        public int DocumentCount 
        {
            get
            {
                var docIDs = new HashSet<Guid>();
                foreach (var resultGroup in ResultGroups.Values)
                    foreach (var item in resultGroup)
                        if (item.EditorName != ReviewerChangeReportItem.TOTAL && item.DocumentInfo != null)
                            docIDs.Add(item.DocumentInfo.DocumentGuid);
                return docIDs.Count;
            }
        }

        public List<ReviewerChangeReportItem> ByDocument
        {
            get
            {
                if (byDocument == null)
                    byDocument = createReportSummaryByDocument();
                return byDocument;
            }
        }

        /// <summary>
        /// Datasource related to the documents only (supports documents to be opened directly).
        /// </summary>
        /// <returns></returns>
        List<ReviewerChangeReportItem> createReportSummaryByDocument()
        {
            // The first row seen for a document is cloned, so summing later rows into it leaves
            // the report's own rows untouched. TOTAL rows are skipped.
            var byDoc = new Dictionary<Guid, ReviewerChangeReportItem>();
            foreach (var resultGroup in ResultGroups.Values)
            {
                foreach (var item in resultGroup)
                {
                    if (item.DocumentInfo != null && item.EditorName != ReviewerChangeReportItem.TOTAL)
                    {
                        var docGuid = item.DocumentInfo.DocumentGuid;
                        if (byDoc.ContainsKey(docGuid))
                        {
                            byDoc[docGuid].Add(item);
                        }
                        else
                        {
                            // EditorName is blanked because the row now stands for every editor of
                            // the document. For example, rows for editors A (3 edited segments)
                            // and B (2) of one document become a single row with 5.
                            var clone = item.Clone();
                            clone.EditorName = "";
                            byDoc.Add(docGuid, clone);
                        }
                    }
                }
            }
            return byDoc.Values.ToList();
        }

        public ReviewerChangeReport()
        {
            ResultGroups = new Dictionary<string, List<ReviewerChangeReportItem>>();
        }

        /// <summary>
        /// The inner dictionaries of dataByDocAndEditor are rewritten in place, so constructing the
        /// report changes the caller's data.
        /// </summary>
        public ReviewerChangeReport(Dictionary<Guid, Dictionary<string, ReviewerChangeReportItem>> dataByDocAndEditor, ReviewerChangeReportCreationSettings creationSettings)
        {
            ResultGroups = new Dictionary<string, List<ReviewerChangeReportItem>>();

            bool reportGroupedByDocuments = creationSettings.IsReportGroupedByDocuments;

            //The underlying "total" values will be used to construct the rows with "not modified segments".
            filterUsersAndDropTotalItemForUserGroups(ref dataByDocAndEditor, creationSettings);

            if (reportGroupedByDocuments)
                createResultGroupsByDocument(dataByDocAndEditor, creationSettings.IncludeDocsWithoutChange);
            else
            {
                var filterFunc = createRowFilterFunc(creationSettings); //This filter predicate is used only at the 'by user' grouping (practically the opposite option).
                // By this point the TOTAL rows have been dropped from each document. User groups
                // therefore receive only editor rows and get fresh summary rows computed from what
                // passed the filter.
                createResultGroupsByUser(dataByDocAndEditor, filterFunc);

                if (creationSettings.Grouping == ReviewerChangeReportCreationSettings.GroupingOption.SeperateForUsers)
                { //One row remains only for user.
                    keepTotalRowsOnlyInResultGroups();
                }
            }
        }

        /// <summary>
        /// For each document, decides which editor rows survive and which assigned people may get
        /// an all-intact row, then passes both to keepOnlyRecordsForSpecificUsers. The TOTAL row is
        /// captured as totalItem whenever it is present, even when it is not kept, because it
        /// supplies the document totals for those rows.
        /// </summary>
        static void filterUsersAndDropTotalItemForUserGroups(ref Dictionary<Guid, Dictionary<string, ReviewerChangeReportItem>> dataByDocAndEditor, ReviewerChangeReportCreationSettings creationSettings)
        {
            //In case of "aggregated" report grouped by users, I remove the user rows which are disabled in the report settings.
            foreach (var docID in dataByDocAndEditor.Keys)
            {
                var usersToKeep = new HashSet<string>();
                ReviewerChangeReportItem totalItem = null;
                foreach (string userName in dataByDocAndEditor[docID].Keys)
                {
                    var item = dataByDocAndEditor[docID][userName];

                    if (userName == ReviewerChangeReportItem.TOTAL)
                    {
                        totalItem = item;
                        if (!creationSettings.IsReportGroupedByDocuments)
                            continue; //I will keep the total row only if I create report grouped by document.
                    }
                    if (userName == ReviewerChangeReportItem.TOTAL || isUserInScope(item, creationSettings))
                        usersToKeep.Add(userName);
                }
                
                // Null lets every assigned translator and reviewer get an all-intact row. A user
                // list restricts this to the listed users, and without IncludeDocsWithoutChange
                // the empty array allows none.
                string[] canCreateOnlyTheseUsersIfAssigned = null;
                if (creationSettings.IncludeDocsWithoutChange)
                {
                    if (creationSettings.UsersToInclude == ReviewerChangeReportCreationSettings.UsersToIncludeOption.UserList)
                        canCreateOnlyTheseUsersIfAssigned = creationSettings.Users;
                }
                else
                    canCreateOnlyTheseUsersIfAssigned = new string[] { };  //'None' means it will be not empty, but empty - it is the opposite of not assigning a value. 

                keepOnlyRecordsForSpecificUsers(dataByDocAndEditor, docID, usersToKeep, totalItem, canCreateOnlyTheseUsersIfAssigned);
            }
        }

        /// <summary>
        /// Rebuilds the document's dictionary from the kept rows, followed by all-intact rows for
        /// the translator, first reviewer and second reviewer. Only the first row per editor name
        /// is re-added, so a real row beats the all-intact row for the same person, and someone in
        /// two roles gets one row. For example, translator X with edits keeps its real row, while
        /// unedited reviewer Y gets an all-intact row.
        /// </summary>
        static void keepOnlyRecordsForSpecificUsers(Dictionary<Guid, Dictionary<string, ReviewerChangeReportItem>> dataByDocAndEditor, Guid docID, HashSet<string> usersToKeep, ReviewerChangeReportItem totalItem, string[] canCreateOnlyTheseUsersIfAssigned)
        {
            List<ReviewerChangeReportItem> rows = new List<ReviewerChangeReportItem>();
            foreach (var userName in usersToKeep) //Here I also need total rows, but only the scope of them!
            {
                var row = dataByDocAndEditor[docID][userName];
                rows.Add(row);
            }

            addNoModifItemForUser(rows, totalItem, canCreateOnlyTheseUsersIfAssigned, totalItem.DocumentInfo.TranslatorName);
            addNoModifItemForUser(rows, totalItem, canCreateOnlyTheseUsersIfAssigned, totalItem.DocumentInfo.Reviewer1Name);
            addNoModifItemForUser(rows, totalItem, canCreateOnlyTheseUsersIfAssigned, totalItem.DocumentInfo.Reviewer2Name);
            // The rows were copied out first, so clearing this same dictionary before refilling it
            // loses nothing.
            var dic = dataByDocAndEditor[docID];
            dic.Clear();
            foreach (var resultItem in rows)
                if (!dic.Keys.Contains(resultItem.EditorName))
                    dic.Add(resultItem.EditorName, resultItem);
        }


        /// <summary>
        /// Turns a copy of the document's TOTAL row into a no-change row for userName. With 4
        /// edited and 6 intact segments, the new row has 10 intact and 0 edited, and every word and
        /// char change count is zero. The NumOfAll values stay as in the total, so each change
        /// percentage comes out 0.
        /// </summary>
        private static void addNoModifItemForUser(List<ReviewerChangeReportItem> resultList, ReviewerChangeReportItem totalItem, string[] canCreateOnlyTheseUsersIfAssigned, string userName)
        {
            if (String.IsNullOrEmpty(userName))
                return;
            if (canCreateOnlyTheseUsersIfAssigned != null && !canCreateOnlyTheseUsersIfAssigned.Contains(userName))
                return;
            var noModifItem = totalItem.Clone();
            var allSegments = noModifItem.EditedSegments + noModifItem.IntactSegments;//the report stats are not calculated in the same way for extracting one row for an editor.
            noModifItem.EditorName = userName;
            noModifItem.IntactSegments = allSegments;
            noModifItem.EditedSegments = 0;
            noModifItem.EditedWords = 0;
            noModifItem.InsertedWords = 0;
            noModifItem.DeletedWords = 0;
            noModifItem.InsertedChars = 0;
            noModifItem.DeletedChars = 0;
            resultList.Add(noModifItem);
        }

        /// <summary>
        /// AllEditing accepts every row, UserList checks the configured names, and
        /// CurrentlyAssigned checks the document's translator and two reviewers. Matching on
        /// EditorName is exact.
        /// </summary>
        static bool isUserInScope(ReviewerChangeReportItem item, ReviewerChangeReportCreationSettings creationSettings)
        {
            if (creationSettings.UsersToInclude == ReviewerChangeReportCreationSettings.UsersToIncludeOption.AllEditing)
                return true;
            string[] users = null;
            if (creationSettings.UsersToInclude == ReviewerChangeReportCreationSettings.UsersToIncludeOption.UserList)
                users = creationSettings.Users;
            if (creationSettings.UsersToInclude == ReviewerChangeReportCreationSettings.UsersToIncludeOption.CurrentlyAssigned)
                users = new string[] 
                    {
                        item.DocumentInfo.TranslatorName, 
                        item.DocumentInfo.Reviewer1Name, 
                        item.DocumentInfo.Reviewer2Name 
                    };
            return users.Contains(item.EditorName);
        }

        /// <summary>
        /// Each returned predicate passes a row when IncludeDocsWithoutChange is set or the row has
        /// edited segments. The GroupBy options also require the editor to be the document's
        /// assigned translator, first reviewer or second reviewer, respectively.
        /// </summary>
        Func<ReviewerChangeReportItem, bool> createRowFilterFunc(ReviewerChangeReportCreationSettings creationSettings)
        {
            switch (creationSettings.Grouping)
            {
                case (ReviewerChangeReportCreationSettings.GroupingOption.SeperateForUsers):
                case (ReviewerChangeReportCreationSettings.GroupingOption.SeperateForDocuments):
                    return resultRow
                        => creationSettings.IncludeDocsWithoutChange || resultRow.EditedSegments > 0;
                case (ReviewerChangeReportCreationSettings.GroupingOption.GroupByTranslator):
                    return resultRow
                        => (creationSettings.IncludeDocsWithoutChange || resultRow.EditedSegments > 0) && resultRow.EditorName == resultRow.DocumentInfo.TranslatorName;
                case (ReviewerChangeReportCreationSettings.GroupingOption.GroupByReviewer1):
                    return resultRow
                        => (creationSettings.IncludeDocsWithoutChange || resultRow.EditedSegments > 0) && resultRow.EditorName == resultRow.DocumentInfo.Reviewer1Name;
                case (ReviewerChangeReportCreationSettings.GroupingOption.GroupByReviewer2):
                    return resultRow
                        => (creationSettings.IncludeDocsWithoutChange || resultRow.EditedSegments > 0) && resultRow.EditorName == resultRow.DocumentInfo.Reviewer2Name;
            }
            return null;
        }

        /// <summary>
        /// Collapses the by-user groups into one TOTAL group that holds each user's summary row,
        /// renamed in place to that user. With groups A and B, the result is TOTAL -&gt; [summary
        /// of A named A, summary of B named B], in the key order sorted by
        /// createResultGroupsByUser.
        /// </summary>
        void keepTotalRowsOnlyInResultGroups()
        {
            List<ReviewerChangeReportItem> tempTotalList = new List<ReviewerChangeReportItem>();
            foreach (var userName in ResultGroups.Keys)
            {
                List<ReviewerChangeReportItem> reportItemByDocList = ResultGroups[userName];
                foreach (var item in reportItemByDocList)
                    if (item.EditorName == ReviewerChangeReportItem.TOTAL) //Change the editor name, and save into a temporary list.
                    {
                        item.EditorName = userName;
                        tempTotalList.Add(item);
                    }
            }
            ResultGroups.Clear(); // All the rows will be dropped in the result groups.

            ResultGroups.Add(ReviewerChangeReportItem.TOTAL, tempTotalList);
        }
        
        /// <summary>
        /// A document whose dictionary holds just one row, which after filtering is its TOTAL row
        /// alone, is skipped unless untouched documents are wanted. The group takes its name from
        /// the first row's document, editor rows are sorted by name, and the TOTAL row is appended
        /// last, so rows TOTAL, B, A give [A, B, TOTAL].
        /// </summary>
        void createResultGroupsByDocument(Dictionary<Guid, Dictionary<string, ReviewerChangeReportItem>> dataByDocAndEditor, bool includeUntouchedDocument)
        {
            //Result groups by document
            foreach (Guid docID in dataByDocAndEditor.Keys)
            {
                Dictionary<string, ReviewerChangeReportItem> reportItemByDoc = dataByDocAndEditor[docID];
                if (includeUntouchedDocument || reportItemByDoc.Values.Count != 1)
                {
                    List<ReviewerChangeReportItem> reportItemList = new List<ReviewerChangeReportItem>();
                    if (reportItemByDoc.Values.Count != 0)
                        ResultGroups.Add(reportItemByDoc.Values.First().DocumentInfo.DocumentName, reportItemList);

                    ReviewerChangeReportItem totalItem = null;
                    foreach (var item in reportItemByDoc.Values)
                    {
                        if (item.EditorName == ReviewerChangeReportItem.TOTAL) //Save for the latest row
                            totalItem = item;
                        else                    
                            reportItemList.Add(item);
                    }

                    reportItemList.Sort((x, y) => String.Compare(x.EditorName, y.EditorName));
                    reportItemList.Add(totalItem);
                }
            }
        }

        /// <summary>
        /// Rows are grouped under their editor name, and each group is sorted by document name and
        /// closed with a computed summary row. ResultGroups is then rebuilt from the key-ordered
        /// sequence so that later enumeration follows editor names.
        /// </summary>
        void createResultGroupsByUser(Dictionary<Guid, Dictionary<string, ReviewerChangeReportItem>> dataByDocAndEditor, Func<ReviewerChangeReportItem, bool> filterFunc)
        {
            //Result groups by user
            foreach (var reportItemByDoc in dataByDocAndEditor.Values)
            {
                foreach (var userName in reportItemByDoc.Keys)
                {
                    var item = reportItemByDoc[userName];
                    if (filterFunc(item))
                    {
                        if (!ResultGroups.ContainsKey(userName))
                            ResultGroups.Add(userName, new List<ReviewerChangeReportItem>());
                        ResultGroups[userName].Add(item);
                    }
                }
            }
            foreach (var reportItemByDocList in ResultGroups.Values)
            {
                reportItemByDocList.Sort((x, y) => String.Compare(x.DocumentInfo.DocumentName, y.DocumentInfo.DocumentName));
                createTotalItemAtTheEnd(reportItemByDocList);
            }
            //Sort by editor names
            ResultGroups = ResultGroups.OrderBy((item) => item.Key).ToDictionary(a => a.Key, a => a.Value);
        }

        /// <summary>
        /// The sum is taken before the new row is appended, so it covers only the existing rows.
        /// The summary row has no DocumentInfo.
        /// </summary>
        static void createTotalItemAtTheEnd(List<ReviewerChangeReportItem> item)
        {
            var total = new ReviewerChangeReportItem();
            total.EditorName = ReviewerChangeReportItem.TOTAL;
            foreach (var row in item)
                total.Add(row);
            item.Add(total);
        }

        /// <summary>
        /// Merges another report into this one group by group. Any group this report lacks gets an
        /// empty list first, so the merge copies the other report's rows into it.
        /// </summary>
        public void Add(ReviewerChangeReport other)
        {
            foreach (string editorName in other.ResultGroups.Keys)
            {
                var otherItemList = other.ResultGroups[editorName];
                if (!this.ResultGroups.ContainsKey(editorName))
                {
                    var newList = new List<ReviewerChangeReportItem>();
                    this.ResultGroups.Add(editorName, newList);
                }                
                this.ResultGroups[editorName] = MergeListWithKeepingOneTotalItem(this.ResultGroups[editorName], otherItemList);
            }
        }

        /// <summary>
        /// An empty list yields clones of all the other rows, TOTAL included, so later merges do
        /// not alter the other report. Otherwise the own TOTAL is taken out, and each other editor
        /// row is summed into the row with the same editor and document name or appended as a
        /// clone. The other TOTAL is summed into the own one, which is appended again so it stays
        /// last. Example: [A/doc1 with 2 edited, TOTAL 2] merged with [A/doc1 with 3, TOTAL 3]
        /// gives [A/doc1 with 5, TOTAL 5].
        /// </summary>
        static List<ReviewerChangeReportItem> MergeListWithKeepingOneTotalItem(List<ReviewerChangeReportItem> myItemList, List<ReviewerChangeReportItem> otherItemList)
        {
            List<ReviewerChangeReportItem> result = new List<ReviewerChangeReportItem>();
            
            if (myItemList.Count == 0)
            {
                foreach (var current in otherItemList)
                {
                    result.Add(current.Clone());
                }
                return result;
            }

            ReviewerChangeReportItem myTotalReportItem = myItemList.Find(x => x.EditorName == ReviewerChangeReportItem.TOTAL);
            if (myTotalReportItem != null) myItemList.Remove(myTotalReportItem);

            foreach (var otherItem in otherItemList)
            {
                if (otherItem.EditorName != ReviewerChangeReportItem.TOTAL)//Merging subitems
                {
                    ReviewerChangeReportItem subItem = myItemList.Find(x => x.EditorName == otherItem.EditorName
                        && x.DocumentInfo.DocumentName == otherItem.DocumentInfo.DocumentName);
                    if (subItem == null)
                        myItemList.Add(otherItem.Clone());
                    else
                    {
                        subItem.Add(otherItem);
                        // The flag marks a row whose figures now combine more than one target
                        // language.
                        subItem.HasAggregatedLanguageValues = true;
                    }
                }
                else //Merging total items.
                    myTotalReportItem.Add(otherItem);
            }
            if (myTotalReportItem != null)
                myItemList.Add(myTotalReportItem);
            return myItemList;
        }
    }

}
