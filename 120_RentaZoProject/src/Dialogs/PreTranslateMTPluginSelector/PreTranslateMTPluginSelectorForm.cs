/*
 * WinForms dialog that hosts the WPF selector control in an ElementHost. The constructor localizes
 * the form, sets its title and creates the control, which reaches back to this form for
 * IsServerProject and for closing. After the dialog closes, the caller reads MTPlugins to get the
 * edited rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector
{
    public partial class PreTranslateMTPluginSelectorForm : Form
    {
        private PreTranslateMTPluginSelectorControl selectorControl;

        public PreTranslateMTPluginSelectorForm(bool isServerProject, int currentScopeCharCount, List<MTPluginSelectorItemViewModel> mtPluginItems)
        {
            InitializeComponent();

            ((Bridarix.Utils.GUI.ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Set after SetAllTexts so this resource string is the title that remains.
            this.Text = RentaZoResourceManager.Instance.GetString("PreTranslateMTPluginSelectorFormAIQE");
            this.IsServerProject = isServerProject;

            // Created after IsServerProject is assigned, because the control reads that value
            // through this form.
            this.selectorControl = new PreTranslateMTPluginSelectorControl(this, currentScopeCharCount, mtPluginItems);
            this.elementHost.Child = this.selectorControl;
        }

        #region Properties
        public bool IsServerProject { get; }

        public List<MTPluginSelectorItemViewModel> MTPlugins
        {
            get { return this.selectorControl.MTPlugins; }
        }
        #endregion

        #region Dispose method
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // The WPF host is disposed when the form closes. The selector control stays
            // referenced, so MTPlugins can still be read afterwards.
            RentaZo.Controls.WPF.ElementHostHelper.DisposeElementHost(this.elementHost);
            this.elementHost = null;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
