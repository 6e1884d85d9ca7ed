/*
 * Hosts a CustomizeKeyboardShortcutsControl inside a resource edit form. The constructor prunes
 * the shortcut list it is given, hands the list to the control and subscribes to the control's
 * change event. Any change sets a private flag that HasChanges reports, and ResourceData reads the
 * list back from the control.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using Bridarix.Utils.GUI;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;

namespace RentaZo.ApplicationFramework
{
    [RentaZoLocalized]
    public class EditKeyboardShortcutsForm : ResourceEditFormBase
    {
        // fields
        private bool changed;
        private System.ComponentModel.IContainer components;
        private CustomizeKeyboardShortcutsControl customizeKeyboardShortcutsControl;

        // constructor
        public EditKeyboardShortcutsForm(ResourceInfo info, CommandShortcutList shortcutList,
            ResourceEditSaveDelegate handleCommit)
            : base(info, handleCommit, null)
        {
            this.InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Shortcuts whose commands no longer exist are dropped before the control is given the
            // list.
            shortcutList.DropNonExistentShortcuts();
            this.customizeKeyboardShortcutsControl.CommandShortcuts = shortcutList;
            // The list is assigned before the handler is subscribed, so loading it cannot set the
            // changed flag.
            this.customizeKeyboardShortcutsControl.ShortcutsChanged += new EventHandler(customizeKeyboardShortcutsControl_ShortcutsChanged);
            this.changed = false;
        }

        // event handlers
        private void customizeKeyboardShortcutsControl_ShortcutsChanged(object sender, EventArgs e)
        {
            // Once set, the flag stays true for the rest of the form's life, since only the
            // constructor clears it.
            this.changed = true;
        }

        // methods
        // gets whether there are unsaved changes
        protected override bool HasChanges()
        {
            return this.changed;
        }

        // properties
        // data that is to be saved - implemented here by returning the command shortcut list
        public override IDataWithTimestamp ResourceData
        {
            get { return this.customizeKeyboardShortcutsControl.CommandShortcuts; }
        }

        // IDisposable implementation
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent never creates this container, so it can still be null here.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The control is anchored to all four edges, so it resizes with the form, which cannot
        /// shrink below 640x465.
        /// </summary>
        private void InitializeComponent()
        {
            this.customizeKeyboardShortcutsControl = new CustomizeKeyboardShortcutsControl();
            this.SuspendLayout();
            // 
            // customizeKeyboardShortcutsControl
            // 
            this.customizeKeyboardShortcutsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.customizeKeyboardShortcutsControl.Location = new System.Drawing.Point(8, 12);
            this.customizeKeyboardShortcutsControl.Name = "customizeKeyboardShortcutsControl";
            this.customizeKeyboardShortcutsControl.Size = new System.Drawing.Size(608, 380);
            this.customizeKeyboardShortcutsControl.TabIndex = 0;
            // 
            // EditKeyboardShortcutsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 427);
            this.Controls.Add(this.customizeKeyboardShortcutsControl);
            this.MinimumSize = new System.Drawing.Size(640, 465);
            this.Name = "EditKeyboardShortcutsForm";
            this.Text = "Edit keyboard shortcuts";
            this.Controls.SetChildIndex(this.customizeKeyboardShortcutsControl, 0);
            this.ResumeLayout(false);
        }
    }
}
