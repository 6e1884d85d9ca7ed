/*
 * Config page that edits a VeldeViklationHandler's rule lists on four tabs: auto-translation
 * rules, custom lists, translation pairs and conversions. Setting the VeldeViklationHandler
 * property splits the handler's joined strings into the list controls and gives each control a
 * number. Every ListChanged event runs SubControlChanged, which joins all the lists back into the
 * handler and rebuilds its regular expressions. If the rebuild fails, the list that was edited is
 * coloured red and preview is disabled. PreviewRequested builds a separate handler from the
 * current lists and opens a preview dialog. The local hasChanges flag is set on each edit and is
 * cleared by onInit and ResetChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using System.Reflection;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.GUI.VeldeViklation
{
    [RentaZoLocalized]
    public class VeldeViklationControl : RentaZo.Controls.ConfigPageBase2
    {
        protected TabControl tabControl;
        protected TabPage tabPage1;
        protected TabPage tabPage3;
        protected TabPage tabPage4;
        protected TabPage tabPage5;
        public SettingsControl veldeViklateRulesControl;
        public SettingsControlEx lang2Control;
        public ConvControl convControl;
        public SettingsControl regexExtensionControl;
        /// <summary>
        /// This backs ContentValidityChanged. SubControlChanged invokes it with true after a
        /// successful regex rebuild and with false after a failed one.
        /// </summary>
        private ContentValidityChangedHandler contentValidityChanged;

        public delegate void ContentValidityChangedHandler(bool b);

        public event ContentValidityChangedHandler ContentValidityChanged
        {
            add { contentValidityChanged += value; }
            remove { contentValidityChanged -= value; }
        }

        /// <summary>
        /// This stays null until the property setter runs, and UpdateControl does nothing while it
        /// is null.
        /// </summary>
        protected VeldeViklationHandler veldeViklationHandler;
        /// <summary>
        /// The setter always points this at the same instance as veldeViklationHandler.
        /// SubControlChanged writes through it, so it must be set before any list raises
        /// ListChanged, or that call throws NullReferenceException.
        /// </summary>
        private VeldeViklationHandler localVeldeViklationHandler;

        // Marks whether changes were made in any of the controls
        private bool hasChanges;

        private System.ComponentModel.Container components;

        /// <summary>
        /// InitializeComponent must run first, because the label assignments and subscriptions
        /// below use the controls it creates. The labels are then set from explicit resource keys
        /// after the general localizer pass.
        /// </summary>
        public VeldeViklationControl()
        {
            InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            veldeViklateRulesControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.veldeViklateRulesControl.MainLabel.Text");
            veldeViklateRulesControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.veldeViklateRulesControl.ChildLabel.Text");

            lang2Control.ChildLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.lang2Control.ChildLabel.Text");
            lang2Control.MainLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.lang2Control.MainLabel.Text");

            regexExtensionControl.ChildLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.regexExtensionControl.ChildLabel.Text");
            regexExtensionControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.regexExtensionControl.MainLabel.Text");

            convControl.MainLabel.Text = RentaZoResourceManager.Instance.GetString(
                    "TranslationEnvironment.VeldeViklationControl.convControl.MainLabel.Text");

            // All four lists report to the same SubControlChanged, which tells them apart by the
            // controlNumber argument.
            this.veldeViklateRulesControl.ListChanged += new SettingsControl.ListChangedEventHandler(SubControlChanged);
            this.regexExtensionControl.ListChanged += new SettingsControl.ListChangedEventHandler(SubControlChanged);
            this.lang2Control.ListChanged += new SettingsControlEx.ListChangedEventHandler(SubControlChanged);
            this.convControl.ListChanged += new ConvControl.ListChangedEventHandler(SubControlChanged);

            // All four preview buttons share one handler, which reads every list whichever one
            // raised the event.
            this.veldeViklateRulesControl.PreviewRequested += new SettingsControl.EventHandler(PreviewRequested);
            this.regexExtensionControl.PreviewRequested += new SettingsControl.EventHandler(PreviewRequested);
            this.lang2Control.PreviewRequested += new SettingsControlEx.PreviewRequestHandler(PreviewRequested);
            this.convControl.PreviewRequested += new ConvControl.PreviewRequestHandler(PreviewRequested);

            veldeViklateRulesControl.MaxChildElement = 1;
        }

        /// <summary>
        /// The layout setup and the ImportExportEnabled values are applied at load, after the
        /// designer's values. Docking the tab control here makes it fill the page instead of
        /// keeping its designer size of 616x341.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.regexExtensionControl.InitNastyLayout();
            this.regexExtensionControl.ImportExportEnabled = false;
            this.veldeViklateRulesControl.InitNastyLayout();
            this.veldeViklateRulesControl.ImportExportEnabled = false;
            this.lang2Control.InitNastyLayout();
            this.convControl.InitNastyLayout();

            this.tabControl.Dock = DockStyle.Fill;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)                
                    components.Dispose();                
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VeldeViklationControl));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.veldeViklateRulesControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
            this.regexExtensionControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
            this.lang2Control = new RentaZo.TranslationEnvironment.GUI.SettingsControlEx();
            this.convControl = new RentaZo.TranslationEnvironment.GUI.VeldeViklation.ConvControl();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage5);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Controls.Add(this.tabPage4);
            this.tabControl.ItemSize = new System.Drawing.Size(111, 18);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(616, 341);
            this.tabControl.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.veldeViklateRulesControl);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(608, 315);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "Auto-translation rules";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Leave += new System.EventHandler(this.tabPage1_Leave);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.regexExtensionControl);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(608, 315);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Custom lists";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lang2Control);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(608, 315);
            this.tabPage3.TabIndex = 6;
            this.tabPage3.Text = "Translation pairs";
            this.tabPage3.UseVisualStyleBackColor = true;
            this.tabPage3.Visible = false;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.convControl);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(608, 315);
            this.tabPage4.TabIndex = 8;
            this.tabPage4.Text = "Conversions";
            this.tabPage4.UseVisualStyleBackColor = true;
            this.tabPage4.Visible = false;
            // 
            // veldeViklateRulesControl
            // 
            this.veldeViklateRulesControl.BackColor = System.Drawing.SystemColors.Control;
            this.veldeViklateRulesControl.BtnPreview = true;
            this.veldeViklateRulesControl.ControlNumber = 0;
            this.veldeViklateRulesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.veldeViklateRulesControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.veldeViklateRulesControl.ImportExportEnabled = false;
            this.veldeViklateRulesControl.Location = new System.Drawing.Point(0, 0);
            this.veldeViklateRulesControl.MainList = null;
            this.veldeViklateRulesControl.Name = "veldeViklateRulesControl";
            this.veldeViklateRulesControl.Size = new System.Drawing.Size(608, 315);
            this.veldeViklateRulesControl.TabIndex = 3;
            // 
            // regexExtensionControl
            // 
            this.regexExtensionControl.BackColor = System.Drawing.SystemColors.Control;
            this.regexExtensionControl.BtnPreview = true;
            this.regexExtensionControl.ControlNumber = 0;
            this.regexExtensionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.regexExtensionControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.regexExtensionControl.ImportExportEnabled = false;
            this.regexExtensionControl.Location = new System.Drawing.Point(0, 0);
            this.regexExtensionControl.MainList = null;
            this.regexExtensionControl.Name = "regexExtensionControl";
            this.regexExtensionControl.Size = new System.Drawing.Size(608, 315);
            this.regexExtensionControl.TabIndex = 5;
            // 
            // lang2Control
            // 
            this.lang2Control.BtnPreview = true;
            this.lang2Control.ControlNumber = 0;
            this.lang2Control.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lang2Control.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lang2Control.Location = new System.Drawing.Point(0, 0);
            this.lang2Control.MainList1 = null;
            this.lang2Control.MainList2 = null;
            this.lang2Control.Name = "lang2Control";
            this.lang2Control.Size = new System.Drawing.Size(608, 315);
            this.lang2Control.TabIndex = 7;
            // 
            // convControl
            // 
            this.convControl.ControlNumber = 0;
            this.convControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.convControl.Location = new System.Drawing.Point(0, 0);
            this.convControl.MetricConverterList = ((System.Collections.ArrayList)(resources.GetObject("convControl.MetricConverterList")));
            this.convControl.Name = "convControl";
            this.convControl.Size = new System.Drawing.Size(608, 315);
            this.convControl.TabIndex = 9;
            // 
            // VeldeViklationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tabControl);
            this.Name = "VeldeViklationControl";
            this.Size = new System.Drawing.Size(616, 341);
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Each stored string is split into a list with SplitTransform(..., false). The conversion
        /// list is passed over unchanged and is not repainted.
        /// </summary>
        public void UpdateControl()
        {
            if (null != veldeViklationHandler)
            {
                this.veldeViklateRulesControl.MainList = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.VeldeViklateList, false);
                this.regexExtensionControl.MainList = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.RegexExtensionNames, false);
                this.lang2Control.MainList1 = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.TranslationSource, false);
                this.lang2Control.MainList2 = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.TranslationDest, false);
                this.convControl.MetricConverterList = veldeViklationHandler.MetricsConverterList;

                // The designer leaves every ControlNumber at 0, and these values replace it. Until
                // a handler is set, all four controls share 0, so the first comparison in
                // SubControlChanged's catch matches whichever control reported the error.
                veldeViklateRulesControl.ControlNumber = 1;
                regexExtensionControl.ControlNumber = 2;
                lang2Control.ControlNumber = 3;
                convControl.ControlNumber = 4;

                // FillWhite clears any red marking left by an earlier failed validation.
                this.veldeViklateRulesControl.FillWhite();
                this.regexExtensionControl.FillWhite();
                this.lang2Control.FillWhite();
            }
        }

        public VeldeViklationHandler VeldeViklationHandler
        {
            get
            {
                return veldeViklationHandler;
            }
            // Both fields are set before UpdateControl runs. Setting null clears them, but
            // UpdateControl then skips, so the lists keep their previous contents.
            set
            {
                veldeViklationHandler = value;
                localVeldeViklationHandler = value;
                UpdateControl();
            }
        }

        /// <summary>
        /// All five handler values are rewritten from all controls, not just the sender. The change
        /// is recorded before validation, so an invalid edit still counts as a change. The method
        /// returns true on both paths.
        /// </summary>
        public bool SubControlChanged(object sender, bool mainList, int controlNumber)
        {
            this.localVeldeViklationHandler.VeldeViklateList = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(veldeViklateRulesControl.MainList, false);
            this.localVeldeViklationHandler.RegexExtensionNames = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);
            this.localVeldeViklationHandler.TranslationSource = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList1, false);
            this.localVeldeViklationHandler.TranslationDest = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList2, false);
            this.localVeldeViklationHandler.MetricsConverterList = convControl.MetricConverterList;

            base.setChanged();
            hasChanges = true;

            try
            {
                // A bad pattern makes UpdateRegexList throw ArgumentException.
                // StringBeingValidated then holds the failing text, which the catch puts into the
                // message. On success it is reset to an empty string.
                localVeldeViklationHandler.UpdateRegexList();

                this.veldeViklateRulesControl.FillWhite();
                this.regexExtensionControl.FillWhite();
                this.lang2Control.FillWhite();

                veldeViklateRulesControl.BtnPreview = true;
                regexExtensionControl.BtnPreview = true;
                lang2Control.BtnPreview = true;
                localVeldeViklationHandler.StringBeingValidated = "";

                if (null != contentValidityChanged)
                    contentValidityChanged(true);
            }
            catch (ArgumentException)
            {
                // Only numbers 1 to 3 have a FillRed branch. An error reported with controlNumber
                // 4, from the conversion control, only disables preview and shows the message.
                if (controlNumber == veldeViklateRulesControl.ControlNumber)
                    this.veldeViklateRulesControl.FillRed(mainList);
                else if (controlNumber == regexExtensionControl.ControlNumber)
                    this.regexExtensionControl.FillRed(mainList);
                else if (controlNumber == lang2Control.ControlNumber)
                    this.lang2Control.FillRed(mainList);

                // Preview is disabled on every list control, not just the failing one. The next
                // successful change turns it back on.
                veldeViklateRulesControl.BtnPreview = false;
                regexExtensionControl.BtnPreview = false;
                lang2Control.BtnPreview = false;

                if (null != contentValidityChanged)
                    contentValidityChanged(false);

                // The resource string is used as a format string, with the failing text as its
                // argument.
                string text = String.Format(RentaZoResourceManager.Instance.GetString("TranslationEnvironment.InvalidRegularExpression.Text"),
                localVeldeViklationHandler.StringBeingValidated);
                string caption = AppDefines.AppName;
                MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return true;
        }

        /// <summary>
        /// A new handler and new data are built so that previewing never changes the handler being
        /// edited. When validation fails, the error is shown and the preview dialog still opens.
        /// </summary>
        public void PreviewRequested(object sender)
        {
            VeldeViklationHandler anVeldeVikHandler = new VeldeViklationHandler();
            VeldeViklationData veldeViklationData = new VeldeViklationData();
            veldeViklationData.VeldeViklateList = anVeldeVikHandler.RulePreprocesser.
                    ConcatTransform(veldeViklateRulesControl.MainList, false);
            veldeViklationData.RegexExtensionNames = anVeldeVikHandler.RulePreprocesser.
                    ConcatTransform(regexExtensionControl.MainList, false);
            veldeViklationData.TranslationSource = anVeldeVikHandler.RulePreprocesser.
                    ConcatTransform(lang2Control.MainList1, false);
            veldeViklationData.TranslationDest = anVeldeVikHandler.RulePreprocesser.
                    ConcatTransform(lang2Control.MainList2, false);
            veldeViklationData.MetricsConverterList = this.convControl.MetricConverterList;
            anVeldeVikHandler.VeldeViklationData = veldeViklationData;

            try
            {
                anVeldeVikHandler.UpdateRegexList();
            }
            catch (ArgumentException)
            {
                string text = String.Format(RentaZoResourceManager.Instance.GetString("TranslationEnvironment.InvalidRegularExpression.Text"),
                anVeldeVikHandler.StringBeingValidated);
                string caption = AppDefines.AppName;
                MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            VeldeViklationPreviewForm dialog = new VeldeViklationPreviewForm(anVeldeVikHandler);
            // The modal preview takes its TopMost value from the parent form so it is not hidden
            // behind it, and it is disposed after it closes.
            dialog.TopMost = base.ParentForm.TopMost;
            dialog.ShowDialog();
            dialog.Dispose();
        }

        /// <summary>
        /// Nothing is written here, because SubControlChanged has already put every edit into the
        /// handler.
        /// </summary>
        protected override bool onApply()
        {
            return true;
        }

        protected override bool onInit()
        {
            hasChanges = false;
            return true;
        }

        /// <summary>
        /// This only warns when the tab is left while the replace-order rules are empty; it does
        /// not stop the tab from changing.
        /// </summary>
        private void tabPage1_Leave(object sender, EventArgs e)
        {
            if (veldeViklateRulesControl.isEmptyReplaceOrderRules())
            {
                string text = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyReplaceOrderRules.Text");
                string caption = AppDefines.AppName;
                MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // True if the data held by this instance was changed
        public bool HasChanges
        {
            get
            {
                return hasChanges;
            }
        }

        /// <summary>
        /// This clears only the local flag. Whatever base.setChanged recorded is left as it is.
        /// </summary>
        public void ResetChanged()
        {
            hasChanges = false;
        }
    }
}
