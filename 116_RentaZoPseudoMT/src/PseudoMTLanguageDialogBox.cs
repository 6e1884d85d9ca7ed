/*
 * Shows a dialog where the user picks a source and a target language, and exposes the pair through
 * SrcLang and TrgLang. Outside the designer, the constructor fills both drop-down lists from
 * LanguageHelper's code lists. The Select button carries an OK result; its handler stores a
 * distinct pair, or shows an error and keeps the dialog open. Callers read the properties after an
 * OK result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Language = RentaZo.Addins.Common.Utils.Language;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// Select language pair
    /// </summary>
    public class PseudoMTLanguageDialogBox : Form
    {
        /// <summary>
        /// These stay null until btnOK_Click accepts a pair whose two language codes differ.
        /// </summary>
        private Language srcLang;
        private Language trgLang;
        private IContainer components;
        private ComboBox cmbTrgLanguage;
        private ComboBox cmbSrcLanguage;
        private Label lblSrcLanguage;
        private Label lblTrgLanguage;
        private Button btnSelect;
        private Button btnCancel;

        public PseudoMTLanguageDialogBox()
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // At design time the language lists are not loaded, so both combo boxes stay empty.
            if (DesignHelper.IsDesigning())
                return;

            // Turns each code into a Language and sorts by display name, so both lists appear in
            // alphabetical order whatever order the codes come in.
            Language[] GetLanguages(string[] sourceSet) => sourceSet
                .Select(langCode => new Language(langCode))
                .OrderBy(lang => lang.DisplayName)
                .ToArray();

            this.cmbSrcLanguage.DataSource = GetLanguages(LanguageHelper.SourceLanguagesStr);
            this.cmbTrgLanguage.DataSource = GetLanguages(LanguageHelper.TargetLanguagesStr);
        }

        public Language SrcLang => this.srcLang;

        public Language TrgLang => this.trgLang;

        private void btnOK_Click(object sender, EventArgs e)
        {
            // If either list has no selection, nothing is stored, yet the button's OK result still
            // closes the dialog.
            if (this.cmbSrcLanguage.SelectedIndex != -1 && this.cmbTrgLanguage.SelectedIndex != -1)
            {
                Language languageAt1 = (Language) this.cmbSrcLanguage.SelectedItem;
                Language languageAt2 = (Language) this.cmbTrgLanguage.SelectedItem;
                // Comparing codes rather than objects catches the same language picked in both
                // lists.
                if (languageAt1.LangCode != languageAt2.LangCode)
                {
                    this.srcLang = languageAt1;
                    this.trgLang = languageAt2;
                }
                else
                {
                    MessageBox.Show(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.MatchingLangPairErrorText"), RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.MatchingLangPairErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Resetting the result overrides the button's OK, so the form stays open for
                    // another choice.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e) => this.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbTrgLanguage = new ComboBox();
            this.cmbSrcLanguage = new ComboBox();
            this.lblSrcLanguage = new Label();
            this.lblTrgLanguage = new Label();
            this.btnSelect = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.cmbTrgLanguage.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cmbTrgLanguage.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbTrgLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTrgLanguage.FormattingEnabled = true;
            this.cmbTrgLanguage.Margin = new Padding(2, 2, 2, 2);
            this.cmbTrgLanguage.Location = new System.Drawing.Point(113, 30);
            this.cmbTrgLanguage.Name = "cmbTrgLanguage";
            this.cmbTrgLanguage.Size = new System.Drawing.Size(190, 21);
            this.cmbTrgLanguage.TabIndex = 2;
            this.cmbSrcLanguage.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cmbSrcLanguage.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbSrcLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSrcLanguage.FormattingEnabled = true;
            this.cmbSrcLanguage.Margin = new Padding(2, 2, 2, 2);
            this.cmbSrcLanguage.Location = new System.Drawing.Point(113, 5);
            this.cmbSrcLanguage.Name = "cmbSrcLanguage";
            this.cmbSrcLanguage.Size = new System.Drawing.Size(190, 21);
            this.cmbSrcLanguage.TabIndex = 1;
            this.lblSrcLanguage.Location = new System.Drawing.Point(6, 7);
            this.lblSrcLanguage.Margin = new Padding(2, 0, 2, 0);
            this.lblSrcLanguage.Name = "lblSrcLanguage";
            this.lblSrcLanguage.Size = new System.Drawing.Size(103, 17);
            this.lblSrcLanguage.TabIndex = 2;
            this.lblSrcLanguage.Text = "Source language";
            this.lblTrgLanguage.Location = new System.Drawing.Point(6, 32);
            this.lblTrgLanguage.Margin = new Padding(2, 0, 2, 0);
            this.lblTrgLanguage.Name = "lblTrgLanguage";
            this.lblTrgLanguage.Size = new System.Drawing.Size(103, 17);
            this.lblTrgLanguage.TabIndex = 3;
            this.lblTrgLanguage.Text = "Target language";
            this.btnSelect.DialogResult = DialogResult.OK;
            this.btnSelect.Location = new System.Drawing.Point(88, 55);
            this.btnSelect.Margin = new Padding(2, 2, 5, 2);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(80, 20);
            this.btnSelect.TabIndex = 3;
            this.btnSelect.Text = "&Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(175, 55);
            this.btnCancel.Margin = new Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 20);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(313, 80);
            this.Controls.Add((Control) this.btnCancel);
            this.Controls.Add((Control) this.btnSelect);
            this.Controls.Add((Control) this.lblTrgLanguage);
            this.Controls.Add((Control) this.lblSrcLanguage);
            this.Controls.Add((Control) this.cmbSrcLanguage);
            this.Controls.Add((Control) this.cmbTrgLanguage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PseudoMTLanguageDialogBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select language pair";
            this.ResumeLayout(false);
        }
    }
}
