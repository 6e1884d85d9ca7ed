/*
 * Base class for window command controls. It keeps lists of menu and toolbar names to force-hide,
 * registers groups of default command bindings, and wires undo and redo to an IUndoable
 * implementation. On each command UI update it pushes format and edit states through
 * DefaultCommandHandler, then applies visibility rules. SetMenuVisibility reads four protected
 * visibility fields that subclasses set, creates disabled placeholder bindings for commands the
 * subclass has not bound, and sets each binding's hidden and enabled flags from those fields. A
 * mouse-wheel message filter is created in the constructor and released on dispose, and subclasses
 * react to it through OnFilteredMouseWheelEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraBars;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Utils.Gui;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Command control whose menu state follows the My*MenuVisibility fields; subclasses set those
    /// fields and register their real bindings, and this class fills in and hides the rest.
    /// </summary>
    [NonLocalized]
    public class MainWindowCommandControl : CommandControl
    {
        /// <summary>
        /// Created once per instance in the constructor and set to null on dispose, so code that
        /// runs after disposal must not assume it is present.
        /// </summary>
        protected RentaZo.Controls._Client_.CommandControlMessageFilter messageFilter;
        /// <summary>
        /// Menu names stored without the "m_" prefix, because IsMenuForceHidden strips that prefix
        /// before it looks a name up.
        /// </summary>
        private List<string> forceHideMenus = new List<string>();
        /// <summary>
        /// Toolbar names compared exactly as given, with no prefix handling.
        /// </summary>
        private List<string> forceHideToolStrips = new List<string>();

        public MainWindowCommandControl()
        {
            // The filter gets this control and the mouse-wheel callback, so a subclass only
            // overrides OnFilteredMouseWheelEvent and never creates a filter of its own.
            messageFilter = new RentaZo.Controls._Client_.CommandControlMessageFilter(this, OnFilteredMouseWheelEvent);
        }

        /// <summary>
        /// Releases the filter whatever the disposing flag is, then lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {   
            // The null check and the reset that follows make a second Dispose call skip Release
            // instead of calling it twice.
            if (messageFilter != null)
            {
                messageFilter.Release();
            }

            messageFilter = null;
            base.Dispose(disposing);
        }

        #region visibility and enabledness of command

        /// <summary>
        /// Only names with the "m_" prefix can be force-hidden. For example, "m_Edit" becomes
        /// "Edit" and is matched against forceHideMenus, while "Edit" without the prefix returns
        /// false at once. A null name throws on StartsWith.
        /// </summary>
        public override bool IsMenuForceHidden(string menuName)
        {
            if(!menuName.StartsWith("m_"))
            {
                return false;
            }
            menuName = menuName.Substring(2);

            return forceHideMenus.Contains(menuName);
        }

        /// <summary>
        /// Case-sensitive exact match against the names added through AddForceHideToolStrip; an
        /// empty list hides nothing.
        /// </summary>
        public override bool IsToolStripForceHidden(string toolbarName)
        {
            return forceHideToolStrips.Contains(toolbarName);
        }
        #endregion

        /// <summary>
        /// Every instance reports the editor-row context unless a subclass overrides this property.
        /// </summary>
        public virtual LightResources.KeyboardShortcuts.ShortcutContext ShortcutContext
        {
            get
            {
                return LightResources.KeyboardShortcuts.ShortcutContext.EditorRow;
            }
        }

        // The emv/fmv/vmv/pmv names: 022's TranslationControl (the whole menus; a read-only old version's; the view pane's).
        protected enum EditMenuVisibility { None, Full, TMEdit, ResolveErrors, TEX, TranslationDocReadOnly, emvWholeMenu = Full, emvMultiDocumentHistory = TranslationDocReadOnly, HideAll = None }
        /// <summary>
        /// Aliases share the underlying values, so fmvWholeMenu compares equal to TranslationDoc
        /// and fmvAfterTranslationWindow compares equal to TranslationDocReadOnly.
        /// </summary>
        protected enum FormatMenuVisibility { General, TranslationDoc, TranslationDocReadOnly, fmvWholeMenu = TranslationDoc, fmvAfterTranslationWindow = TranslationDocReadOnly }
        /// <summary>
        /// KeepAll and vmvWholeMenu are the same value as Full, so any switch over this enum treats
        /// all three identically.
        /// </summary>
        protected enum ViewMenuVisibility { None, Full, NoLayout, RefDoc, vmvWholeMenu = Full, KeepAll = Full }
        /// <summary>
        /// HideAll and pmvRandom both equal ViewPane, so assigning HideAll shows the view-pane
        /// commands in SetMenuVisibility rather than hiding them.
        /// </summary>
        protected enum PreviewMenuVisibility { Preview, ViewPane, pmvRandom = ViewPane, HideAll = ViewPane }

        /// <summary>
        /// Pass the menu name without its "m_" prefix. Duplicates are allowed and change nothing,
        /// because lookup only uses Contains.
        /// </summary>
        protected void AddForceHideMenu(string menuName)
        {
            forceHideMenus.Add(menuName);
        }
        protected void AddForceHideToolStrip(string toolbarName)
        {
            forceHideToolStrips.Add(toolbarName);
        }

        /// <summary>
        /// Format states are pushed first, then edit states, then visibility. UpdateEditMenuStates
        /// also calls SetMenuVisibility, so visibility is applied twice per update. Placeholder
        /// bindings are created only when a binding is missing, so the second pass reapplies the
        /// same flags.
        /// </summary>
        protected override void handleUpdateCommandUI()
        {
            UpdateFormatMenuStates();
            UpdateEditMenuStates();
            SetMenuVisibility();
        }

        #region formating
        /// <summary>
        /// This can be virtual
        /// </summary>
        protected virtual void UpdateFormatMenuStates()
        {
            // Delegates to the shared handler singleton, passing this control so the handler can
            // read and set its bindings.
            DefaultCommandHandler.Instance.UpdateFormatMenuStates(this);
        }

        protected virtual void UpdateChangeTrackingStates()
        {
            DefaultCommandHandler.Instance.UpdateChangeTrackingStates(this);
        }
        #endregion formating

        #region editing
        protected virtual void UpdateEditMenuStates()
        {
            // The shared handler sets edit states first, and visibility is applied afterwards, so
            // the hidden and enabled flags set there win over the handler's for the commands
            // SetMenuVisibility covers.
            DefaultCommandHandler.Instance.UpdateEditMenuStates(this);
            SetMenuVisibility();
        }
        #endregion

        /// <summary>
        /// Callback handed to the message filter. The base version returns false for every wheel
        /// event, and subclasses override it to act on the event.
        /// </summary>
        protected internal virtual bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            return false;
        }

        protected void addCutCopyPasteDefaultCommandBindings()
        {
            // The false argument is passed by the cut, copy, paste, format, term-rank and
            // change-tracking groups, while the find group passes true.
            addCommandBindingWithDefaultHandler(AppCommands.Cut, false);
            addCommandBindingWithDefaultHandler(AppCommands.Copy, false);
            addCommandBindingWithDefaultHandler(AppCommands.Paste, false);
        }

        protected void addFormatDefaultCommandBindings()
        {
            addCommandBindingWithDefaultHandler(AppCommands.Bold, false);
            addCommandBindingWithDefaultHandler(AppCommands.Italic, false);
            addCommandBindingWithDefaultHandler(AppCommands.Underline, false);
            addCommandBindingWithDefaultHandler(AppCommands.Superscript, false);
            addCommandBindingWithDefaultHandler(AppCommands.Subscript, false);
        }

        protected void addAddTermToRankedTBCommandBindings()
        {
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank1, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank2, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank3, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank4, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank5, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank6, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank7, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank8, false);
            addCommandBindingWithDefaultHandler(AppCommands.AddTermToRank9, false);
        }

        protected void addChangeTrackingDefaultCommands()
        {
            addCommandBindingWithDefaultHandler(AppCommands.TrackChanges, false);
            // The mode selector gets a binding whose action does nothing, so the command exists in
            // the table but running it has no effect.
            addCommandBindingWithAction(AppCommands.TrackChangesModeSelector, () => { });
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesShowChanges, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesFinal, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesAccept, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesAcceptAndMove, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesAcceptAll, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesReject, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesRejectAndMove, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesRejectAll, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesNext, false);
            addCommandBindingWithDefaultHandler(AppCommands.TrackChangesPrev, false);
        }

        protected void addFindDefaultCommands()
        {
            // Unlike the other default groups, each find command is registered with true as the
            // second argument.
            addCommandBindingWithDefaultHandler(AppCommands.Find, true);
            addCommandBindingWithDefaultHandler(AppCommands.FindNext, true);
            addCommandBindingWithDefaultHandler(AppCommands.FindAdvanced, true);
            addCommandBindingWithDefaultHandler(AppCommands.Replace, true);
        }

        /// <summary>
        /// Adds command bindings for undo and redo commands to the commandBindingTable.
        /// Also registers the handlers for the changes in this object's undo/redo list.
        /// </summary>
        protected void setUndoRedoHandlers()
        {
            // Only subclasses that also implement IUndoable can use this. The cast is checked here
            // once, and the handlers below rely on that check and cast without testing for null.
            IUndoable undoableControl = this as IUndoable;

            if (undoableControl == null)
            {
                throw new InvalidOperationException("Cannot set undo/redo handlers if control is not IUndoable");
            }

            addCommandBindingWithHandler(AppCommands.Undo, handleUndo, false);
            addCommandBindingWithHandler(AppCommands.Redo, handleRedo, false);

            // Both commands start disabled and stay so until the first UndoRedoListChanged event
            // reports non-empty lists.
            commandBindingTable[AppCommands.Undo].IsEnabled = false;
            commandBindingTable[AppCommands.Redo].IsEnabled = false;

            // Subscribes once per call, so each call of this method adds another handler to the
            // event.
            undoableControl.UndoRedoListChanged += handleUndoRedoListChanged;
        }

        private void handleUndoRedoListChanged()
        {
            IUndoable undoableControl = this as IUndoable;

            // Enabledness tracks list lengths. For example, 3 undo entries and 0 redo entries
            // enable Undo and disable Redo, and both lists empty disables both.
            commandBindingTable[AppCommands.Undo].IsEnabled = undoableControl.UndoListLength > 0;
            commandBindingTable[AppCommands.Redo].IsEnabled = undoableControl.RedoListLength > 0;
        }

        protected bool handleUndo()
        {
            IUndoable undoableControl = this as IUndoable;
            // Always reports the command as handled after UndoLast, whatever UndoLast did.
            undoableControl.UndoLast();
            return true;
        }

        protected bool handleRedo()
        {
            IUndoable undoableControl = this as IUndoable;
            undoableControl.RedoLast();
            return true;
        }

        /// <summary>
        /// Only the view setting has an explicit default. Edit defaults to None, so the edit block
        /// is skipped; format defaults to General, so the regex tagger is disabled; preview
        /// defaults to Preview, so the view-pane commands are hidden.
        /// </summary>
        protected ViewMenuVisibility MyViewMenuVisibility = ViewMenuVisibility.NoLayout;
        protected EditMenuVisibility MyEditMenuVisibility;
        protected FormatMenuVisibility MyFormatMenuVisibility;
        protected PreviewMenuVisibility MyPreviewMenuVisibility;

        /// <summary>
        /// For each covered command, a missing binding is replaced by a placeholder that uses
        /// dummyHandler, and a matching flag is set so the command stays disabled while still
        /// taking part in hide rules. The flag is never cleared, so a subclass must register its
        /// real bindings before the first call; a binding added later stays disabled.
        /// </summary>
        protected void SetMenuVisibility()
        {
            #region edit menu visibility
            switch (MyEditMenuVisibility)
            {
                // With None, none of the edit commands are touched, so they keep whatever state
                // the shared handler left.
                case EditMenuVisibility.None:
                    {
                        break;
                    }

                default:
                    {
                        if (commandBindingTable["SelectAllSegments"] == null)
                        {
                            commandBindingTable["SelectAllSegments"] = new CommandBinding("SelectAllSegments", dummyHandler, false);
                            dummySelectAllSegments = true;
                        }
                        // Only Full shows Select All Segments. For example, TMEdit, ResolveErrors,
                        // TEX and TranslationDocReadOnly all hide it.
                        commandBindingTable["SelectAllSegments"].IsHidden = MyEditMenuVisibility != EditMenuVisibility.Full;
                        commandBindingTable["SelectAllSegments"].IsEnabled = !dummySelectAllSegments;

                        if (commandBindingTable["CopySelectionToTarget"] == null)
                        {
                            commandBindingTable["CopySelectionToTarget"] = new CommandBinding("CopySelectionToTarget", dummyHandler, false);
                            dummyCopySelectionToTarget = true;
                        }
                        // Hidden only for TMEdit and TranslationDocReadOnly, so ResolveErrors and
                        // TEX keep it visible.
                        commandBindingTable["CopySelectionToTarget"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
                        commandBindingTable["CopySelectionToTarget"].IsEnabled = !dummyCopySelectionToTarget;

                        if (commandBindingTable[AppCommands.CopySourceToTarget] == null)
                        {
                            commandBindingTable[AppCommands.CopySourceToTarget] = new CommandBinding(AppCommands.CopySourceToTarget, dummyHandler, false);
                            dummyCopySourceToTarget = true;
                        }
                        commandBindingTable[AppCommands.CopySourceToTarget].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
                        commandBindingTable[AppCommands.CopySourceToTarget].IsEnabled = !dummyCopySourceToTarget;

                        if (commandBindingTable[AppCommands.GoToSegment] == null)
                        {
                            commandBindingTable[AppCommands.GoToSegment] = new CommandBinding(AppCommands.GoToSegment, dummyHandler, false);
                            dummyGoToSegment = true;
                        }
                        // Visible for Full and TranslationDocReadOnly only, so TMEdit,
                        // ResolveErrors and TEX hide it.
                        commandBindingTable[AppCommands.GoToSegment].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full && MyEditMenuVisibility != EditMenuVisibility.TranslationDocReadOnly);
                        commandBindingTable[AppCommands.GoToSegment].IsEnabled = !dummyGoToSegment;

                        if (commandBindingTable["GoToSegmentSettings"] == null)
                        {
                            commandBindingTable["GoToSegmentSettings"] = new CommandBinding("GoToSegmentSettings", dummyHandler, false);
                            dummyGoToSegmentSettings = true;
                        }
                        commandBindingTable["GoToSegmentSettings"].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
                        commandBindingTable["GoToSegmentSettings"].IsEnabled = !dummyGoToSegmentSettings;

                        if (commandBindingTable[AppCommands.SplitSegments] == null)
                        {
                            commandBindingTable[AppCommands.SplitSegments] = new CommandBinding(AppCommands.SplitSegments, dummyHandler, false);
                            dummySplitSegments = true;
                        }
                        commandBindingTable[AppCommands.SplitSegments].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
                        commandBindingTable[AppCommands.SplitSegments].IsEnabled = !dummySplitSegments;

                        if (commandBindingTable[AppCommands.JoinSegments] == null)
                        {
                            commandBindingTable[AppCommands.JoinSegments] = new CommandBinding(AppCommands.JoinSegments, dummyHandler, false);
                            dummyJoinSegments = true;
                        }
                        commandBindingTable[AppCommands.JoinSegments].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
                        commandBindingTable[AppCommands.JoinSegments].IsEnabled = !dummyJoinSegments;

                        if (commandBindingTable["EditSource"] == null)
                        {
                            commandBindingTable["EditSource"] = new CommandBinding("EditSource", dummyHandler, false);
                            dummyEditSource = true;
                        }
                        // EditSource is also hidden for TEX, unlike RevertSource, which TEX shows.
                        // For example, TEX shows Revert Source but not Edit Source.
                        commandBindingTable["EditSource"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TEX || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
                        commandBindingTable["EditSource"].IsEnabled = !dummyEditSource;

                        if (commandBindingTable["RevertSource"] == null)
                        {
                            commandBindingTable["RevertSource"] = new CommandBinding("RevertSource", dummyHandler, false);
                            dummyRevertSource = true;
                        }
                        commandBindingTable["RevertSource"].IsHidden = (MyEditMenuVisibility == EditMenuVisibility.TMEdit || MyEditMenuVisibility == EditMenuVisibility.TranslationDocReadOnly);
                        commandBindingTable["RevertSource"].IsEnabled = !dummyRevertSource;

                        if (commandBindingTable[AppCommands.Lock] == null)
                        {
                            commandBindingTable[AppCommands.Lock] = new CommandBinding(AppCommands.Lock, dummyHandler, false);
                            dummyLock = true;
                        }
                        // Lock follows the same Full-only rule as the settings, split and join
                        // commands.
                        commandBindingTable[AppCommands.Lock].IsHidden = (MyEditMenuVisibility != EditMenuVisibility.Full);
                        commandBindingTable[AppCommands.Lock].IsEnabled = !dummyLock;

                        break;
                    }
            }
            #endregion

            #region view menu visibility
            switch (MyViewMenuVisibility)
            {
                // With None, the layout and view commands keep their existing state.
                case ViewMenuVisibility.None:
                    {
                        break;
                    }

                default:
                    {
                        if (commandBindingTable[AppCommands.ResetCurrentLayout] == null)
                        {
                            commandBindingTable[AppCommands.ResetCurrentLayout] = new CommandBinding(AppCommands.ResetCurrentLayout, dummyHandler, false);
                            dummyResetCurrentLayout = true;
                        }
                        // NoLayout is the only value that hides Reset Current Layout, so RefDoc
                        // still shows it while hiding the other layout commands.
                        commandBindingTable[AppCommands.ResetCurrentLayout].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout);
                        commandBindingTable[AppCommands.ResetCurrentLayout].IsEnabled = !dummyResetCurrentLayout;

                        if (commandBindingTable[AppCommands.SwitchToNextLayout] == null)
                        {
                            commandBindingTable[AppCommands.SwitchToNextLayout] = new CommandBinding(AppCommands.SwitchToNextLayout, dummyHandler, false);
                            dummySwitchToNextLayout = true;
                        }
                        // NoLayout and RefDoc hide this command and the four that follow, so only
                        // Full shows the whole set.
                        commandBindingTable[AppCommands.SwitchToNextLayout].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout || MyViewMenuVisibility == ViewMenuVisibility.RefDoc);
                        commandBindingTable[AppCommands.SwitchToNextLayout].IsEnabled = !dummySwitchToNextLayout;

                        if (commandBindingTable[AppCommands.Layouts] == null)
                        {
                            commandBindingTable[AppCommands.Layouts] = new CommandBinding(AppCommands.Layouts, dummyHandler, false);
                            dummyCurrentLayout = true;
                        }
                        commandBindingTable[AppCommands.Layouts].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout || MyViewMenuVisibility == ViewMenuVisibility.RefDoc);
                        commandBindingTable[AppCommands.Layouts].IsEnabled = !dummyCurrentLayout;

                        if (commandBindingTable["Highlights"] == null)
                        {
                            commandBindingTable["Highlights"] = new CommandBinding("Highlights", dummyHandler, false);
                            dummyShowHighlights = true;
                        }
                        commandBindingTable["Highlights"].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout || MyViewMenuVisibility == ViewMenuVisibility.RefDoc);
                        commandBindingTable["Highlights"].IsEnabled = !dummyShowHighlights;

                        if (commandBindingTable["TooltipsForMarkedText"] == null)
                        {
                            commandBindingTable["TooltipsForMarkedText"] = new CommandBinding("TooltipsForMarkedText", dummyHandler, false);
                            dummyShowTooltipsForMarkedText = true;
                        }
                        commandBindingTable["TooltipsForMarkedText"].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout || MyViewMenuVisibility == ViewMenuVisibility.RefDoc);
                        commandBindingTable["TooltipsForMarkedText"].IsEnabled = !dummyShowTooltipsForMarkedText;

                        if (commandBindingTable["ActiveRow"] == null)
                        {
                            commandBindingTable["ActiveRow"] = new CommandBinding("ActiveRow", dummyHandler, false);
                            dummyActiveRow = true;
                        }
                        commandBindingTable["ActiveRow"].IsHidden = (MyViewMenuVisibility == ViewMenuVisibility.NoLayout || MyViewMenuVisibility == ViewMenuVisibility.RefDoc);
                        commandBindingTable["ActiveRow"].IsEnabled = !dummyActiveRow;

                        if (commandBindingTable[AppCommands.ShowPreviewOnViewPane] == null)
                        {
                            commandBindingTable[AppCommands.ShowPreviewOnViewPane] = new CommandBinding(AppCommands.ShowPreviewOnViewPane, dummyHandler, false);
                            dummyShowPreview = true;
                        }
                        // Only enabledness is set for the preview command; its hidden flag is
                        // never changed here. DisablePreviewMenu forces it disabled through the
                        // same flag.
                        commandBindingTable[AppCommands.ShowPreviewOnViewPane].IsEnabled = !dummyShowPreview;

                        break;
                    }
            }
            #endregion

            #region format menu visibility
            if (commandBindingTable["RunRegexTagger"] == null)
            {
                commandBindingTable["RunRegexTagger"] = new CommandBinding("RunRegexTagger", dummyHandler, false);
                dummyRunRegexTagger = true;
            }
            // Enabled only for TranslationDoc, because the other two format values are both
            // excluded, and only when the binding is a real one and not a placeholder.
            commandBindingTable["RunRegexTagger"].IsEnabled = !dummyRunRegexTagger && !(MyFormatMenuVisibility == FormatMenuVisibility.General || MyFormatMenuVisibility == FormatMenuVisibility.TranslationDocReadOnly);
            

            if (commandBindingTable["RunRegexTagger"] == null)
            {
                commandBindingTable["RunRegexTagger"] = new CommandBinding("RunRegexTagger", dummyHandler, false);
                dummyRunRegexTagger = true;
            }
            commandBindingTable["RunRegexTagger"].IsEnabled = !dummyRunRegexTagger && !(MyFormatMenuVisibility == FormatMenuVisibility.General || MyFormatMenuVisibility == FormatMenuVisibility.TranslationDocReadOnly);
            #endregion

            #region preview menu visibility
            // Preview hides the view-pane and pane-switch commands, and ViewPane, or its aliases
            // HideAll and pmvRandom, shows them.
            bool isShowPreview = MyPreviewMenuVisibility == PreviewMenuVisibility.Preview;
            safeSetVisibleCommandBinding(AppCommands.ShowViewPane, !isShowPreview);
            safeSetVisibleCommandBinding("SwitchPaneContent", !isShowPreview);
            #endregion
            // Runs after all visibility changes, and only when a current window command manager
            // exists.
            if (CommandManager.Instance.CurrentWindowCommandManager != null)
            {
                CommandManager.Instance.CurrentWindowCommandManager.PurgeMenuSplitters();
            }
        }

        /// <summary>
        /// Takes effect on the next SetMenuVisibility, and only if the view visibility is not None,
        /// because that branch is the only place the flag is read.
        /// </summary>
        protected void DisablePreviewMenu()
        {
            dummyShowPreview = true;
        }
        #region dummy variables

        /// <summary>
        /// Each flag is set to true when SetMenuVisibility creates a placeholder for that command,
        /// and SetMenuVisibility uses it to keep the command disabled; none of them are reset.
        /// </summary>
        bool dummySelectAllSegments;
        bool dummyCopySelectionToTarget;
        bool dummyCopySourceToTarget;
        bool dummyGoToSegment;
        bool dummyGoToSegmentSettings;
        bool dummySplitSegments;
        bool dummyJoinSegments;
        bool dummyEditSource;
        bool dummyRevertSource;
        bool dummyLock;
        bool dummyRunRegexTagger;

        bool dummyResetCurrentLayout;
        bool dummySwitchToNextLayout;
        /// <summary>
        /// Marks the Layouts placeholder, despite the CurrentLayout name.
        /// </summary>
        bool dummyCurrentLayout;
        bool dummyShowHighlights;
        bool dummyShowTooltipsForMarkedText;
        /// <summary>
        /// Set either by creating the preview placeholder or by DisablePreviewMenu.
        /// </summary>
        bool dummyShowPreview;
        bool dummyActiveRow;
        #endregion

        /// <summary>
        /// Hidden from the property grid. Both this and the following capability properties can be
        /// overridden by subclasses.
        /// </summary>
        [Browsable(false)]
        public virtual bool SupportsBasicFormatting
        {
            get
            {
                // Returns false in the designer so design-time tools can read it; at run time the
                // base getter throws, so any subclass whose value is read must override it.
                if(DesignHelper.IsDesigning())
                {
                    return false;
                }
                
                throw new Exception("This method has a body in CommandControl only due to legacy reasons. Either is should be overriden or never called.");

            }
        }

        /// <summary>
        /// Capability defaults to false. Besides being hidden from the property grid, the
        /// serialization attribute keeps the value out of designer-generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SupportsSuperSubScript
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SupportsXmlCommands
        {
            get
            {
                return false;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SupportsAddTerm
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Handler for placeholder bindings: it does nothing and reports the command as handled.
        /// </summary>
        private bool dummyHandler()
        {
            return true;
        }

        /// <summary>
        /// Empty hook for subclasses to refresh their display; the base version does nothing.
        /// </summary>
        public virtual void UpdateView()
        {
        }
    }
}
