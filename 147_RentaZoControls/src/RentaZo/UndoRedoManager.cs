/*
 * Keeps one shared undo/redo controller that connects the undo and redo buttons, on a tool strip
 * and a ribbon, to whichever document control is current. SetToolbarControls must run first,
 * because it builds the drop-down lists and wires their events. Setting CurrentDocumentControl
 * then subscribes to that control's UndoRedoListChanged event, so each list change refreshes
 * button states and lists. Button clicks and multi-step picks from a list call back into the
 * control's undo and redo methods.
 */
using System.Windows.Forms;

namespace RentaZo
{
    namespace ApplicationFramework
    {
        public class UndoRedoManager
        {
            private UndoRedoManager()
            {
            } // UndoRedoManager()

            /// <summary>
            /// Created on the first read of Instance and reused after that; the constructor is
            /// private, so Instance is the only way to get one.
            /// </summary>
            private static UndoRedoManager instance;

            public static UndoRedoManager Instance
            {
                get
                {
                    if (instance == null)
                        instance = new UndoRedoManager();

                    return instance;
                } // get
            } // Instance

            /// <summary>
            /// Tool-strip drop-downs and buttons stay null when only the ribbon overload of
            /// SetToolbarControls is used, which is why later code checks tsSep or tsUndo for null
            /// before touching them.
            /// </summary>
            private ToolStripUndoRedoDropDown undoDropDown;
            private ToolStripUndoRedoDropDown redoDropDown;

            /// <summary>
            /// Ribbon drop-downs are created by both overloads, so updateUI_Core and the handlers
            /// use them without a null check; they must exist before a document control is set.
            /// </summary>
            private RibbonUndoRedoDropDown undoRibbonDropDown;
            private RibbonUndoRedoDropDown redoRibbonDropDown;

            private ToolStripSeparator tsSep;
            private ToolStripSplitButton tsUndo;
            private ToolStripSplitButton tsRedo;

            private DevExpress.XtraBars.BarButtonItem bbiUndo;
            private DevExpress.XtraBars.BarButtonItem bbiRedo;

            /// <summary>
            /// Tool-strip buttons and the separator start hidden and disabled until an undoable
            /// control is set. Each list's Redo flag tells it which side it shows, and the
            /// tool-strip and ribbon lists for one side feed the same many-step handler.
            /// </summary>
            public void SetToolbarControls(ToolStripSeparator sep,
                ToolStripSplitButton btnUndo, ToolStripSplitButton btnRedo,
                DevExpress.XtraBars.BarButtonItem bbiUndo, DevExpress.XtraBars.BarButtonItem bbiRedo)
            {
                tsSep = sep;
                tsUndo = btnUndo;
                tsRedo = btnRedo;
                tsSep.Visible = false;
                tsUndo.Enabled = tsUndo.Visible = false;
                tsRedo.Enabled = tsRedo.Visible = false;
                undoDropDown = new ToolStripUndoRedoDropDown();
                undoDropDown.UndoRedoDropDown.Redo = false;
                redoDropDown = new ToolStripUndoRedoDropDown();
                redoDropDown.UndoRedoDropDown.Redo = true;
                tsUndo.DropDown.Items.Add(undoDropDown);
                tsRedo.DropDown.Items.Add(redoDropDown);
                tsUndo.ButtonClick += new System.EventHandler(tsUndo_Click);
                undoDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleUndoMany);
                tsRedo.ButtonClick += new System.EventHandler(tsRedo_Click);
                redoDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleRedoMany);
                this.bbiUndo = bbiUndo;
                this.bbiRedo = bbiRedo;
                undoRibbonDropDown = new RibbonUndoRedoDropDown();
                undoRibbonDropDown.UndoRedoDropDown.Redo = false;
                redoRibbonDropDown = new RibbonUndoRedoDropDown();
                redoRibbonDropDown.UndoRedoDropDown.Redo = true;
                bbiUndo.DropDownControl = undoRibbonDropDown;
                bbiRedo.DropDownControl = redoRibbonDropDown;
                undoRibbonDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleUndoMany);
                bbiRedo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiRedo_ItemClick);
                redoRibbonDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleRedoMany);
            } // SetToolbarControls()

            /// <summary>
            /// Ribbon-only variant with the same ribbon wiring as the overload above; every
            /// tool-strip field is left unset.
            /// </summary>
            public void SetToolbarControls(
                DevExpress.XtraBars.BarButtonItem bbiUndo, DevExpress.XtraBars.BarButtonItem bbiRedo)
            {
                this.bbiUndo = bbiUndo;
                this.bbiRedo = bbiRedo;
                undoRibbonDropDown = new RibbonUndoRedoDropDown();
                undoRibbonDropDown.UndoRedoDropDown.Redo = false;
                redoRibbonDropDown = new RibbonUndoRedoDropDown();
                redoRibbonDropDown.UndoRedoDropDown.Redo = true;
                bbiUndo.DropDownControl = undoRibbonDropDown;
                bbiRedo.DropDownControl = redoRibbonDropDown;
                undoRibbonDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleUndoMany);
                bbiRedo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(bbiRedo_ItemClick);
                redoRibbonDropDown.UndoRedoDropDown.UndoRedoMany += new UndoRedoDropDown.UndoRedoManyHandler(
                    handleRedoMany);
            } // SetToolbarControls()

            /// <summary>
            /// Clicking the redo ribbon item closes its drop-down list.
            /// </summary>
            private void bbiRedo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
                redoRibbonDropDown.HidePopup();
            } // bbiRedo_ItemClick()

            /// <summary>
            /// Current document control seen as IUndoable; null when none is set or the control
            /// that was set does not implement it.
            /// </summary>
            private IUndoable ctrl;

            public DocumentControl CurrentDocumentControl
            {
                set
                {
                    // Removing a newly built delegate works because delegates compare equal by
                    // target and method, so this detaches the handler that was added for the
                    // previous control.
                    if (ctrl != null)
                        ctrl.UndoRedoListChanged -= new Bridarix.Utils.Delegates.SimpleDelegate(updateUI);
                    ctrl = value as IUndoable;
                    // A non-undoable control is treated like none: tool-strip items are hidden and
                    // disabled, and the ribbon lists are left as they were.
                    if (ctrl == null)
                    {
                        if (tsSep != null)
                        {
                            tsSep.Visible = false;
                            tsUndo.Enabled = tsUndo.Visible = false;
                            tsRedo.Enabled = tsRedo.Visible = false;
                        } // if
                    }
                    else
                    {
                        if (tsSep != null)
                        {
                            tsSep.Visible = true;
                            tsUndo.Visible = true;
                            tsRedo.Visible = true;
                        } // if
                        ctrl.UndoRedoListChanged += new Bridarix.Utils.Delegates.SimpleDelegate(updateUI);
                        // Refresh at once so the buttons reflect the new control's lists without
                        // waiting for its next change event.
                        updateUI_Core();
                    } // if
                } // set
            } // CurrentDocumentControl

            private void updateUI()
            {
                // Runs on each UndoRedoListChanged event and passes the refresh to
                // InvokeHelper.SyncInvoke, with ctrl cast to a Control.
                Bridarix.Utils.InvokeHelper.SyncInvoke(ctrl as Control, updateUI_Core);
            } // updateUI()

            /// <summary>
            /// Needs a non-null ctrl. Enabled follows the list lengths: with UndoListLength 3 and
            /// RedoListLength 0, undo is enabled and redo is disabled.
            /// </summary>
            private void updateUI_Core()
            {
                if (tsUndo != null)
                {
                    tsUndo.Enabled = ctrl.UndoListLength > 0;
                    undoDropDown.UndoRedoDropDown.UpdateList(ctrl);
                    tsRedo.Enabled = ctrl.RedoListLength > 0;
                    redoDropDown.UndoRedoDropDown.UpdateList(ctrl);
                } // if
                undoRibbonDropDown.UndoRedoDropDown.UpdateList(ctrl);
                undoRibbonDropDown.UpdateUI();
                redoRibbonDropDown.UndoRedoDropDown.UpdateList(ctrl);
                redoRibbonDropDown.UpdateUI();
            } // updateUI_Core()

            /// <summary>
            /// Undoes one step. The button is disabled whenever ctrl is null, so ctrl is set when
            /// this runs.
            /// </summary>
            private void tsUndo_Click(object sender, System.EventArgs e)
            {
                ctrl.UndoLast();
            }

            private void tsRedo_Click(object sender, System.EventArgs e)
            {
                ctrl.RedoLast();
            }

            private void handleUndoMany(int count)
            {
                // Close the drop-downs first so the list is dismissed even when no control is set.
                if (tsUndo != null)
                    tsUndo.HideDropDown();
                undoRibbonDropDown.HidePopup();
                if (ctrl == null)
                    return;
                // The UI is frozen once around all the steps, and the finally clause unfreezes it
                // even if an undo throws. A count of 2 calls UndoLast twice; a count of 0 calls it
                // not at all.
                ctrl.SetUndoUIFreeze(true);
                try
                {
                    for (int i = 0; i != count; ++i)
                        ctrl.UndoLast();
                }
                finally
                {
                    ctrl.SetUndoUIFreeze(false);
                } // try-finally
            } // handleUndoMany()

            private void handleRedoMany(int count)
            {
                // Same order of steps as handleUndoMany, applied to the redo side.
                if (tsRedo != null)
                    tsRedo.HideDropDown();
                redoRibbonDropDown.HidePopup();
                if (ctrl == null)
                    return;
                ctrl.SetUndoUIFreeze(true);
                try
                {
                    for (int i = 0; i != count; ++i)
                        ctrl.RedoLast();
                }
                finally
                {
                    ctrl.SetUndoUIFreeze(false);
                } // try-finally
            } // handleRedoMany()

        } // UndoRedoManager
    } // ApplicationFramework namespace
} // RentaZo namespace
