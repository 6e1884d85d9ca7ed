/*
 * Drives the look of the server project's translation-document grid: it fills the user combo-box
 * columns, sets per-cell tooltips and header tooltips, colours the assignment and deadline cells
 * by workflow stage and overdue state, and restores or resets column layout. Layout state lives in
 * one of two slots on UserApplicationData, one for the all-languages mode and one for the
 * selected-language mode, chosen each time from dataGridView.LanguageMode. SaveState writes the
 * slot that GetColumnInfos, SetSortGlyphDirection and HandleGridResize later read, so a layout
 * saved in one mode never affects the other. Row and cell handlers work from the displayed record
 * at the event's row index and read either a document or one of its divisions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls.Application.UserSettings;
using System.Globalization;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using WorkflowStatuses = RentaZo.CoreStructures.WorkflowStatuses;

namespace RentaZo.Project
{
/// <summary>
/// Class responsible for various display functions
/// (CellFormatting, RowPrePaint, etc) of the main grid on the server shareable view "Translation Documents" part.
/// </summary>
public class ServerTranslationDocDataGridViewFormatter : TranslationDocDataGridViewFormatterBase
{
    /// <summary>
    /// Captures the grid's current column layout into the settings slot that matches the grid's
    /// present language mode, overwriting whatever that slot held before.
    /// </summary>
    public override void SaveState()
    {
        // The same mode test is used on the read side in GetColumnInfos and SetSortGlyphDirection,
        // so the two must stay in step.
        if (dataGridView.LanguageMode == LanguageMode.AllLangs)
            UserApplicationData.Instance.OPMAllLangDataGridViewSettings = TranslationDocDataGridViewSettings.GetSettingsFromDataGridView(dataGridView);
        else
            UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings = TranslationDocDataGridViewSettings.GetSettingsFromDataGridView(dataGridView);
    }

    /// <summary>
    /// Refills every combo-box column in the grid with the given user names; columns of other types
    /// are left alone.
    /// </summary>
    public override void SetUsers(List<string> userNames)
    {
        foreach (DataGridViewColumn col in dataGridView.Columns)
        {
            if (col is DataGridViewComboBoxColumn)
            {
                DataGridViewComboBoxColumn comboCol = col as DataGridViewComboBoxColumn;
                // With Sorted set, the items are kept in sorted order, so the empty entry added
                // below sorts ahead of every non-empty name.
                comboCol.Sorted = true;
                // Clearing first makes each call replace the list rather than append to it;
                // duplicate names in userNames are still added twice.
                comboCol.Items.Clear();
                // The empty entry gives each combo cell a selectable blank value, so a cell can be
                // shown with no user chosen.
                comboCol.Items.Add(String.Empty);
                foreach (string uname in userNames)
                    comboCol.Items.Add(uname);
            }
        }
    }

    #region DataGridViewFormatter Members

    /// <summary>
    /// Sets the tooltip of the cell being formatted, choosing the text by the column's
    /// DataPropertyName; columns not matched below get no tooltip from here.
    /// </summary>
    protected override void HandleCellFormattingEvent(object sender, DataGridViewCellFormattingEventArgs e)
    {
        // The cell is fetched from the row so its ToolTipText can be set directly; the formatted
        // value in e is not changed.
        DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

        // Records that are not ServerTranslationDocDisplayedRecord, including nulls, are skipped
        // without setting any tooltip.
        ServerTranslationDocDisplayedRecord displayedRecord = dataGridView.GetDisplayedRecord(e.RowIndex) as ServerTranslationDocDisplayedRecord;
        if (displayedRecord == null)
            return;

        ServerProjectTranslationDocInfo translationDoc = displayedRecord.DataBoundItem;
        // A division row shows the workflow status of its own division, while a document row shows
        // the document's status; only the WorkflowStatus tooltip uses this value.
        ushort workflowStatus = 0;
        if (displayedRecord is ServerTranslationDocDivisionDisplayedRecord)
        {
            ServerTranslationDocDivisionDisplayedRecord divisionRecord = displayedRecord as ServerTranslationDocDivisionDisplayedRecord;
            workflowStatus = translationDoc.Divisions[divisionRecord.DivisionIndex].WorkflowInfo.WorkflowStatus;
        }
        else
        {
            workflowStatus = translationDoc.WorkflowStatus;
        }

        // The document-status tooltip always reads the whole document's ProgressInfo, even on a
        // division row.
        if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Status")  //DocumentStatus
        {
            switch (translationDoc.ProgressInfo.TranslationStatus)
            {
                case TranslationDocumentStatusProvider.Translated:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.TransltionInProgress.Tooltip", null);
                    break;
                case TranslationDocumentStatusProvider.Confirmed:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Confirmed.Tooltip", null);
                    break;
                case TranslationDocumentStatusProvider.Proofread:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Proofread.Tooltip", null);
                    break;
                // Any other translation status leaves the tooltip as it was.
                default:
                    break;
            }
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "WorkflowStatus")  //WorkflowStatus
        {
            // Each known workflow stage maps to its own resource string; an unlisted value falls
            // to the default and leaves the tooltip unchanged.
            switch (workflowStatus)
            {
                case WorkflowStatuses.Unknown:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Unknown.Tooltip", null);
                    break;
                case WorkflowStatuses.TrNotStarted:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRNotStarted.Tooltip", null);
                    break;
                case WorkflowStatuses.TrInProgress:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRInProgress.Tooltip", null);
                    break;
                case WorkflowStatuses.R1NotStarted:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1NotStarted.Tooltip", null);
                    break;
                case WorkflowStatuses.R1InProgress:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1InProgress.Tooltip", null);
                    break;
                case WorkflowStatuses.R2NotStarted:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2NotStarted.Tooltip", null);
                    break;
                case WorkflowStatuses.R2InProgress:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2InProgress.Tooltip", null);
                    break;
                case WorkflowStatuses.Completed:
                    cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Completed.Tooltip", null);
                    break;
                default:
                    break;
            }
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Name")  //File Name
        {
            // The tooltip repeats the full name so a value cut off by a narrow column can still be
            // read.
            cell.ToolTipText = displayedRecord.Name;
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "SegmentNumber")
        {
            // The resource string is used as a composite format with the segment number as its
            // only argument.
            cell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Value.Tooltip", null), displayedRecord.SegmentNumber);
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "StatusPercent")
        {
            // A value of -1 in either percentage marks the figure as unavailable; the early return
            // skips the formatted text entirely.
            if (displayedRecord.ConfirmedPercent == -1 || displayedRecord.ProofreadPercent == -1)
            {
                cell.ToolTipText = "n/a";
                return;
            }

            // Each percentage is cut to two decimal places by scaling by 100, rounding to an
            // integer and dividing back, so 45.678 becomes 4567.8, rounds to 4568 and shows as
            // 45.68; Convert.ToInt32 rounds midpoints to the nearest even integer.
            cell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Progress.Tooltip", null), (Convert.ToInt32(displayedRecord.ConfirmedPercent * 100) / 100d), (Convert.ToInt32(displayedRecord.ProofreadPercent * 100) / 100d));
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Translator")
        {
            // Every occurrence of the literal sequence #&@ is removed from the assigned name
            // before it goes into the tooltip; an empty or null name shows the not-assigned text
            // instead.
            if (!String.IsNullOrEmpty(displayedRecord.Translator))
                cell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Translator.Tooltip", null), displayedRecord.Translator.Replace("#&@", string.Empty));
            else
                cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Translator.NotAssigned.Tooltip", null);
        }
        else if ((displayedRecord.TranslatorDeadline != null) && (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "TranslatorDeadline"))
        {
            // This branch is reached only when a translator deadline exists; a null deadline
            // leaves the cell without a tooltip because no later branch matches the column.
            string translatorDeadline = string.Empty;
            // The overdue prefix is added when the deadline is earlier than the current local
            // clock time, followed by a space so it reads ahead of the deadline text.
            if (displayedRecord.TranslatorDeadline < DateTime.Now)
                translatorDeadline += RentaZoResourceManager.Instance.GetTrickyString("Deadline.Overdue.Tooltip", null) + " ";

            // The deadline is written with the current culture's short date pattern and short time
            // pattern joined by a space.
            translatorDeadline += String.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslatorDeadline.Tooltip", null), displayedRecord.TranslatorDeadline.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
            cell.ToolTipText = translatorDeadline;
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Reviewer1")
        {
            // Same rule as the translator column: the marker is stripped from the name, or the
            // not-assigned text is used when the name is empty.
            if (!String.IsNullOrEmpty(displayedRecord.Reviewer1))
                cell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer1.Tooltip", null), displayedRecord.Reviewer1.Replace("#&@", string.Empty));
            else
                cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer1.NotAssigned.Tooltip", null);
        }
        else if  ((displayedRecord.Reviewer1Deadline != null) && (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Reviewer1Deadline"))
        {
            // Built like the translator deadline tooltip: optional overdue prefix, then the
            // reviewer 1 deadline in short date and time form.
            string reviewer1Deadline = String.Empty;
            if (displayedRecord.Reviewer1Deadline < DateTime.Now)
                reviewer1Deadline += RentaZoResourceManager.Instance.GetTrickyString("Deadline.Overdue.Tooltip", null) + " ";

            reviewer1Deadline += String.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer1Deadline.Tooltip", null), displayedRecord.Reviewer1Deadline.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
            cell.ToolTipText = reviewer1Deadline;
        }
        else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Reviewer2")
        {
            // Same rule as the other assignee columns, using the reviewer 2 resource strings.
            if (!String.IsNullOrEmpty(displayedRecord.Reviewer2))
                cell.ToolTipText = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer2.Tooltip", null), displayedRecord.Reviewer2.Replace("#&@", string.Empty));
            else
                cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer2.NotAssigned.Tooltip", null);
        }
        else if ((displayedRecord.Reviewer2Deadline != null) && (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Reviewer2Deadline"))
        {
            // Built like the other deadline tooltips, with the reviewer 2 deadline and format
            // string.
            string reviewer2Deadline = String.Empty;
            if (displayedRecord.Reviewer2Deadline < DateTime.Now)
                reviewer2Deadline += RentaZoResourceManager.Instance.GetTrickyString("Deadline.Overdue.Tooltip", null) + " ";

            reviewer2Deadline += String.Format(RentaZoResourceManager.Instance.GetTrickyString("Reviewer2Deadline.Tooltip", null), displayedRecord.Reviewer2Deadline.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern));
            cell.ToolTipText = reviewer2Deadline;
        }
    }

    /// <summary>
    /// Formats TranslationDocDataGridViewRow rows.
    /// </summary>
    protected override void HandleRowPrePaintEvent(object sender, DataGridViewRowPrePaintEventArgs e)  
    {
        // Only the selected-language view is coloured; in all-languages mode rows keep their
        // current styles.
        if (dataGridView.LanguageMode == LanguageMode.AllLangs)
            return;

        // The row is cast to the grid's own row type so its IsGroupRow flag can be read.
        TranslationDocDataGridViewRow row = dataGridView.Rows[e.RowIndex] as TranslationDocDataGridViewRow;
        ServerTranslationDocDisplayedRecord displayedRecord = dataGridView.GetDisplayedRecord(e.RowIndex) as ServerTranslationDocDisplayedRecord;
        // The record is read before the group test, so even group rows need a server displayed
        // record at this index.
        ServerProjectTranslationDocInfo translationDoc = displayedRecord.DataBoundItem;

        // Group rows get one background for the whole row and skip the per-role colouring below.
        if (row.IsGroupRow)
        {
            row.DefaultCellStyle.BackColor = ServerTranslationDocDisplayedRecord.ColorGroupRow;
            return;
        }
        // Deadlines and status are taken from the division when the row shows a division, and from
        // the document otherwise, so division rows are coloured by their own workflow.
        DateTime? translatorDeadline, reviewer1Deadline, reviewer2Deadline;
        ushort workflowStatus;
        if (displayedRecord is ServerTranslationDocDivisionDisplayedRecord)
        {
            DocDivisionInfo2 divisionInfo = translationDoc.Divisions[((ServerTranslationDocDivisionDisplayedRecord)displayedRecord).DivisionIndex];
            translatorDeadline = divisionInfo.WorkflowInfo.TranslatorDeadline;
            reviewer1Deadline = divisionInfo.WorkflowInfo.Reviewer1Deadline;
            reviewer2Deadline = divisionInfo.WorkflowInfo.Reviewer2Deadline;
            workflowStatus = divisionInfo.WorkflowInfo.WorkflowStatus;
        }
        else
        {
            translatorDeadline = translationDoc.TranslatorDeadline;
            reviewer1Deadline = translationDoc.Reviewer1Deadline;
            reviewer2Deadline = translationDoc.Reviewer2Deadline;
            workflowStatus = translationDoc.WorkflowStatus;
        }

        // These flags record which role pairs were painted overdue, so the stage colouring that
        // follows does not paint over them.
        bool overdueTranslator = false;
        bool overdueReview1 = false;
        bool overdueReview2 = false;
        //Translator overdue
        if ((translatorDeadline != null) &&
            (translatorDeadline.Value.ToLocalTime() < DateTime.Now) &&
            (workflowStatus < WorkflowStatuses.R1NotStarted))
        {
            row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;
            row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;                
            overdueTranslator = true;
        }
        //Review 1 overdue
        if ((reviewer1Deadline != null) &&
            (reviewer1Deadline.Value.ToLocalTime() < DateTime.Now) &&
            (workflowStatus < WorkflowStatuses.R2NotStarted))            
        {
            row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;
            row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;
            overdueReview1 = true;
        }
        //Review 2 overdue
        if ((reviewer2Deadline != null) &&
            (reviewer2Deadline.Value.ToLocalTime() < DateTime.Now) &&
            (workflowStatus < WorkflowStatuses.Completed))
        {
            row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;
            row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorOverdue;
            overdueReview2 = true;
        }

        // Paints each role's name and deadline cells by stage; for example, at R1InProgress with a
        // passed reviewer 1 deadline, the translator pair is ready, the reviewer 1 pair stays
        // overdue and the reviewer 2 pair gets the none colour.
        switch (workflowStatus)
        {
            // An unknown stage marks all three role pairs undefined, except pairs already flagged
            // overdue.
            case WorkflowStatuses.Unknown:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorUndef;
                }
                break;


            // Translation not yet started: the translator pair shows not-started and both reviewer
            // pairs show the none colour.
            case WorkflowStatuses.TrNotStarted:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                break;

            // Translation under way: the translator pair shows progress and both reviewer pairs
            // show the none colour.
            case WorkflowStatuses.TrInProgress:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                break;

            // From here on the translator pair is shown as ready, and the colouring moves on to
            // the reviewer 1 pair.
            case WorkflowStatuses.R1NotStarted:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                break;

            case WorkflowStatuses.R1InProgress:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNone;
                }
                break;

            // Both earlier roles are ready and the reviewer 2 pair becomes the active one.
            case WorkflowStatuses.R2NotStarted:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorNotStarted;
                }
                break;


            case WorkflowStatuses.R2InProgress:
                if (!overdueTranslator)
                {
                    row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview1)
                {
                    row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                    row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                }
                if (!overdueReview2)
                {
                    row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                    row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorProgress;
                }
                break;

            // Completed paints all six cells ready and does not consult the overdue flags.
            case WorkflowStatuses.Completed:
                row.Cells["Translator"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                row.Cells["TranslatorDeadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;

                row.Cells["Reviewer1"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                row.Cells["Reviewer1Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;

                row.Cells["Reviewer2"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                row.Cells["Reviewer2Deadline"].Style.BackColor = ServerTranslationDocDisplayedRecord.ColorReady;
                break;

            // An unlisted status value leaves the stage colours as they were, apart from any
            // overdue colours set above.
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the column descriptions for the current language mode and overlays the saved width,
    /// visibility and display order when a saved layout fits; otherwise every column gets its
    /// defaults for the current grid width.
    /// </summary>
    protected override List<TranslationDocDataGridViewColumnInfo> GetColumnInfos()
    {
        List<TranslationDocDataGridViewColumnInfo> columnInfos = ServerTranslationDocDisplayedRecord.GetColumnInfos(dataGridView.LanguageMode);

        // The slot is picked by the same language-mode test used in SaveState.
        TranslationDocDataGridViewSettings dgvSettings = dataGridView.LanguageMode == LanguageMode.AllLangs ? UserApplicationData.Instance.OPMAllLangDataGridViewSettings : UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings;

        if (dgvSettings != null)
        {
            // Saved settings are applied only when their count equals the number of columns; a
            // different count makes the whole saved layout be ignored in favour of defaults.
            if (dgvSettings.ColumnSettings.Count.Equals(columnInfos.Count))
            {
                for (int i = 0; i < dgvSettings.ColumnSettings.Count; i++)
                {
                    // Each saved entry names its target column through ColumnIndex, so entries may
                    // come in any order, but every index must fall within the column list.
                    int index = dgvSettings.ColumnSettings[i].ColumnIndex;
                    columnInfos[index].Width = dgvSettings.ColumnSettings[i].Width;
                    columnInfos[index].Visible = dgvSettings.ColumnSettings[i].Visible;
                    columnInfos[index].DisplayIndex = dgvSettings.ColumnSettings[i].DisplayIndex;
                }
            }
            else
            {
                // Defaults are computed for each column from its own description, the grid width
                // and the language mode.
                for (int i = 0; i < columnInfos.Count; i++)
                {
                    columnInfos[i] = ServerTranslationDocDisplayedRecord.GetDefaultColumnSettings(columnInfos[i], dataGridView.Width, dataGridView.LanguageMode);
                }
            }
        }
        else
        {
            // With no saved layout for this mode, the same defaults apply as in the count-mismatch
            // case.
            for (int i = 0; i < columnInfos.Count; i++)
            {
                columnInfos[i] = ServerTranslationDocDisplayedRecord.GetDefaultColumnSettings(columnInfos[i], dataGridView.Width, dataGridView.LanguageMode);
            }
        }

        return columnInfos;
    }
    /// <summary>
    /// Tells the grid which column holds the collapse and expand control, as reported by the record
    /// type.
    /// </summary>
    protected override void SetCollapseExpandColumnIndex()
    {
        dataGridView.CollapseExpandColumnIndex = ServerTranslationDocDisplayedRecord.GetCollapseExpandColumnIndex();
    }
    /// <summary>
    /// Restores the saved sort arrow on the header of the column that was sorted, using the
    /// settings slot of the current mode.
    /// </summary>
    protected override void SetSortGlyphDirection()
    {
        TranslationDocDataGridViewSettings dgvSettings = dataGridView.LanguageMode == LanguageMode.AllLangs ? UserApplicationData.Instance.OPMAllLangDataGridViewSettings : UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings;
        // The column collection's string indexer looks columns up by Name and returns null when
        // none matches, so a saved name that no longer names a column is skipped.
        if (dgvSettings != null && !string.IsNullOrEmpty(dgvSettings.SortDataPropertyName))
            if (dataGridView.Columns[dgvSettings.SortDataPropertyName] != null)
                dataGridView.Columns[dgvSettings.SortDataPropertyName].HeaderCell.SortGlyphDirection = dgvSettings.SortOrder;
    }
    #endregion
    
    /// <summary>
    /// Sets header tooltips for the seven columns matched by DataPropertyName; other headers keep
    /// their existing tooltip text.
    /// </summary>
    protected override void SetTooltips()
    {
        foreach (DataGridViewColumn col in dataGridView.Columns)
        {
            if (col.DataPropertyName == "Status")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Tooltip", null);
            else if (col.DataPropertyName == "WorkflowStatus")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Tooltip", null);
            else if (col.DataPropertyName == "Version")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Version.Tooltip", null);
            else if (col.DataPropertyName == "SegmentNumber")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Tooltip", null);
            else if (col.DataPropertyName == "TranslatorAssignmentStatus")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("TranslatorAssignmentStatus.Tooltip", null);
            else if (col.DataPropertyName == "Reviewer1AssignmentStatus")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer1AssignmentStatus.Tooltip", null);
            else if (col.DataPropertyName == "Reviewer2AssignmentStatus")
                col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Reviewer2AssignmentStatus.Tooltip", null);
        }
    }

    /// <summary>
    /// Puts every column back to its default visibility, display order and width for the current
    /// grid width and language mode, without reading or writing the saved settings.
    /// </summary>
    protected override void HandleResetLayoutContextMenuItemClick(object sender, EventArgs e)
    {
        for (int i = 0; i < dataGridView.Columns.Count; ++i)
        {
            // A fresh description is built from the column's DataPropertyName so the defaults do
            // not depend on the column's current state.
            TranslationDocDataGridViewColumnInfo colInfo = new TranslationDocDataGridViewColumnInfo(dataGridView.Columns[i].DataPropertyName);
            colInfo = ServerTranslationDocDisplayedRecord.GetDefaultColumnSettings(colInfo, dataGridView.Width, dataGridView.LanguageMode);
            dataGridView.Columns[i].Visible = colInfo.Visible;
            dataGridView.Columns[i].DisplayIndex = colInfo.DisplayIndex;
            dataGridView.Columns[i].Width = colInfo.Width;
            // When a column has a header menu entry, its check mark is set to match the column's
            // new visibility so the menu and the grid agree.
            if (colInfo.ContextMenuItemName != null)
            {
                (cmHeader.Items[colInfo.PropertyName] as ToolStripMenuItem).Checked = colInfo.Visible;
            }
        }
    }
    /// <summary>
    /// Re-applies the default layout on each resize while no layout has been saved for the current
    /// mode; once one is saved, resizing leaves the columns as they are.
    /// </summary>
    public override void HandleGridResize()
    {
        // The reset handler is called with null sender and arguments because it reads neither.
        if (dataGridView.LanguageMode == LanguageMode.AllLangs)
        {
            if (UserApplicationData.Instance.OPMAllLangDataGridViewSettings == null)
                HandleResetLayoutContextMenuItemClick(null, null);
        }
        else
        {
            if (UserApplicationData.Instance.OPMSelectedLangDataGridViewSettings == null)
            {
                HandleResetLayoutContextMenuItemClick(null, null);
            }
        }
    }
}
}
