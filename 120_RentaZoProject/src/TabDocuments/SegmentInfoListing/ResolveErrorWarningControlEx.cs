/*
 * Drives the tab that lists QA errors and warnings for either a set of translation documents or a
 * translation memory, chosen by Document.IsTMResolve. Selecting a grid row fills the header labels
 * and highlights the reported range in the attached edit row, which is either translationRow or
 * tmEditRow. Command handlers for ignore, correct, confirm, refresh and export change the
 * underlying check infos and then rebuild the grid through the base class's
 * populateAndUpdateGrid/updateGrid, restoring the selection and scroll position afterwards.
 * handleUpdateCommandUI turns each command on or off from the selected item, and updateGridAtRow
 * sets per-row colours, tooltips and whether the ignore checkbox can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common.Data;

using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.LightResources;
using RentaZo.LightResources.KeyboardShortcuts;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Reports.QA;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation.ChangeTracking;
using RentaZo.Project.Logic;
using RentaZo.QA;
using Segment = RentaZo.CoreStructures.Segment;
using DesignHelper = RentaZo.Common.DesignHelper;
using CommandHandler = RentaZo.ApplicationFramework.CommandBinding.CommandHandler;
using InlineTagShowState = RentaZo.Controls.InlineTagShowState;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
	/// <summary>	Resolve errors and warnings listing control.  </summary>
	/// <seealso cref="T:RentaZo.Project.TabDocuments.SegmentInfoListing.SegmentInfoListingControlEx"/>
	public class ResolveErrorWarningControlEx : SegmentInfoListingControlEx
	{
        /// <summary>
        /// Status icons looked up by key from the image list in parseImages; getRowImage returns
        /// one of these three for each grid row.
        /// </summary>
        private Image resolvedImage;
        private Image errorImage;
        private Image warningImage;

		/// <summary>
		/// Designer container; the labels and text box below are created in InitializeComponent and
		/// placed in pnlHeader.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblShortDescriptionValue;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtLongDescriptionValue;
		private System.Windows.Forms.Label lblCorrectionValue;
		private System.Windows.Forms.Label lblCorrection;
        
		/// <summary>
		/// Localized tooltips read once per instance: the first three go on the status image cell
		/// in updateGridAtRow, and disabledIgnoreTip goes on an ignore checkbox that cannot be
		/// used.
		/// </summary>
		private readonly string warningTip = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipWarning");
		private readonly string resolvedTip = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipResolved");
		private readonly string errorTip = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipError");
		private readonly string disabledIgnoreTip = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarningsListControl.ToolTipDisabledIgnore");

		/// <summary>
		/// Initializes a new instance of the <see cref="T:RentaZo.Project.TabDocuments.SegmentInfoListing.ResolveErrorWarningControlEx"/> class. </summary>
		public ResolveErrorWarningControlEx()
		{
			this.InitializeComponent();

			// Localizes control texts after the designer has created them, so this call must
			// follow InitializeComponent.
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// In the designer, stop before creating the change-tracking handler and reading the
			// image list, which need the running application.
			if( DesignHelper.IsDesigning() )
				return;

			this.ChangeTrackingHandler = new ChangeTrackingCommandHandler( this );

			// Do not show panel with the buttons by default
			this.panelCommands.Visible = false;

            // Must run after InitializeComponent, which assigns the "resolved", "error" and
            // "warning" keys to the image list entries.
            parseImages();
        }

        private void parseImages()
        {
            // Indexing by a key that is not in the list gives null, so these keys must stay in
            // step with the SetKeyName calls in InitializeComponent.
            this.resolvedImage = this.images.Images["resolved"];
            this.errorImage = this.images.Images["error"];
            this.warningImage = this.images.Images["warning"];
        }
		
        #region Init & load related stuff
		//////////////////////////////////////////////////////////////
		// Init stuff
		/// <summary>	Initializes the command table.  </summary>
		protected override void InitCommandTable()
		{
			// Base commands are bound first, and the bindings below are added on top of them in
			// the same table.
			base.InitCommandTable();

			// Each binding routes an application command to a private handler that returns true
			// when it has handled the command; the false argument is passed through unchanged for
			// every binding.
			this.addCommandBindingWithHandler( AppCommands.REWMovePrevious, new CommandHandler( this.onMoveUpInList ), false );
			this.addCommandBindingWithHandler( AppCommands.REWMoveNext, new CommandHandler( this.onMoveDownInList ), false );

            this.addCommandBindingWithHandler(AppCommands.REWIgnoreAndMove, new CommandHandler( this.onIgnore ), false);
            this.addCommandBindingWithHandler(AppCommands.REWAutoCorrect, new CommandHandler( this.onCorrect ), false);
			this.addCommandBindingWithHandler( AppCommands.REWRefreshData, new CommandHandler( this.doRefreshData ), false );
			this.addCommandBindingWithHandler( AppCommands.REWExportReport, new CommandHandler( this.doExportReport ), false );

			this.addCommandBindingWithHandler( AppCommands.REWIgnoreAll, new CommandHandler( this.onIgnoreAll ), false );
			this.addCommandBindingWithHandler( AppCommands.REWConfirm, new CommandHandler( this.onConfirm ), false );
			this.addCommandBindingWithHandler(AppCommands.REWConfirmWithoutUpdate, new CommandHandler(this.onConfirmWithoutUpdate), false);
            this.addCommandBindingWithHandler( AppCommands.REWIgnoreForRow, new CommandHandler( this.onIgnoreForRow ), false );
			this.addCommandBindingWithHandler( AppCommands.REWHideIgnored, new CommandHandler( this.onHideIgnoredChecked ), false );
			this.addCommandBindingWithHandler( AppCommands.REWHideWarnings, new CommandHandler( this.onHideWarningsChecked ), false );
			// Both filter toggles start unchecked, so ignored items and warnings are shown until
			// the user switches a filter on.
			this.safeSetCheckedCommandBinding( AppCommands.REWHideIgnored, false );
			this.safeSetCheckedCommandBinding( AppCommands.REWHideWarnings, false );
			this.addChangeTrackingDefaultCommands();
		}

		/// <summary>Updates the shown data described by data.  </summary>
		public override void UpdateShownData()
		{
			// Clears the detail header before the base rebuilds the list, so no text from the
			// previous selection stays visible when nothing is selected afterwards.
			this.lblShortDescriptionValue.Text = "";
			this.lblLocationValue.Text = "";
			this.setDocumentQualifiedNameAndTooltipWithContext( "", "" );
			this.txtLongDescriptionValue.Text = "";

			base.UpdateShownData();
		}

		/// <summary>Executes the 'document attached' operation.  </summary>
		protected override void OnDocumentAttached()
		{
			base.OnDocumentAttached();

			// Columns are removed and re-added on each attach, so the set and order depend on the
			// current document: the TM layout has five columns with no document name and relabels
			// the row-number column as an entry column.
			this.dgvInfoList.Columns.Clear();
			// For a TM resolve the confirm link is also relabelled to the localized
			// check-entry-again text.
			if( this.Document.IsTMResolve )
			{
				this.dgvRowNumberTextBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarningsListControl.ColumnHeader.Entry" );
				this.lnkConfirm.Text = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.lnkCheckEntryAgain" );
				this.dgvInfoList.Columns.AddRange(
					new System.Windows.Forms.DataGridViewColumn[]
					{
						this.segmentInfoTypeDataGridViewImageColumn,
						this.dgvRowNumberTextBoxColumn,
						this.dgvCodeTextBoxColumn,
						this.dgvDescriptionTextBoxColumn,
						this.ignoreDataGridViewCheckBoxColumn
					} );
			}
			else
			{
				this.dgvInfoList.Columns.AddRange(
					new System.Windows.Forms.DataGridViewColumn[]
					{
						this.segmentInfoTypeDataGridViewImageColumn,
						this.dgvDocumentNameTextBoxColumn,
						this.dgvRowNumberTextBoxColumn,
						this.dgvCodeTextBoxColumn,
						this.dgvDescriptionTextBoxColumn,
						this.ignoreDataGridViewCheckBoxColumn
					} );
			}
		}

		/// <summary>
		/// Gets the document. </summary>
		/// <value>The document.</value>
		public new ResolveErrorWarningDocument Document
		{
			// Casts the base document field; it assumes the attached document is a
			// ResolveErrorWarningDocument and throws an invalid cast otherwise.
			get { return ( ResolveErrorWarningDocument )this.document; }
		}

		/// <summary>
		/// Gets the shortcut context. </summary>
		/// <value>The shortcut context.</value>
		public override ShortcutContext ShortcutContext
		{
			get { return ShortcutContext.QALogWindow; }
		}

		/// <summary>
		/// Gets the force hidden ribbon page name. </summary>
		/// <value>The force hidden ribbon page name.</value>
		public override List<string> ForceHiddenRibbonPageName
		{
			get
			{
				// Takes the base list and removes the review page from it, so the review ribbon
				// page stays visible for this tab; SelectedRibbonPageName then chooses that same
				// page.
				List<string> hiddenRibbonPages = base.ForceHiddenRibbonPageName;
				hiddenRibbonPages.Remove("rpReview");
				return hiddenRibbonPages;
			}
		}

		/// <summary>
		/// Gets the name of the selected ribbon page. </summary>
		/// <value>The name of the selected ribbon page.</value>
		public override string SelectedRibbonPageName
		{
			//Alapból erre állunk
			get { return "rpReview"; }
		}
		#endregion

		#region UI related stuff
		//////////////////////////////////////////////////////////////
		// UI helpers
		/// <summary>	Handles the update command UI.  </summary>
		protected override void handleUpdateCommandUI()
		{
			// Change tracking and edit menu states are refreshed first, whatever the selection.
			this.UpdateChangeTrackingStates();
			this.UpdateEditMenuStates();

			// With nothing selected, every item-specific command is turned off and the header
			// shows the italic "no details" text; only refresh stays on, set at the end of the
			// method.
			if( this.SelectedSegmentInfo == null )
			{
				this.commandBindingTable[AppCommands.REWAutoCorrect].IsEnabled = false;
                this.commandBindingTable[AppCommands.REWConfirm].IsEnabled = false;
				this.commandBindingTable[AppCommands.REWConfirmWithoutUpdate].IsEnabled = false;
                this.commandBindingTable[AppCommands.REWIgnoreAll].IsEnabled = false;
                this.commandBindingTable[AppCommands.REWIgnoreAndMove].IsEnabled = false;
                this.commandBindingTable[AppCommands.REWMoveNext].IsEnabled = false;
                this.commandBindingTable[AppCommands.REWMovePrevious].IsEnabled = false;
				this.commandBindingTable[AppCommands.REWIgnoreForRow].IsEnabled = false;

                this.lblCorrectionValue.Text = String.Empty;
				this.setDocumentQualifiedNameAndTooltipWithContext("", "");
                this.lblShortDescriptionValue.Text = String.Empty;
	            this.lblLocationValue.Text = String.Empty;
				// A new Font is made from the current one with only the style changed, so family
				// and size are kept.
				this.txtLongDescriptionValue.Font = new Font( this.txtLongDescriptionValue.Font, FontStyle.Italic );
				this.txtLongDescriptionValue.Text = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.NoDetails" );
			}
			else
			{
				// These three flags feed the enable rule for ignore-and-move: the row must still
				// exist, must not be locked, and ix must not be null.
				bool segmentExistsInDocument = true;
				bool segmentCheckInfoExists = false;
				bool lockedRow = false;
                SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;
				if( !this.Document.IsTMResolve )
				{
					// A null document or an unknown segment id leaves targetRow null and index at
					// -1, which marks the segment as gone and skips the check-info lookup below.
					TranslationDocument doc = this.Document.GetDocById( item.DocumentId );
					TranslationRow targetRow = null;
					int index = -1;
					if( doc != null )
						targetRow = doc.GetRowBySegmentId( item.RowId, out index );
					if ( null == targetRow )
						segmentExistsInDocument = false;
					else 
						lockedRow = targetRow.Decoration.Locked;

					if( -1 != index )
					{
						// Asks the document for the check info that matches the stored one at this
						// row index; a null answer sets segmentCheckInfoExists to true, and that
						// flag then turns off ignore-and-move.
						SegmentCheckInfo ix = doc.Accessor.GetCurrentSegmentCheckInfo( index, item.SegmentCheckInfo );
						if( null == ix )
							segmentCheckInfoExists = true;
					}
				}
				else
				{
					// In TM mode the lookup goes by the displayed row number through the document,
					// and the locked and existence flags keep their defaults.
					SegmentCheckInfo ix = this.Document.GetCurrentSegmentInfo( item.DiplayedRowNumber, item );
					if( null == ix )
						segmentCheckInfoExists = true;
				}

				// A selected info can still exist while the grid has no selected row, and then the
				// navigation and per-item commands are turned off.
				if( this.dgvInfoList.Rows.Count == 0 || this.dgvInfoList.SelectedRows.Count == 0 )
				{
					this.commandBindingTable[AppCommands.REWIgnoreAndMove].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWIgnoreForRow].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWAutoCorrect].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWMoveNext].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWMovePrevious].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWConfirm].IsEnabled = false;
					this.commandBindingTable[AppCommands.REWConfirmWithoutUpdate].IsEnabled = false;
				}
				else
				{
					// Ignore-and-move needs an ignorable check that is not already ignored, on an
					// unlocked row that still exists and whose current check info was found.
					this.commandBindingTable[AppCommands.REWIgnoreAndMove].IsEnabled = item.SegmentCheckInfo.Ignorable && !lockedRow && !item.Ignore && segmentExistsInDocument && !segmentCheckInfoExists;
					this.commandBindingTable[AppCommands.REWIgnoreForRow].IsEnabled = true;
					// currentItemCorrectPossible is set to true by doShowRangeAndCorrectionCore
					// only after a correction was shown for an unchanged segment.
					this.commandBindingTable[AppCommands.REWAutoCorrect].IsEnabled = this.currentItemCorrectPossible;
					// Next is off on the last row and previous on the first; with 5 rows and row 4
					// selected, 4 equals 5 - 1, so next is disabled while previous stays enabled.
					this.commandBindingTable[AppCommands.REWMoveNext].IsEnabled = ( this.dgvInfoList.SelectedRows[0].Index != this.dgvInfoList.Rows.Count - 1);
					this.commandBindingTable[AppCommands.REWMovePrevious].IsEnabled = ( this.dgvInfoList.SelectedRows[0].Index != 0 );
					// Confirm needs the edit row of the active mode: tmEditRow for a TM resolve,
					// translationRow otherwise; confirm without update exists only for documents.
					this.commandBindingTable[AppCommands.REWConfirm].IsEnabled = this.Document.IsTMResolve ? null != this.tmEditRow : null != this.translationRow;
					this.commandBindingTable[AppCommands.REWConfirmWithoutUpdate].IsEnabled = !this.Document.IsTMResolve; 
				}
				// Ignore-all ignores the grid-selection rule above and depends only on the check
				// being ignorable and the row not being locked.
				this.commandBindingTable[AppCommands.REWIgnoreAll].IsEnabled = item.SegmentCheckInfo.Ignorable && !lockedRow;
			}

			this.commandBindingTable[AppCommands.REWRefreshData].IsEnabled = true;	// You always have the chance of updating the ResolveErrorsWarnings tab
		}

		/// <summary>	Updates the panel commands.  </summary>
		protected override void doUpdatePanelCommands()
		{
			// Not applicable here
		}

		/// <summary>	Executes the selected segment information changed action.  </summary>
		/// <param name="trd"> 	The trd. </param>
		/// <param name="i">   	An info to process. </param>
		protected override void onSegmentInfoSelectedFillUI(TranslationRow trd, SegmentCheckDisplayInfo i)
		{
			// The base is called first, which by the later use of translationRow in
			// doShowRangeAndCorrectionCore is expected to attach the edit row before the range is
			// highlighted.
			base.onSegmentInfoSelectedFillUI(trd, i);
			this.lblShortDescriptionValue.Text = LocalizationHelper.GetLocalizedShortText(i.SegmentCheckInfo);

			// An empty or null long text shows the italic "no details" message; otherwise the long
			// text is shown in regular style.
			if( String.IsNullOrEmpty( LocalizationHelper.GetLocalizedLongText( i.SegmentCheckInfo ) ) )
			{
				this.txtLongDescriptionValue.Font = new Font( this.txtLongDescriptionValue.Font, FontStyle.Italic );
				this.txtLongDescriptionValue.Text = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.NoDetails" );
			}
			else
			{
				this.txtLongDescriptionValue.Font = new Font( this.txtLongDescriptionValue.Font, FontStyle.Regular );
				this.txtLongDescriptionValue.Text = LocalizationHelper.GetLocalizedLongText( i.SegmentCheckInfo );
			}

			// Highlights the reported range in the row's source or target cell and fills the
			// correction label.
			this.doShowRangeAndCorrection( trd, i.SegmentCheckInfo );
		}

		/// <summary>	Executes the selected segment information changed action.  </summary>
		/// <param name="item">	The item. </param>
		/// <param name="i">   	An info to process. </param>
		protected override void onSegmentInfoSelectedFillUI( EditedTMEntry item, SegmentCheckDisplayInfo i )
		{
			// Same flow as the translation-row overload, but for a TM entry; the range lookup uses
			// the entry's source and target segments.
			base.onSegmentInfoSelectedFillUI( item, i );
			this.lblShortDescriptionValue.Text = LocalizationHelper.GetLocalizedShortText( i.SegmentCheckInfo );

			if( String.IsNullOrEmpty( LocalizationHelper.GetLocalizedLongText( i.SegmentCheckInfo ) ) )
			{
				this.txtLongDescriptionValue.Font = new Font( this.txtLongDescriptionValue.Font, FontStyle.Italic );
				this.txtLongDescriptionValue.Text = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.NoDetails" );
			}
			else
			{
				this.txtLongDescriptionValue.Font = new Font( this.txtLongDescriptionValue.Font, FontStyle.Regular );
				this.txtLongDescriptionValue.Text = LocalizationHelper.GetLocalizedLongText( i.SegmentCheckInfo );
			}

			this.doShowRangeAndCorrection( item, i.SegmentCheckInfo );
		}

		/// <summary>Executes the show range and correction operation.  </summary>
		/// <param name="i">			   	An info to process. </param>
		/// <param name="sourceSegment">	Source text for the. </param>
		/// <param name="targetSegment">	Target text for the. </param>
		private void doShowRangeAndCorrectionCore( SegmentCheckInfo i, Segment sourceSegment, Segment targetSegment )
		{
			// With neither edit row attached there is nothing to highlight or correct, and the
			// correction label keeps its previous text.
			if( null == this.translationRow && null == this.tmEditRow )
				return;

			// Both messages are read before branching: s is used when there is no correction, and
			// the second when the segment has changed since the check ran.
			string s = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.NoCorrectionOfSegment" );
			string errorMessageSegmentChanged = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.NoCorrectionBecauseSegmentChanged" );
			// An invalid start with zero length means the check reports no position, so any source
			// selection is cleared and the caret goes to the start of the target.
			if( CharIndex.Invalid == i.StartPosition && 0 == i.Length )
			{
				// nothing to highlight
				// (this is also the case if the fill happens automatically for the current segment; we didn't
				//  intend to select anything for that case)
				if( null != this.translationRow )
				{
					if( this.translationRow.SourceCell.HasSelection )
					{
						this.translationRow.SourceCell.ClearSelection();
						this.translationRow.SourceCell.SetCaretHome();
					}
					// The active column is set on the control in document mode but on tmEditRow in
					// TM mode; in both cases the target side gets focus.
					this.ActiveColumn = SourceOrTarget.Target;
					this.translationRow.FocusItem();
					this.translationRow.ActiveEB.SetCaretHome();
				}
				else if( null != this.tmEditRow )
				{
					if( this.tmEditRow.SourceCell.HasSelection )
					{
						this.tmEditRow.SourceCell.ClearSelection();
						this.tmEditRow.SourceCell.SetCaretHome();
					}
					this.tmEditRow.ActiveColumn = SourceOrTarget.Target;
					this.tmEditRow.FocusItem();
					this.tmEditRow.ActiveEB.SetCaretHome();
				}
				this.lblCorrectionValue.Text = s;
				this.lblCorrectionValue.Font = new Font( this.lblCorrectionValue.Font, FontStyle.Italic );
			}
			else
			{
				// Picks the edit box from IsSourceSideRelated, so source-side problems are
				// highlighted in the source cell and all others in the target cell.
				IEditBox eb = null;
				Segment targetSeg = targetSegment;
				if( null != this.translationRow )
				{
					this.ActiveColumn = SourceOrTarget.Target;
					this.translationRow.FocusItem();
					// One of the two rows is not null here, so eb is always assigned before it is
					// used below.
					eb = i.IsSourceSideRelated ? this.translationRow.SourceCell : this.translationRow.TargetCell;
					if( i.IsSourceSideRelated )
						targetSeg = sourceSegment;
				}
				else if( null != this.tmEditRow )
				{
					this.tmEditRow.ActiveColumn = SourceOrTarget.Target;
					this.tmEditRow.FocusItem();
					eb = i.IsSourceSideRelated ? this.tmEditRow.SourceCell : this.tmEditRow.TargetCell;
				}

				// The check stores a hash of the segment it ran on; only when the box's current
				// segment gives the same hash is the stored range still valid to select.
				if( i.SegmentHash == eb.Segment.GetHashCode() )
				{
					// location highlight - same segment
					CharIndex end = i.StartPosition + i.Length;
					// For a check starting at 3 with length 4, the caret goes to 7 and characters
					// 3 to 7 are selected, so the caret ends at the end of the selection.
					eb.TrackedSetCaret( end );
					eb.TrackedSetSelection( i.StartPosition, end );
				}
				else
				{
					// location highlight ignored
					eb.SetCaretHome();
				}

				// Clears any selection on the side that was not highlighted, so only the reported
				// range stays selected.
				if( null != this.translationRow )
				{
					// clear other
					IEditBox other = i.IsSourceSideRelated ? this.translationRow.TargetCell : this.translationRow.SourceCell;
					if( other.HasSelection )
						other.ClearSelection();
				}
				if( null != this.tmEditRow )
				{
					// clear other
					IEditBox other = i.IsSourceSideRelated ? this.tmEditRow.TargetCell : this.tmEditRow.SourceCell;
					if( other.HasSelection )
						other.ClearSelection();
				}

				// A check without a correction shows the italic "no correction" text.
				if( null == i.Correction )
				{
					this.lblCorrectionValue.Text = s;
					this.lblCorrectionValue.Font = new Font( this.lblCorrectionValue.Font, FontStyle.Italic );
				}
				else
				{
					// A correction is shown only for an unchanged segment; for a changed one the
					// label explains that, and currentItemCorrectPossible is left as it was.
					int c = eb.Segment.GetHashCode();
					if( c == i.SegmentHash )
					{
						StringBuilder str = new StringBuilder();
						// Builds a plain-text preview of the corrected segment: characters are
						// copied as is, inline tags become markup-like text, and any other marker
						// becomes "{}".
						for( int p = 0; p < i.Correction.FinalText.Length; p++ )
						{
							if( !i.Correction.FinalText[p].IsMarker )
							{
								str.Append( i.Correction.FinalText[p].CharValue );
							}
							else if( i.Correction.FinalText[p].IsInlineTag )
							{
								// Closing tags open with "</", others with "<"; empty tags then
								// end with "/>" and the rest with ">". For text "a", an opening
								// tag b, "x" and a closing tag b, the result is a<b>x</b>.
								if( i.Correction.FinalView.GetInlineTagAtPos( p ).TagType != InlineTagTypes.Closing )
									str.Append( "<" );
								else
									str.Append( "</" );

								str.Append( i.Correction.FinalView.GetInlineTagAtPos( p ).Name );

								appendAttributesIfNeeded( str, i, p );

								if( i.Correction.FinalView.GetInlineTagAtPos( p ).TagType != InlineTagTypes.Empty )
									str.Append( ">" );
								else
									str.Append( "/>" );
							}
							else
							{
								str.Append( "{}" );
							}
						}
						// The preview is wrapped in double quotes, so the label shows "a<b>x</b>"
						// with the quotes.
						this.lblCorrectionValue.Text = "\"" + str.ToString() + "\"";
						this.lblCorrectionValue.Font = new Font( this.lblCorrectionValue.Font, FontStyle.Regular );
						// This flag is what handleUpdateCommandUI uses to enable auto-correct and
						// what onCorrect checks before applying the change.
						this.currentItemCorrectPossible = true;
					}
					else
					{
						this.lblCorrectionValue.Text = errorMessageSegmentChanged;
						this.lblCorrectionValue.Font = new Font( this.lblCorrectionValue.Font, FontStyle.Italic );
					}
				}
			}
		}

		/// <summary>
		/// Appends tag attributes to the correction preview according to the edit box's tag display
		/// mode.
		/// </summary>
		private static void appendAttributesIfNeeded( StringBuilder sb, SegmentCheckInfo segmentCheckInfo, int inlineTagPos )
		{
			// Attributes are added only in the Long (full) display mode. The Short mode shows bare
			// tag names, as in the edit box.
			if( EditboxOptions.Instance.InlineTagShowState != InlineTagShowState.Short )
			{
				// Only the Long mode writes attributes, as name="value"; an attribute that is
				// translated in its own row shows "@" in place of its value.
				foreach( AttrValPair pair in segmentCheckInfo.Correction.FinalView.GetInlineTagAtPos( inlineTagPos ).Attributes )
				{
					if( EditboxOptions.Instance.InlineTagShowState == InlineTagShowState.Long )
					{
						sb.Append( " " + pair.Name + "=\"" + ( pair.IsSeparateRowTranslatable ? "@" : pair.ValueString ) + "\"" );
					}
				}
			}
		}

		/// <summary>Executes the show range and correction operation.  </summary>
		/// <param name="item">	The item. </param>
		/// <param name="i">   	An info to process. </param>
		private void doShowRangeAndCorrection(EditedTMEntry item, SegmentCheckInfo i)
		{
			// Adapts a TM entry to the core routine by passing the entry's source and target
			// segments.
			this.doShowRangeAndCorrectionCore( i, item.Entry.SourceSegment, item.Entry.TargetSegment );
		}

		/// <summary>Executes the show range and correction operation.  </summary>
		/// <param name="trd"> 	The trd. </param>
		/// <param name="i">   	An info to process. </param>
		private void doShowRangeAndCorrection( TranslationRow trd, SegmentCheckInfo i )
		{
			// Adapts a translation row to the core routine by passing the row's source and target
			// segments.
			this.doShowRangeAndCorrectionCore( i, trd.Source, trd.Target );
		}
		#endregion

		/// <summary>	Gets row image.  </summary>
		/// <param name="rowIndex">	The zero-based index of the row. </param>
		/// <returns>	The row image.  </returns>
		protected override Image getRowImage( int rowIndex )
		{
			// Removed wins over the other states, then anything that is not an error shows as a
			// warning; an item that is both removed and an error gets the resolved icon.
			SegmentCheckDisplayInfo info = this.getInfoByRowIndex( rowIndex );
			SegmentInfoData data = SegmentInfoData.Create( this.Document, info, this.committing );

			if( data.IsRemoved )
				return this.resolvedImage;
			if( !data.IsError )
				return this.warningImage;
			return this.errorImage;
		}

		/// <summary>Updates the grid operation.  </summary>
		/// <param name="index">The index.</param>
		protected override void updateGridAtRow(int index)
		{
			// Out-of-range indexes are ignored, so callers may pass an index from before a
			// rebuild.
			if( index < 0 || index >= this.dgvInfoList.Rows.Count)
				return;

			DataGridViewRow row = this.dgvInfoList.Rows[index];
			
			SegmentCheckDisplayInfo info = getInfoByRowIndex( index );
			// SegmentInfoData combines the document, the info and the committing flag into the
			// removed, error, locked and availability states used below.
			SegmentInfoData data = SegmentInfoData.Create( this.Document, info, this.committing );

			((DataGridViewImageCell)row.Cells[this.segmentInfoTypeDataGridViewImageColumn.Name]).ToolTipText =
				data.IsRemoved ? this.resolvedTip : data.IsError ? this.errorTip : this.warningTip;
			
			// Background colours are assigned in sequence, so later rules win: error pink, then
			// grey when the segment pair is unavailable, cyan for shown ignored items, the grid
			// background for available warnings, and green for removed items last. A removed error
			// therefore ends up green.
			if( data.IsError )
				row.DefaultCellStyle.BackColor = Color.LightPink;

			if( !data.IsSegmentPairAvailable )
				row.DefaultCellStyle.BackColor = Color.LightGray;

			// The document-name column exists only in document mode, as set up in
			// OnDocumentAttached, so its tooltip is set only there.
			if( !this.Document.IsTMResolve && data.HasTranslationDocument)
				((DataGridViewTextBoxCell)row.Cells[this.dgvDocumentNameTextBoxColumn.Name]).ToolTipText = info.DocumentName;

			((DataGridViewTextBoxCell)row.Cells[this.dgvCodeTextBoxColumn.Name]).ToolTipText =
				info.SegmentCheckInfo.GeneratorAndCode + ": " + LocalizationHelper.GetLocalizedProblemName( info.SegmentCheckInfo );
			
			// An ignored item is coloured when ignored items are shown; otherwise the document is
			// told about it and the grid is rebuilt and reselected from inside this per-row
			// update.
			if( info.Ignore )
			{
				if( this.Document.ShowIgnored )
				{
					row.DefaultCellStyle.BackColor = Color.LightCyan;
				}
				else
				{
					this.Document.OnIgnored( info );
					this.populateAndUpdateGrid();
					this.onSegmentInfoSelected( true );
				}
			}
			else if( !data.IsError && data.IsSegmentPairAvailable )
			{
				// Resets the colour for warnings that are neither ignored nor unavailable, so a
				// row reused for a different item does not keep an old colour.
				row.DefaultCellStyle.BackColor = this.dgvInfoList.BackgroundColor;
			}
	
			if (data.IsRemoved)
				row.DefaultCellStyle.BackColor = Color.LightGreen;
			
			// The checkbox state is set last, after all the colour rules.
			handleCheckBoxCell(data, row);
		}

		private void handleCheckBoxCell( SegmentInfoData data, DataGridViewRow row )
		{
			// A row that is not part of the grid, with index -1, has no cell to update.
			if ( row.Index == -1 )
				return;

			bool enableCheckBox = true;
			DataGridViewDisableCheckBoxCell disableCheckBox = (DataGridViewDisableCheckBoxCell) (row.Cells[this.ignoreDataGridViewCheckBoxColumn.Name]);

			// The ignore checkbox is usable only for an ignorable check on an available, unlocked
			// segment that has not been removed.
			if ( !data.IsSegmentPairAvailable || data.IsRemoved || !data.Info.SegmentCheckInfo.Ignorable || data.IsLocked )
				enableCheckBox = false;

			disableCheckBox.Enabled = enableCheckBox;
			// An enabled box gets an empty tooltip, so the disabled explanation does not stay on
			// it.
			disableCheckBox.ToolTipText = enableCheckBox ? "" : this.disabledIgnoreTip;
		}

		/// <summary>
		/// Executes the translation row locked state changed action.
		/// </summary>
		/// <param name="translationRowId">Translation row id.</param>
		protected override void onTranslationRowLockedStateChanged( Guid translationRowId )
		{
			// Matching indexes are collected first and updated afterwards, comparing each grid row
			// with the shown info at the same position by its translation row id.
			var rowsToUpdate = new List<int>();
			for( int i = 0; i < dgvInfoList.RowCount; i++ )
				if( this.Document.ShownSegmentInfos[i].RowId == translationRowId )
					rowsToUpdate.Add( i );

			foreach( int index in rowsToUpdate )
				updateGridAtRow( index );

			// One refresh after all row updates repaints the changed colours and checkboxes
			// together.
			dgvInfoList.Refresh();
		}

		/// <summary>	Executes the ignore operation.  </summary>
		/// <returns>	True if it succeeds, false if it fails.  </returns>
		private bool onIgnore()
		{
			// The handler repeats the enable check so a shortcut cannot act when the command is
			// off; it still reports the command as handled.
			if ( !this.CommandBindingTable[AppCommands.REWIgnoreAndMove].IsEnabled )
				return true;

			if( this.dgvInfoList.SelectedRows.Count == 0 )
				return true; // shouldn't happen, but ok

			// Only the first selected row is ignored.
			int ignoredIndex = this.dgvInfoList.SelectedRows[0].Index;
			this.doSetIgnored( ignoredIndex, true );

			// The scroll position is saved before updateGrid rebuilds the list, so it can be put
			// back afterwards.
			int firstDisplayedScrollingRowIndex = this.dgvInfoList.FirstDisplayedScrollingRowIndex;

			this.updateGrid();

			// When ignored items stay visible, the selection moves on to the next row; if it could
			// not move, the ignored row is selected again and scrolled into view if it is hidden.
			if ( !this.commandBindingTable[AppCommands.REWHideIgnored].IsChecked )
			{
				int oldFirstDisplayedScrollingRowIndex = this.dgvInfoList.FirstDisplayedScrollingRowIndex;
				// If moving down scrolled the grid, the new scroll position is kept in place of
				// the saved one.
				bool movedDown = this.onMoveDownInList();

				if ( movedDown )
				{
					if ( this.dgvInfoList.FirstDisplayedScrollingRowIndex != oldFirstDisplayedScrollingRowIndex )
						firstDisplayedScrollingRowIndex = this.dgvInfoList.FirstDisplayedScrollingRowIndex;
				}
				else if ( ignoredIndex < this.dgvInfoList.RowCount )
				{
					this.dgvInfoList.Rows[ignoredIndex].Selected = true;
					if ( !this.dgvInfoList.Rows[ignoredIndex].Displayed )
						firstDisplayedScrollingRowIndex = ignoredIndex;
				}
			}
			else
			{
				// When ignored items are hidden, the row is gone from the list, so the row now at
				// the same index, or the last row, is selected.
				this.restoreRowSelectionOnIgnore( ignoredIndex );
			}

			// The saved scroll position is put back only when it differs and the grid has rows.
			if ( this.dgvInfoList.FirstDisplayedScrollingRowIndex != firstDisplayedScrollingRowIndex && this.dgvInfoList.RowCount > 0 )
				this.dgvInfoList.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;

			return true;
		}

		private void restoreRowSelectionOnIgnore( int ignoredRowIndex )
		{
			// With 5 rows and index 5, the last row, index 4, is selected; with no rows nothing is
			// selected.
			if ( this.dgvInfoList.Rows.Count > ignoredRowIndex )
				this.dgvInfoList.Rows[ignoredRowIndex].Selected = true;
			else if ( this.dgvInfoList.Rows.Count != 0 )
				this.dgvInfoList.Rows[this.dgvInfoList.Rows.Count - 1].Selected = true;
		}

		/// <summary>	Executes the correct operation.  </summary>
		/// <returns>	True if it succeeds, false if it fails.  </returns>
		private bool onCorrect()
		{
			// Each guard ends the command as handled without changing anything.
			if ( !this.CommandBindingTable[AppCommands.REWAutoCorrect].IsEnabled )
				return true;

			if( false == this.currentItemCorrectPossible )
				return true;

			SegmentCheckDisplayInfo info = this.SelectedSegmentInfo;
			if( null == info.SegmentCheckInfo.Correction )
				return true;

			IEditBox iBox;
			// In document mode only target-side corrections are applied; a source-side correction
			// returns with no change.
			if( this.Document.IsTMResolve )
			{
				iBox = info.SegmentCheckInfo.IsSourceSideRelated ? this.tmEditRow.SourceCell : this.tmEditRow.TargetCell;
			}
			else
			{
				if( info.SegmentCheckInfo.IsSourceSideRelated )
				{
					// target side corrections only  @HACK
					return true;
				}
				iBox = this.translationRow.TargetCell;
			}

			// The hash check is done again here, since the segment may have been edited after the
			// correction was shown.
			if( info.SegmentCheckInfo.SegmentHash != iBox.Segment.GetHashCode() )
				return true;

			SegmentCheckInfo ix = info.SegmentCheckInfo;

			// make the error selected in the "target" segment of the editbox that's
			// currently being in action
			iBox.TrackedSetCaret( ix.StartPosition + ix.Length );
			// Selects the reported range first, so ReplaceSel swaps exactly that range for the
			// corrected content.
			iBox.TrackedSetSelection( ix.StartPosition, ix.StartPosition + ix.Length );
			EditContent newContent = SegmentConverter.Segment2Content( info.SegmentCheckInfo.Correction ); // proper change: new tags are created here
			iBox.ReplaceSel( newContent );

			// A correction is applied only once; the flag stays false until a later call to
			// doShowRangeAndCorrectionCore sets it again, and the command UI is refreshed to turn
			// auto-correct off.
			this.currentItemCorrectPossible = false;
			base.UpdateCommandUI();

			return true;
		}

		#region Handle ignore and changes
		//////////////////////////////////////////////////////////////
		// Changes & Ignore
		/// <summary>Executes the before open related document operation.</summary>
		protected override void onBeforeOpenRelatedDocument()
		{
			base.onBeforeOpenRelatedDocument();

			// In document mode, pending edits of the current segment are written back to its
			// document before another document is opened.
			if( !this.Document.IsTMResolve && this.currentSegmentId != Guid.Empty )
				this.flushTranslationRow( this.currentTrDoc, this.currentSegmentId, true );
		}

		/// <summary>Updates the grid operation.  </summary>
		/// <returns>True if it succeeds, false if it fails.</returns>
		private bool doRefreshData()
		{
			// Document mode runs the QA check again over the stored scope, error-only setting and
			// locked-row setting; TM mode only reapplies the ignore filter and rebuilds the list.
			if ( !this.Document.IsTMResolve )
			{
				SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;

				// Change events are blocked while the tab is rebuilt, so the rebuild does not
				// trigger selection handling for each step.
				this.blockChangeEvent = true;
				ResolveErrorsWarningsController.UpdateResolveErrorsWarningsTab( this.Document.ScopeForRefresh, this.Document.OnlyErrors, this.Document.IncludeLockedRows );
				this.blockChangeEvent = false;

				// The item selected before the refresh is shown and selected again, then the
				// detail UI is filled for it.
				this.showItem( item );
				this.onSegmentInfoSelected( false );
			}
			else
			{
				SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;
				this.Document.ShowIgnored = !this.commandBindingTable[AppCommands.REWHideIgnored].IsChecked; // refilters if necessary
				this.UpdateShownData();
				this.showItem( item );
				this.onSegmentInfoSelected( false );
			}

			return true;
		}

		/// <summary>	Executes the hide ignored checked action.  </summary>
		/// <returns>	True if it succeeds, false if it fails.  </returns>
		private bool onHideIgnoredChecked()
		{
			// SwitchChecked toggles the check state and returns the new value, which is inverted
			// into ShowIgnored.
			bool hideIgnored = this.commandBindingTable[AppCommands.REWHideIgnored].SwitchChecked();
			SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;

			// Setting ShowIgnored changes the document's filter; the selection is then restored
			// and the UI refreshed if nothing ended up selected.
			this.Document.ShowIgnored = !hideIgnored; // refilters if necessary

			this.UpdateShownData();

			this.showItem( item );
			this.onSegmentInfoSelected( false );

			if( null == this.SelectedSegmentInfo )
				this.UpdateCommandUI(); // @HACK because we updated the grid without a change event being fired

			return true;
		}

		/// <summary>	Executes the hide warnings checked action.  </summary>
		/// <returns>	True if it succeeds, false if it fails.  </returns>
		private bool onHideWarningsChecked()
		{
			// Same flow as the ignored filter, applied to ShowWarnings.
			bool hideWarnings = this.commandBindingTable[AppCommands.REWHideWarnings].SwitchChecked();
			SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;

			this.Document.ShowWarnings = !hideWarnings; // refilters if necessary

			this.UpdateShownData();

			this.showItem( item );
			this.onSegmentInfoSelected( false );

			if( null == this.SelectedSegmentInfo )
				this.UpdateCommandUI(); // @HACK because we updated the grid without a change event being fired

			return true;
		}

		/// <summary>
		/// Executes the do set ignored operation.
		/// </summary>
		/// <param name="rowIX">	Zero-based index of the row.</param>
		/// <param name="ignored">	True to ignored.</param>
		private void doSetIgnored(int rowIX, bool ignored)
		{
			// The flag is set on the display info in both modes, but it is stored in a document
			// only in document mode.
			SegmentCheckDisplayInfo info = this.getInfoByRowIndex( rowIX );

			info.Ignore = ignored;

			if ( !this.Document.IsTMResolve )
			{
				// The segment index is taken from the currently open document, not from the info's
				// own DocumentId, and a set ignore also records the accessor's user name.
				int documentIX = this.currentTrDoc.GetSegmentIndexBySegmentId(info.RowId);
				if ( ignored )
					this.currentTrDoc.Accessor.SetWarningIgnored(documentIX, info.SegmentCheckInfo, new IgnoreInfo(currentTrDoc.Accessor.UserName, null));
				else
					this.currentTrDoc.Accessor.SetWarningNotIgnored(documentIX, info.SegmentCheckInfo);
				// The document is saved and then synced to the server with false, and the row's
				// status display is updated afterwards.
				this.currentTrDoc.SaveDocument();
				this.currentTrDoc.SyncToServer( false );
	
				this.translationRow.UpdateStatusCtrl();
			}
		}

		/// <summary>Executes the ignore all operation.  </summary>
		/// <returns>True if it succeeds, false if it fails.</returns>
		private bool onIgnoreAll()
		{
			// With nothing selected the command returns false.
			SegmentCheckDisplayInfo info = this.SelectedSegmentInfo;
			if( null == info )
				return false;

			// The prompt line combines the check's generator and code with its localized problem
			// name, for example "QA12: Missing tag".
			string m = "{0}: {1}";

			m = String.Format( m, info.SegmentCheckInfo.GeneratorAndCode, LocalizationHelper.GetLocalizedProblemName( info.SegmentCheckInfo ) );

			// DBE-1713, DBE-1745 revised: always have options of ignoring all with the
			// exact same short description and/or the exact same long description. This should be optional if
			// problem is general and not data-specific.
			bool ignoreExactDescription, ignoreExactLongDescription;
			// Data-specific checks open a dialog that can narrow the match to the same short or
			// long text; general checks only ask yes or no and match by code alone.
			if( info.SegmentCheckInfo.DataSpecific )
			{
				using ( var frm = new ResolverIgnoreWarningsForm(
					LocalizationHelper.GetLocalizedShortText( info.SegmentCheckInfo ),
					m,
					LocalizationHelper.GetLocalizedLongText( info.SegmentCheckInfo ) ) )
				{
					if ( frm.ShowDialog() != DialogResult.OK )
						return false;
					ignoreExactLongDescription = frm.OnlyExactLongDescription;
					ignoreExactDescription = frm.OnlyExactDescription;
				}
			}
			else
			{
				string msg = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.IgnoreAll.Message" );
				msg += "\r\n\r\n";
				msg += m;
				string title = RentaZoResourceManager.Instance.GetQAString( "ResolveErrorsWarnings.IgnoreAll.Caption" );
				if( DialogResult.Yes != MessageBox.Show( this.ParentForm, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
					return false;
				ignoreExactDescription = false;
				ignoreExactLongDescription = false;
			}

			// DBE-3242
			List<Guid> changedDocument = new List<Guid>();
			// Every check info of the document is tested, not only the shown ones; a long-text
			// match ignores the code, and otherwise the code must match and, if chosen, the short
			// text too.
			foreach( SegmentCheckDisplayInfo item in this.Document.SegmentCheckDiplayInfos )
			{
				bool ignore = false;
				if (ignoreExactLongDescription)
				{
					ignore = item.SegmentCheckInfo.LongText_NotLocalized == info.SegmentCheckInfo.LongText_NotLocalized;
				}
				else
				{
					ignore = item.SegmentCheckInfo.GeneratorAndCode == info.SegmentCheckInfo.GeneratorAndCode;
					if ( ignoreExactDescription )
						ignore = ignore && item.SegmentCheckInfo.ShortText_NotLocalized == info.SegmentCheckInfo.ShortText_NotLocalized;
				}
				if (ignore)
				{
					var ignoreResult = this.ignoreWarning( item );
					// Each document id is recorded once, so a document with many matches is saved
					// only once in ignoreInDocuments.
					if ( ignoreResult && !changedDocument.Contains( item.DocumentId ) )
						changedDocument.Add( item.DocumentId );
				}
			}

			// Saving and rebuilding happen once after all items are marked, not per item.
			this.ignoreInDocuments( changedDocument, info );
			return true;
		}

		private bool onIgnoreForRow()
		{
			SegmentCheckDisplayInfo info = this.SelectedSegmentInfo;
			List<Guid> changedDocuments = new List<Guid>();

			foreach ( SegmentCheckDisplayInfo item in this.Document.SegmentCheckDiplayInfos )
			{
				// Every check on the same displayed row of the same document is ignored, whatever
				// its code.
				bool sameRow = item.DiplayedRowNumber == info.DiplayedRowNumber && item.DocumentId == info.DocumentId;
				if ( sameRow )
				{
					var ignoreResult = this.ignoreWarning( item );
					if ( ignoreResult && !changedDocuments.Contains( item.DocumentId ) )
						changedDocuments.Add( item.DocumentId );
				}
			}

			this.ignoreInDocuments( changedDocuments, info );
			return true;
		}

		private void ignoreInDocuments( List<Guid> changedDocuments, SegmentCheckDisplayInfo si )
		{
			// Each document that ignoreWarning changed is saved, then the shown list is rebuilt
			// from the updated infos.
			foreach( Guid docId in changedDocuments )
				this.Document.GetDocById( docId ).SaveDocument();

			// Resetting the shown infos before populating makes the grid reflect the new ignore
			// flags and filters.
			this.Document.ResetShownSegmentInfos();
			this.populateAndUpdateGrid();

			this.onSegmentInfoSelected( false );
			// When ignored items stay visible, the original item is shown and selected again.
			if( this.Document.ShowIgnored )
			{
				this.showItem( si );
				this.onSegmentInfoSelected( false );
			}
		}

		private bool ignoreWarning( SegmentCheckDisplayInfo info )
		{
			// The flag is set before any lookup, so it stays set even when the method returns
			// false.
			info.Ignore = true;
			if( !this.Document.IsTMResolve )
			{
				TranslationDocument d = this.Document.GetDocById( info.DocumentId );
				if( null == d )
					return false;
				int index;
				// Only the index out of GetRowBySegmentId is needed; -1 means the row is not in
				// the document.
				d.GetRowBySegmentId( info.RowId, out index );

				if( index != -1 )
				{
					d.Accessor.SetWarningIgnored( index, info.SegmentCheckInfo, new IgnoreInfo( d.Accessor.UserName, null ) );
					return true;
				}
			}
			// TM mode stores nothing in a document and returns false, so TM items never add a
			// document to save.
			return false;
		}
		#endregion

		#region Actions Document / TM
		/// <summary>
		/// Executes the export report operation.
		/// </summary>
		/// <returns>True if success, false otherwise.</returns>
		private bool doExportReport()
		{
			using ( SaveFileDialog saveFileDialog = new SaveFileDialog() )
			{
				saveFileDialog.InitialDirectory = UserApplicationData.Instance.LastUsedQAReportFolder;
				// The suggested name is the project name, "_QA_", a timestamp to the minute and
				// ".html"; a project named Demo gives a name starting "Demo_QA_".
				saveFileDialog.FileName = ClientApplication.Instance.CurrentProjectDocument.Name + "_QA_" + DateTime.Now.ToString( "yyyy-MM-dd_HH-mm" ) + ".html";
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = ".html";
				saveFileDialog.OverwritePrompt = true;
				// The localized file-type pattern is filled with the HTML filter part and the
				// all-files part.
				saveFileDialog.Filter = string.Format( RentaZoResourceManager.Instance.GetString( "Common.HTMLFileType" ), " (*.html)|*.html|", "|*.*" );

				if ( saveFileDialog.ShowDialog() == DialogResult.OK )
				{
					// The folder is everything before the last backslash, so "C:\Reports\qa.html"
					// stores "C:\Reports".
					UserApplicationData.Instance.LastUsedQAReportFolder = saveFileDialog.FileName.Substring( 0, saveFileDialog.FileName.LastIndexOf( '\\' ) );

					QAReportGenerator generator;

					// The generator matches the mode, and both receive the same config built from
					// the chosen file name.
					if( this.Document.IsTMResolve )
						generator = new TranslationMemoryQAReportGenerator( new QAReportGeneratorConfig( false, false, saveFileDialog.FileName ), this.Document );
					else
						generator = new ProjectQAReportGenerator( new QAReportGeneratorConfig( false, false, saveFileDialog.FileName ), this.Document );

					generator.ExportReport();
				}
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Executes the ignore box changed action.
		/// </summary>
		/// <param name="rowIndex">	Zero-based index of the row.</param>
		/// <param name="ignore">  	True to ignore.</param>
		protected override void onIgnoreBoxChanged(int rowIndex, bool ignore)
		{
			int ignoredIndex = this.dgvInfoList.Rows[rowIndex].Index;
			// The row's Index equals rowIndex, so the same position is marked, the grid rebuilt
			// and the selection restored as in onIgnore.
			this.doSetIgnored( ignoredIndex, !ignore );

			this.updateGrid();
			this.restoreRowSelectionOnIgnore( ignoredIndex );
		}

		/// <summary>
		/// Executes the re check TM entry operation.
		/// </summary>
		protected void doRecheckTMEntry()
		{
			// Pending edits in the TM edit row are flushed before the entry is checked again, so
			// the check sees the edited text.
			flushTMEditRow(this.currentTMEntryIX);
			bool res = this.Document.RecheckTMEntry(this.currentTMEntryIX);
			// A false result means the entry was deleted; the grid is rebuilt with change events
			// blocked and the previous blocking state put back afterwards.
			if( false == res )
			{
				// deleted
				bool _tmpblockChangeEvent = this.blockChangeEvent;
				this.blockChangeEvent = true;
				this.populateAndUpdateGrid();
				this.blockChangeEvent = _tmpblockChangeEvent;
				this.onSegmentInfoSelected( true );
				return;
			}
			SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;
			this.UpdateShownData();

			this.showItem( item );
			this.onSegmentInfoSelected( false );
		}

		#region Clicked the confirm button

		/// <summary>
		/// Executes the confirm operation.
		/// </summary>
		/// <returns>True if success, false otherwise.</returns>
		protected override bool onConfirm()
		{
			// In TM mode confirm means checking the entry again; document mode uses the base
			// behaviour.
			if( this.Document.IsTMResolve )
			{
				if( null == this.tmEditRow )
					return true;
				SegmentCheckDisplayInfo item = this.SelectedSegmentInfo;
				this.doRecheckTMEntry();
				this.showItem( item );
				this.onSegmentInfoSelected( false );
				return true;
			}
			else
				return base.onConfirm();
		}

		#endregion

		/// <summary>Adds the new items from list.</summary>
		/// <param name="updaterList">List containing the updates.</param>
		/// <param name="oldItems">The old displayed items.</param>
		/// <param name="start">The start position.</param>
		/// <param name="end">The end position.</param>
		public static bool AddNewItemsFromList( List<SegmentCheckDisplayInfo> updaterList, SortableBindingList<SegmentCheckDisplayInfo> oldItems, int start, int end )
		{
			// Items in updaterList are compared only with oldItems[start] up to but not including
			// oldItems[end], with EqualsDisregardingHash, so a changed segment hash alone does not
			// make an item new.
			List<SegmentCheckDisplayInfo> newItems = new List<SegmentCheckDisplayInfo>();

			foreach( SegmentCheckDisplayInfo info in updaterList )
			{
				bool found = false;
				// The loop stops when i equals end, so start must not be greater than end; with
				// start equal to end every item counts as new.
				for( int i = start; i != end; i++ )
				{
					if( oldItems[i].SegmentCheckInfo.EqualsDisregardingHash( info.SegmentCheckInfo ) )
					{
						found = true;
						break;
					}
				}
				if( !found )
					newItems.Add( info );
			}

			// Returns false when nothing was added, so the caller can skip work.
			if( newItems.Count == 0 )
				return false;

			foreach( SegmentCheckDisplayInfo newInfo in newItems )
			{
				// New items go in right after the range in their original order; with end 5 and
				// two new items they land at 5 and 6.
				oldItems.Insert( end, newInfo );
				++end;
			}

			return true;
		}

		/// <summary>
		/// Executes the process key preview action.
		/// </summary>
		/// <param name="m">Windows message, passed by reference.</param>
		/// <returns>True if processed, false otherwise.</returns>
		protected override bool ProcessKeyPreview( ref Message m )
		{
			// The key code comes from WParam and the modifiers from the current keyboard state, so
			// Ctrl held alone is detected here.
			KeyEventArgs e = new KeyEventArgs( (Keys)(int)m.WParam | Control.ModifierKeys );

			// Only key-down messages without Ctrl alone are taken; PageUp and PageDown then page
			// the list instead of reaching the focused control, while Ctrl+PageUp and
			// Ctrl+PageDown go on to the base.
			if ( e.Modifiers != Keys.Control && m.Msg == 0x0100 /* WM_KEYDOWN */ )
			{
				switch ( e.KeyCode )
				{
				case Keys.Prior:
					this.onPageUp();
					return true;
				case Keys.Next:
					this.onPageDown();
					return true;
				}
			}

			return base.ProcessKeyPreview( ref m );
		}

		#region Designer generated code
		/// <summary>
		/// Creates the description and correction header controls and sets up inherited controls;
		/// the image list keys set here are the ones parseImages reads.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResolveErrorWarningControlEx));
            this.lblCorrectionValue = new System.Windows.Forms.Label();
            this.lblCorrection = new System.Windows.Forms.Label();
            this.txtLongDescriptionValue = new System.Windows.Forms.TextBox();
            this.lblShortDescriptionValue = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panelItemActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel
            // 
            this.gradientPanel.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Vertical;
            this.gradientPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(241)))), ((int)(((byte)(247)))));
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.Images.SetKeyName(0, "resolved");
            this.images.Images.SetKeyName(1, "error");
            this.images.Images.SetKeyName(2, "warning");
            // 
            // panelItemActions
            // 
            this.panelItemActions.Location = new System.Drawing.Point(398, 23);
            this.panelItemActions.Visible = false;
            // 
            // lblNoSegment2
            // 
            this.lblNoSegment2.Text = "There are no segments with errors or warnings.";
            // 
            // lblCorrectionValue
            // 
            this.lblCorrectionValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCorrectionValue.AutoEllipsis = true;
            this.lblCorrectionValue.BackColor = System.Drawing.Color.Transparent;
            this.lblCorrectionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCorrectionValue.Location = new System.Drawing.Point(116, 86);
            this.lblCorrectionValue.Name = "lblCorrectionValue";
            this.lblCorrectionValue.Size = new System.Drawing.Size(588, 20);
            this.lblCorrectionValue.TabIndex = 54;
            // 
            // lblCorrection
            // 
            this.lblCorrection.BackColor = System.Drawing.Color.Transparent;
            this.lblCorrection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCorrection.Location = new System.Drawing.Point(0, 86);
            this.lblCorrection.Name = "lblCorrection";
            this.lblCorrection.Size = new System.Drawing.Size(112, 20);
            this.lblCorrection.TabIndex = 53;
            this.lblCorrection.Text = "Correction";
            // 
            // txtLongDescriptionValue
            // 
            this.txtLongDescriptionValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLongDescriptionValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(241)))), ((int)(((byte)(247)))));
            this.txtLongDescriptionValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLongDescriptionValue.Location = new System.Drawing.Point(119, 48);
            this.txtLongDescriptionValue.Multiline = true;
            this.txtLongDescriptionValue.Name = "txtLongDescriptionValue";
            this.txtLongDescriptionValue.ReadOnly = true;
            this.txtLongDescriptionValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLongDescriptionValue.Size = new System.Drawing.Size(582, 36);
            this.txtLongDescriptionValue.TabIndex = 50;
            // 
            // lblShortDescriptionValue
            // 
            this.lblShortDescriptionValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShortDescriptionValue.AutoEllipsis = true;
            this.lblShortDescriptionValue.BackColor = System.Drawing.Color.Transparent;
            this.lblShortDescriptionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortDescriptionValue.Location = new System.Drawing.Point(116, 28);
            this.lblShortDescriptionValue.Name = "lblShortDescriptionValue";
            this.lblShortDescriptionValue.Size = new System.Drawing.Size(588, 20);
            this.lblShortDescriptionValue.TabIndex = 47;
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(0, 28);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(112, 20);
            this.lblDescription.TabIndex = 45;
            this.lblDescription.Text = "Description";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblCorrection);
            this.pnlHeader.Controls.Add(this.lblCorrectionValue);
            this.pnlHeader.Controls.Add(this.lblDescription);
            this.pnlHeader.Controls.Add(this.lblShortDescriptionValue);
            this.pnlHeader.Controls.Add(this.txtLongDescriptionValue);
            this.pnlHeader.Size = new System.Drawing.Size(710, 108);
            // 
            // ResolveErrorWarningControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ResolveErrorWarningControlEx";
            this.panelItemActions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

	} // end of class ResolveErrorWarningControlEx

}
