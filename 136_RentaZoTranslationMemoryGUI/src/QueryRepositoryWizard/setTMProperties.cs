/*
 * A wizard page that collects the settings and descriptive metadata for a new translation memory.
 * It has no state of its own: each getter reads the matching checkbox, text box or track bar at
 * the moment it is called, so the result is whatever the page shows then. The constructor builds
 * the controls and then applies localized texts. The Load handler fills the "Created by" box with
 * the current session user. The optimization getter maps the three track bar positions to a
 * TMOptimizationPreference value.
 */
using System;
using System.Drawing;
using Bridarix.Utils.GUI;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.QueryRepositoryWizard {
    /// <summary>
    /// Used as a page for the query TM wizard. Lets the user set options
    /// for the new TM similar to the TM Manager.
    /// </summary>
    [RentaZoLocalizedAttribute]
    public class SetTMProperties : UserControl {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupMeta;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textProjectID;
        private System.Windows.Forms.TextBox textClientID;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textDefaultSubject;
        private System.Windows.Forms.TextBox textDefaultDomain;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Filled by SetTMProperties_Load with the session user name; the user can still edit it
        /// before the getter reads it.
        /// </summary>
        private System.Windows.Forms.TextBox textAuthorInfo;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBasic;
        private System.Windows.Forms.CheckBox cbStoreDocumentName;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// A vertical slider limited to 1..3 and starting at 3. A vertical track bar puts its
        /// maximum at the top, so 3 sits beside "More fuzzy hits" and 1 beside "Faster lookup".
        /// </summary>
        private System.Windows.Forms.TrackBar tbPerfSpeed;
        private System.Windows.Forms.CheckBox cbAllowReverse;
        private System.Windows.Forms.CheckBox cbAllowMultiple;
        private System.Windows.Forms.CheckBox cbUseContext;
        private System.Windows.Forms.CheckBox cbReadOnly;
        private System.Windows.Forms.TextBox textEntryNumber;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        public SetTMProperties() {
            InitializeComponent();

            // This runs after InitializeComponent because the controls whose texts get localized
            // must already exist.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
               System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Returns true if the user has checked the "use context" property.
        /// </summary>
        /// <returns>Whether TM search will use the "prev target" and "next source" segments
        /// only if the resulting search does not mine more translations.</returns>
        public bool GetUseContext() {
            // The box starts checked, so this returns true unless the user clears it.
            return this.cbUseContext.Checked;
        }

        /// <summary>
        /// Check if the context search was set to ICE and SPICE. 
        /// </summary>
        public bool GetIceSpiceContext() {
            // Returns false regardless of any control on this page.
            return false;
        }

        /// <summary>
        /// Returns true if the user has checked the read-only option.
        /// </summary>
        /// <returns>Whether multQ should not allow modifications in this TM from the
        /// interface.</returns>
        public bool GetReadyOnly() {
            return this.cbReadOnly.Checked;
        }

        /// <summary>
        /// Returns true if the user has checked the "allow multiple translations"
        /// property.
        /// </summary>
        /// <returns>Whether MultiQ should allow saving translation units even when the
        /// exact same source segment already exists in the TM.</returns>
        public bool GetAllowMulitpleTrans() {
            return this.cbAllowMultiple.Checked;
        }

        /// <summary>
        /// Returns true if the user has checked the "store document name" options.
        /// </summary>
        /// <returns>Whether multQ should record the document names of all translation
        /// units committed to this TM.</returns>
        public bool GetStoreDocName() {
            return this.cbStoreDocumentName.Checked;
        }

        /// <summary>
        /// Returns true if the user has checked the "allow reverse lookup" flag.
        /// </summary>
        /// <returns>Whether multQ should create and maintain a reverse lookup index
        /// from the translation column to the source column.</returns>
        public bool GetAllowReverseLookup() {
            return this.cbAllowReverse.Checked;
        }

        /// <summary>
        /// Returns tue the value the user picked in the TM optimization group.
        /// </summary>
        /// <returns>The value the user picked in the TM optimization group.</returns>
        public TMOptimizationPreference GetTMOptPerf() {

            // Designer settings restrict Value to 1..3, so every reachable case below is handled
            // explicitly.
            int index = tbPerfSpeed.Value;

            // Example: with the slider at its default top position the value is 3, giving
            // MostFuzzies; moving it down one step gives 2, TradeOff.
            switch (index) {
                case 1: return TMOptimizationPreference.FastestLookup;
                case 2: return TMOptimizationPreference.TradeOff;
                case 3: return TMOptimizationPreference.MostFuzzies;

                // Any value outside 1..3 falls back to MostFuzzies, which is also the slider's
                // starting choice.
                default: return TMOptimizationPreference.MostFuzzies;
            }
        }

        /// <summary>
        /// Returns the project ID metadata value the user entered.
        /// </summary>
        /// <returns>The project ID metadata value the user entered.</returns>
        public string GetMetaInfoProject() {
            // The text is returned exactly as typed, with no trimming; an untouched box yields an
            // empty string.
            return this.textProjectID.Text;
        }

        /// <summary>
        /// Returns the client ID metadata value the user entered.
        /// </summary>
        /// <returns>The client ID metadata value the user entered.</returns>
        public string GetMetaInfoClient() {
            return this.textClientID.Text;
        }

        /// <summary>
        /// Returns the domain metadata value the user entered.
        /// </summary>
        /// <returns>The domain metadata value the user entered.</returns>
        public string GetMetaInfoDomain() {
            return this.textDefaultDomain.Text;
        }

        /// <summary>
        /// Returns the subject metadata value the user entered.
        /// </summary>
        /// <returns>The subject metadata value the user entered.</returns>
        public string GetMetaInfoSubject() {
            return this.textDefaultSubject.Text;
        }

        /// <summary>
        /// Returns the description metadata value the user entered.
        /// </summary>
        /// <returns>The description metadata value the user entered.</returns>
        public string GetMetaInfoDescription() {
            return this.textDescription.Text;
        }

        /// <summary>
        /// Returns the "created by" metadata value the user entered.
        /// </summary>
        /// <returns>the "created by" metadata value the user entered.</returns>
        public string GetCreatedBy() {
            return this.textAuthorInfo.Text;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so it runs when the page is first shown and not at
        /// construction time.
        /// </summary>
        private void SetTMProperties_Load(object sender, EventArgs e) {
            // This replaces anything already in the box when Load runs.
            this.textAuthorInfo.Text = RentaZo.Security.ClientSessionManager.CurrentUserName;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The container is released only on an explicit Dispose (disposing true), not during
            // finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            this.groupMeta = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textProjectID = new System.Windows.Forms.TextBox();
            this.textClientID = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textDefaultSubject = new System.Windows.Forms.TextBox();
            this.textDefaultDomain = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textAuthorInfo = new System.Windows.Forms.TextBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBasic = new System.Windows.Forms.GroupBox();
            this.cbStoreDocumentName = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbPerfSpeed = new System.Windows.Forms.TrackBar();
            this.cbAllowReverse = new System.Windows.Forms.CheckBox();
            this.cbAllowMultiple = new System.Windows.Forms.CheckBox();
            this.cbUseContext = new System.Windows.Forms.CheckBox();
            this.cbReadOnly = new System.Windows.Forms.CheckBox();
            this.textEntryNumber = new System.Windows.Forms.TextBox();
            this.groupMeta.SuspendLayout();
            this.groupBasic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbPerfSpeed)).BeginInit();
            this.SuspendLayout();
            // 
            // groupMeta
            // 
            this.groupMeta.Controls.Add(this.label8);
            this.groupMeta.Controls.Add(this.textProjectID);
            this.groupMeta.Controls.Add(this.textClientID);
            this.groupMeta.Controls.Add(this.label7);
            this.groupMeta.Controls.Add(this.label3);
            this.groupMeta.Controls.Add(this.label4);
            this.groupMeta.Controls.Add(this.textDefaultSubject);
            this.groupMeta.Controls.Add(this.textDefaultDomain);
            this.groupMeta.Controls.Add(this.label6);
            this.groupMeta.Controls.Add(this.textAuthorInfo);
            this.groupMeta.Controls.Add(this.textDescription);
            this.groupMeta.Controls.Add(this.label5);
            this.groupMeta.Location = new System.Drawing.Point(3, 164);
            this.groupMeta.Name = "groupMeta";
            this.groupMeta.Size = new System.Drawing.Size(620, 120);
            this.groupMeta.TabIndex = 9;
            this.groupMeta.TabStop = false;
            this.groupMeta.Text = "Meta-information";
            // 
            // label8
            // 
            this.label8.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label8.Location = new System.Drawing.Point(8, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(124, 20);
            this.label8.TabIndex = 0;
            this.label8.Text = "P&roject";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textProjectID
            // 
            this.textProjectID.Location = new System.Drawing.Point(132, 20);
            this.textProjectID.Name = "textProjectID";
            this.textProjectID.Size = new System.Drawing.Size(176, 20);
            this.textProjectID.TabIndex = 1;
            // 
            // textClientID
            // 
            this.textClientID.Location = new System.Drawing.Point(436, 20);
            this.textClientID.Name = "textClientID";
            this.textClientID.Size = new System.Drawing.Size(176, 20);
            this.textClientID.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label7.Location = new System.Drawing.Point(316, 20);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(120, 20);
            this.label7.TabIndex = 2;
            this.label7.Text = "C&lient";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label3.Location = new System.Drawing.Point(8, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(124, 20);
            this.label3.TabIndex = 4;
            this.label3.Text = "&Domain";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label4.Location = new System.Drawing.Point(316, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "Su&bject";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textDefaultSubject
            // 
            this.textDefaultSubject.Location = new System.Drawing.Point(436, 44);
            this.textDefaultSubject.Name = "textDefaultSubject";
            this.textDefaultSubject.Size = new System.Drawing.Size(176, 20);
            this.textDefaultSubject.TabIndex = 7;
            // 
            // textDefaultDomain
            // 
            this.textDefaultDomain.Location = new System.Drawing.Point(132, 44);
            this.textDefaultDomain.Name = "textDefaultDomain";
            this.textDefaultDomain.Size = new System.Drawing.Size(176, 20);
            this.textDefaultDomain.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label6.Location = new System.Drawing.Point(8, 92);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(124, 20);
            this.label6.TabIndex = 10;
            this.label6.Text = "Created by";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textAuthorInfo
            // 
            this.textAuthorInfo.Location = new System.Drawing.Point(132, 92);
            this.textAuthorInfo.Name = "textAuthorInfo";
            this.textAuthorInfo.Size = new System.Drawing.Size(176, 20);
            this.textAuthorInfo.TabIndex = 11;
            // 
            // textDescription
            // 
            this.textDescription.Location = new System.Drawing.Point(132, 68);
            this.textDescription.Name = "textDescription";
            this.textDescription.Size = new System.Drawing.Size(480, 20);
            this.textDescription.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label5.Location = new System.Drawing.Point(8, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(124, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Descr&iption";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBasic
            // 
            this.groupBasic.Controls.Add(this.cbStoreDocumentName);
            this.groupBasic.Controls.Add(this.label11);
            this.groupBasic.Controls.Add(this.label9);
            this.groupBasic.Controls.Add(this.label2);
            this.groupBasic.Controls.Add(this.tbPerfSpeed);
            this.groupBasic.Controls.Add(this.cbAllowReverse);
            this.groupBasic.Controls.Add(this.cbAllowMultiple);
            this.groupBasic.Controls.Add(this.cbUseContext);
            this.groupBasic.Controls.Add(this.cbReadOnly);
            this.groupBasic.Controls.Add(this.textEntryNumber);
            this.groupBasic.Location = new System.Drawing.Point(3, 3);
            this.groupBasic.Name = "groupBasic";
            this.groupBasic.Size = new System.Drawing.Size(620, 155);
            this.groupBasic.TabIndex = 3;
            this.groupBasic.TabStop = false;
            // 
            // cbStoreDocumentName
            // 
            this.cbStoreDocumentName.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbStoreDocumentName.Location = new System.Drawing.Point(320, 37);
            this.cbStoreDocumentName.Name = "cbStoreDocumentName";
            this.cbStoreDocumentName.Size = new System.Drawing.Size(292, 20);
            this.cbStoreDocumentName.TabIndex = 3;
            this.cbStoreDocumentName.Text = "Store doc&ument name";
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label11.Location = new System.Drawing.Point(352, 77);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(260, 44);
            this.label11.TabIndex = 7;
            this.label11.Text = "Choose whether you wish to optimize this TM for better recall or faster lookup";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label9.Location = new System.Drawing.Point(352, 121);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(260, 20);
            this.label9.TabIndex = 8;
            this.label9.Text = "Faster lookup";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label2.Location = new System.Drawing.Point(352, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(260, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "More fuzzy hits";
            // 
            // tbPerfSpeed
            // 
            this.tbPerfSpeed.AutoSize = false;
            this.tbPerfSpeed.LargeChange = 1;
            this.tbPerfSpeed.Location = new System.Drawing.Point(316, 61);
            this.tbPerfSpeed.Maximum = 3;
            this.tbPerfSpeed.Minimum = 1;
            this.tbPerfSpeed.Name = "tbPerfSpeed";
            this.tbPerfSpeed.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tbPerfSpeed.Size = new System.Drawing.Size(32, 80);
            this.tbPerfSpeed.TabIndex = 5;
            this.tbPerfSpeed.Value = 3;
            // 
            // cbAllowReverse
            // 
            this.cbAllowReverse.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbAllowReverse.Location = new System.Drawing.Point(8, 61);
            this.cbAllowReverse.Name = "cbAllowReverse";
            this.cbAllowReverse.Size = new System.Drawing.Size(300, 20);
            this.cbAllowReverse.TabIndex = 4;
            this.cbAllowReverse.Text = "Allow re&verse lookup";
            // 
            // cbAllowMultiple
            // 
            this.cbAllowMultiple.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbAllowMultiple.Location = new System.Drawing.Point(8, 37);
            this.cbAllowMultiple.Name = "cbAllowMultiple";
            this.cbAllowMultiple.Size = new System.Drawing.Size(300, 20);
            this.cbAllowMultiple.TabIndex = 2;
            this.cbAllowMultiple.Text = "Allow &multiple translations";
            // 
            // cbUseContext
            // 
            this.cbUseContext.Checked = true;
            this.cbUseContext.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseContext.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbUseContext.Location = new System.Drawing.Point(8, 13);
            this.cbUseContext.Name = "cbUseContext";
            this.cbUseContext.Size = new System.Drawing.Size(300, 20);
            this.cbUseContext.TabIndex = 0;
            this.cbUseContext.Text = "Use conte&xt";
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbReadOnly.Location = new System.Drawing.Point(320, 13);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new System.Drawing.Size(292, 20);
            this.cbReadOnly.TabIndex = 1;
            this.cbReadOnly.Text = "R&ead-only";
            // 
            // textEntryNumber
            // 
            this.textEntryNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textEntryNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textEntryNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.textEntryNumber.Location = new System.Drawing.Point(132, 91);
            this.textEntryNumber.Name = "textEntryNumber";
            this.textEntryNumber.ReadOnly = true;
            this.textEntryNumber.Size = new System.Drawing.Size(64, 13);
            this.textEntryNumber.TabIndex = 13;
            this.textEntryNumber.TabStop = false;
            this.textEntryNumber.Visible = false;
            // 
            // SetTMProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupMeta);
            this.Controls.Add(this.groupBasic);
            this.Name = "SetTMProperties";
            this.Size = new System.Drawing.Size(632, 292);
            this.Load += new System.EventHandler(this.SetTMProperties_Load);
            this.groupMeta.ResumeLayout(false);
            this.groupMeta.PerformLayout();
            this.groupBasic.ResumeLayout(false);
            this.groupBasic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbPerfSpeed)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
