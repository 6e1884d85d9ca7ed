/*
 * Builds and maintains the rows of a server project's document grid from the project's documents,
 * users and saved sort settings. CreateRows makes one displayed record per language-independent
 * group in all-languages mode. Otherwise it makes one record per document in the current target
 * language and keeps that document's division records aside. Parent records are sorted with
 * ServerTranslationDocDisplayedRecordComparer, each division block is inserted right after its
 * parent, and createRowsCore rebuilds the grid rows from the list. HandleCellValueChanged and
 * CellValueIsCorrect validate and apply assignee and deadline edits to the workflow info behind a
 * row, then rebuild that row's record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Properties;
using RentaZo.Controls.Application.UserSettings; 
// RentaZo.Project.Core: a namespace in no part (dropped)
using System.Threading;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using DocumentWorkflowInfo = RentaZo.Networking.Common.ServerProject.DocumentWorkflowInfo2;

namespace RentaZo.Project
{
    /// <summary>
    /// Keeps dataSource and the grid rows in the same order, so a grid row index is used directly
    /// as an index into dataSource.
    /// </summary>
    public class ServerTranslationDocDataSourceManager : TranslationDocDataSourceManagerBase
    {
        /// <summary>
        /// Project data read for documents and users; HandleCellValueChanged changes the workflow
        /// info inside it in place.
        /// </summary>
        private ClientServerProjectDetailedInfo serverProjectDetailedInfo;
        /// <summary>
        /// Created by CreateRows, so CreateRows must run before GetDisplayedRecord, Sort or the
        /// cell handlers. After createRowsCore, entry i backs grid row i.
        /// </summary>
        private RentaZo.Common.Data.SortableBindingList<ServerTranslationDocDisplayedRecord> dataSource;

        public ServerTranslationDocDataSourceManager(ClientServerProjectDetailedInfo serverProjectDetailedInfo)
        {
            this.serverProjectDetailedInfo = serverProjectDetailedInfo;
        }

        /// <summary>
        /// Rebuilds dataSource from scratch, collects the user names offered to the formatter,
        /// applies the saved sort for the current language mode, interleaves division rows and
        /// redraws the grid.
        /// </summary>
        public override void CreateRows()
        {
            ProgressCalculationMode progressCalculationMode = UserApplicationData.Instance.ProgressCalculationMode;
            Dictionary<Guid, List<ServerTranslationDocDivisionDisplayedRecord>> divisions = new Dictionary<Guid, List<ServerTranslationDocDivisionDisplayedRecord>>();
            // Starts with users whose assignment type is Normal. Names already set in workflows
            // are added later, so current assignees are listed even if they are not such users.
            List<string> userNames = new List<string>();
            foreach (ServerProjectUserInfo serverProjectUser in serverProjectDetailedInfo.ServerProjectUsers)
            {
                if (serverProjectUser.AssignmentType == ServerProjectUserAssignmentType.Normal)
                {
                    userNames.Add(serverProjectUser.UserName);
                }
            }
            this.dataSource = new RentaZo.Common.Data.SortableBindingList<ServerTranslationDocDisplayedRecord>();
            // In all-languages mode documents are grouped by LangIndependentGroupId and divisions
            // are not shown. For example, two documents in group A (different target languages)
            // and one in group B give two records, A built from a list of two documents.
            if (dataGridView.LanguageMode == LanguageMode.AllLang)
            {
                Dictionary<Guid, List<ServerProjectTranslationDocInfo>> dict = new Dictionary<Guid, List<ServerProjectTranslationDocInfo>>();
                foreach (ServerProjectTranslationDocInfo sptdi in serverProjectDetailedInfo.Documents)
                {
                    if (dict.ContainsKey(sptdi.DocumentInfo.StaticInfo.LangIndependentGroupId))
                    {
                        dict[sptdi.DocumentInfo.StaticInfo.LangIndependentGroupId].Add(sptdi);
                    }
                    else
                    {
                        dict.Add(sptdi.DocumentInfo.StaticInfo.LangIndependentGroupId, new List<ServerProjectTranslationDocInfo> { sptdi });
                    }                        
                    addUserNamesIfNeeded(userNames, sptdi.WorkflowInfo);
                }
                // Before any saved sort is applied, the records keep the dictionary's enumeration
                // order.
                foreach (KeyValuePair<Guid, List<ServerProjectTranslationDocInfo>> kvp in dict)
                {
                    this.dataSource.Add(createDisplayedRecord(kvp.Value));
                }
            }
            else
            {
                foreach (ServerProjectTranslationDocInfo sptdi in serverProjectDetailedInfo.Documents)
                {
                    // Only documents for the language currently selected in the grid produce rows.
                    if (sptdi.TargetLangCode == dataGridView.CurrentTargetLang)
                    {
                        addUserNamesIfNeeded(userNames, sptdi.WorkflowInfo);
                        ServerTranslationDocDisplayedRecord displayedRecord = createDisplayedRecord(sptdi);
                        this.dataSource.Add(displayedRecord);
                        // Division records are kept outside dataSource until after sorting, so the
                        // comparer only orders parent records and divisions stay attached to their
                        // parent.
                        if (sptdi.Divisions != null)
                        {
                            List<ServerTranslationDocDivisionDisplayedRecord> divisionRecords = new List<ServerTranslationDocDivisionDisplayedRecord>();
                            for (int i = 0; i < sptdi.Divisions.Length; ++i)
                            {
                                addUserNamesIfNeeded(userNames, sptdi.Divisions[i].WorkflowInfo);
                                ServerTranslationDocDivisionDisplayedRecord divisionRecord = createDivisionDisplayedRecord(sptdi, i);
                                divisionRecords.Add(divisionRecord);
                            }
                            // Keyed by the parent's DocumentGuid. Dictionary.Add throws
                            // ArgumentException if two shown documents share a guid.
                            divisions.Add(sptdi.DocumentGuid, divisionRecords);
                        }                        
                    }
                }                
            }
            formatter.SetUsers(userNames);
            string dataPropertyName = null;
            SortOrder sortOrder = SortOrder.Ascending;
            // Each language mode has its own saved sort settings. When none exist or the property
            // name is empty, the records keep their insertion order.
            if (dataGridView.LanguageMode == LanguageMode.AllLang)
            {
                if (UserApplicationData.Instance.OPMAllLangDataGridViewSettings != null &&
                    !string.IsNullOrEmpty(UserApplicationData.Instance.OPMAllLangDataGridViewSettings.SortDataPropertyName))
                {
                    dataPropertyName = UserApplicationData.Instance.OPMAllLangDataGridViewSettings.SortDataPropertyName;
                    sortOrder = UserApplicationData.Instance.OPMAllLangDataGridViewSettings.SortOrder;
                }
            }
            else
            {
                if (UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings != null &&
                    !string.IsNullOrEmpty(UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings.SortDataPropertyName))
                {
                    dataPropertyName = UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings.SortDataPropertyName;
                    sortOrder = UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings.SortOrder;
                }
            }
            if (!string.IsNullOrEmpty(dataPropertyName))
            {
                this.dataSource.CustomSort(new ServerTranslationDocDisplayedRecordComparer(dataPropertyName, sortOrder));
            }
            if (divisions.Count > 0)
            {
                // Walks backwards so inserting after index i shifts only later rows, and the
                // inserted division rows are never visited. Example: parents P0, P1 with P0 having
                // two divisions; i=1 inserts nothing, and i=0 inserts at 1 and 2, giving P0, D0,
                // D1, P1.
                for (int i = this.dataSource.Count - 1; i >= 0; --i)
                {
                    Guid documentGuid = this.dataSource[i].DataBoundItem.DocumentGuid;
                    if (divisions.ContainsKey(documentGuid))
                    {
                        for (int j = 0; j < divisions[documentGuid].Count; ++j)
                        {
                            this.dataSource.Insert(i + j + 1, divisions[documentGuid][j]);
                        }
                    }
                }
            }
            createRowsCore();
        }

        /// <summary>
        /// Returns null instead of throwing for any index outside the list, including negative
        /// ones.
        /// </summary>
        public override object GetDisplayedRecord(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= this.dataSource.Count)
            {
                return null;
            }
            return this.dataSource[rowIndex];
        }

        /// <summary>
        /// Re-sorts while keeping each document's divisions directly under it. Division rows are
        /// removed, the parents are sorted, and the same blocks are inserted back after their
        /// parents.
        /// </summary>
        public override void Sort(string dataPropertyName, SortOrder sortOrder)
        {
            Dictionary<Guid, List<ServerTranslationDocDivisionDisplayedRecord>> divisions =
                new Dictionary<Guid, List<ServerTranslationDocDivisionDisplayedRecord>>();
            // Scans from the end so RemoveAt does not shift rows still to be visited. Insert(0)
            // keeps the original division order: for P, D0, D1, D1 is found first giving [D1],
            // then D0 is put in front giving [D0, D1].
            for (int rowIndex = this.dataSource.Count - 1; rowIndex >= 0; --rowIndex)
            {
                if (this.dataSource[rowIndex] is ServerTranslationDocDivisionDisplayedRecord)
                {
                    Guid documentGuid = this.dataSource[rowIndex].DataBoundItem.DocumentGuid;
                    if (divisions.ContainsKey(documentGuid))
                    {
                        divisions[documentGuid].Insert(0, this.dataSource[rowIndex] as ServerTranslationDocDivisionDisplayedRecord);
                    }
                    else
                    {
                        divisions[documentGuid] = new List<ServerTranslationDocDivisionDisplayedRecord> { this.dataSource[rowIndex] as ServerTranslationDocDivisionDisplayedRecord };
                    }
                    this.dataSource.RemoveAt(rowIndex);
                }
            }
            this.dataSource.CustomSort(new ServerTranslationDocDisplayedRecordComparer(dataPropertyName, sortOrder));
            if (divisions.Count > 0)
            {
                // Same backward reinsertion as in CreateRows, so earlier parent indices stay valid
                // while blocks are inserted.
                for (int rowIndex = this.dataSource.Count - 1; rowIndex >= 0; --rowIndex)
                {
                    Guid documentGuid = this.dataSource[rowIndex].DataBoundItem.DocumentGuid;
                    if (divisions.ContainsKey(documentGuid))
                    {
                        for (int i = 0; i < divisions[documentGuid].Count; ++i)
                        {
                            this.dataSource.Insert(rowIndex + i + 1, divisions[documentGuid][i]);
                        }
                    }
                }
            }
            createRowsCore();
        }


        /// <summary>
        /// Applies an edited assignee or deadline to the workflow info of the row's document or
        /// division. It returns true only when the workflow setter reports a change; the row's
        /// record is then rebuilt and the other cells are refreshed.
        /// </summary>
        public override bool HandleCellValueChanged(int rowIndex, int columnIndex, object value)
        {
            string dataPropertyName = dataGridView.Columns[columnIndex].DataPropertyName;
            // For division rows DataBoundItem is the parent document, so its guid finds the
            // document and DivisionIndex selects the division within it.
            Guid documentGuid = this.dataSource[rowIndex].DataBoundItem.DocumentGuid;
            DocumentWorkflowInfo dwf;
            if (this.dataSource[rowIndex] is ServerTranslationDocDivisionDisplayedRecord)
            {
                dwf = serverProjectDetailedInfo.Documents[documentGuid].Divisions[(this.dataSource[rowIndex] as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex].WorkflowInfo;
            }
            else
            {
                dwf = serverProjectDetailedInfo.Documents[documentGuid].WorkflowInfo;
            }
            bool changed = false;
            if (dataPropertyName.Equals("Translator") || dataPropertyName.Equals("Reviewer1") || dataPropertyName.Equals("Reviewer2"))
            {
                Guid? userGuid = null;
                // The name is matched exactly against all project users, whatever their assignment
                // type. An empty value or a name with no match leaves userGuid null, and the name
                // is still passed to the setter. The cast requires the value to be a string or
                // null.
                if (!string.IsNullOrEmpty((string)value))
                {
                    foreach (ServerProjectUserInfo projectUser in serverProjectDetailedInfo.ServerProjectUsers)
                    {
                        if (projectUser.UserName.Equals((string)value))
                        {
                            userGuid = projectUser.UserSid.Guid;
                            break;
                        }
                    }
                }
                if (dataPropertyName.Equals("Translator"))
                {
                    changed = dwf.SetTranslatorAndRelatedFields(userGuid, Convert.ToString(value));
                }
                else if (dataPropertyName.Equals("Reviewer1"))
                {
                    changed = dwf.SetReviewer1AndRelatedFields(userGuid, Convert.ToString(value));
                }
                else if (dataPropertyName.Equals("Reviewer2"))
                {
                    changed = dwf.SetReviewer2AndRelatedFields(userGuid, Convert.ToString(value));
                }
                else
                {
                    throw new ApplicationException("Unhandled case");
                }                
            }
            else if (dataPropertyName.Equals("TranslatorDeadline") || dataPropertyName.Equals("Reviewer1Deadline") || dataPropertyName.Equals("Reviewer2Deadline"))
            {
                // The text must match the current culture's short date plus short time pattern,
                // for example "M/d/yyyy h:mm tt" under en-US. Anything else makes ParseExact throw
                // FormatException.
                DateTime time = DateTime.ParseExact(value.ToString(), DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.ShortTimePattern,
                    Thread.CurrentThread.CurrentCulture.DateTimeFormat);
                if (dataPropertyName.Equals("TranslatorDeadline"))
                {
                    changed = dwf.SetDeadline(DeadlinesFlags.Translator, time);
                }
                else if (dataPropertyName.Equals("Reviewer1Deadline"))
                {
                    changed = dwf.SetDeadline(DeadlinesFlags.Reviewer1, time);
                }
                else if (dataPropertyName.Equals("Reviewer2Deadline"))
                {
                    changed = dwf.SetDeadline(DeadlinesFlags.Reviewer2, time);
                }
                else
                {
                    throw new ApplicationException("Unhandled case");
                }                
            }
            else
            {
                // Only the three assignee columns and their three deadline columns are editable
                // here; any other column throws.
                throw new ApplicationException("Unhandled case");
            }
            if (changed)
            {
                ServerTranslationDocDisplayedRecord newRecord;
                if (this.dataSource[rowIndex] is ServerTranslationDocDivisionDisplayedRecord)
                {
                    newRecord = createDivisionDisplayedRecord(serverProjectDetailedInfo.Documents[documentGuid],
                        (this.dataSource[rowIndex] as ServerTranslationDocDivisionDisplayedRecord).DivisionIndex);
                }
                else
                {
                    newRecord = createDisplayedRecord(serverProjectDetailedInfo.Documents[documentGuid]);
                }
                // Replacing the record keeps later sorting, validation and GetDisplayedRecord in
                // step with the changed workflow data.
                this.dataSource[rowIndex] = newRecord;
                List<object> columnValues = this.dataSource[rowIndex].GetColumnValues(dataGridView.LanguageMode);
                for (int colIndex = 0; colIndex < dataGridView.Columns.Count; ++colIndex)
                {
                    // The edited cell is skipped so the value the grid is committing is not
                    // overwritten.
                    if (colIndex != columnIndex)
                    {
                        dataGridView.Rows[rowIndex].Cells[colIndex].Value = columnValues[colIndex];
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the three assignee columns are checked, and a default result means the value is
        /// accepted. A non-empty name is rejected if the same user already holds another role on
        /// this row or, for division rows, in any division of the document.
        /// </summary>
        public override TranslationDocDataGridView.CellValueCheckResult CellValueIsCorrect(int rowIndex, int columnIndex, object value)
        {
            string dataPropertyName = dataGridView.Columns[columnIndex].DataPropertyName;
            string userName = value == null ? string.Empty : value.ToString();
            if (!dataPropertyName.Equals("Translator") && !dataPropertyName.Equals("Reviewer1") && !dataPropertyName.Equals("Reviewer2"))
            {
                return new TranslationDocDataGridView.CellValueCheckResult();
            }
            ServerTranslationDocDisplayedRecord rowRecord = this.dataSource[rowIndex];
            // The edited column is excluded. Re-entering the same user in the same role passes,
            // but setting Reviewer1 to the current Translator fails.
            if (!string.IsNullOrEmpty(userName) && ((!dataPropertyName.Equals("Translator") && userName.Equals(rowRecord.Translator)) ||
                (!dataPropertyName.Equals("Reviewer1") && userName.Equals(rowRecord.Reviewer1)) ||
                (!dataPropertyName.Equals("Reviewer2") && userName.Equals(rowRecord.Reviewer2))))
            {
                return new TranslationDocDataGridView.CellValueCheckResult(
                    RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRoles.Caption"),
                    RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRoles.Message"));
            }
            // Checks every division of the parent document, including the edited one, by comparing
            // against the names stored in each division's workflow info.
            if (!string.IsNullOrEmpty(userName) && this.dataSource[rowIndex] is ServerTranslationDocDivisionDisplayedRecord)
            {
                ServerProjectTranslationDocInfo docInfo = this.dataSource[rowIndex].DataBoundItem;
                foreach (DocDivisionInfo2 division in docInfo.Divisions)
                {
                    if ((!dataPropertyName.Equals("Translator") && userName.Equals(division.WorkflowInfo.TranslatorName)) ||
                        (!dataPropertyName.Equals("Reviewer1") && userName.Equals(division.WorkflowInfo.Reviewer1Name)) ||
                        (!dataPropertyName.Equals("Reviewer2") && userName.Equals(division.WorkflowInfo.Reviewer2Name)))
                    {
                        return new TranslationDocDataGridView.CellValueCheckResult(
                            RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRoles.Caption"),
                            RentaZoResourceManager.Instance.GetString("ServerProject.SameUserInMultipleRolesInDifferentRanges.Message"));
                    }
                }
            }
            return new TranslationDocDataGridView.CellValueCheckResult();
        }

        /// <summary>
        /// The connection info is optional; when ContentSourceConnectionInfo is null, null is
        /// passed. The two overloads below do the same for group and division records.
        /// </summary>
        private ServerTranslationDocDisplayedRecord createDisplayedRecord(ServerProjectTranslationDocInfo sptdi)
        {
            return new ServerTranslationDocDisplayedRecord(sptdi, serverProjectDetailedInfo.ContentSourceConnectionInfo?.CCConnectionInfo);
        }

        private ServerTranslationDocDisplayedRecord createDisplayedRecord(List<ServerProjectTranslationDocInfo> sptdis)
        {
            return new ServerTranslationDocDisplayedRecord(sptdis, serverProjectDetailedInfo.ContentSourceConnectionInfo?.CCConnectionInfo);
        }

        private ServerTranslationDocDivisionDisplayedRecord createDivisionDisplayedRecord(ServerProjectTranslationDocInfo sptdi, int divisionIndex)
        {
            return new ServerTranslationDocDivisionDisplayedRecord(sptdi, divisionIndex, serverProjectDetailedInfo.ContentSourceConnectionInfo?.CCConnectionInfo);
        }

        /// <summary>
        /// Clears and rebuilds every grid row from dataSource in list order. Scroll bars are off
        /// while rows are added, then both are re-enabled and any scroll bar child controls are
        /// enabled.
        /// </summary>
        private void createRowsCore()
        {
            this.dataGridView.Rows.Clear();
            this.dataGridView.ScrollBars = ScrollBars.None; // HACK: aka micro-optimization 
            foreach (ServerTranslationDocDisplayedRecord record in this.dataSource)
            {
                TranslationDocDataGridViewRow row = (TranslationDocDataGridViewRow)dataGridView.RowTemplate.Clone();
                row.CreateCells(dataGridView);
                // A group row is a parent document with non-null Divisions in selected-language
                // mode; rows for division records are child rows.
                row.IsGroupRow = !(record is ServerTranslationDocDivisionDisplayedRecord) &&
                    dataGridView.LanguageMode == LanguageMode.SelectedLang &&
                    record.DataBoundItem.Divisions != null;
                row.IsChildRow = record is ServerTranslationDocDivisionDisplayedRecord;

                // Values are taken by column position, so GetColumnValues must return at least one
                // entry per grid column.
                List<object> values = record.GetColumnValues(dataGridView.LanguageMode);
                for (int colIndex = 0; colIndex < dataGridView.Columns.Count; colIndex++)
                {
                    row.Cells[colIndex].Value = values[colIndex];
                }                
                // Rows whose document has a GroupAssignment are made read-only, so their cells
                // cannot be edited in the grid.
                if (record.DataBoundItem.GroupAssignment != null)
                {
                    row.ReadOnly = true;
                }
                dataGridView.Rows.Add(row);
            }
            this.dataGridView.ScrollBars = ScrollBars.Both;
            foreach (Control control in this.dataGridView.Controls)
            {
                if (control is HScrollBar || control is VScrollBar)
                {
                    control.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Adds each non-empty translator, reviewer 1 and reviewer 2 name not yet in the list,
        /// using case-sensitive matching. The localized placeholder for multiple users is skipped
        /// so it never appears as a user.
        /// </summary>
        private void addUserNamesIfNeeded(List<string> userNames, DocumentWorkflowInfo workflowInfo)
        {
            if (!string.IsNullOrEmpty(workflowInfo.TranslatorName)
                && !userNames.Contains(workflowInfo.TranslatorName)
                // NOTE: backward compatible way to get around the missing multiple flags in server projects
                && !workflowInfo.TranslatorName.Equals(ServerProjectTranslationDocInfo.LocalizedMultipleUserName))
            {
                userNames.Add(workflowInfo.TranslatorName);
            }
            if (!string.IsNullOrEmpty(workflowInfo.Reviewer1Name)
                && !userNames.Contains(workflowInfo.Reviewer1Name)
                && !workflowInfo.Reviewer1Name.Equals(ServerProjectTranslationDocInfo.LocalizedMultipleUserName))
            {
                userNames.Add(workflowInfo.Reviewer1Name);
            }
            if (!string.IsNullOrEmpty(workflowInfo.Reviewer2Name)
                && !userNames.Contains(workflowInfo.Reviewer2Name)
                && !workflowInfo.Reviewer2Name.Equals(ServerProjectTranslationDocInfo.LocalizedMultipleUserName))
            {
                userNames.Add(workflowInfo.Reviewer2Name);
            }
        }
    }

    /// <summary>
    /// ServerTranslationDocDisplayedRecord comparer for sorting
    /// </summary>
    public class ServerTranslationDocDisplayedRecordComparer : IComparer<ServerTranslationDocDisplayedRecord>
    {
        /// <summary>
        /// Must be one of the property names handled in Compare; any other name makes every
        /// comparison return -2.
        /// </summary>
        private string dataPropertyName;
        private SortOrder sortOrder;
        public ServerTranslationDocDisplayedRecordComparer(string dataPropertyName, SortOrder sortOrder)
        {
            this.dataPropertyName = dataPropertyName;
            this.sortOrder = sortOrder;
        }
        #region IComparer<ServerTranslationDocDisplayedRecord> Members
        /// <summary>
        /// Orders two records by the configured column; a descending order multiplies the result by
        /// -1. Text columns treat null as empty and fall back to Name when equal. Deadline columns
        /// fall back to Name when either deadline is missing. An unknown property returns -2 for
        /// any pair, and that value is not flipped for descending order.
        /// </summary>
        public int Compare(ServerTranslationDocDisplayedRecord x, ServerTranslationDocDisplayedRecord y)
        {
            int multiplier = 1;
            if (sortOrder == SortOrder.Descending)
            {
                multiplier = -1;
            }
            if (dataPropertyName == "Status")
            {
                return multiplier * x.DataBoundItem.ProgressInfo.TranslationStatus.CompareTo(y.DataBoundItem.ProgressInfo.TranslationStatus);
            }
            else if (dataPropertyName == "WorkflowStatus")
            {
                return multiplier * x.DataBoundItem.WorkflowStatus.CompareTo(y.DataBoundItem.WorkflowStatus);
            }
            else if (dataPropertyName == "Name")
            {
                return multiplier * x.Name.CompareTo(y.Name);
            }
            else if (dataPropertyName == "Version")
            {
                return multiplier * compareVersions(x.Version, y.Version);
            }
            else if (dataPropertyName == "SegmentNumber")
            {
                return multiplier * x.SegmentNumber.CompareTo(y.SegmentNumber);
            }
            else if (dataPropertyName == "StatusPercent")
            {
                // Records are ordered by confirmed percent, and equal confirmed percents are
                // ordered by proofread percent.
                if (x.ConfirmedPercent == y.ConfirmedPercent)
                {
                    return multiplier * x.ProofreadPercent.CompareTo(y.ProofreadPercent);
                }
                else
                {
                    return multiplier * x.ConfirmedPercent.CompareTo(y.ConfirmedPercent);
                }
            }
            else if (dataPropertyName == "Translator")
            {
                string xTranslator = x.Translator == null ? "" : x.Translator;
                string yTranslator = y.Translator == null ? "" : y.Translator;
                if (xTranslator == yTranslator)
                {
                    return multiplier * x.Name.CompareTo(y.Name);
                }
                return multiplier * xTranslator.CompareTo(yTranslator);
            }
            else if (dataPropertyName == "TranslatorDeadline")
            {
                // If either record lacks a deadline, the pair is ordered by Name instead, even
                // when the other record has one.
                return x.TranslatorDeadline == null || y.TranslatorDeadline == null ? multiplier * x.Name.CompareTo(y.Name) :
                    multiplier * x.TranslatorDeadline.Value.CompareTo(y.TranslatorDeadline.Value);
            }
            else if (dataPropertyName == "Reviewer1")
            {
                string xReviewer1 = x.Reviewer1 == null ? "" : x.Reviewer1;
                string yReviewer1 = y.Reviewer1 == null ? "" : y.Reviewer1;
                if (xReviewer1 == yReviewer1)
                {
                    return multiplier * x.Name.CompareTo(y.Name);
                }
                return multiplier * xReviewer1.CompareTo(yReviewer1);
            }
            else if (dataPropertyName == "Reviewer1Deadline")
            {
                return x.Reviewer1Deadline == null || y.Reviewer1Deadline == null ? multiplier * x.Name.CompareTo(y.Name) :
                    multiplier * x.Reviewer1Deadline.Value.CompareTo(y.Reviewer1Deadline.Value);
            }
            else if (dataPropertyName == "Reviewer2")
            {
                string xReviewer2 = x.Reviewer2 == null ? "" : x.Reviewer2;
                string yReviewer2 = y.Reviewer2 == null ? "" : y.Reviewer2;
                if (xReviewer2 == yReviewer2)
                {
                    return multiplier * x.Name.CompareTo(y.Name);
                }
                return multiplier * xReviewer2.CompareTo(yReviewer2);
            }
            else if (dataPropertyName == "Reviewer2Deadline")
            {
                return x.Reviewer2Deadline == null || y.Reviewer2Deadline == null ? multiplier * x.Name.CompareTo(y.Name) :
                    multiplier * x.Reviewer2Deadline.Value.CompareTo(y.Reviewer2Deadline.Value);
            }
            else if (dataPropertyName == "ImportPath")
            {
                string xSourceFolder = x.ImportPath == null ? "" : x.ImportPath;
                string ySourceFolder = y.ImportPath == null ? "" : y.ImportPath;
                if (xSourceFolder == ySourceFolder)
                {
                    return multiplier * x.Name.CompareTo(y.Name);
                }
                else
                {
                    return multiplier * xSourceFolder.CompareTo(ySourceFolder);
                }
            }
            else if (dataPropertyName == "ExportPath")
            {
                string xTargetFolder = x.ExportPath == null ? "" : x.ExportPath;
                string yTargetFolder = y.ExportPath == null ? "" : y.ExportPath;
                if (xTargetFolder == yTargetFolder)
                {
                    return multiplier * x.Name.CompareTo(y.Name);
                }
                else
                {
                    return multiplier * xTargetFolder.CompareTo(yTargetFolder);
                }
            }
            else if (dataPropertyName == "TargetLanguages")
            {
                return multiplier * x.TargetLanguages.CompareTo(y.TargetLanguages);
            }
            else
            {
                /* Invalid data property name */
                return -2 /* not -1 because it is somewhat standard in the .NET world to return -1 */;
            }
        }
        /// <summary>
        /// Compares versions shaped like "major.minor" numerically. For "2.10" against "2.9" the
        /// majors match and 10 &gt; 9, so "2.10" sorts after "2.9", while a plain string comparison
        /// would put it first. If either string is empty or does not start with a digit, ordinary
        /// string comparison is used.
        /// </summary>
        private static int compareVersions(string v1, string v2)
        {
            if (v1 == "" ||
                v2 == "" ||
                !Char.IsDigit(v1[0]) ||
                !Char.IsDigit(v2[0]))
            {
                return v1.CompareTo(v2);
            }
            // A version starting with a digit must contain '.', and both parts must be integers.
            // Otherwise Substring or Convert.ToInt32 throws.
            int major1 = Convert.ToInt32(v1.Substring(0, v1.IndexOf('.')));
            int major2 = Convert.ToInt32(v2.Substring(0, v2.IndexOf('.')));
            if (major1 != major2)
            {
                return major1.CompareTo(major2);
            }
            int minor1 = Convert.ToInt32(v1.Substring(v1.IndexOf('.') + 1));
            int minor2 = Convert.ToInt32(v2.Substring(v2.IndexOf('.') + 1));
            return minor1.CompareTo(minor2);
        }
        #endregion IComparer<ServerTranslationDocDisplayedRecord> Members
    }
}
