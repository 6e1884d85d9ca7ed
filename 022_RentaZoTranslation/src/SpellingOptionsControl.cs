/*
 * Settings page for spelling: a bold as-you-type checkbox sits above an embedded
 * SpellingLanguageConfigControl that holds the per-language choices. The constructor loads the
 * checkbox from UserApplicationData. In terminal-server deployments it also disables the language
 * controls, hides the separator and replaces the remark text. A change in either part raises
 * SettingsChanged. OnApply stores the checkbox, syncs the "OnTheFlySpelling" command, has
 * ActiveSpellingServices drop and refresh spelling providers, and saves the language settings only
 * when no multi-user mode is active.
 */
using System;
using System.Text;
using System.Windows.Forms;

using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Utils.Gui.CommonControls;

using Bridarix.Utils;
using RentaZo.Translation.SpellingGrammar.Spelling;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
    public class SpellingOptionsControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private CheckBox cbOnTheFlySpelling;
        private Label lblOnTheFlyRemark;
        private SpellingLanguageConfigControl spellingLanguageConfigControl;
        private HorizontalLine horizontalLine1;
        private Panel panelCheckAsYouType;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// The setter passes the value on to the language control so both stay in step.
        /// </summary>
        public bool AutoSave
        {
            get { return autoSave; }
            set
            {
                autoSave = value;
                this.spellingLanguageConfigControl.AutoSave = value;
            }
        }
        bool autoSave = false;

        public bool DisplayedInSpellingForm
        {
            get { return displayedInSpellingForm; }
            set 
            {
                displayedInSpellingForm = value; 
                spellingLanguageConfigControl.DisplayedInSpellingForm = value;
            }
        }
        bool displayedInSpellingForm = false;

        public SpellingOptionsControl()
        {
            InitializeComponent();
            // In the designer the constructor stops here, skipping localization, user data and
            // deployment checks.
            if (DesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            cbOnTheFlySpelling.Checked = UserApplicationData.Instance.CheckSpellingAsYouType;

            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.TerminalServer)
            {
                spellingLanguageConfigControl.DisableControls();
                horizontalLine1.Visible = false;
                lblOnTheFlyRemark.Text = RentaZoResourceManager.Instance.GetString("Spelling.CHeckOnTheFly.TerminalServerDeploymentMode");
            }
        }

        /// <summary>
        /// Hides the whole as-you-type panel, checkbox included, so OnApply sees the checkbox
        /// unchanged and takes the per-language branch.
        /// </summary>
        public void SetSingleLanguageMode(Language  lang)
        {
            spellingLanguageConfigControl.SetSingleLanguageMode(lang);
            panelCheckAsYouType.Visible = false;
        }

        public void SetSpellCheckerForCurrentLanguage(SpellChecker spellchecker, SpellChecker spellCheckerAsYouType)
        {
            spellingLanguageConfigControl.SetSpellCheckerForCurrentLanguage(spellchecker, spellCheckerAsYouType);
        }

        /// <summary>
        /// The previous value is captured before the write so the next comparison can detect a
        /// toggle. The method always returns true.
        /// </summary>
        public bool OnApply()
        {
            bool prevCheckOnTheFly = UserApplicationData.Instance.CheckSpellingAsYouType;
            if (cbOnTheFlySpelling.Checked != UserApplicationData.Instance.CheckSpellingAsYouType)
            {
                UserApplicationData.Instance.CheckSpellingAsYouType = cbOnTheFlySpelling.Checked;
                UserApplicationData.Instance.saveUserAppData();
                Command c = AppModel.Instance.CommandManager.GetCommand("OnTheFlySpelling");
                if (c != null) c.IsChecked = cbOnTheFlySpelling.Checked;
            }

            // A toggle affects every language, so all providers are dropped and the event is
            // raised with a null code. Otherwise only the languages the config control reports as
            // changed are refreshed.
            if (prevCheckOnTheFly != UserApplicationData.Instance.CheckSpellingAsYouType)
            {
                //state of the checkbox changed, we check settings of all languages
                ActiveSpellingServices.Instance.DestroyProviders(false);
                ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(null, false);
            }
            else
            {
                //but if the state of the checkbox is not changed, the spellingLanguageConfigControl might tell us the changed languages
                ActiveSpellingServices.Instance.ForceDestroyProviders(spellingLanguageConfigControl.LangCodesChanged);
                //and we raise the needed events
                foreach (string langCode in spellingLanguageConfigControl.LangCodesChanged)
                    ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(langCode, false);
            }

            // Language settings are saved only when the multi-user deployment mode is None. In
            // other modes they are applied for this run but not saved.
            if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.None)
                spellingLanguageConfigControl.Save();
            return true;
        }

        private void spellingLanguageConfigControl_Load(object sender, EventArgs e)
        {

        }

        #region Events
        /// <summary>
        /// Raised with no arguments on every checkbox toggle and every Changed event from the
        /// language control.
        /// </summary>
        public event Action SettingsChanged;
        private void cbOnTheFlySpelling_CheckedChanged(object sender, EventArgs e)
        {
            this.SettingsChanged?.Invoke();
        }

        private void spellingLanguageConfigControl_Changed(object sender, EventArgs e)
        {
            this.SettingsChanged?.Invoke();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a one-column table. Row 0 takes the natural height of the as-you-type panel, and
        /// row 1 is percent-sized so the language control fills the rest. Both change handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbOnTheFlySpelling = new CheckBox();
            this.lblOnTheFlyRemark = new Label();
            this.horizontalLine1 = new HorizontalLine();
            this.panelCheckAsYouType = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.spellingLanguageConfigControl = new SpellingLanguageConfigControl();
            this.panelCheckAsYouType.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbOnTheFlySpelling
            // 
            this.cbOnTheFlySpelling.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOnTheFlySpelling.Location = new System.Drawing.Point(5, 2);
            this.cbOnTheFlySpelling.Name = "cbOnTheFlySpelling";
            this.cbOnTheFlySpelling.Size = new System.Drawing.Size(580, 20);
            this.cbOnTheFlySpelling.TabIndex = 0;
            this.cbOnTheFlySpelling.Text = "C&heck spelling as you type";
            this.cbOnTheFlySpelling.UseVisualStyleBackColor = true;
            this.cbOnTheFlySpelling.CheckedChanged += new EventHandler(this.cbOnTheFlySpelling_CheckedChanged);
            // 
            // lblOnTheFlyRemark
            // 
            this.lblOnTheFlyRemark.Location = new System.Drawing.Point(4, 24);
            this.lblOnTheFlyRemark.Name = "lblOnTheFlyRemark";
            this.lblOnTheFlyRemark.Size = new System.Drawing.Size(584, 48);
            this.lblOnTheFlyRemark.TabIndex = 1;
            this.lblOnTheFlyRemark.Text = "Spell checking will only work if you have the selected spell checker or dictionary installed for the checked language.\r\nNote: If you select multiple dictionaries for a language, rentaZo’s spell checker will accept all entries in those dictionaries. It is better to select a single dictionary for each language you choose.";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(5, 61);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(586, 5);
            this.horizontalLine1.TabIndex = 3;
            // 
            // panelCheckAsYouType
            // 
            this.panelCheckAsYouType.Controls.Add(this.lblOnTheFlyRemark);
            this.panelCheckAsYouType.Controls.Add(this.horizontalLine1);
            this.panelCheckAsYouType.Controls.Add(this.cbOnTheFlySpelling);
            this.panelCheckAsYouType.Location = new System.Drawing.Point(0, 0);
            this.panelCheckAsYouType.Margin = new Padding(0);
            this.panelCheckAsYouType.Name = "panelCheckAsYouType";
            this.panelCheckAsYouType.Size = new System.Drawing.Size(589, 76);
            this.panelCheckAsYouType.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panelCheckAsYouType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.spellingLanguageConfigControl, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(603, 446);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // spellingLanguageConfigControl
            // 
            this.spellingLanguageConfigControl.AutoSave = false;
            this.spellingLanguageConfigControl.DisplayedInSpellingForm = false;
            this.spellingLanguageConfigControl.Dock = DockStyle.Fill;
            this.spellingLanguageConfigControl.Location = new System.Drawing.Point(0, 60);
            this.spellingLanguageConfigControl.Margin = new Padding(0);
            this.spellingLanguageConfigControl.Name = "spellingLanguageConfigControl";
            this.spellingLanguageConfigControl.Size = new System.Drawing.Size(603, 386);
            this.spellingLanguageConfigControl.TabIndex = 2;
            this.spellingLanguageConfigControl.Changed += new EventHandler(this.spellingLanguageConfigControl_Changed);
            // 
            // SpellingOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SpellingOptionsControl";
            this.Size = new System.Drawing.Size(603, 446);
            this.panelCheckAsYouType.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
