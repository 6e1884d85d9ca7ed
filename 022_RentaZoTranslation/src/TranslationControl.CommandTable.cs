/*
 * Fills this control's command binding table. Each command key, either a string literal or an
 * AppCommands constant, is paired with its own handler, a default handler, a placeholder or no
 * handler. Some bindings then get an initial checked or enabled state, and two properties of tgrid
 * are copied from those checked states, so those reads depend on the bindings being added first.
 * The comment-category and role submenus are set up only after their bindings exist. Menu
 * visibility depends on whether Document is a read-only old version, and edit menu states are
 * refreshed once that visibility is set.
 */
using System.ComponentModel;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.Translation.Antidote;

namespace RentaZo.Translation
{
	// [DesignerCategory("UserControl")]: repeats the attribute of TranslationControl.cs
	public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, MouseSB.ISB, IChangeTrackerControl, ITranslationContext
	{
		/// <summary>
		/// Initialize the command bindings.
		/// </summary>
		protected override void InitCommandTable()
		{
			// Every call here passes false as its last argument. A command is later found by its
			// key string, not by its handler's name, so any key used in a later lookup on
			// commandBindingTable must match the key registered here exactly.
			addCommandBindingWithHandler("Confirm", new CommandBinding.CommandHandler(onConfirm), false);
			addCommandBindingWithHandler("ConfirmWithoutUpdate", new CommandBinding.CommandHandler(onConfirmWithoutUpdate), false);
			// The key "Reject" differs from its handler's name. Code that toggles or looks up this
			// command must use "Reject".
			addCommandBindingWithHandler("Reject", new CommandBinding.CommandHandler(onRejectTranslation), false);
			addCommandBindingWithHandler("ConfirmAndOverwrite", new CommandBinding.CommandHandler(onConfirmAndOverwrite), false);
			addCommandBindingWithHandler("SelectAllSegments", new CommandBinding.CommandHandler(onSelectAllSegments), false);
			// AppCommands constants and plain string literals are mixed as keys in this method.
			// Both go through the same registration call, so a later lookup must use the same form
			// of key that was registered.
			addCommandBindingWithHandler(AppCommands.CopySourceToTarget, new CommandBinding.CommandHandler(onCopySourceToTarget), false);
			addCommandBindingWithHandler("CopySelectionToTarget", new CommandBinding.CommandHandler(onCopySelectionToTarget), false);
			addCommandBindingWithHandler("ScanSegment", new CommandBinding.CommandHandler(onForceScanSegment), false);

			// The binding is created first and only then given its checked state from
			// LookupSettings on the next line. Doing it in the other order would index a table
			// entry that does not exist yet.
			addCommandBindingWithHandler("Highlights", new CommandBinding.CommandHandler(onShowHighlights), false);
			commandBindingTable["Highlights"].IsChecked = LookupSettings.Instance.ShowHighlightsInTranslationGrid;

			// Same pattern as Highlights. The checked state comes from the stored setting for
			// tooltips on marked text in the translation grid.
			addCommandBindingWithHandler("TooltipsForMarkedText", new CommandBinding.CommandHandler(onShowTooltipsForMarkedText), false);
			commandBindingTable["TooltipsForMarkedText"].IsChecked = LookupSettings.Instance.ShowTooltipsForMarkedTextInTranslationGrid;

			addCommandBindingWithHandler("InsertNextVeldeviklation", new CommandBinding.CommandHandler(onInsertNextVeldeViklation), false);
			addCommandBindingWithHandler("InsertAssembledHit", new CommandBinding.CommandHandler(onInsertAssembledHit), false);
			// InsertAssembledHit starts disabled. Whatever enables it later has to set IsEnabled
			// through this same key.
			commandBindingTable["InsertAssembledHit"].IsEnabled = false;
			addCommandBindingWithHandler("AutoLookupInsert", new CommandBinding.CommandHandler(onAutoLookupInsert), false);

			addCommandBindingWithHandler("InsertCurrentHit", new CommandBinding.CommandHandler(onInsertCurrentHit), false);
			// InsertCurrentHit also starts disabled, like InsertAssembledHit, until something sets
			// IsEnabled on this key.
			commandBindingTable["InsertCurrentHit"].IsEnabled = false;
			addCommandBindingWithHandler("MoveUpInHits", new CommandBinding.CommandHandler(onMoveUpInHits), false);
			addCommandBindingWithHandler("MoveDownInHits", new CommandBinding.CommandHandler(onMoveDownInHits), false);
			addCommandBindingWithHandler(AppCommands.TagInsertionMode, new CommandBinding.CommandHandler(onTagInsertionMode), false);
			addCommandBindingWithHandler(AppCommands.InsertAllTag, new CommandBinding.CommandHandler(onInsertAllTags), false);
			addCommandBindingWithHandler(AppCommands.RemoveAllTags, new CommandBinding.CommandHandler(onRemoveAllTags), false);
			addCommandBindingWithHandler(AppCommands.ToggleAutoPropagateEnable, new CommandBinding.CommandHandler(onToggleAutoPropagateEnable), false);
			addCommandBindingWithHandler(AppCommands.JoinSegments, new CommandBinding.CommandHandler(onJoinSegments), false);
			addCommandBindingWithHandler(AppCommands.SplitSegments, new CommandBinding.CommandHandler(onSplitSegment), false);
			addCommandBindingWithHandler(AppCommands.GoToSegment, new CommandBinding.CommandHandler(onGoToSegment), false);
			addCommandBindingWithHandler("DynamicFilter", new CommandBinding.CommandHandler(onDynamicFilter), false);
			addCommandBindingWithHandler("AddComment", new CommandBinding.CommandHandler(onAddComment), false);
			addCommandBindingWithHandler("DeleteComment", new CommandBinding.CommandHandler(onDeleteComment), false);
			addCommandBindingWithHandler("EditWarnings", new CommandBinding.CommandHandler(onEditWarnings), false);
			addCommandBindingWithHandler("EditSource", new CommandBinding.CommandHandler(onEditSource), false);
			addCommandBindingWithHandler("RevertSource", new CommandBinding.CommandHandler(onRevertSource), false);
			// The horizontal-editing keys are routed to the next-segment and previous-segment
			// handlers. Down maps to onNextSegment and Up maps to onPrevSegment.
			addCommandBindingWithHandler("HorizontalEditingDown", new CommandBinding.CommandHandler(onNextSegment), false);
			addCommandBindingWithHandler("HorizontalEditingUp", new CommandBinding.CommandHandler(onPrevSegment), false);
			addCommandBindingWithHandler(AppCommands.SelectAll, new CommandBinding.CommandHandler(onSelectAllText), false);
			addCommandBindingWithHandler("RowHistory", new CommandBinding.CommandHandler(onRowHistorySelected), false);
			addCommandBindingWithHandler("RevertOldVersion", new CommandBinding.CommandHandler(onRevertOldVersion), false);
			addCommandBindingWithHandler(AppCommands.ResetCurrentLayout, new CommandBinding.CommandHandler(handleResetCurrentLayout), false);
			addCommandBindingWithHandler(AppCommands.SwitchToNextLayout, new CommandBinding.CommandHandler(onSwitchToNextLayout), false);
			// Layouts, CurrentLayout and ActiveRow are bound to dummyHandler rather than left
			// unbound, so an entry exists under each key with a handler attached.
			addCommandBindingWithHandler(AppCommands.Layouts, new CommandBinding.CommandHandler(dummyHandler), false);
			addCommandBindingWithHandler(AppCommands.CurrentLayout, new CommandBinding.CommandHandler(dummyHandler), false);
			addCommandBindingWithHandler("ShowViewPane", new CommandBinding.CommandHandler(onShowViewPane), false);
			addCommandBindingWithHandler("SwitchPaneContent", new CommandBinding.CommandHandler(onChangeViewPaneContent), false);
			// The preview menu visibility is set here, in the middle of the bindings, just before
			// the ShowPreviewOnViewPane binding is added.
			MyPreviewMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.PreviewMenuVisibility.pmvRandom;
			addCommandBindingWithHandler("ShowPreviewOnViewPane", new CommandBinding.CommandHandler(onShowPreviewOnViewPane), false);
			// The key "ShowErrorWarningOnViewPane" is served by onShowReviewInfoOnViewPane.
			// Lookups must use the key, not the handler's name.
			addCommandBindingWithHandler("ShowErrorWarningOnViewPane", new CommandBinding.CommandHandler(onShowReviewInfoOnViewPane), false);
			addCommandBindingWithHandler("ShowActiveCommentsOnViewPane", new CommandBinding.CommandHandler(onShowActiveCommentsOnViewPane), false);
			addCommandBindingWithHandler("ActiveRow", new CommandBinding.CommandHandler(dummyHandler), false);
			addCommandBindingWithHandler("Spelling", new CommandBinding.CommandHandler(onSpelling), false);
			addCommandBindingWithHandler("CustomizeAppearance", new CommandBinding.CommandHandler(onCustomizeAppearance), false);
			addCommandBindingWithHandler("GoToSegmentSettings", new CommandBinding.CommandHandler(onGoToSegmentSettings), false);
			addCommandBindingWithHandler("LockUnlock", new CommandBinding.CommandHandler(onLockUnlockSegments), false);
			addCommandBindingWithHandler(RentaZo.ApplicationFramework.AppCommands.RunAntidoteCorrector, new CommandBinding.CommandHandler(onRunAntidoteCorrector), false);

			// Helper methods add groups of bindings at several points in this method. Here that
			// group is the min-version tracking commands, and the concordance commands that follow
			// take the default handler.
			addMinVersionTrackingCommands();
			addCommandBindingWithDefaultHandler(AppCommands.Concordance, false);
			addCommandBindingWithDefaultHandler(AppCommands.ConcordanceSource, false);
			addCommandBindingWithDefaultHandler(AppCommands.ConcordanceTarget, false);
			addCommandBindingWithDefaultHandler(AppCommands.MTConcordance, false);
			addCommandBindingWithHandler(AppCommands.AddTerm, new CommandBinding.CommandHandler(onAddTerm), false);
			addCommandBindingWithHandler(AppCommands.AddNonTrans, new CommandBinding.CommandHandler(onAddNonTrans), false);
			addCommandBindingWithHandler(AppCommands.QuickAddTerm, new CommandBinding.CommandHandler(onQuickAddTerm), false);
			// Adds the ranked add-term bindings through a helper. It sits between QuickAddTerm and
			// LookupTerm, next to the other add-term commands.
			this.addAddTermToRankedTBCommandBindings();
			addCommandBindingWithHandler(AppCommands.LookupTerm, new CommandBinding.CommandHandler(onLookupTerm), false);

			addCommandBindingWithHandler("WebSearch", new CommandBinding.CommandHandler(onWebSearch), false);
			addCommandBindingWithHandler("AutoPropagationConfig", new CommandBinding.CommandHandler(onAutoPropagationConfig), false);
			addCommandBindingWithHandler("PredictiveTypingConfig", new CommandBinding.CommandHandler(onPredictiveTypingConfig), false);
			addCommandBindingWithHandler("AutocorrectConfig", new CommandBinding.CommandHandler(onAutoCorrectConfig), false);
			addCommandBindingWithHandler("RunRegexTagger", new CommandBinding.CommandHandler(onRunRegexTagger), false);
			addCommandBindingWithHandler(AppCommands.AddAbbreviation, new CommandBinding.CommandHandler(onAddAbbreviation), false);

			addCommandBindingWithHandler("ToggleInsert", new CommandBinding.CommandHandler(onToggleInsert), false);
			// The inline-tag display, tag editing, formatting, clipboard, symbol and case commands
			// below all get default handlers, either directly or through the two helper calls.
			addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.ReorderTags, false);
			addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence, false);
			addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag, false);
			addCommandBindingWithDefaultHandler(AppCommands.InsertShortcutTag, false);
			addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag, false);
			addCommandBindingWithDefaultHandler(AppCommands.QuickInsertTag, false);
			addFormatDefaultCommandBindings();
			addCutCopyPasteDefaultCommandBindings();
			addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol, false);
			addCommandBindingWithDefaultHandler(AppCommands.InsertSpecialChar, false);
			addCommandBindingWithDefaultHandler(AppCommands.ToggleCase, false);
			addCommandBindingWithDefaultHandler(AppCommands.DeleteToEndOfSegment, false);

			addCommandBindingWithHandler("ShowNonPrinting", new CommandBinding.CommandHandler(onShowNonPrinting), false);
			// The checked state is read from EditboxOptions rather than LookupSettings, unlike
			// Highlights and TooltipsForMarkedText.
			commandBindingTable["ShowNonPrinting"].IsChecked = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ShowNonPrintingCharacters;

			// tgrid takes its settings from the binding states rather than reading LookupSettings
			// again. This line must stay after the IsChecked assignments above, or the grid would
			// start with the bindings' initial values instead of the stored settings.
			tgrid.ShowHilites = commandBindingTable["Highlights"].IsChecked;
			tgrid.TooltipsForMarkedText = commandBindingTable["TooltipsForMarkedText"].IsChecked;

			// ChangeCurrentHit is registered with a null handler and then disabled on the next
			// line. Its entry exists for lookups and state changes only.
			addCommandBindingWithHandler(AppCommands.ChangeCurrentHit, (CommandBinding.CommandHandler)null, false);
			commandBindingTable[AppCommands.ChangeCurrentHit].IsEnabled = false;
			addCommandBindingWithHandler(AppCommands.HitInsertTargetIntoTranslation, new CommandBinding.CommandHandler(onHitInsertTargetIntoTranslation), false);
			addCommandBindingWithHandler(AppCommands.HitConcordance, new CommandBinding.CommandHandler(onHitConcordance), false);
			addCommandBindingWithHandler(AppCommands.HitOpenInCorpusDocument, new CommandBinding.CommandHandler(onHitOpenInCorpusDocument), false);
			addCommandBindingWithHandler(AppCommands.HitEdit, new CommandBinding.CommandHandler(onHitEdit), false);
			addCommandBindingWithHandler(AppCommands.HitDelete, new CommandBinding.CommandHandler(onHitDelete), false);
			addCommandBindingWithHandler(AppCommands.HitDeleteSourceAlternative, new CommandBinding.CommandHandler(onHitDeleteSourceAlternative), false);
			addCommandBindingWithHandler(AppCommands.HitDeleteTargetAlternative, new CommandBinding.CommandHandler(onHitDeleteTargetAlternative), false);
			addCommandBindingWithHandler(AppCommands.HitAddSelectionAsAlternative, new CommandBinding.CommandHandler(onHitAddSelectionAsAlternative), false);
			// The hit commands above act on the current hit: inserting its target, concordance,
			// opening it, editing it and deleting it or its alternatives. DisplayAllHits is bound
			// by a string key.
			addCommandBindingWithHandler("DisplayAllHits", new CommandBinding.CommandHandler(onDisplayAllHits), false);

			// Marking selected text and the four comment categories each get their own handler.
			addCommandBindingWithHandler("MarkSelectedText", new CommandBinding.CommandHandler(onMarkComment), false);
			addCommandBindingWithHandler("CommentCategoryInformation", new CommandBinding.CommandHandler(onMarkCommentInformation), false);
			addCommandBindingWithHandler("CommentCategoryWarning", new CommandBinding.CommandHandler(onMarkCommentWarning), false);
			addCommandBindingWithHandler("CommentCategoryError", new CommandBinding.CommandHandler(onMarkCommentError), false);
			addCommandBindingWithHandler("CommentCategoryOther", new CommandBinding.CommandHandler(onMarkCommentOther), false);
			// The comment submenu is initialized with the last used comment category only after
			// the four category bindings exist. tgrid.MarkMode is later set from the same stored
			// category, cast to int.
			initCommentSubMenu(UserApplicationData.Instance.LastUsedCommentCategory);

			// "Role" is assigned directly as a new CommandBinding with no handler, rather than
			// going through addCommandBindingWithHandler. It is an entry for the role group, and
			// the three role bindings follow.
			commandBindingTable["Role"] = new CommandBinding("Role");
			addCommandBindingWithHandler("RoleTranslator", new CommandBinding.CommandHandler(onRoleTranslator), false);
			addCommandBindingWithHandler("RoleReviewer1", new CommandBinding.CommandHandler(onRoleReviewer1), false);
			addCommandBindingWithHandler("RoleReviewer2", new CommandBinding.CommandHandler(onRoleReviewer2), false);
			// The role submenu is updated only after all three role bindings have been added.
			updateRoleSubmenu();

			addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft, false);
			addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight, false);

			// The numbered hit-insertion commands, 1 through 20, are each bound to their own
			// matching handler, one per number.
			addCommandBindingWithHandler(AppCommands.InsertHit1, new CommandBinding.CommandHandler(onInsertHit1), false);
			addCommandBindingWithHandler(AppCommands.InsertHit2, new CommandBinding.CommandHandler(onInsertHit2), false);
			addCommandBindingWithHandler(AppCommands.InsertHit3, new CommandBinding.CommandHandler(onInsertHit3), false);
			addCommandBindingWithHandler(AppCommands.InsertHit4, new CommandBinding.CommandHandler(onInsertHit4), false);
			addCommandBindingWithHandler(AppCommands.InsertHit5, new CommandBinding.CommandHandler(onInsertHit5), false);
			addCommandBindingWithHandler(AppCommands.InsertHit6, new CommandBinding.CommandHandler(onInsertHit6), false);
			addCommandBindingWithHandler(AppCommands.InsertHit7, new CommandBinding.CommandHandler(onInsertHit7), false);
			addCommandBindingWithHandler(AppCommands.InsertHit8, new CommandBinding.CommandHandler(onInsertHit8), false);
			addCommandBindingWithHandler(AppCommands.InsertHit9, new CommandBinding.CommandHandler(onInsertHit9), false);
			addCommandBindingWithHandler(AppCommands.InsertHit10, new CommandBinding.CommandHandler(onInsertHit10), false);
			addCommandBindingWithHandler(AppCommands.InsertHit11, new CommandBinding.CommandHandler(onInsertHit11), false);
			addCommandBindingWithHandler(AppCommands.InsertHit12, new CommandBinding.CommandHandler(onInsertHit12), false);
			addCommandBindingWithHandler(AppCommands.InsertHit13, new CommandBinding.CommandHandler(onInsertHit13), false);
			addCommandBindingWithHandler(AppCommands.InsertHit14, new CommandBinding.CommandHandler(onInsertHit14), false);
			addCommandBindingWithHandler(AppCommands.InsertHit15, new CommandBinding.CommandHandler(onInsertHit15), false);
			addCommandBindingWithHandler(AppCommands.InsertHit16, new CommandBinding.CommandHandler(onInsertHit16), false);
			addCommandBindingWithHandler(AppCommands.InsertHit17, new CommandBinding.CommandHandler(onInsertHit17), false);
			addCommandBindingWithHandler(AppCommands.InsertHit18, new CommandBinding.CommandHandler(onInsertHit18), false);
			addCommandBindingWithHandler(AppCommands.InsertHit19, new CommandBinding.CommandHandler(onInsertHit19), false);
			addCommandBindingWithHandler(AppCommands.InsertHit20, new CommandBinding.CommandHandler(onInsertHit20), false);

			// The change-tracking and find commands are added through helpers with default
			// handling.
			addChangeTrackingDefaultCommands();

			addFindDefaultCommands();

			// initialize command states to reflect recent application status critical values
			tgrid.MarkMode = (int)UserApplicationData.Instance.LastUsedCommentCategory;

			// "Undo" is bound as a string key to handleUndo before setUndoRedoHandlers runs, so
			// that call sees this binding already in the table.
			addCommandBindingWithHandler("Undo", new CommandBinding.CommandHandler(handleUndo), false);
			addCommandBindingWithDefaultHandler(AppCommands.MonolingualReview, false);
			this.setUndoRedoHandlers();

			// The Document null check comes first, so a control with no document takes the else
			// branch and gets the whole edit and format menus.
			if (Document != null && Document.IsReadOnlyOldVersion)
			{
				// A read-only old version gets a restricted edit menu and a restricted format
				// menu. The view menu is the whole menu in both branches.
				MyEditMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.EditMenuVisibility.emvMultiDocumentHistory;
				MyViewMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.ViewMenuVisibility.vmvWholeMenu;
				MyFormatMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.FormatMenuVisibility.fmvAfterTranslationWindow;				
			}
			else
			{
				MyEditMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.EditMenuVisibility.emvWholeMenu;
				MyViewMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.ViewMenuVisibility.vmvWholeMenu;
				MyFormatMenuVisibility = RentaZo.ApplicationFramework.MainWindowCommandControl.FormatMenuVisibility.fmvWholeMenu;
			}
			// Edit menu states are refreshed only after all three menu visibilities have been
			// chosen and after the undo bindings are registered.
			this.UpdateEditMenuStates();

			// The HeyRentaZo voice commands go last. FilterPhrase and SelectPhrase use
			// CommandHandlerWithParam, so they receive a parameter, while the other three use the
			// plain handler.
			addCommandBindingWithHandler(AppCommands.HeyRentaZoFilterPhrase, new CommandBinding.CommandHandlerWithParam(onFilterPhrase), false);
			// Resetting the filter takes no parameter. It is bound with the plain handler type,
			// unlike the filter-phrase command above.
			addCommandBindingWithHandler(AppCommands.HeyRentaZoResetFilter, new CommandBinding.CommandHandler(onResetFilter), false);
			// Selecting a phrase receives a parameter through CommandHandlerWithParam.
			addCommandBindingWithHandler(AppCommands.HeyRentaZoSelectPhrase, new CommandBinding.CommandHandlerWithParam(onSelectPhrase), false);
			// The go-to-end and go-to-start voice commands map to the caret handlers onCaretToEnd
			// and onCaretToStart.
			addCommandBindingWithHandler(AppCommands.HeyRentaZoGoToEnd, new CommandBinding.CommandHandler(onCaretToEnd), false);
			addCommandBindingWithHandler(AppCommands.HeyRentaZoGoToStart, new CommandBinding.CommandHandler(onCaretToStart), false);
		}
	}
}
