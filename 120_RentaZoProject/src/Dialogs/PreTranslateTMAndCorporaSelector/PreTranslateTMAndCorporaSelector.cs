/*
 * Hosts a WPF selector control inside a fixed-size WinForms dialog where the user picks
 * translation memories and corpora for pre-translation. The constructor builds the control from
 * the project GUID and the two item lists and places it in the element host. Afterwards the caller
 * reads the checked TMs and corpora through pass-through properties that ask the control. The
 * control in turn reads the server-project flag from this form and sets its dialog result and
 * closes it. Closing the form disposes the element host.
 */
namespace RentaZo.Project.Dialogs.PreTranslateTMAndCorporaSelector
{
    using RentaZo.Common.Project;
    using RentaZo.Controls;
    using RentaZo.Controls.WPF;

    using RentaZo.TranslationMemory.Common;
    using RentaZo.Utils.Gui;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;

    /// <summary>
    /// List entry that carries only a language name. The setter routes through the inherited Set
    /// helper, passing the property expression, the backing field and the new value.
    /// </summary>
    public class LanguageViewModel : TMOrCorporaListItemViewModel
    {
        private string name;

        public LanguageViewModel(string name)
        {
            this.Name = name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.Set(() => this.Name, ref this.name, value);
            }
        }
    }

    public class PreTranslateTMAndCorporaSelectorForm : Form
    {
        /// <summary>
        /// selector control instance
        /// </summary>
        private PreTranslateTMAndCorporaSelectorControl selectorControl;

        public PreTranslateTMAndCorporaSelectorForm(Guid projectGuid, bool isServerProject, List<TMOrCorporaListItemViewModel> tmItems, List<TMOrCorporaListItemViewModel> corporaItems)
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Assigned before the control is created because the control reads this flag back from
            // the form, and its view model is built inside the control's constructor.
            this.IsServerProject = isServerProject;
            this.selectorControl = new PreTranslateTMAndCorporaSelectorControl(this, projectGuid, tmItems, corporaItems);
            this.elementHost.Child = this.selectorControl;
        }

        public bool IsServerProject
        {
            get;
        }

        /// <summary>
        /// Both values are computed on each read from the control's current check marks, so they
        /// reflect whatever is checked at the moment of the call.
        /// </summary>
        public TMLanguageFilter[] SelectedTMs => this.selectorControl.SelectedTMs;
        public CorpusFilter[] CorporaGuids => this.selectorControl.CorporaGuids;

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The element host is added only to Controls, not to the components container, so it
            // is disposed here through the helper and the field is then cleared.
            ElementHostHelper.DisposeElementHost(this.elementHost);
            this.elementHost = null;
        }

        #region Designer junk
        private ElementHost elementHost;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the unmanaged resources used by the Control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(800, 450);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = null;
            // 
            // PreTranslateTMAndCorporaSelectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.elementHost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreTranslateTMAndCorporaSelectorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Select TMs and LiveDocs corpora for pre-translation";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
