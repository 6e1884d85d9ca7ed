/*
 * Implements the translation grid's command handlers: confirming segments, copying source to
 * target, running a regex tagger over the document, marking comments, resolving server conflicts
 * per row, adding abbreviations, hit insertion shortcuts, switching the confirm role, and filling
 * the status bar. Most handlers read the active row from tgrid and Document.Accessor, change the
 * document, and then refresh through updateView or UpdateView and the menu-state update methods.
 * Bulk changes end in saveSynchAndRefreshGrid, which saves, syncs and refreshes. Single-row edits
 * instead update that row's errors, status control and update flag in place. Comment marking keeps
 * its state in tgrid.CommentToolOn and tgrid.MarkMode and mirrors it into the checked states of
 * command bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DotNetMagic.Controls;

using Bridarix.Utils;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.Progress;
using RentaZo.Translation.UserSettings;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
    public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, MouseSB.ISB, IChangeTrackerControl, ITranslationContext
    {
        #region Command functions

        /// <summary>
        /// Returns false only when the sync reports DocumentSemiDeleted, and in that case the view
        /// is not refreshed. A server or commit conflict passes true to updateView, and any other
        /// result passes false.
        /// </summary>
        private bool saveSynchAndRefreshGrid()
        {
            // Runs before SyncToServer so the sync works on the saved state of the document.
            Document.SaveDocument(null);

            SyncResult result = Document.SyncToServer(false);

            if (result == SyncResult.DocumentSemiDeleted)
                return false;

            updateView(result == SyncResult.DocumentServerConflict || result == SyncResult.DocumentCommitConflict);

            return true;
        }

        /// <summary>
        /// Cleanup is enabled unless the project is a local-copy project that is also not found or
        /// archived. For example, an archived local-copy project passes false, while any project
        /// that is not a local copy passes true.
        /// </summary>
        private bool onConfirm()
        {
            IProjectContext project = Document.Environment.Project;

            bool localCopyCleanupEnabled = !project.IsLocalCopyProject || !project.IsProjectNotFoundOrArchived;

            return doConfirm(localCopyCleanupEnabled);
        }

        /// <summary>
        /// Passes false for the cleanup flag whatever the project state is.
        /// </summary>
        private bool onConfirmWithoutUpdate()
        {
            return doConfirm(false);
        }

        /// <summary>
        /// Every exit returns true, including when confirmation fails, so callers cannot tell from
        /// the result whether anything was written.
        /// </summary>
        private bool onConfirmAndOverwrite()
        {
            TMHitClient selectedHit = null;

            if(transResultControl.TranslationHitsControl.ActiveRow != null)
            {
                selectedHit = transResultControl.TranslationHitsControl.ActiveRow.Data as TMHitClient;
            }

            // Nothing happens for an empty document, when no row is active, or when the active hit
            // row's Data is not a TMHitClient (the as-cast then gives null).
            if (Document.IsEmpty || tgrid.ActiveRowNum == -1 || selectedHit == null)
                return true;
            // Any text selection in the grid blocks the command, as does a read-only target.
            if (tgrid.Sel1.SelectionLength != 0)
                return true;
            if (Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum) == false)
                return true;

            // Runs before the row is confirmed and before its target is read back into the hit's
            // entry.
            FlushAndSave();

            // Only a hit at a match rate of 100 or more, from the primary memory, whose global
            // info allows multiple translations, gets confirmed and overwritten. For a 99 hit, or
            // a hit from another memory, the command only flushes and saves.
            if (selectedHit.MatchRate >= 100 && selectedHit.ProjectInfo.IsPrimary && selectedHit.ProjectInfo.GlobalInfo.AllowMultipleTranslations)
            {
                // The row number is captured before confirming so that the entry is filled from
                // the row that was confirmed, whichever row is active afterward.
                int confirmRowNum = tgrid.ActiveRowNum;

                if (doConfirmActiveRow(false))
                    try
                    {
                        // The entry's target is replaced with the confirmed row's target and sent
                        // to the primary memory info for the document's target language. An
                        // EntryDeletedException is swallowed, and the confirmation still stands.
                        TMEntry entry = selectedHit.GetEntry();
                        entry.TargetSegment = Document.Accessor[confirmRowNum].Target;

                        ProjectTMManager.Instance.UpdateEntry(entry, false, ProjectTMManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode) as TMProjectInfo);
                    }
                    catch (EntryDeletedException)
                    {
                    }
            }
            return true;
        }

        /// <summary>
        /// Selects every grid row and always returns true.
        /// </summary>
        private bool onSelectAllSegments()
        {
            tgrid.Sel1.SelectAll();
            return true;
        }

        /// <summary>
        /// Copies source to target either in bulk for a multi-row selection or for the active row
        /// only. Returns false only when the bulk save and sync report the document semi-deleted.
        /// </summary>
        private bool onCopySourceToTarget()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
                return true;

            bool save = false;

            // A selection length over one takes the bulk path, and a length of 0 or 1 takes the
            // single-row path.
            if (tgrid.Sel1.SelectionLength > 1)
            {
                // Flushes the active row first so its pending editor content is in the document
                // before the bulk copy overwrites the selected range.
                tgrid.FlushRow(tgrid.ActiveRowNum);

                // The copied range starts at SelectionStart and spans SelectionLength rows. For
                // example, start 4 with length 3 covers rows 4, 5 and 6.
                Document.CopySourceToTarget(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength);

                if (!saveSynchAndRefreshGrid())
                  return false;
            }
            else
            {
                // Only the single-row path checks editability here. The bulk path leaves that to
                // Document.CopySourceToTarget.
                if (Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum) == false)
                    return true;

                // After the target is replaced with the source's tracked content, the row's errors
                // are recomputed, its status control is updated and its update flag is cleared, in
                // that order.
                tgrid.ActiveRow.ReplaceTarget(tgrid.ActiveRow.SourceCell.TrackedContent, true, false);
                Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
                tgrid.ActiveRow.UpdateStatusCtrl();
                Document.Accessor.ClearUpdateFlag(tgrid.ActiveRowNum);
            }

            // On both paths, focus then moves to the target column of the active row.
            tgrid.ActiveColumn = SourceOrTarget.TargetColumn;
            tgrid.ActiveRow.FocusItem();

            // The row's stored hits are taken before the view refresh and restored after it, so
            // the refresh does not discard them.
            List<ITextPairProvider> hits = tgrid.ActiveRow.GetAPStoredHits();

            updateView(save);

            tgrid.ActiveRow.ResetAPStoredHits(hits);

            UpdateEditMenuStates();

            return true;
        }

        /// <summary>
        /// Puts the source cell's selected content into the target cell through ReplaceSel. It does
        /// nothing when there are no rows, no active row, a read-only target or no source
        /// selection.
        /// </summary>
        private bool onCopySelectionToTarget()
        {
            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
                return true;

            if (Document.Accessor.IsTargetEditable(tgrid.ActiveRowNum) == false)
                return true;

            IEditBox sourceCell = tgrid.ActiveRow.SourceCell;
            IEditBox targetCell = tgrid.ActiveRow.TargetCell;

            if (!sourceCell.HasSelection)
                return true;

            EditContent insertMe = sourceCell.SelectedContent;
            targetCell.ReplaceSel(insertMe);

            tgrid.ActiveColumn = SourceOrTarget.TargetColumn;
            tgrid.ActiveRow.FocusItem();

            // Follows the same error, status and update-flag sequence as the single-row copy.
            Document.RefreshErrorsForRowFast(tgrid.ActiveRowNum, true);
            tgrid.ActiveRow.UpdateStatusCtrl();
            Document.Accessor.ClearUpdateFlag(tgrid.ActiveRowNum);

            // Stored hits survive the refresh the same way as in onCopySourceToTarget.
            var apStoredHits = tgrid.ActiveRow.GetAPStoredHits();

            UpdateView();

            tgrid.ActiveRow.ResetAPStoredHits(apStoredHits);

            // Unlike onCopySourceToTarget, this also refreshes the format and change-tracking menu
            // states.
            UpdateEditMenuStates();
            UpdateFormatMenuStates();
            UpdateChangeTrackingStates();

            return true;
        }

        /// <summary>
        /// Lets the user configure a regex tagger from example source text, then tags the whole
        /// document and saves, syncs and refreshes. Returns false when the user answers No, cancels
        /// the form, or the config is not an ISegmentTagger.
        /// </summary>
        private bool onRunRegexTagger()
        {
            ISegmentTagger tagger = null;

            // For filtered or sorted documents the user is asked first, and answering No cancels
            // the whole command.
            if (Document.Accessor.IsFilteredSorted)
            {
                // no tags can be created for filter sorted documents
                string caption = RentaZoResourceManager.Instance.GetString("Project.NoOnTheFlyTaggingForFilterSortedDocuments.Caption");
                string msg = RentaZoResourceManager.Instance.GetString("Project.NoOnTheFlyTaggingForFilterSortedDocuments.Text");
                if (MessageBox.Show(ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return false;
            }

            // Two examples are built: text with its tags as shown, and text in which existing
            // regex-tagger tags appear as their val text.
            string exampleTxt = getExampleTextForOnTheFlyTagger();

            string exampleConv = getExampleTextForOnTheFlyTagger(true);

            // The form is disposed at the end of the using block, so the tagger has to be taken
            // out of its config inside it.
            using (RegexConverterConfigForm configForm = new RegexConverterConfigForm(exampleTxt, new string[] { exampleConv }))
            {
                if (configForm.ShowDialog(ParentForm) != DialogResult.OK)
                {
                    return false;
                }

                tagger = configForm.Config.Config as ISegmentTagger;
            }

            if (tagger != null)
            {
                // Runs before tagging so the editor's pending changes are in the document when
                // tags are added.
                FlushAndSave();

                Document.RunOnTheFlyTagging(tagger);

                return saveSynchAndRefreshGrid();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one line per source row from at most the first 128 rows. A 50-row document yields
        /// 50 lines, and an empty document yields an empty string.
        /// </summary>
        private string getExampleTextForOnTheFlyTagger(bool enableAlreadyTaggedTextSeeingAsText = false)
        {
            StringBuilder sbExampleText = new StringBuilder();

            // The loop stops at whichever comes first: 128 rows or the document's row count.
            for (int i = 0; i < 128 && Document.Accessor.RowCount > i; ++i)
            {
                if (enableAlreadyTaggedTextSeeingAsText)
                {
                    sbExampleText.AppendLine(FullTextOfTheSourceSegment(Document.Accessor[i].Source));
                }
                else
                {
                    sbExampleText.AppendLine(Document.Accessor[i].Source.FinalTextWithTags());
                }
                System.Console.WriteLine(i);
            }
            return sbExampleText.ToString();
        }

        /// <summary>
        /// Rebuilds the source text without marker characters, except inline tags named mq:rxt-req
        /// or mq:rxt, which are replaced by their val attribute. For example, a letter followed by
        /// an mq:rxt tag whose val is abc yields the letter followed by abc, while any other tag
        /// contributes nothing.
        /// </summary>
        private string FullTextOfTheSourceSegment(Segment source)
        {
            StringBuilder sbFullExample = new StringBuilder();
            CharIndex index = new CharIndex(0);
            // The index advances one FormattedChar per step, so each tag's val text is appended
            // once, at the tag's own position.
            while (index < source.Text.Length)
            {
                FormattedChar c = source.Text[index];
                if (c.IsMarker == false)
                {
                    sbFullExample.Append(c.CharValue);
                }
                else
                {
                    if (c.IsInlineTag)
                    {
                        InlineTag tag = source.GetInlineTagAtPos(index);
                        if (tag.Name == "mq:rxt-req" ||
                            tag.Name == "mq:rxt")
                        {
                            string regexConverterText = tag.GetAttr("val").ValueString;
                            sbFullExample.Append(regexConverterText);
                        }
                    }
                }
                index++;
            }
            return sbFullExample.ToString();
        }

        /// <summary>
        /// Clears all four category checks, then checks only the one matching the category. A value
        /// outside the four leaves all of them unchecked.
        /// </summary>
        private void initCommentSubMenu(CommentCategory category)
        {
            safeSetCheckedCommandBinding("CommentCategoryInformation", false);
            safeSetCheckedCommandBinding("CommentCategoryWarning", false);
            safeSetCheckedCommandBinding("CommentCategoryError", false);
            safeSetCheckedCommandBinding("CommentCategoryOther", false);

            switch (category)
            {
                case CommentCategory.Information:
                    safeSetCheckedCommandBinding("CommentCategoryInformation", true);
                    break;
                case CommentCategory.Warning:
                    safeSetCheckedCommandBinding("CommentCategoryWarning", true);
                    break;
                case CommentCategory.Error:
                    safeSetCheckedCommandBinding("CommentCategoryError", true);
                    break;
                case CommentCategory.Other:
                    safeSetCheckedCommandBinding("CommentCategoryOther", true);
                    break;
            }
        }

        /// <summary>
        /// After marking, closes open drop-downs of visible main-menu items and the grid's visible
        /// context menu, so the menu that invoked the command does not stay open.
        /// </summary>
        private bool onMarkComment()
        {
            bool result = handleMarkComment();

            Form form = ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();
            if (form.MainMenuStrip != null)
            {
                foreach (var item in form.MainMenuStrip.Items)
                {
                    if (item is ToolStripMenuItem menuItem && menuItem.Visible)
                    {
                        menuItem.HideDropDown();
                    }
                }
            }

            if (tgrid.ContextMenuStrip != null && tgrid.ContextMenuStrip.Visible)
            {
                tgrid.ContextMenuStrip.Hide();
            }

            return result;
        }

        /// <summary>
        /// The default of -1 marks a call that did not come from the category submenu. With a
        /// selection and the tool off, it adds a comment. Without a selection, it toggles the tool.
        /// A selection while the tool is on returns false.
        /// </summary>
        private bool handleMarkComment(CommentCategory category = (CommentCategory)(-1))
        {
            // An active AC in the edit box is killed before anything else.
            if (ActiveEditBox?.ACActive ?? false)
            {
                ActiveEditBox.ACKill();
            }

            bool comingFromToolStripSubMenu = category != (CommentCategory)(-1);

            // With no rows or no active row, MarkSelectedText is unchecked and the call fails.
            if (tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1)
            {
                safeSetCheckedCommandBinding("MarkSelectedText", false);
                return false;
            }

            // Only a real category change is stored as the last used category, applied to MarkMode
            // and reflected in the submenu checks.
            if (comingFromToolStripSubMenu && tgrid.MarkMode != (int)category)
            {
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedCommentCategory = category;
                tgrid.MarkMode = (int)category;
                initCommentSubMenu(category);
            }

            if (ActiveEditBox == null)
                return false;
            if (ActiveEditBox.HasSelection && !commentToolOn)
            {
                // The comment gets empty text, the current user, a UTC timestamp and MarkMode cast
                // to byte as its category. It applies to the source or the target segment
                // depending on the active column.
                RentaZo.CoreStructures.Comment comment = new CoreStructures.Comment(string.Empty, Document.Accessor.UserName, TimeStamp.UtcNow, (byte)tgrid.MarkMode, CommentOrigin.User, tgrid.ActiveColumn == SourceOrTarget.SourceColumn ? CommentAppliesTo.SourceSegment : CommentAppliesTo.TargetSegment);

                tgrid.ActiveRow.AddComment(comment);

                return true;
            }
            else if (!ActiveEditBox.HasSelection)
            {
                // A submenu click while the tool is on keeps it on and only switches category,
                // while the plain command turns it off.
                if (commentToolOn == false)
                {
                    commentToolOn = true;
                }
                else if (comingFromToolStripSubMenu == false)
                {
                    commentToolOn = false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reading with no grid gives false, and writing with no grid does nothing.
        /// </summary>
        private bool commentToolOn
        {
            get
            {
                return tgrid != null && tgrid.CommentToolOn;
            }
            set
            {
                if (tgrid == null)
                    return;

                // Turning the tool on first leaves edit-source mode.
                if (value == true && dataBinder.EditSourceMode)
                {
                    doExitEditSourceMode();
                }

                tgrid.CommentToolOn = value;
                safeSetCheckedCommandBinding("MarkSelectedText", tgrid.CommentToolOn);
                // The cursor shows the highlight cursor for the current mark mode while the tool
                // is on, and an I-beam otherwise.
                Cursor.Current = tgrid.CommentToolOn ? MouseSB.Data.Instance.HLCursor(tgrid.MarkMode) : Cursors.IBeam;
            }
        }

        /// <summary>
        /// Each of the four category handlers passes its category, so handleMarkComment treats the
        /// call as coming from the submenu.
        /// </summary>
        private bool onMarkCommentInformation()
        {
            return handleMarkComment(CommentCategory.Information);
        }

        private bool onMarkCommentWarning()
        {
            return handleMarkComment(CommentCategory.Warning);
        }

        private bool onMarkCommentError()
        {
            return handleMarkComment(CommentCategory.Error);
        }

        private bool onMarkCommentOther()
        {
            return handleMarkComment(CommentCategory.Other);
        }

        /// <summary>
        /// Shows a non-modal conflict form for a row marked ClientServerConflict or ServerConflict.
        /// This happens only when DocumentType equals 2, no such popup is open, and rejected row
        /// data exists.
        /// </summary>
        private void onConflictResolutionPopop(int rowIdx, Point popupLocation)
        {
            if (Document.Accessor.DocumentInfo.StaticInfo.DocumentType == 2 && !conflictResolutionPopopOpen)
            {
                TranslationRow row = Document.Accessor[rowIdx];
                if (row.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ClientServerConflict ||
                    row.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ServerConflict)
                {
                    TranslationRow rejectedRowData = Document.Accessor.GetRejectedRowData(rowIdx);

                    if (rejectedRowData != null)
                    {
                        // For ClientServerConflict, the row's own target is shown first and the
                        // rejected target second. For ServerConflict, the order is reversed.
                        Segment target1 = row.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ClientServerConflict ? row.Target : rejectedRowData.Target;
                        Segment target2 = row.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.ClientServerConflict ? rejectedRowData.Target : row.Target;

                        ResolveConflictForm cf = new ResolveConflictForm(new LanguagePair(Document.Accessor.ProjectContext.SourceLangCode, Document.Accessor.DocumentInfo.TargetLangCode), target1, target2, Document.Accessor.GetTagDefinitionForRow(rowIdx));
                        cf.TopLevel = true;
                        cf.SetConflictType(row.Decoration.ChangeMark);
                        // Each form button is wired to a handler that captures rowIdx, so the form
                        // always acts on the row it was opened for.
                        cf.ClearChangeMarksClicked += (s, a) =>
                        {
                            Document.ClearAllChangeMarks();
                        };
                        cf.ResolveErrorsWarningsClicked += (s, a) =>
                        {
                            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand("ReviewDocChangesAndConflictsActiveDocument", null, true);
                        };
                        cf.KeepLocalVersionClicked += (s, a) =>
                        {
                            onRowServerConflictKeepLocalVersion(rowIdx);
                        };
                        cf.KeepServerVersionClicked += (s, a) =>
                        {
                            onRowServerConflictKeepServerVersion(rowIdx);
                        };

                        // Places the form's right edge 15 pixels right of the popup point and its
                        // top 15 pixels above it. For example, a point at (500, 300) with a width
                        // of 400 gives a location of (115, 285).
                        cf.Location = new Point(popupLocation.X - cf.Width + 15, popupLocation.Y - 15);
                        // The open flag is set before Show and cleared on close, so only one popup
                        // exists at a time.
                        cf.FormClosed += (s, a) => { conflictResolutionPopopOpen = false; };

                        conflictResolutionPopopOpen = true;

                        cf.Show(ThreadParentFormHelper.CurrentThreadsParentForm);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on ClientServerConflict rows that have rejected data. It writes that data as
        /// the row's desktop content, clears the change mark and refreshes the view, and returns
        /// false otherwise.
        /// </summary>
        private bool onRowServerConflictKeepLocalVersion(int rowIdx)
        {
            TranslationRow row = Document.Accessor[rowIdx];

            if (row.Decoration.ChangeMark != RowDecorationImpl.RowChangeMarks.ClientServerConflict)
                return false;

            TranslationRow rejectedRowData = Document.Accessor.GetRejectedRowData(rowIdx);

            if (rejectedRowData == null)
                return false;

            Document.Accessor.SetDesktopDocumentContent(rowIdx, rejectedRowData);
            Document.Accessor.ClearChangeMark(rowIdx);

            UpdateView();

            return true;
        }

        /// <summary>
        /// Acts only on ServerConflict rows that have rejected data, applying the rejected data,
        /// clearing the mark and refreshing in the same way.
        /// </summary>
        private bool onRowServerConflictKeepServerVersion(int rowIdx)
        {
            TranslationRow row = Document.Accessor[rowIdx];

            if (row.Decoration.ChangeMark != RowDecorationImpl.RowChangeMarks.ServerConflict)
                return false;

            TranslationRow rejectedRowData = Document.Accessor.GetRejectedRowData(rowIdx);

            if (rejectedRowData == null)
                return false;

            Document.Accessor.SetDesktopDocumentContent(rowIdx, rejectedRowData);
            Document.Accessor.ClearChangeMark(rowIdx);

            UpdateView();

            return true;
        }

        /// <summary>
        /// For CJK source languages it only shows a warning. Otherwise it sends AddAbbreviation
        /// with the source and target language codes and trimmed selected text: from the source
        /// cell first, then the target cell, or empty.
        /// </summary>
        private bool onAddAbbreviation()
        {
            string sourceLangCode = Document.GetSourceLanguageCode();
            SegmentationLangGroupNames langGroup = SegmentationLanguageGroups.GetLanguageGroup(sourceLangCode);
            if (langGroup == SegmentationLangGroupNames.CJK)
            {
                //Abbreviation editing is currently unsupported for these two languages
                var msg = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.NoLists");
                var caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
                MessageBox.Show(this,
                    msg,
                    caption);
                return true;
            }

            string insert;
            if (tgrid.ActiveRow != null && tgrid.ActiveRow.SourceCell.HasSelection)
                insert = tgrid.ActiveRow.SourceCell.SelectedContent.Text.Trim();
            else if (tgrid.ActiveRow != null && tgrid.ActiveRow.TargetCell.HasSelection)
                insert = tgrid.ActiveRow.TargetCell.SelectedContent.Text.Trim();
            else
                insert = "";
            DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.AddAbbreviation,
                new List<string>() {sourceLangCode, Document.GetTargetLanguageCode(), insert});
            return true;
        }

        /// <summary>
        /// Each of the twenty insert handlers passes its own number, 1 through 20, to
        /// onInsertionShortcut and always returns true.
        /// </summary>
        private bool onInsertHit1()
        {
            onInsertionShortcut(1); return true;
        }

        private bool onInsertHit2()
        {
            onInsertionShortcut(2); return true;
        }

        private bool onInsertHit3()
        {
            onInsertionShortcut(3); return true;
        }

        private bool onInsertHit4()
        {
            onInsertionShortcut(4); return true;
        }

        private bool onInsertHit5()
        {
            onInsertionShortcut(5); return true;
        }

        private bool onInsertHit6()
        {
            onInsertionShortcut(6); return true;
        }

        private bool onInsertHit7()
        {
            onInsertionShortcut(7); return true;
        }

        private bool onInsertHit8()
        {
            onInsertionShortcut(8); return true;
        }

        private bool onInsertHit9()
        {
            onInsertionShortcut(9); return true;
        }

        private bool onInsertHit10()
        {
            onInsertionShortcut(10); return true;
        }

        private bool onInsertHit11()
        {
            onInsertionShortcut(11); return true;
        }

        private bool onInsertHit12()
        {
            onInsertionShortcut(12); return true;
        }

        private bool onInsertHit13()
        {
            onInsertionShortcut(13); return true;
        }

        private bool onInsertHit14()
        {
            onInsertionShortcut(14); return true;
        }

        private bool onInsertHit15()
        {
            onInsertionShortcut(15); return true;
        }

        private bool onInsertHit16()
        {
            onInsertionShortcut(16); return true;
        }

        private bool onInsertHit17()
        {
            onInsertionShortcut(17); return true;
        }

        private bool onInsertHit18()
        {
            onInsertionShortcut(18); return true;
        }

        private bool onInsertHit19()
        {
            onInsertionShortcut(19); return true;
        }

        private bool onInsertHit20()
        {
            onInsertionShortcut(20); return true;
        }


        /// <summary>
        /// Each role handler sets RoleForConfirm on the project context and then re-derives the
        /// submenu state.
        /// </summary>
        private bool onRoleTranslator()
        {
            Document.Accessor.ProjectContext.RoleForConfirm = Roles.Translator;
            updateRoleSubmenu();
            return true;
        }

        private bool onRoleReviewer1()
        {
            Document.Accessor.ProjectContext.RoleForConfirm = Roles.Reviewer1;
            updateRoleSubmenu();
            return true;
        }

        private bool onRoleReviewer2()
        {
            Document.Accessor.ProjectContext.RoleForConfirm = Roles.Reviewer2;
            updateRoleSubmenu();
            return true;
        }

        /// <summary>
        /// The checked role comes from UserRoleForTM for the active row, not from RoleForConfirm.
        /// Its out flag enables the Role submenu and every role item. When the flag is false, only
        /// the checked item stays enabled; for example, Reviewer1 leaves only RoleReviewer1
        /// enabled.
        /// </summary>
        private void updateRoleSubmenu()
        {
            safeSetCheckedCommandBinding("RoleTranslator", false);
            safeSetCheckedCommandBinding("RoleReviewer1", false);
            safeSetCheckedCommandBinding("RoleReviewer2", false);

            if (Document != null && ActiveRowNum != -1)
            {
                bool pmChangeableForPmAndExTm;

                switch (Document.Accessor.UserRoleForTM(ActiveRowNum, out pmChangeableForPmAndExTm))
                {
                    case Roles.Translator:
                        safeSetCheckedCommandBinding("RoleTranslator", true);
                        break;
                    case Roles.Reviewer1:
                        safeSetCheckedCommandBinding("RoleReviewer1", true);
                        break;
                    case Roles.Reviewer2:
                        safeSetCheckedCommandBinding("RoleReviewer2", true);
                        break;
                }

                safeSetEnabledCommandBinding("Role", pmChangeableForPmAndExTm);

                // Reads the IsChecked states set just above, so this has to follow the switch.
                safeSetEnabledCommandBinding("RoleTranslator", pmChangeableForPmAndExTm || commandBindingTable["RoleTranslator"].IsChecked);
                safeSetEnabledCommandBinding("RoleReviewer1", pmChangeableForPmAndExTm || commandBindingTable["RoleReviewer1"].IsChecked);
                safeSetEnabledCommandBinding("RoleReviewer2", pmChangeableForPmAndExTm || commandBindingTable["RoleReviewer2"].IsChecked);
            }

            // we need to update "Readonly-ness" of the box to show the next write role per row.
            if (tgrid.ActiveRowNum != -1)
            {
                // Flushes the row before copying its data's read-only state to the target cell.
                // The info strip is then updated with the row's original index rather than its
                // grid position.
                tgrid.FlushRow(tgrid.ActiveRowNum);
                tgrid.ActiveRow.TargetCell.ReadOnly = tgrid.ActiveRow.Data.ReadOnly;

                rowInfoStripControl.UpdateControl(Document.Accessor.GetOriginalIndex(tgrid.ActiveRowNum));
            }
        }

        /// <summary>
        /// Shows Ovr in bold or Ins in regular type. A new Font is created only when the bold state
        /// differs from the mode.
        /// </summary>
        private void updateStatusBarEditorFields()
        {
            string insText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ins");
            string ovrText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ovr");

            statusStripItemInsOvr.Text = overwriteMode ? ovrText : insText;
            if (statusStripItemInsOvr.Font.Bold && !overwriteMode)
            {
                statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Regular);
            }
            else if (!statusStripItemInsOvr.Font.Bold && overwriteMode)
            {
                statusStripItemInsOvr.Font = new Font(statusStripItemInsOvr.Font, FontStyle.Bold);
            }

            if (tgrid.ActiveRow != null)
            {
                statusStripItemCharCount.Visible = true;
                EditContent source = tgrid.ActiveRow.SourceCell.Content;
                EditContent target = tgrid.ActiveRow.TargetCell.Content;
                int sourceTags = source.Tags.Length;
                // Character counts exclude tags. For example, a text length of 12 with 2 tags
                // gives 10 characters.
                int sourceChars = source.Text.Length - sourceTags;
                int targetTags = target.Tags.Length;
                int targetChars = target.Text.Length - targetTags;

                // A maximum of -1 means no limit. With a limit, a target over it turns red; for
                // example, with a limit of 40, 41 characters show red and 40 show black.
                int maxLenChar = Document.Accessor[tgrid.ActiveRowNum].Decoration.MaxLengthChars;

                // the different status info
                if (maxLenChar != -1)
                {
                    statusStripItemCharCount.Text = string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.LengthWithMax"), sourceChars, sourceTags, targetChars, targetTags, maxLenChar);

                    if (targetChars > maxLenChar)
                        statusStripItemCharCount.ForeColor = System.Drawing.Color.Red;
                    else
                        statusStripItemCharCount.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    statusStripItemCharCount.Text = string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Length"), sourceChars, sourceTags, targetChars, targetTags);
                    statusStripItemCharCount.ForeColor = System.Drawing.Color.Black;
                }

                //  tooltips
                string statusStripCharCountTooltip = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.CharCountsToolTip");
                statusStripCharCountTooltip = string.Format(statusStripCharCountTooltip, sourceChars, sourceTags, targetChars, targetTags);
                statusStripItemCharCount.ToolTipText = statusStripCharCountTooltip;
            }
            else
                statusStripItemCharCount.Visible = false;
        }

        /// <summary>
        /// The position is zero-based and shown one-based, so 0 displays as 1. A position of -1
        /// hides the field.
        /// </summary>
        private void updateStatusBarCharPosField(int pos)
        {
            if (pos != -1)
            {
                statusStripItemCharPos.Visible = true;

                statusStripItemCharPos.Text = string.Format(
                    RentaZoResourceManager.Instance.GetTrickyString("StatusBar.CharPosLabel"),
                    (pos + 1)
                    );
            }
            else
                statusStripItemCharPos.Visible = false;
        }

        /// <summary>
        /// Reads three assignment flags from RolesAssigned for this document by fixed keys and
        /// passes them, together with the segment statistics and the unit from the user's progress
        /// mode, to the PM calculation.
        /// </summary>
        private DocumentProgressCounts GetPmDocumentProgressCounts()
        {
            // We need all the info that GetDocumentProgressCounts(), plus a few more.
            var accessor = Document.Accessor;
            var roleToAssigned = accessor.ProjectContext.RolesAssigned(accessor.DocumentGuid);
            bool cT0NotRcT = roleToAssigned[(ushort)1000];
            bool cT1NotRcT = roleToAssigned[(ushort)2000];
            bool cT2NotRcT = roleToAssigned[(ushort)3000];
            return progressCountsService.GetProgressCountsForPm(
                Document.DocumentInfo.SegmentStatistics,
                cT0NotRcT,
                cT1NotRcT,
                cT2NotRcT,
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode.ToProgressCalculationUnit()
            );
        }

        /// <summary>
        /// Uses the same statistics and unit as the PM variant, but without role flags.
        /// </summary>
        private DocumentProgressCounts GetDocumentProgressCounts()
        {
            return progressCountsService.GetProgressCounts(
                Document.DocumentInfo.SegmentStatistics,
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode.ToProgressCalculationUnit()
            );
        }

        #endregion
    }
}
