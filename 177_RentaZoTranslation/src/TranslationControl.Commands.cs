/*
 * Implements the translation panel's command handlers: termbase hit edits, go-to and hit
 * navigation, segment split and join, tag insertion and removal, spelling, preview and text
 * filtering. Most handlers read the active grid row from tgrid or the active hit row from tres,
 * return early when nothing is active, and return true on every path, including when they do
 * nothing. Split, join and multi-row tag removal wrap their change in
 * Document.DataAccessor.OpenFullCopy and CloseFullCopy with an undo message, then bring the grid
 * back in step with the document. Most termbase edits end with onForceScanSegment so the hits
 * shown for the active segment are computed again.
 */
namespace RentaZo.Translation.Legacy
{
	using System;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Diagnostics;
	using MouseSB;

	using RentaZo.Common;
	using RentaZo.Common.GUI;
	using RentaZo.Common.Application;
	using RentaZo.Termbase;
	using RentaZo.Termbase.Common;
	using RentaZo.TranslationMemory.Common;
	using RentaZo.TranslationEnvironment.Common;
	using RentaZo.TranslationEnvironment.GUI.AutoCorrect;
	using RentaZo.TranslationEnvironment.GUI;
	using RentaZo.Controls.EditBox;
	using LSCHit = RentaZo.CoreStructures.LSCHit;
	using CorpusHit = RentaZo.CoreStructures.CorpusHit;
	using MouseCursor = RentaZo.Common.GUI.MouseCursor;
	using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
	using DocumentEditPosition = RentaZo.Controls.DocumentEditPosition;
	using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;
	using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
	using ManualTBLookupForm = RentaZo.Translation.Legacy.LegacyManualTBLookupForm;
	using RentaZo.ApplicationFramework;
	using RentaZo.Framework;
	using RentaZo.Termbase.GUI;
	using RentaZo.DocConverterFramework;
	using Uniscribe;

	using RentaZo.Common.ResFx;
	using AppResourceManager = RentaZo.Common.ResFx.ResourceManager;

	using RentaZo.DocConverters.XLIFF;
	using RentaZo.TranslationEnvironment;
	using RentaZo.Common.Activation;
	using RentaZo.Controls.Application;

	/// <summary>
	/// A TranslationControl is the main panel for displaying document segments for translation purposes. It
	/// contains a translation grid control.
	/// </summary>
	public partial class TranslationControl : DocumentControl, IUndoable, RentaZo.Controls.IComplexSearchable, RentaZo.Controls.ISegmentPairSourceControlEx, RentaZo.Controls.IEditableControlEx, ISB
	{
	    #region Command handling

		/// <summary>
		/// Removes one term of the hit's entry, on the source or target side, and sends the changed
		/// entry back through TermbaseManager. The term index stored in the hit picks which
		/// alternative goes, so it must still match the entry's term list.
		/// </summary>
		private void doRemoveTermAlternativeFromTBHit( bool isSource, TBHitEx tbHit )
		{
			// The removal is made on the result of Clone, not on tbHit.Entry itself, and only that
			// result is passed to UpdateEntry.
			TBEntryEx e = tbHit.Entry.Clone();
			if ( isSource )
				e.Languages[tbHit.SourceLanguage].Terms.RemoveAt( tbHit.SourceTermIndex );
			else
				e.Languages[tbHit.TargetLanguage].Terms.RemoveAt( tbHit.TargetTermIndex );
			
			TermbaseManager.Instance.UpdateEntry( e,
				tbHit.ProjectInfo );

			// Scans the active segment again so the hit list reflects the changed entry.
			onForceScanSegment();
		}

		/// <summary>
		/// Deletes the source or target alternative of the termbase hit selected in the hit list,
		/// after activation is checked and the user confirms. Nothing happens when no hit row is
		/// active or the active hit is not a TBHitEx.
		/// </summary>
		private void doDeleteTermAlternative( bool isSource )
		{
			if ( ActivationHandler.GetAuthCode( 100 ) != 1 )
			{
				NeedActivation.Show();
				return;
			}
			int rowIndex = tres.TranslationHitsControl.ActiveRowNum;
			if ( rowIndex == -1)
				return;
			ITextPairProvider org = tres.TranslationHitsControl.Source[rowIndex];
			TBHitEx tbHit = org as TBHitEx;
			if ( tbHit != null )
			{
				TBEntryInfo tbInfo = TermbaseManager.Instance.EntryInfo;

				// The language code of the side being deleted; without it the entry's term list
				// can't be looked up, so the method stops.
				string langCode = isSource ? tbHit.SourceLanguage : tbHit.TargetLanguage;
				string replacement2 = isSource ? null : tbHit.GetText2.FinalPlainText;
				string replacement1 = isSource ? tbHit.GetText1.FinalPlainText : null;

				if ( langCode == null )
					return;

				// With a single term left, the dialog chooses: Yes goes to onHitEdit, No removes
				// only this alternative, and any other result falls out of the method doing
				// nothing.
				if ( tbHit.Entry.Languages[langCode].Terms.Count < 2 )
				{
					// Only 1 alternative for this term in this language, maybe delete entire entry.
					DeleteTermAlternativeForm    tdata = new DeleteTermAlternativeForm() ;
					DialogResult res = tdata.ShowDialog();
					if ( res == DialogResult.Yes )
					{
						// Simple delete.
						onHitEdit();
						return;
					}
					if ( res == DialogResult.No )
					{
						// Try delete alternative.
						doRemoveTermAlternativeFromTBHit( isSource, tbHit );
						return;
					}
				}
				else
				{
					// Ask.
					string	  rmsg = isSource ? "Translation.ConfirmDeleteTBSourceAlternative.Text" :
						"Translation.ConfirmDeleteTBTargetAlternative.Text";
					string	  msg = RentaZoResourceManager.Instance.GetString( rmsg );
					string rcaption = "Translation.ConfirmDeleteTBAlternative.Caption";
					string	  caption = RentaZoResourceManager.Instance.GetString( rcaption );

					// The cursor is shown before each message box, since the user must click a
					// button.
					MouseCursor.Show();
					DialogResult da = MessageBox.Show(
						this.ParentForm, msg, caption,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question );
					if ( da != DialogResult.Yes )
						return;
					doRemoveTermAlternativeFromTBHit( isSource, tbHit );
				}
			}
		}

		/// <summary>
		/// Both alternative-delete commands share doDeleteTermAlternative; the flag picks the side.
		/// </summary>
		private bool onHitDeleteSourceAlternative()
		{
			doDeleteTermAlternative( true );

			return true;
		}

		private bool onHitDeleteTargetAlternative()
		{
			doDeleteTermAlternative( false );

			return true;
		}

		private bool onDisplayAllHits()
		{
			tres.OnDisplayAllHits();

			return true;
		}

		/// <summary>
		/// Adds the selected text as an alternative to the term term.
		/// </summary>
		private bool onHitAddSelectionAsAlternative()
		{
			if ( ActivationHandler.GetAuthCode( 100 ) != 1 )
			{
				NeedActivation.Show();
				return true;
			}
			int rowIndex = tres.TranslationHitsControl.ActiveRowNum;
			if ( rowIndex == -1)
				return true;
// No active, editable row is a special case.
			if ( tgrid.RowCount == 0 || tgrid.ActiveRowNum == -1 )
				return true;
			ITextPairProvider org = tres.TranslationHitsControl.Source[rowIndex];
			TBHitEx tbHit = org as TBHitEx;
			if ( tbHit != null )
			{
				// Each side of the new term is taken from the selection in its own cell.
				EditContent editContent1 = tgrid.ActiveRow.SourceCell.SelectedContent;
				EditContent editContent2 = tgrid.ActiveRow.TargetCell.SelectedContent;
				string replacement1 = editContent1.TagSplitText.Trim();
				string replacement2 = editContent2.TagSplitText.Trim();

				TBEntryInfo tbInfo = TermbaseManager.Instance.EntryInfo;
				// The term is offered only when the hit's project languages include both language
				// names of the termbase entry info; otherwise an error message is shown and
				// nothing is added.
				if(tbHit.ProjectInfo.GlobalInfo.Languages.Contains(tbInfo.sourceLangName)
				&& tbHit.ProjectInfo.GlobalInfo.Languages.Contains(tbInfo.targetLangName))
				{
					// The edit form is prepared with the hit's entry and the trimmed selections;
					// the segment is scanned again only when the user confirms with OK.
					EditTBEntryForm    etef = EditTBEntryForm.CreateForAddTerm(
						tbHit.Entry, replacement1, replacement2,
						tbHit.ProjectInfo, Document.TranslationEnv.LanguagePair );
					if ( etef.ShowDialog() == DialogResult.OK )
					{
						onForceScanSegment();
					}
				}
				else
				{
					string rErr = "Termbase.AddSelectionAsAlternative.LanguageError.text";
					string errMsg = RentaZoResourceManager.Instance.GetString( rErr );
					string rTitle = "Termbase.AddSomething.MissingLanguage.caption";
					string title = RentaZoResourceManager.Instance.GetString( rTitle );

					MouseCursor.Show();
					MessageBox.Show( ParentForm, errMsg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				}
			}
			return true;
		}

		/// <summary>
		/// Opens the autocorrect settings. The selected text is read from the control of the main
		/// window's active translation document, which may not be this control, while the language
		/// and resources come from this control's Document.
		/// </summary>
		private bool onAutoCorrectConfig()
		{
			AutoCorrectSettingsForm acForm = new AutoCorrectSettingsForm();
			string selectedText = null;
			TranslationDocument activeTransDoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
			if( activeTransDoc != null )
			{
				// We can only override it in a translation document
				// For upper case, we are interested in the selected text so that
				// our applied mode can be set...
				selectedText = ( (TranslationControl)activeTransDoc.DocumentControl ).SelectedText;
				// An empty selection is passed on as null, so the form can tell there is no
				// selection.
				if( string.Empty == selectedText )
					selectedText = null;
			}
			acForm.Initialize( Document.TargetLangCode, Document.AutoCorrectResources, selectedText );
			acForm.ShowDialog( GlobalServiceManager.Instance.BaseServices.MainForm );
			return true;
		}

		private bool onAutoPropagationConfig()
		{
			if ( ActivationHandler.GetAuthCode( 100 ) != 1 )
			{
				NeedActivation.Show();
				return true;
			}
			AutoPropagationSettingsForm apForm = new AutoPropagationSettingsForm();
			apForm.ShowDialog( GlobalServiceManager.Instance.BaseServices.MainForm );
			return true;
		}

		/// <summary>
		/// Looks up the selected text of the active cell in a manual termbase search and, on OK
		/// with an entry chosen, inserts that entry's target text into the active row's target.
		/// </summary>
		private bool onLookupTerm()
		{
			if ( ActivationHandler.GetAuthCode( 100 ) != 1 )
			{
				NeedActivation.Show();
				return true;
			}
			try
			{
				if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
					return true;

				bool isTarget = ( tgrid.ActiveColumn == SourceOrTarget.Target );
				// The lookup side follows the active column: the target cell's selection when the
				// target column is active, the source cell's otherwise.
				IEditBox cellForLookup = isTarget ? tgrid.ActiveRow.TargetCell : tgrid.ActiveRow.SourceCell;
				string replacement = cellForLookup.SelectedContent.TagSplitText.Trim();
				ManualTBLookupForm   mtf = new ManualTBLookupForm( isTarget, replacement, Document.TranslationEnv.LanguagePair );
				if ( mtf.ShowDialog() == DialogResult.OK )
				{
					if ( mtf.currentEntry != null )
					{
						string insBeforeCronw1 = mtf.currentEntry.tbHit.GetText2.FinalPlainText;
						// Only the part after the first colon is inserted, e.g. "abc:def" gives
						// colonPos 3 and Substring(4) yields "def". With no colon IndexOf gives
						// -1, so Substring(0) keeps the whole text.
						int colonPos = insBeforeCronw1.IndexOf( ":" );
						insBeforeCronw1 = insBeforeCronw1.Substring( colonPos+1 );

						insertIntoCurrentTarget( insBeforeCronw1, true );
					}
				}
				// The segment is scanned again whatever the dialog result, and any exception here
				// goes to the shared exception handler instead of reaching the caller.
				onForceScanSegment();
			}
			catch ( Exception ex )
			{
				ExceptionHandler.Instance.Process( ex );
			}
			return true;
		}

		/// <summary>
		/// Moves the active row to the next row, up or down, that matches the go-to-next filter
		/// settings, searching to the end of the document and then wrapping to the other end. A
		/// selection of more than one row cancels the move.
		/// </summary>
		private void doGoToSegment( bool goUp, bool fillRowWhenLookupFinished )
		{
			if ( tgrid.Sel1.SelectionLength > 1 )
				return;

			if( ! tgrid.Focused )
				tgrid.Focus();

			bool hitFound = false;
			RowFilterOptions ffilt = GotoNextOptions.Instance.GoToNextSettings;
			// Example going down with 10 rows and row 5 active: the first loop tests rows 6 to 9,
			// then the wrap loop tests 0 to 4 and stops on reaching row 5, so the active row
			// itself is never tested.
			int startseg = goUp ? tgrid.ActiveRowNum - 1 : tgrid.ActiveRowNum + 1;
			while ( startseg >= 0 && startseg < Document.DataAccessor.RowCount )
			{
				if ( Document.DataAccessor.RowMatchesFilter( startseg, ffilt ) )
				{
					hitFound = true;
					break;
				}
				startseg += goUp ? -1 : 1;
			}
			if ( ! hitFound )
			{
				// Wrap around and see if there is a hit there.
				startseg = goUp ? Document.DataAccessor.RowCount - 1 : 0;
				// The loop also stops at either end of the range, so it ends when no row is active.
				while ( startseg != tgrid.ActiveRowNum && startseg >= 0 && startseg < Document.DataAccessor.RowCount )
				{
					if ( Document.DataAccessor.RowMatchesFilter( startseg, ffilt ) )
					{
						hitFound = true;
						break;
					}
					startseg += goUp ? -1 : 1;
				}
			}
			// When no row matches, a message is shown and the active row stays where it was.
			if ( ! hitFound )
			{
				string msgTitle = RentaZoResourceManager.Instance.GetString( "Translation.TranslationControl.GotoNextSegment.NoMore.Caption" );
				string msg = RentaZoResourceManager.Instance.GetString( "Translation.TranslationControl.GotoNextSegment.NoMore.Text" );
				MouseCursor.Show();
				MessageBox.Show( ParentForm, msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				return;
			}
			// The target row is recorded for a later fill only when asked; onGoToSegment always
			// passes false.
			if ( fillRowWhenLookupFinished )
			{
				rowToFillWhenLookupFinished = startseg;
			}
			// The row is made active first and then the selection is cleared and the target column
			// activated, so the caret ends up in the new row's target.
			tgrid.ActiveRowNum = startseg;
			tgrid.Sel1.ClearSelection();
			tgrid.ActiveColumn = SourceOrTarget.Target;
		}

		/// <summary>
		/// Comment and warning editing need an active row and no multi-row selection.
		/// </summary>
		private bool onAddComment()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null ||
				 tgrid.Sel1.SelectionLength != 0 )

				return true;
			tgrid.ActiveRow.EditComment();
			return true;
		}

		private bool onEditWarnings()
		{

			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null ||
				 tgrid.Sel1.SelectionLength != 0 )

				return true;
			tgrid.ActiveRow.EditWarnings();
			return true;
		}

		/// <summary>
		/// Uses the direction saved in the go-to options; an empty grid does nothing.
		/// </summary>
		private bool onGoToSegment()
		{
			if ( tgrid.RowCount > 0 )
			{
				doGoToSegment( GotoNextOptions.Instance.GoToSegmentDirectionUp, false );
			}
			return true;
		}

		private bool onNextSegment()
		{
			tgrid.NextSegment();
			return true;
		}

		private bool onPrevSegment()
		{
			tgrid.PrevSegment();
			return true;
		}

		/// <summary>
		/// Filters the grid by the trimmed selection of the active cell, or resets the text filter
		/// when the selection is empty.
		/// </summary>
		private bool onDynamicFilter()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;

			tgrid.FlushAllEditedData();

			tgrid.FlushAllEditedData();
			// Flushing edited data may lead to this control being disposed, so the method stops if
			// it was.
			if ( this.IsDisposed )
				return true;

			bool isTarget = ( tgrid.ActiveColumn == SourceOrTarget.Target );
			IEditBox cellForLookup = isTarget ? tgrid.ActiveRow.TargetCell : tgrid.ActiveRow.SourceCell;
			string replacement = cellForLookup.SelectedContent.TagSplitText.Trim();
			if ( String.IsNullOrEmpty( replacement ) )
			{
				tfilter.ResetTextFilter();
			}
			else
			{
				// The second argument is true when the selection came from the source column.
				tfilter.ApplyTextFilter( replacement, ! isTarget, false );
			}
			return true;
		}

		/// <summary>
		/// Runs the go-to command only when the settings dialog closes with OK, so new settings
		/// take effect right away.
		/// </summary>
		private bool onGoToSegmentSettings()
		{
			GoToSegmentForm gotoForm = new GoToSegmentForm(Document);
			gotoForm.ShowDialog( GlobalServiceManager.Instance.BaseServices.MainForm );
			if ( gotoForm.DialogResult == DialogResult.OK )
			{
				onGoToSegment();
			}
			return true;
		}

		private bool onCustomizeAppearance()
		{
			Form tform = new TranslationAppearanceForm()
			{
			  InvokeLocation = TranslationAppearanceForm.InvokeLocationValues.Translation
			};
			tform.ShowDialog( this );
			return true;
		}

		/// <summary>
		/// Splits the active segment at the source caret. Edits are flushed and the view updated
		/// first, and the split is refused while the data accessor reports filtering or sorting,
		/// since the grid row number is passed straight to the data accessor as a row index.
		/// </summary>
		private bool onSplitSegment()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;

			int activeRowNum = tgrid.ActiveRowNum;
			tgrid.FlushAllEditedData();
			// Need to dataBinder.UpdateView(), because if tags are new in the
			// a cell, the status of the segment may be changed by the tag's
			// parent.
			tgrid.FlushAllEditedData();
			dataBinder.UpdateView();

			if ( Document.DataAccessor.IsFilteredSorted )
				return true;

			if ( ! Document.DataAccessor.CanSplitSegment( activeRowNum ) )
				return true;
			// Now this is complex:
			int caretInsideTag;
			IEditBox ecb = tgrid.ActiveRow.SourceCell;
			// SegmentPos turns the caret into a text offset in the segment and reports, through
			// caretInsideTag, the index of the tag at the caret.
			int stxtpos = (ecb as IEditBox).SegmentPos( (ecb as IEditBox).InsPos, out caretInsideTag );

			Segment ts = Document.DataAccessor.GetSource( tgrid.ActiveRowNum );
			// The tag index moves past SegmentPart tags that sit at the same text offset and have
			// a following object, stopping at the first one that does not, so the split point
			// comes after those parts.
			if ( ts.Tags.Count > caretInsideTag )
			{
				while ( caretInsideTag < ts.Tags.Count && ts.Tags[caretInsideTag] is SegmentPart )
				{
					SegmentPart sp = ts.Tags[caretInsideTag] as SegmentPart;
					if ( sp.pos != stxtpos || ! sp.HasFollowingObject ) break;
					else caretInsideTag++;
				}
			}
			if ( ! ts.ValidateSplittingParameters( stxtpos, caretInsideTag ) )
				return true;

			if ( ! Document.DataAccessor.CanSplitSegment( activeRowNum ) )
				return true;


			// Setting InsideModifTransaction throws while a transaction is already open, and the
			// split is then dropped without changes.
			try
			{
				Document.InsideModifTransaction = true;
			}
			catch
			{
				// Document already has an open transaction
				return true;
			}
			// Once clearModifTransactionFlag has run the transaction is closed, so the finally
			// block must not reset the flag again; the boolean records that.
			bool accAlreadyClosed = false;
			try
			{
				Document.DataAccessor.OpenFullCopy();
				Document.DataAccessor.SplitSegment( activeRowNum, stxtpos, caretInsideTag, false );
				Document.clearModifTransactionFlag();
				accAlreadyClosed = true;
				Document.SaveDocumentRangeWithOverwrite( activeRowNum, activeRowNum+1, 1 );
			}
			finally
			{
				// CloseFullCopy runs even when the split or save throws, so the copy opened for
				// undo is always closed with the split undo message.
				string rMsg = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Split" );
				Document.DataAccessor.CloseFullCopy( rMsg );
				if ( ! accAlreadyClosed )
					Document.InsideModifTransaction = false;
			}
			Document.SaveDocument();

			tgrid.Sel1.ClearSelection();
			// The grid gains one row at the split position to match the extra segment, then the
			// view is redrawn and the row entered again.
			tgrid.InsertRowsAt( activeRowNum, 1, activeRowNum );

			UpdateView();
			onRowEnter( -1 );

			return true;
		}

		/// <summary>
		/// Joins segments: with no selection the active row and the one after it, otherwise the
		/// selected rows. Edits are flushed first and the join is refused while the data accessor
		/// reports filtering or sorting.
		/// </summary>
		private bool onJoinSegments()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;

			tgrid.FlushAllEditedData();
			// Need to dataBinder.UpdateView(), because if tags are new in the
			// a cell, the status of the segment may be changed by the tag's
			// parent.
			tgrid.FlushAllEditedData();
			dataBinder.UpdateView();

			if ( Document.DataAccessor.IsFilteredSorted )
				return true;

			int activeRowNum;
			int rowCount;
			if ( tgrid.Sel1.SelectionLength == 0 )
			{
				activeRowNum = tgrid.ActiveRowNum;
				rowCount = 2;
			}
			else
			{
				activeRowNum = tgrid.Sel1.SelectionStart;
				rowCount = tgrid.Sel1.SelectionLength;
			}
			// A one-row selection is widened to two, so at least the next row is joined.
			if ( rowCount == 1 )
				rowCount = 2;

			// The starting row must have a row after it; joining from the last row would have
			// nothing to merge.
			if ( activeRowNum >= tgrid.RowCount - 1 )
				return true;

			if ( ! Document.DataAccessor.CanJoinSegments( activeRowNum, rowCount ) )
				return true;

			try
			{
				Document.InsideModifTransaction = true;
			}
			catch
			{
				// Document already has an open transaction
				return true;
			}
			bool accAlreadyClosed = false;
			try
			{
				Document.DataAccessor.OpenFullCopy();
				Document.DataAccessor.JoinSegments( activeRowNum, rowCount, false );
				Document.clearModifTransactionFlag();
				accAlreadyClosed = true;
				Document.SaveDocumentRangeWithOverwrite( activeRowNum, activeRowNum, rowCount );
			}
			finally
			{
				string rMsg = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.JoinedN" );
				// The undo message is formatted with the number of joined segments.
				rMsg = String.Format( rMsg, rowCount.ToString() );
				Document.DataAccessor.CloseFullCopy( rMsg );
				if ( ! accAlreadyClosed )
					Document.InsideModifTransaction = false;
			}
			Document.SaveDocument();

			tgrid.Sel1.ClearSelection();
			// Example: selection start 3, length 4 joins rows 3 to 6 into row 3, so grid rows 4 to
			// 6, three of them, are removed.
			tgrid.RemoveRowsAt( activeRowNum + 1, rowCount - 1, activeRowNum );

			UpdateView();
			onRowEnter( -1 );

			return true;
		}


		/// <summary>
		/// Returns whatever the document's corpus lookup provider returns for the hit.
		/// </summary>
		private bool doHitOpenInCorpusDocuments(CorpusHit hit)
		{
			return Document.CorpusLookupProvider.HitOpenInCorpusDocuments(hit);
		}

		#endregion

        #region Misc event handling

		/// <summary>
		/// Checks that a term can be added: a primary termbase must exist for the target language,
		/// and a local primary termbase must not be open in a direct-edit document with the same
		/// Guid. Returns false after showing a message when either check fails.
		/// </summary>
		private bool doAddTermCheck()
		{
			if ( TermbaseManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode) == null )
			{
				string rMsg = "Termbase.NoTB.Text";
				string message = RentaZoResourceManager.Instance.GetString( rMsg );
				MouseCursor.Show();
				MessageBox.Show( this.ParentForm,
					message,
					AppDefines.AppName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation );
				return false;
			}

			if ( TermbaseManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode).GenericGlobalInfo.IsLocal() )
			{
				foreach ( RentaZo.ApplicationFramework.Document doc in MainWindowManager.Instance.Documents )
				{
					if ( doc is RentaZo.Termbase.GUI.DirectEdit.TBDirectEditDocument
						&& ( doc as RentaZo.Termbase.GUI.DirectEdit.TBDirectEditDocument ).Guid == TermbaseManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode).Guid )
					{
						string rMsg1 = "TranslationControl.ConfirmSegment.TBExclusion";
						string message1 = RentaZoResourceManager.Instance.GetString( rMsg1 );
						MouseCursor.Show();
						MessageBox.Show( this.ParentForm, message1, AppDefines.AppName,
						   MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Runs every check of doAddTermCheck and also refuses quick-add when the primary
		/// termbase's global info reports IsQTerm.
		/// </summary>
		private bool doQuickAddTermCheck()
		{
			if ( !doAddTermCheck() )
			{
				return false;
			}

			if ((TermbaseManager.Instance.GetPrimaryInfo(Document.TranslationEnv.LanguagePair.Target.LangCode).GenericGlobalInfo as TBGlobalInfo).IsQTerm)
			{
				string rMsg = "Termbase.PrimatyTBIsQTerm.Text";
				string message = RentaZoResourceManager.Instance.GetString( rMsg );
				MouseCursor.Show();
				MessageBox.Show( this.ParentForm,
					message,
					AppDefines.AppName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation );
				return false;
			}

			return true;
		}

		private bool onAddTerm()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;
			if ( ! doAddTermCheck() )
				return true;
			DefaultCommandHandler.Instance.ExecuteCommand( this, AppCommands.AddTerm, null );
			onForceScanSegment();
			return true;
		}

		private bool onAddNonTrans()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;
			DefaultCommandHandler.Instance.ExecuteCommand( this, AppCommands.AddNonTrans, null );
			onForceScanSegment();
			return true;
		}

		private bool onQuickAddTerm()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null )
				return true;
			if ( !doQuickAddTermCheck() )
				return true;
			DefaultCommandHandler.Instance.ExecuteCommand( this, AppCommands.QuickAddTerm, null );
			// The success flag is cleared after the rescan, so a later quick-add that doesn't
			// succeed doesn't rescan on its old value.
			if ( QuickAddTermWasSucceful )
			{
				onForceScanSegment();
				QuickAddTermWasSucceful = false;
			}
			return true;
		}

		/// <summary>
		/// Replaces the target cell's selection, or the caret position, with content that has empty
		/// text and a single tag.
		/// </summary>
		private void doInsertOneFormatTag()
		{
			IEditBox ecb = tgrid.ActiveRow.TargetCell;
			EditContent    e = new EditContent(
				"", null, 
				new EbTag[ 1 ] 
				{ 
					new EbTag( 0, null ) 
				} 
				);
			ecb.Replace( ecb.SelStart, ecb.SelEnd, e );
		}

		/// <summary>
		/// Tag commands act only on an editable target with the target column active. After the
		/// command runs, the row's format errors are refreshed, the active row's errors and
		/// warnings are redrawn, and the row's update flag is cleared.
		/// </summary>
		private bool onInsertNextFormatTag()
		{
		if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null ) return true;
		if ( ! Document.DataAccessor.IsTargetEditable( tgrid.ActiveRowNum ) )
			return true;

		if ( tgrid.ActiveColumn == SourceOrTarget.Source ) return true;

		DefaultCommandHandler.Instance.ExecuteCommand( this, "InsertNextFormatTag", null );
		Document.RefreshErrorsForRowFast( tgrid.ActiveRowNum, true /* format */ );
		TranslationSegmentStatus ss = Document.DataAccessor.GetStatus( tgrid.ActiveRowNum );
		redrawActiveRowErrors( ss.Errors, ss.Warnings );
		Document.DataAccessor.ClearUpdateFlag( tgrid.ActiveRowNum );
		return true;
		}

		private bool onRemoveAllTags()
		{
		if ( tgrid.RowCount == 0 ||tgrid.ActiveRowNum == -1 ) return true;
		if ( ! Document.DataAccessor.IsTargetEditable( tgrid.ActiveRowNum ) )
			return true;

		if ( tgrid.ActiveColumn == SourceOrTarget.Source ) return true;

		// Without a multi-row selection the command acts on the active row only; with one, the
		// user confirms and tags are removed from every selected row.
		if ( tgrid.Sel1.SelectionLength == 0 )
		{
			DefaultCommandHandler.Instance.ExecuteCommand( this, AppCommands.RemoveAllTags, null );
			Document.RefreshErrorsForRowFast( tgrid.ActiveRowNum, true );
			TranslationSegmentStatus ss = Document.DataAccessor.GetStatus( tgrid.ActiveRowNum );
			redrawActiveRowErrors( ss.Errors, ss.Warnings );
			Document.DataAccessor.ClearUpdateFlag( tgrid.ActiveRowNum );
		}
		else
		{
			string rMsg = RentaZoResourceManager.Instance.GetString( "Translation.RemoveAllTags.Text" );
			string rTitle = RentaZoResourceManager.Instance.GetString( "Translation.RemoveAllTags.Caption" );
			MouseCursor.Show();
			DialogResult da = MessageBox.Show( this.ParentForm,
				rMsg, rTitle,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation );
			if ( da == DialogResult.Cancel ) return true;

			// The active row is flushed before the full copy is opened so its pending edits are
			// part of the removal and the undo state.
			tgrid.FlushRow( tgrid.ActiveRowNum );
			Document.DataAccessor.OpenFullCopy();
			try
			{
				Document.RemoveAllTags( tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength );
			}
			catch
			{
				// On failure the full copy is still closed, with a failed-operation undo message,
				// before the exception is thrown again.
				Document.DataAccessor.CloseFullCopy( RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.FailedOperation" ) );
				throw;
			}
			string rUndoMsg = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.RemoveAllTags" );
			Document.DataAccessor.CloseFullCopy( rUndoMsg );
			tgrid.FlushAllEditedData();
			if ( this.IsDisposed )
				return true;
		}
		return true;
		}

		private bool onInsertAllFormatTags()
		{
		if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null ) return true;
		if ( ! Document.DataAccessor.IsTargetEditable( tgrid.ActiveRowNum ) )
			return true;

		if ( tgrid.ActiveColumn == SourceOrTarget.Source ) return true;

		DefaultCommandHandler.Instance.ExecuteCommand( this, AppCommands.InsertAllTag, null );
		Document.RefreshErrorsForRowFast( tgrid.ActiveRowNum, true );
		TranslationSegmentStatus ss = Document.DataAccessor.GetStatus( tgrid.ActiveRowNum );
		redrawActiveRowErrors( ss.Errors, ss.Warnings );
		Document.DataAccessor.ClearUpdateFlag( tgrid.ActiveRowNum );
		return true;
		}

		/// <summary>
		/// Opens a spelling form unless the document is empty or one is already shown, as tracked
		/// by the static SpellingForm.SpellingShown flag.
		/// </summary>
		private bool onSpelling()
		{
			if ( Document.IsEmpty )
				return true;
			if ( SpellingForm.SpellingShown )
				return true;

			/////// UPDATING GLOBAL IGNORE LISTS
			if ( Document.ProjectIgnoreLists.Count( Document.TranslationEnv.LanguagePair.Target.LangCode ) > 0 )
			{
				// If any ignore-list resource for the target language is not on this computer, the
				// whole list is updated once and the loop ends.
				foreach ( ResourceRef r in Document.ProjectIgnoreLists.GetListResource( Document.TranslationEnv.LanguagePair.Target.LangCode ) )
				{
					if ( !RentaZo.Common.Defines.IsMyComputerUrl( r.Url ) )
					{
						RentaZo.Controls.ResFx.RemoteResourceUpdater.UpdateResources(
							Document.ProjectIgnoreLists.GetListResource( Document.TranslationEnv.LanguagePair.Target.LangCode ),
							@"IgnoreLists", false );
						break;
					}
				}
			}
			/////// END OF UPDATING GLOBAL IGNORE LISTS

			tgrid.FlushAllEditedData();

			tgrid.FlushAllEditedData();
			if ( this.IsDisposed )
				return true;
			DocumentEditPosition ep = EditPosition;

			SpellingForm sform;
			{ // to dispose the CursorChanger before searching for the first error
				// The wait cursor lasts only while the form is built and initialized; the scope
				// closes before the first error is searched.
				using ( new CursorChanger( Cursors.WaitCursor ) )
				{
					{
						try
						{
							sform =  new SpellingForm( Document, this );
							sform.isFirstInit = true;
							sform.Show( );
							SpellingForm.SpellingShown = true;
							sform.isFirstInit = false;
							sform.Focus( );
						}
						catch ( Exception x )
						{
							string message = RentaZoResourceManager.Instance.GetString( "Spelling.SpellingFailed" );
							RentazoAppException x2 = new RentazoAppException( message, x );
							// A failure while opening the form is wrapped with a localized
							// message, passed to the exception handler, and ends the command.
							ExceptionHandler.Instance.Process( x2, true, false );
							return true;
						}
						sform.InitializeSpellingController( );
					}
				}
			}
			// The first error is searched only when the form reports it is functional.
			if ( sform.Functional ) sform.FindNextError( );
				
			return true;
		}


		private bool onShowPreview()
		{
			// SwitchChecked toggles the command's check state; the new state drives both the
			// preview's menu check and its visibility.
			tprev.MenuCheck = commandBindingTable[ "ShowPreview" ].SwitchChecked();
			ShowPreview( commandBindingTable[ "ShowPreview" ].IsChecked );
			UpdateCommandUI();
			return true;
		}

		/// <summary>
		/// Both hit-list moves stay within row 0 and the last row and do nothing at either end.
		/// </summary>
		private bool onMoveUpInHits()
		{
			if ( tres.TranslationHitsControl.ActiveRowNum > 0 )
				tres.TranslationHitsControl.ActiveRowNum--;
			return true;
		}

		private bool onMoveDownInHits()
		{
			if ( tres.TranslationHitsControl.ActiveRowNum < tres.TranslationHitsControl.RowCount-1 )
				tres.TranslationHitsControl.ActiveRowNum++;
			return true;
		}

		/// <summary>
		/// Inserts the text of the next hit, from the active hit row on, whose data is a
		/// VeldeViklatableHit into the active target, with a space appended when enabled. If no
		/// such hit lies at or after the active hit row, nothing is inserted.
		/// </summary>
		private bool onInsertNextVeldeViklation()
		{
			if ( tgrid.RowCount == 0 || tgrid.ActiveRow == null || tres.TranslationHitsControl.ActiveRowNum == -1 )
				return true;
			if ( ! Document.DataAccessor.IsTargetEditable( tgrid.ActiveRowNum ) )
				return true;

			RentaZo.Translation.TranslationHitRow    thr = tres.TranslationHitsControl.ActiveRow;
			while ( ! ( thr.Data is VeldeViklatableHit ) )
			{
				if ( tres.TranslationHitsControl.ActiveRowNum == tres.TranslationHitsControl.RowCount-1 )
					return true;
				tres.TranslationHitsControl.ActiveRowNum++;
				thr = tres.TranslationHitsControl.ActiveRow;
			}
			insertIntoCurrentTarget( thr.Data.GetText2.FinalPlainText, true );
			// Jump to next row
			if ( tres.TranslationHitsControl.ActiveRowNum == tres.TranslationHitsControl.LastVisibleRow )
			{
				tres.TranslationHitsControl.ActiveRowNum = 0;
				thr = tres.TranslationHitsControl.ActiveRow;
				while ( ! ( thr.Data is VeldeViklatableHit ) )
				{
					tres.TranslationHitsControl.ActiveRowNum++;
					thr = tres.TranslationHitsControl.ActiveRow;
				}
			}
			else
				tres.TranslationHitsControl.ActiveRowNum++;
			return true;
		}

	    #region Insertion to target text handling

		/// <summary>
		/// Inserts the text of the given segment into the currently open editable row's target cell, using the
		/// current selection (or current caret position) and taking the purpose of the given segment into
		/// account.
		/// </summary>
		/// <param name="s">The segment to be inserted.</param>
		/// <param name="keepFormattingInGrid">Indicates whether formatting inside <c>s</c> shall be kept.</param>
		/// <param name="appendSpaceIfNeeded">A value indicating whether a space should be appended after the insertion.</param>
		private void insertIntoCurrentTarget( Segment s, bool keepFormattingInGrid, bool appendSpaceIfNeeded )
		{
			// Most of the search hits (but not machine translations or spell checking replacements) should end with a space.
			// It has been requested that it shouldn't be hardcoded but made optional instead, so we put the settings in User App Data.
			if ( appendSpaceIfNeeded && UserApplicationData.Instance.AppendSpaceToTerm )
				s.resetText( s.Text + " " );

			tgrid.ActiveRow.ReplaceInTarget( s, keepFormattingInGrid );

			// Focus goes back to the active row so typing continues in the target cell; the string
			// overload below does not refocus.
			tgrid.FocusActiveRow();
		}


		/// <summary>
		/// Inserts the text into the currently open editable row's target cell,
		/// and appends a space if requested and the user's Append Space option is enabled.
		/// </summary>
		/// <param name="text">The text to be inserted.</param>
		/// <param name="appendSpaceIfNeeded">Should we append a space?</param>
		private void insertIntoCurrentTarget( string text, bool appendSpaceIfNeeded )
		{
			// Most of the search hits (but not machine translations or spell checking replacements) should end with a space.
			// It has been requested that it shouldn't be hardcoded but made optional instead, so we put the settings in User App Data.
			if ( appendSpaceIfNeeded && UserApplicationData.Instance.AppendSpaceToTerm )
				text = text + " ";

			// The text replaces the target's selection or is inserted at the caret, without
			// formatting.
			tgrid.ActiveRow.ReplaceInTarget( text );
		}
		#endregion

	    #endregion
	}
}
