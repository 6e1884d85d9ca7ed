/*
 * Lists find results in a grid and, in replace mode, replaces one selected match or every checked
 * match, either in translation document rows or in translation memory entries (the TM-resolve
 * case). Selecting a row fills the editors and doShowRange highlights the match. Replace and
 * Replace All both go through doReplaceInSegment, which checks the segment's hash, shifts the
 * stored match position by earlier replacements in the same row, and records new offsets and
 * hashes on the Document. Those per-row offsets and hashes, together with alreadyReplaced, let
 * later matches in an already edited segment stay aligned. handleUpdateCommandUI, updateGridAtRow
 * and handleCheckBoxCell read the same state to enable commands, colour rows and enable check
 * boxes.
 */
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Editing;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.LightResources.KeyboardShortcuts;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TabDocuments;
using RentaZo.Translation;
using RentaZo.Translation.ChangeTracking;
using RentaZo.TranslationEnvironment.FindReplace;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Segment = RentaZo.CoreStructures.Segment;
using DesignHelper = RentaZo.Common.DesignHelper;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
	[DesignerCategory("UserControl")]
	public class FindReplaceListingControl : SegmentInfoListingControlEx
	{
		private const string SegmentChangedResourceName = "FindReplaceListing.Replace.SegmentChanged";

		private const string TMEntryChangedResourceName = "FindReplaceListing.Replace.TMEntryChanged";

		private const string HasChangedSegmentResourceName = "FindReplaceListing.ReplaceAll.HasChangedSegment";

		private const string HasChangedTMEntryResourceName = "FindReplaceListing.ReplaceAll.HasChangedTMEntry";

		/// <summary>
		/// Tooltip texts for the check box cell, chosen in handleCheckBoxCell by where the match
		/// was found and whether it was already replaced.
		/// </summary>
		private readonly string disabledSourceTip = RentaZoResourceManager.Instance.GetString("FindReplace.FindAll.ReplaceDisabled.Source");

		private readonly string disabledCommentTip = RentaZoResourceManager.Instance.GetString("FindReplace.FindAll.ReplaceDisabled.Comment");

		private readonly string disabledContextTip = RentaZoResourceManager.Instance.GetString("FindReplace.FindAll.ReplaceDisabled.ContextID");

		private readonly string replaceTip = RentaZoResourceManager.Instance.GetString("FindReplaceList.ToolTipReplace");

		private readonly string disabledReplaceTip = RentaZoResourceManager.Instance.GetString("FindReplaceList.ToolTipDisabledReplace");

		/// <summary>
		/// Matches replaced while this control lives. doReplaceInSegment returns AlreadyReplaced
		/// for any info in this list. The list also turns rows green, disables their check boxes
		/// and blocks the Replace command for them.
		/// </summary>
		private List<SegmentCheckDisplayInfo> alreadyReplaced = new List<SegmentCheckDisplayInfo>();

		/// <summary>
		/// Converts segments to and from the expanded format where tags are written as text. It is
		/// looked up only outside design mode, so it stays null in the designer.
		/// </summary>
		private ISegmentExpandedFormatConverter expandedFormatConverter;

		private IContainer components;

		private Label lblFindInSource;

		private Label lblFindInSourceValue;

		private Label lblReplaceValue;

		private Label lblReplace;

		/// <summary>
		/// The attached document cast to its concrete type. Every replace path reads the find and
		/// replace options and the offset and hash tables from it.
		/// </summary>
		public FindReplaceListingDocument Document => (FindReplaceListingDocument)document;

		public override ShortcutContext ShortcutContext => ShortcutContext.FindReplaceList;

		public override List<string> ForceHiddenRibbonPageName
		{
			get
			{
				// Removing "rpReview" from the list the base class hides makes the review ribbon
				// page available in this view.
				List<string> forceHiddenRibbonPageName = base.ForceHiddenRibbonPageName;
				forceHiddenRibbonPageName.Remove("rpReview");
				return forceHiddenRibbonPageName;
			}
		}

		public override string SelectedRibbonPageName => "rpEdit";

		public FindReplaceListingControl()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// The item action and command panels of the base listing are hidden because this view
			// has its own Replace and Confirm commands.
			panelItemActions.Visible = false;
			panelCommands.Visible = false;
			// Change tracking state and the converter dependency are set up only at run time, so
			// the designer can build the control without the application services.
			if (!DesignHelper.IsDesigning())
			{
				this.setDefaultChangeTrackingViewState();
				base.ChangeTrackingHandler = new ChangeTrackingCommandHandler(this);
				expandedFormatConverter = DependencyCollector.GetDependency<ISegmentExpandedFormatConverter>("SegmentExpandedFormatConverter");
			}
		}

		/// <summary>
		/// Binds each find/replace list command to its handler. handleUpdateCommandUI enables and
		/// disables these entries in commandBindingTable.
		/// </summary>
		protected override void InitCommandTable()
		{
			base.InitCommandTable();
			addCommandBindingWithHandler(AppCommands.FRLMoveNext, onMoveDownInList);
			addCommandBindingWithHandler(AppCommands.FRLMovePrevious, onMoveUpInList);
			addCommandBindingWithHandler(AppCommands.FRLReplace, onReplace);
			addCommandBindingWithHandler(AppCommands.FRLReplaceAll, onReplaceAll);
			addCommandBindingWithHandler(AppCommands.FRLConfirm, onConfirm);
			addCommandBindingWithHandler(AppCommands.FRLConfirmWithoutUpdate, onConfirmWithoutUpdate);
			addChangeTrackingDefaultCommands();
		}

		protected override void OnDocumentAttached()
		{
			base.OnDocumentAttached();
			// The Replace label pair is shown only in replace mode. The header height ends at the
			// bottom of the last visible label row.
			lblReplace.Visible = (lblReplaceValue.Visible = Document.ReplaceMode);
			pnlHeader.Height = (Document.ReplaceMode ? lblReplace.Bottom : lblFindInSource.Bottom);
			// The result count falls back to 0 when there are no shown segment infos.
			lblFindInSourceValue.Text = string.Format(RentaZoResourceManager.Instance.GetString("FindReplaceListing.FindExpressionWithResultCount"), Document.FindExpression, Document?.ShownSegmentInfos?.Count ?? 0);
			lblReplaceValue.Text = Document.ReplaceExpression;
			// Columns are rebuilt on each attach. TM-resolve results have no document name column,
			// and only replace mode gets the Replace check box column.
			dgvInfoList.Columns.Clear();
			ignoreDataGridViewCheckBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetString("FindReplaceListing.ColumnHeader.Replace");
			if (Document.IsTMResolve)
			{
				dgvRowNumberTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ColumnHeader.Entry");
				// Confirm commands are disabled for TM entries because confirming applies only to
				// translation document rows.
				lnkConfirm.Enabled = (lnkConfirmWithoutUpdate.Enabled = false);
				if (Document.ReplaceMode)
				{
					dgvInfoList.Columns.AddRange(dgvIndexTextBoxColumn, dgvRowNumberTextBoxColumn, dgwColumnDisplaySegmentTextWithTags, dgwColumnDisplaySegmentSourceOrTarget, ignoreDataGridViewCheckBoxColumn);
				}
				else
				{
					dgvInfoList.Columns.AddRange(dgvIndexTextBoxColumn, dgvRowNumberTextBoxColumn, dgwColumnDisplaySegmentTextWithTags, dgwColumnDisplaySegmentSourceOrTarget);
				}
			}
			else
			{
				lnkConfirm.Enabled = (lnkConfirmWithoutUpdate.Enabled = true);
				if (Document.ReplaceMode)
				{
					dgvInfoList.Columns.AddRange(dgvIndexTextBoxColumn, dgvDocumentNameTextBoxColumn, dgvRowNumberTextBoxColumn, dgwColumnDisplaySegmentTextWithTags, dgwColumnDisplaySegmentSourceOrTarget, ignoreDataGridViewCheckBoxColumn);
				}
				else
				{
					dgvInfoList.Columns.AddRange(dgvIndexTextBoxColumn, dgvDocumentNameTextBoxColumn, dgvRowNumberTextBoxColumn, dgwColumnDisplaySegmentTextWithTags, dgwColumnDisplaySegmentSourceOrTarget);
				}
			}
		}

		protected override void doArrangeTopPanel()
		{
		}

		/// <summary>
		/// Recomputes which list commands are enabled after the selection or the data changes.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			UpdateChangeTrackingStates();
			UpdateEditMenuStates();
			SegmentCheckDisplayInfo selectedSegmentInfo = SelectedSegmentInfo;
			// flag: the selected row still exists in its document. flag2: the stored match no
			// longer matches the current segment check info. flag3: the selection has not been
			// replaced yet.
			bool flag = true;
			bool flag2 = false;
			bool flag3 = !alreadyReplaced.Contains(selectedSegmentInfo);
			if (selectedSegmentInfo != null)
			{
				if (!Document.IsTMResolve)
				{
					TranslationDocument docById = Document.GetDocById(selectedSegmentInfo.DocumentId);
					int index = -1;
					TranslationRow rowBySegmentId = docById?.GetRowBySegmentId(selectedSegmentInfo.RowId, out index);
					if (rowBySegmentId == null)
					{
						flag = false;
					}
					// Index stays -1 when the document or row is not found, so the current check
					// info is looked up only for a row that exists.
					if (index != -1)
					{
						SegmentCheckInfo currentSegmentCheckInfo = docById.Accessor.GetCurrentSegmentCheckInfo(index, selectedSegmentInfo.SegmentCheckInfo);
						if (currentSegmentCheckInfo == null)
						{
							flag2 = true;
						}
					}
				}
				else
				{
					// For TM entries the current check info is looked up by displayed row number
					// instead of by document row.
					SegmentCheckInfo currentSegmentInfo = Document.GetCurrentSegmentInfo(selectedSegmentInfo.DiplayedRowNumber, selectedSegmentInfo);
					if (currentSegmentInfo == null)
					{
						flag2 = true;
					}
				}
			}
			// Replace and Replace All need at least one row and replace mode. Single Replace also
			// needs a selected, existing, unchanged, not yet replaced match in a replaceable
			// field.
			if (dgvInfoList.Rows.Count == 0 || !Document.ReplaceMode)
			{
				commandBindingTable[AppCommands.FRLReplace].IsEnabled = false;
				commandBindingTable[AppCommands.FRLReplaceAll].IsEnabled = false;
			}
			else
			{
				bool flag4 = selectedSegmentInfo != null && this.isReplaceableField(selectedSegmentInfo);
				commandBindingTable[AppCommands.FRLReplace].IsEnabled = (dgvInfoList.SelectedRows.Count != 0 && flag && !flag2 && flag3 && flag4);
				commandBindingTable[AppCommands.FRLReplaceAll].IsEnabled = true;
			}
			if (dgvInfoList.Rows.Count == 0 || dgvInfoList.SelectedRows.Count == 0)
			{
				commandBindingTable[AppCommands.FRLMoveNext].IsEnabled = false;
				commandBindingTable[AppCommands.FRLMovePrevious].IsEnabled = false;
				commandBindingTable[AppCommands.FRLConfirm].IsEnabled = false;
				commandBindingTable[AppCommands.FRLConfirmWithoutUpdate].IsEnabled = false;
			}
			else
			{
				// Move Previous is off on the first row and Move Next on the last. Confirm needs a
				// loaded translation row and is never enabled for TM entries.
				commandBindingTable[AppCommands.FRLMovePrevious].IsEnabled = dgvInfoList.SelectedRows[0].Index != 0;
				commandBindingTable[AppCommands.FRLMoveNext].IsEnabled = dgvInfoList.SelectedRows[0].Index != dgvInfoList.Rows.Count - 1;
				commandBindingTable[AppCommands.FRLConfirm].IsEnabled = (!Document.IsTMResolve && translationRow != null);
				commandBindingTable[AppCommands.FRLConfirmWithoutUpdate].IsEnabled = (!Document.IsTMResolve && translationRow != null);
			}
		}

		protected override void doUpdatePanelCommands()
		{
		}

		/// <summary>
		/// Refreshes one grid row's colour, document-name tooltip and check box state. Out-of-range
		/// indexes are ignored.
		/// </summary>
		protected override void updateGridAtRow(int index)
		{
			if (index < 0 || index >= dgvInfoList.Rows.Count)
			{
				return;
			}
			DataGridViewRow dataGridViewRow = dgvInfoList.Rows[index];
			SegmentCheckDisplayInfo infoByRowIndex = getInfoByRowIndex(index);
			SegmentInfoData data = SegmentInfoData.Create(Document, infoByRowIndex);
			bool flag = !alreadyReplaced.Contains(infoByRowIndex);
			// Later assignments override earlier ones. Checked rows are cyan and replaced rows
			// green; a missing segment pair turns the row gray, and a removed entry turns it green
			// over everything else.
			if (infoByRowIndex.Ignore)
			{
				dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightCyan;
			}
			else if (!flag)
			{
				dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightGreen;
			}
			else
			{
				dgvInfoList.Rows[index].DefaultCellStyle.BackColor = dgvInfoList.BackgroundColor;
			}
			if (!data.IsSegmentPairAvailable)
			{
				dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightGray;
			}
			if (data.IsRemoved)
			{
				dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightGreen;
			}
			if (!Document.IsTMResolve && data.HasTranslationDocument)
			{
				((DataGridViewTextBoxCell)dgvInfoList.Rows[index].Cells[dgvDocumentNameTextBoxColumn.Name]).ToolTipText = infoByRowIndex.DocumentName;
			}
			handleCheckBoxCell(data, dataGridViewRow);
		}

		/// <summary>
		/// Works only in replace mode. It enables the Replace check box only for replaceable, not
		/// yet replaced matches whose segment pair is available and not removed, and sets a tooltip
		/// explaining the state.
		/// </summary>
		private void handleCheckBoxCell(SegmentInfoData data, DataGridViewRow row)
		{
			if (Document.ReplaceMode)
			{
				bool enabled = true;
				string text = "";
				DataGridViewDisableCheckBoxCell dataGridViewDisableCheckBoxCell = (DataGridViewDisableCheckBoxCell)row.Cells[ignoreDataGridViewCheckBoxColumn.Name];
				bool flag = !alreadyReplaced.Contains(data.Info);
				if (!this.isReplaceableField(data.Info))
				{
					enabled = false;
					// The default branch covers Source and any other scope not listed. Comment and
					// ContextId get their own tooltips.
					switch (data.Info.FoundIn)
					{
					default:
						text = disabledSourceTip;
						break;
					case FindWhereScope.Comment:
						text = disabledCommentTip;
						break;
					case FindWhereScope.ContextId:
						text = disabledContextTip;
						break;
					}
					// A non-replaceable match is also unchecked, so it cannot stay selected for
					// Replace All.
					if ((bool)dataGridViewDisableCheckBoxCell.Value)
					{
						dataGridViewDisableCheckBoxCell.Value = false;
					}
				}
				else if (flag)
				{
					enabled = true;
					text = replaceTip;
				}
				else
				{
					enabled = false;
					text = disabledReplaceTip;
				}
				if (!data.IsSegmentPairAvailable)
				{
					enabled = false;
				}
				if (data.IsRemoved)
				{
					enabled = false;
				}
				dataGridViewDisableCheckBoxCell.Enabled = enabled;
				dataGridViewDisableCheckBoxCell.ToolTipText = text;
			}
		}

		/// <summary>
		/// Target matches are always replaceable. Source matches are replaceable only when the user
		/// setting allows source replacements, and matches in any other scope never are.
		/// </summary>
		private bool isReplaceableField(SegmentCheckDisplayInfo si)
		{
			return si.FoundIn == FindWhereScope.Target || (si.FoundIn == FindWhereScope.Source && UserApplicationData.Instance.AllowReplacementsInSourceSegments);
		}

		/// <summary>
		/// After the base class loads the row into the editors, the found range is highlighted in
		/// the source or target edit box.
		/// </summary>
		protected override void onSegmentInfoSelectedFillUI(TranslationRow trd, SegmentCheckDisplayInfo i)
		{
			base.onSegmentInfoSelectedFillUI(trd, i);
			doShowRange(i, trd.Source, trd.Target);
		}

		protected override void onSegmentInfoSelectedFillUI(EditedTMEntry item, SegmentCheckDisplayInfo i)
		{
			base.onSegmentInfoSelectedFillUI(item, i);
			doShowRange(i, item.Entry.SourceSegment, item.Entry.TargetSegment);
		}

		/// <summary>
		/// Highlights the match in the loaded translation row or TM edit row. With no row loaded it
		/// does nothing.
		/// </summary>
		private void doShowRange(SegmentCheckDisplayInfo i, Segment sourceSegment, Segment targetSegment)
		{
			if (translationRow == null && tmEditRow == null)
			{
				return;
			}
			// A length of -1 (no exact range) or an already replaced match has nothing valid to
			// highlight. Any source selection is cleared and the caret goes to the start of the
			// target instead.
			if (i.SegmentCheckInfo.Length == -1 || alreadyReplaced.Contains(i))
			{
				if (translationRow != null)
				{
					if (translationRow.SourceCell.HasSelection)
					{
						translationRow.SourceCell.ClearSelection();
						translationRow.SourceCell.SetCaretHome();
					}
					ActiveColumn = SourceOrTarget.Target;
					translationRow.FocusItem();
					translationRow.ActiveEB.SetCaretHome();
				}
				else if (tmEditRow != null)
				{
					if (tmEditRow.SourceCell.HasSelection)
					{
						tmEditRow.SourceCell.ClearSelection();
						tmEditRow.SourceCell.SetCaretHome();
					}
					tmEditRow.ActiveColumn = SourceOrTarget.Target;
					tmEditRow.FocusItem();
					tmEditRow.ActiveEB.SetCaretHome();
				}
				return;
			}
			IEditBox editBox = null;
			if (translationRow != null)
			{
				ActiveColumn = SourceOrTarget.Target;
				translationRow.FocusItem();
				// The match side decides which edit box receives the selection. The Target column
				// is made active before focusing either way.
				editBox = (i.SegmentCheckInfo.IsSourceSideRelated ? translationRow.SourceCell : translationRow.TargetCell);
			}
			else if (tmEditRow != null)
			{
				tmEditRow.ActiveColumn = SourceOrTarget.Target;
				tmEditRow.FocusItem();
				editBox = (i.SegmentCheckInfo.IsSourceSideRelated ? tmEditRow.SourceCell : tmEditRow.TargetCell);
			}
			// The stored range is selected only if the segment hash still matches. The start is
			// shifted by earlier replacements in the same row; for example, a match stored at 10
			// after a +3 change recorded at 5 is selected from 13 to 13 plus its length.
			if (isSegmentHashCorrect(editBox.Segment, i))
			{
				Guid rowId = i.RowId;
				CharIndex start = calculateShiftedCharPos(i.SegmentCheckInfo.StartPosition, rowId);
				CharIndex charIndex = start + i.SegmentCheckInfo.Length;
				editBox.TrackedSetSelection(start, charIndex);
			}
			else
			{
				editBox.SetCaretHome();
			}
			// For translation rows any selection left in the other side's edit box is cleared, so
			// only the match is selected.
			if (translationRow != null)
			{
				IEditBox editBox2 = i.SegmentCheckInfo.IsSourceSideRelated ? translationRow.TargetCell : translationRow.SourceCell;
				if (editBox2.HasSelection)
				{
					editBox2.ClearSelection();
				}
			}
		}

		/// <summary>
		/// Maps a range in the expanded (tags as text) format back to a normal position, then to a
		/// change-tracked character range of the segment.
		/// </summary>
		private CharRange convertToNormalPosition(Segment segment, IntRange position)
		{
			SegmentToTagExpandedConversionResult segmentToTagExpandedConversionResult = expandedFormatConverter.ToExpandedFormat(segment);
			IntRange intRange = segmentToTagExpandedConversionResult.PositionMappings.ConvertPositionRangeToNormal(position);
			CharRange charRange = segment.FinalRange2ChangeTrackedRange(intRange);
			return CharRange.CreateFromStartLength(charRange.Start, charRange.Length);
		}

		/// <summary>
		/// Stores the inverted check box value in Ignore and repaints the whole grid.
		/// replaceAllInSegments processes only infos whose Ignore is true.
		/// </summary>
		protected override void onIgnoreBoxChanged(int rowIndex, bool ignore)
		{
			int rowIndex2 = dgvInfoList.Rows[rowIndex].Index;
			SegmentCheckDisplayInfo infoByRowIndex = getInfoByRowIndex(rowIndex2);
			infoByRowIndex.Ignore = !ignore;
			updateGrid();
		}

		/// <summary>
		/// Replaces the selected match, writes the segment back, then refreshes the editors and
		/// grid and moves to the next row. With no selection it returns true and does nothing.
		/// </summary>
		private bool onReplace()
		{
			if (dgvInfoList.SelectedRows.Count == 0)
			{
				return true;
			}
			int rowIndex = dgvInfoList.SelectedRows[0].Index;
			SegmentCheckDisplayInfo infoByRowIndex = getInfoByRowIndex(rowIndex);
			if (!Document.IsTMResolve)
			{
				int index;
				TranslationDocument docById = Document.GetDocById(infoByRowIndex.DocumentId);
				TranslationRow rowBySegmentId = docById.GetRowBySegmentId(infoByRowIndex.RowId, out index);
				// The match side decides whether Source or Target is edited. doReplaceInSegment
				// assigns segm only on success, so on any other result the unchanged segment is
				// written back.
				if (infoByRowIndex.SegmentCheckInfo.IsSourceSideRelated)
				{
					Segment segm = rowBySegmentId.Source;
					ReplaceResult replaceResult = doReplaceInSegment(infoByRowIndex, ref segm, silent: false, docById.TranslationEnv.LanguagePair);
					if (replaceResult == ReplaceResult.SegmentChanged)
					{
						MessageBox.Show(RentaZoResourceManager.Instance.GetString("FindReplaceListing.Replace.SegmentChanged"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					// The source change is wrapped in a full copy so it becomes one undo step.
					// CloseFullCopy runs in finally even if SetSource throws.
					try
					{
						docById.Accessor.OpenFullCopy();
						docById.Accessor.SetSource(index, segm, true);
					}
					finally
					{
						docById.Accessor.CloseFullCopy(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.EditSource"));
					}
				}
				else
				{
					Segment segm = rowBySegmentId.Target;
					ReplaceResult replaceResult2 = doReplaceInSegment(infoByRowIndex, ref segm, silent: false, docById.TranslationEnv.LanguagePair);
					if (replaceResult2 == ReplaceResult.SegmentChanged)
					{
						MessageBox.Show(RentaZoResourceManager.Instance.GetString("FindReplaceListing.Replace.SegmentChanged"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					docById.Accessor.SetTarget(index, segm);
				}
				// Any replace in a document row marks it partially edited and not confirmed.
				docById.Accessor.SetTranslationStateNotConfirmed(index, TranslationStates.PartiallyEdited);
			}
			else
			{
				// The TM entry key is built from the first two bytes of the row id, low byte
				// first. For example, bytes 0x34 and 0x12 give 0x1234, which is 4660.
				byte[] array = infoByRowIndex.RowId.ToByteArray();
				int key = (Convert.ToInt32(array[1]) << 8) + Convert.ToInt32(array[0]);
				EditedTMEntry tMEntry = Document.GetTMEntry(key);
				Segment segm;
				if (infoByRowIndex.SegmentCheckInfo.IsSourceSideRelated)
				{
					segm = tMEntry.Entry.SourceSegment;
				}
				else
				{
					segm = tMEntry.Entry.TargetSegment;
				}
				ReplaceResult replaceResult3 = doReplaceInSegment(info: infoByRowIndex, segm: ref segm, silent: false, languagePair: Document.tmInfo.LanguagePair);
				if (replaceResult3 == ReplaceResult.SegmentChanged)
				{
					MessageBox.Show(RentaZoResourceManager.Instance.GetString("FindReplaceListing.Replace.TMEntryChanged"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				// Unlike the document path, the TM entry is written back and time-stamped only
				// when the replace succeeded.
				if (replaceResult3 == ReplaceResult.Successful)
				{
					storeReplacedSegment(tMEntry, infoByRowIndex, segm);
					tMEntry.Entry.Modified = DateTime.UtcNow;
					Document.TMEntryModified(tMEntry.Entry, key);
				}
				// A TM commit is flagged and its button enabled after any replace attempt on a TM
				// entry.
				Document.NeedToCommitTM = (btnCommitTM.Enabled = true);
			}
			onSegmentInfoSelected(true);
			updateGrid();
			onMoveDownInList();
			return true;
		}

		/// <summary>
		/// Performs one replacement in segm and updates the shared state. It returns
		/// AlreadyReplaced, SegmentChanged or Unsuccessful early, in that order of checks, and
		/// changes segm only on Successful.
		/// </summary>
		private ReplaceResult doReplaceInSegment(SegmentCheckDisplayInfo info, ref Segment segm, bool silent, RentaZo.Common.LanguagePair languagePair)
		{
			if (alreadyReplaced.Contains(info))
			{
				return ReplaceResult.AlreadyReplaced;
			}
			if (!isSegmentHashCorrect(segm, info))
			{
				return ReplaceResult.SegmentChanged;
			}
			if (!isReplaceableField(info))
			{
				return ReplaceResult.Unsuccessful;
			}
			// charIndex and num keep the original stored starts, which become the keys of new
			// offsets. charIndex2 and num2 are the starts shifted by earlier replacements in the
			// row.
			CharIndex charIndex = info.SegmentCheckInfo.StartPosition;
			CharIndex charIndex2 = charIndex;
			int num = info.ExpandedRange.Start;
			int num2 = num;
			Guid rowId = info.RowId;
			charIndex2 = calculateShiftedCharPos(charIndex2, rowId);
			num2 = calculateShiftedExpandedCharPos(num2, rowId);
			bool expandTextToTags = Document.ReplaceExpandTagsToText;
			bool isRegex = Document.ReplaceIsRegex;
			// With a plain, non-expanded search the stored range is reused as is. Regex or
			// expanded-tag searches are run again from the shifted start to get the exact match,
			// including captured groups.
			bool delayToToTags = !isRegex && !expandTextToTags;
			SegmentSearchResult searchResult = delayToToTags ? new SegmentSearchResult(charIndex2, info.SegmentCheckInfo.Length) : segm.FindInSegment(new SegmentFindParams(TheSegmentSearcherFactory.MakeSegmentSearcher(languagePair.Source.LangCode, languagePair.Target.LangCode), Document.FindExpression, charIndex2, num2, Document.ReplaceMatchCase, FindMatchType.Anything, isRegex, false, expandTextToTags, expandedFormatConverter));
			System.Collections.ObjectModel.ReadOnlyCollection<TagDefinitionElement> tagDefinitionData = null;
			// Tag definitions come from the current translation document's row; DiplayedRowNumber
			// is 1-based, so 1 is subtracted.
			if (this.currentTrDoc?.Accessor?.TagDefinition != null)
			{
				tagDefinitionData = this.currentTrDoc.Accessor.GetTagDefinitionForRow(info.DiplayedRowNumber - 1)?.TagList;
			}
			SegmentReplaceResult srr = SegmentReplacer.ReplaceInSegment(new SegmentReplaceParams(segm, Document.ReplaceExpression, searchResult.Range, searchResult.ExpandedRange, Document.ReplaceMatchCase, Document.ReplaceDontSpoilFormatting, currentTrDoc.Accessor.UserName, ChangeTrackingEnabledState.IsChangeTrackingEnabled(), Document.ReplaceExpandTagsToText, expandedFormatConverter, tagDefinitionData, info.FoundIn == FindWhereScope.Source), Document.ReplaceIsRegex ? Document.FindExpression : null);
			bool flag2 = srr.Succeeded;
			// If a formatting-preserving replace fails and the call is not silent, the user may
			// accept losing formatting. The replace is then retried with that option off. In
			// silent calls the replacement simply fails.
			if (!flag2 && !silent && MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("FindReplace.SpoilFormattingQuestion"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				srr = SegmentReplacer.ReplaceInSegment(new SegmentReplaceParams(segm, Document.ReplaceExpression, searchResult.Range, searchResult.ExpandedRange, Document.ReplaceMatchCase, false, currentTrDoc.Accessor.UserName, ChangeTrackingEnabledState.IsChangeTrackingEnabled(), Document.ReplaceExpandTagsToText, expandedFormatConverter, tagDefinitionData, info.FoundIn == FindWhereScope.Source), Document.ReplaceIsRegex ? Document.FindExpression : null);
				flag2 = srr.Succeeded;
			}
			if (flag2)
			{
				// Length deltas are recorded per row so later matches in the same segment can be
				// shifted. For example, replacing a 3-character match with 5 characters at 4
				// records (4, +2).
				int num3 = srr.Segment.Length - segm.Length;
				int num4 = srr.ExpandedLength - searchResult.ExpandedRange.Length;
				segm = srr.Segment;
				if (num3 != 0)
				{
					if (!Document.ReplaceOffsets.ContainsKey(rowId))
					{
						Document.ReplaceOffsets.Add(rowId, new List<FindReplaceOffset<CharIndex>>());
					}
					FindReplaceOffset<CharIndex> item = new FindReplaceOffset<CharIndex>(new KeyValuePair<CharIndex, int>(charIndex, num3), info.FoundIn == FindWhereScope.Source);
					Document.ReplaceOffsets[rowId].Add(item);
				}
				if (num4 != 0)
				{
					if (!Document.ReplaceExpandedOffsets.ContainsKey(rowId))
					{
						Document.ReplaceExpandedOffsets.Add(rowId, new List<FindReplaceOffset<int>>());
					}
					FindReplaceOffset<int> item2 = new FindReplaceOffset<int>(new KeyValuePair<int, int>(num, num4), info.FoundIn == FindWhereScope.Source);
					Document.ReplaceExpandedOffsets[rowId].Add(item2);
				}
				// The new hash becomes the reference for isSegmentHashCorrect, so a second match
				// in this row is checked against the segment as it is after this replacement.
				Document.NewSegmentHashes[rowId] = segm.GetHashCode();
				info.SegmentText = (Document.ReplaceExpandTagsToText ? expandedFormatConverter.ToExpandedFormat(srr.Segment).ExpandedText : srr.Segment.FinalTextWithTags());
				// Clearing Ignore unchecks the row, so it is not picked up again by Replace All.
				info.Ignore = false;
				alreadyReplaced.Add(info);
				return ReplaceResult.Successful;
			}
			return ReplaceResult.Unsuccessful;
		}

		/// <summary>
		/// Adds the deltas of all recorded replacements in the row whose original start is at or
		/// before charPos. Rows without offsets return charPos unchanged. With deltas (5, +3) and
		/// (20, -1), position 10 becomes 13 and 25 becomes 27.
		/// </summary>
		private CharIndex calculateShiftedCharPos(CharIndex charPos, Guid segmentId)
		{
			if (Document.ReplaceOffsets.ContainsKey(segmentId))
			{
				CharIndex charIndex = CharIndex.Zero;
				foreach (FindReplaceOffset<CharIndex> current in Document.ReplaceOffsets[segmentId])
				{
					if (charPos >= current.Offset.Key)
					{
						charIndex += current.Offset.Value;
					}
				}
				charPos += charIndex;
			}
			return charPos;
		}

		/// <summary>
		/// Same shifting as calculateShiftedCharPos, applied to positions in the expanded format
		/// with the expanded deltas.
		/// </summary>
		private int calculateShiftedExpandedCharPos(int expandedCharPos, Guid segmentId)
		{
			if (Document.ReplaceExpandedOffsets.ContainsKey(segmentId))
			{
				int num = 0;
				foreach (FindReplaceOffset<int> current in Document.ReplaceExpandedOffsets[segmentId])
				{
					if (expandedCharPos >= current.Offset.Key)
					{
						num += current.Offset.Value;
					}
				}
				expandedCharPos += num;
			}
			return expandedCharPos;
		}

		/// <summary>
		/// Compares the segment's current hash with the hash stored after the last replacement in
		/// this row. When no replacement has been stored, it uses the hash recorded when the match
		/// was found.
		/// </summary>
		private bool isSegmentHashCorrect(Segment segment, SegmentCheckDisplayInfo segmentCheckDisplayInfo)
		{
			int value;
			int num = Document.NewSegmentHashes.TryGetValue(segmentCheckDisplayInfo.RowId, out value) ? value : segmentCheckDisplayInfo.SegmentCheckInfo.SegmentHash;
			return num == segment.GetHashCode();
		}

		/// <summary>
		/// Runs Replace All, then saves every changed document and closes its undo copy in finally,
		/// so this also happens if a replacement throws. Afterwards it refreshes the grid and
		/// reports matches skipped because their segment changed.
		/// </summary>
		private bool onReplaceAll()
		{
			List<Guid> changedDocuments = new List<Guid>();
			bool flag = false;
			try
			{
				flag = replaceAllInSegments(changedDocuments);
			}
			finally
			{
				foreach (Guid item in changedDocuments)
				{
					TranslationDocument docById = Document.GetDocById(item);
					docById.SaveDocument();
					docById.CloseFullUndoCopyIfOpen(RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ReplaceAll"));
				}
				updateGrid();
				onSegmentInfoSelected(true);
				if (flag)
				{
					MessageBox.Show(string.Format(RentaZoResourceManager.Instance.GetString("FindReplaceListing.ReplaceAll.HasChangedSegment"), Document.IsTMResolve ? "TM entries" : "segments"), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			return true;
		}

		/// <summary>
		/// Replaces every checked match, collects the ids of documents that were edited, and
		/// returns true if any match was skipped because its segment or entry had changed.
		/// </summary>
		private bool replaceAllInSegments(List<Guid> changedDocuments)
		{
			Guid empty = Guid.Empty;
			bool result = false;
			foreach (SegmentCheckDisplayInfo shownSegmentInfo in Document.ShownSegmentInfos)
			{
				// Only infos with Ignore set (checked in the Replace column) are processed.
				if (!shownSegmentInfo.Ignore)
				{
					continue;
				}
				if (!Document.IsTMResolve)
				{
					TranslationDocument docById = Document.GetDocById(shownSegmentInfo.DocumentId);
					TranslationRow translationRow = null;
					if (docById != null)
					{
						int index;
						translationRow = docById.GetRowBySegmentId(shownSegmentInfo.RowId, out index);
						if (translationRow != null)
						{
							// A full copy is opened whenever the document id differs from the
							// previous one. Results in order A, A, B open one copy for A and one
							// for B, which onReplaceAll closes per changed document.
							if (shownSegmentInfo.DocumentId != empty)
							{
								empty = shownSegmentInfo.DocumentId;
								docById.Accessor.OpenFullCopy();
							}
							Segment segm;
							if (shownSegmentInfo.SegmentCheckInfo.IsSourceSideRelated)
							{
								segm = translationRow.Source;
								// A SegmentChanged result for source-side matches also triggers
								// the final message.
								if (doReplaceInSegment(shownSegmentInfo, ref segm, silent: false, docById.TranslationEnv.LanguagePair) == ReplaceResult.SegmentChanged)
								{
									result = true;
								}
								// The segment is written back whatever the result;
								// doReplaceInSegment changes it only on success.
								docById.Accessor.SetSource(index, segm, true);
							}
							else
							{
								segm = translationRow.Target;
								ReplaceResult item = doReplaceInSegment(shownSegmentInfo, ref segm, silent: false, docById.TranslationEnv.LanguagePair);
								if (item == ReplaceResult.SegmentChanged)
								{
									result = true;
								}
								docById.Accessor.SetTarget(index, segm);
							}
							docById.Accessor.SetTranslationStateNotConfirmed(index, TranslationStates.PartiallyEdited);
							if (!changedDocuments.Contains(shownSegmentInfo.DocumentId))
							{
								changedDocuments.Add(shownSegmentInfo.DocumentId);
							}
						}
					}
					continue;
				}
				// TM replacements are silent, so formatting-spoiling replacements fail instead of
				// asking. Each processed entry is time-stamped and reported modified, even when
				// nothing was replaced.
				Document.NeedToCommitTM = (btnCommitTM.Enabled = true);
				byte[] array = shownSegmentInfo.RowId.ToByteArray();
				int key = (Convert.ToInt32(array[1]) << 8) + Convert.ToInt32(array[0]);
				EditedTMEntry tMEntry = Document.GetTMEntry(key);
				Segment segm2;
				if (shownSegmentInfo.SegmentCheckInfo.IsSourceSideRelated)
				{
					segm2 = tMEntry.Entry.SourceSegment;
				}
				else
				{
					segm2 = tMEntry.Entry.TargetSegment;
				}
				ReplaceResult item2 = doReplaceInSegment(shownSegmentInfo, ref segm2, silent: true, Document.tmInfo.LanguagePair);
				if (item2 == ReplaceResult.SegmentChanged)
				{
					result = true;
				}
				else if (item2 == ReplaceResult.Successful)
				{
					storeReplacedSegment(tMEntry, shownSegmentInfo, segm2);
				}
				tMEntry.Entry.Modified = DateTime.UtcNow;
				Document.TMEntryModified(tMEntry.Entry, key);
			}
			return result;
		}

		/// <summary>
		/// Writes a replaced segment back to the side of the TM entry that the match is on.
		/// </summary>
		private static void storeReplacedSegment(EditedTMEntry tMEntry, SegmentCheckDisplayInfo info, Segment segm)
		{
			if (info.SegmentCheckInfo.IsSourceSideRelated)
			{
				tMEntry.Entry.SourceSegment = segm;
			}
			else
			{
				tMEntry.Entry.TargetSegment = segm;
			}
		}

		/// <summary>
		/// F1 opens the find and replace list help page.
		/// </summary>
		private void FindReplaceListingControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				HelpHelper.ShowHelp("find_and_replace_list.html");
			}
		}

		/// <summary>
		/// Copies the change tracking view state from the active command control if it supports
		/// change tracking. Otherwise it takes the state from the open documents, where the last
		/// one that supports it wins.
		/// </summary>
		private void setDefaultChangeTrackingViewState()
		{
			IChangeTrackerControl changeTrackerControl = RentaZo.Application.ClientApplication.Instance.WindowManager.ActiveCommandControl as IChangeTrackerControl;
			if (changeTrackerControl != null)
			{
				changeTrackingViewState = changeTrackerControl.ChangeTrackingViewState;
				return;
			}
			foreach (Document openned in RentaZo.Application.ClientApplication.Instance.WindowManager.OpennedDocuments)
			{
				changeTrackerControl = (openned as IChangeTrackerControl);
				if (changeTrackerControl != null)
				{
					changeTrackingViewState = changeTrackerControl.ChangeTrackingViewState;
				}
			}
		}

		/// <summary>
		/// Designer layout: the base listing's images and labels plus the Find what and Replace
		/// with label pairs added to the header panel.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FindReplaceListingControl));
			this.lblFindInSource = new System.Windows.Forms.Label();
			this.lblFindInSourceValue = new System.Windows.Forms.Label();
			this.lblReplaceValue = new System.Windows.Forms.Label();
			this.lblReplace = new System.Windows.Forms.Label();
			this.panelItemActions.SuspendLayout();
			base.SuspendLayout();
			this.images.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("images.ImageStream");
			this.images.Images.SetKeyName(0, "resolved");
			this.images.Images.SetKeyName(1, "error");
			this.images.Images.SetKeyName(2, "warning");
			this.lblLocationValue.Location = new System.Drawing.Point(168, 4);
			this.lblLocationValue.Size = new System.Drawing.Size(536, 20);
			this.lblLocationValue.Location = new System.Drawing.Point(168, 4);
			this.lblDocumentQualifiedName.Size = new System.Drawing.Size(536, 20);
			this.lblLocation.Size = new System.Drawing.Size(162, 20);
			this.panelItemActions.Location = new System.Drawing.Point(356, 16);
			this.panelItemActions.Visible = false;
			this.lblNoSegment2.Text = "There are no segments to show.";
			this.lblFindInSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold);
			this.lblFindInSource.Location = new System.Drawing.Point(0, 28);
			this.lblFindInSource.Name = "lblFindInSource";
			this.lblFindInSource.Size = new System.Drawing.Size(162, 23);
			this.lblFindInSource.TabIndex = 1;
			this.lblFindInSource.Text = "Find what";
			this.lblFindInSourceValue.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblFindInSourceValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f);
			this.lblFindInSourceValue.Location = new System.Drawing.Point(168, 28);
			this.lblFindInSourceValue.Name = "lblFindInSourceValue";
			this.lblFindInSourceValue.Size = new System.Drawing.Size(539, 23);
			this.lblFindInSourceValue.TabIndex = 2;
			this.lblFindInSourceValue.AutoEllipsis = true;
			this.lblReplaceValue.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblReplaceValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f);
			this.lblReplaceValue.Location = new System.Drawing.Point(168, 52);
			this.lblReplaceValue.Name = "lblReplaceValue";
			this.lblReplaceValue.Size = new System.Drawing.Size(537, 23);
			this.lblReplaceValue.TabIndex = 3;
			this.lblReplace.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold);
			this.lblReplace.Location = new System.Drawing.Point(0, 52);
			this.lblReplace.Name = "lblReplace";
			this.lblReplace.Size = new System.Drawing.Size(162, 23);
			this.lblReplace.TabIndex = 5;
			this.lblReplace.Text = "Replace with";
			this.pnlHeader.Controls.Add(this.lblFindInSource);
			this.pnlHeader.Controls.Add(this.lblFindInSourceValue);
			this.pnlHeader.Controls.Add(this.lblReplace);
			this.pnlHeader.Controls.Add(this.lblReplaceValue);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Name = "FindReplaceListingControl";
			base.KeyDown += new System.Windows.Forms.KeyEventHandler(FindReplaceListingControl_KeyDown);
			this.panelItemActions.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Outcome of doReplaceInSegment. Callers show a message for SegmentChanged and store TM
		/// entries only on Successful.
		/// </summary>
		private enum ReplaceResult
		{
			Unknown = 0,
			Successful = 1,
			Unsuccessful = 2,
			AlreadyReplaced = 3,
			SegmentChanged = 4
		}
	}
}
