using System;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// A command control without any real functionality
    /// whose sole purpose is to be switched to when
    /// a <see cref="SimpleCommand"/> is triggered
    /// </summary>
    [NonLocalized]
    public class SimpleCommandControl : MainWindowCommandControl
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="SimpleCommandControl"/> class.
        /// </summary>
        public SimpleCommandControl()
        {
            InitializeComponent();
        }

        private Form _hookedForm;

        #region Base class overrides

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // In the designer there is no real main window manager to notify, so hooking is
            // skipped.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            // Handlers on the previously hooked form are removed before the current form is
            // hooked, so the manager is notified once per focus change.
            if (_hookedForm != null)
            {
                _hookedForm.Activated -= ParentForm_Activated;
                _hookedForm.Deactivate -= ParentForm_Deactivate;
            }
            _hookedForm = ParentForm;
            if (_hookedForm != null)
            {
                _hookedForm.Activated += ParentForm_Activated;
                _hookedForm.Deactivate += ParentForm_Deactivate;
            }
        }

        private void ParentForm_Activated(object sender, EventArgs e)
        {
            // The main window manager is told that this non-tabbed control is active while its
            // window has focus.
            MainWindowManager.Instance.EnterActiveNonTabbedCommandControl(this);
        }

        private void ParentForm_Deactivate(object sender, EventArgs e)
        {
            // Called without an argument, so the manager clears whichever non-tabbed control is
            // current.
            MainWindowManager.Instance.LeaveActiveNonTabbedCommandControl();
        }

        #endregion Base class overrides

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion Component Designer generated code
    }
}
