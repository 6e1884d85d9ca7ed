/*
 * Edits the settings of a Word converter through a Windows Forms panel. The user picks RTF
 * (legacy) or DOCX import, and the panel shows only the option group for that choice. Each
 * checkbox, radio button and excluded-style edit is written straight into the converter, then
 * OnChanged is raised. A static probe checks for Word 12 or later, or for an Office 12.0 registry
 * key, and caches the result once it reaches a decision. Without DOCX capability, the Aspose
 * option is forced on and locked. The converter-taking constructor builds a nested DOCX
 * configurator over the DOCX sub-configuration, loads every control, and then clears the changed
 * flag.
 */
using Microsoft.Win32;
using Bridarix.Utils.GUI;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverters.DOCX.UI;
using System.IO;

namespace RentaZo.DocConverters.MSWord
{
	public class MSWordConfiguratorControl2 : ConverterConfiguratorControlBase
    {
        #region Designer controls

        protected System.Windows.Forms.CheckBox checkBox1;
        protected System.ComponentModel.Container components = null;
        protected System.Windows.Forms.CheckBox checkBox8;
        protected System.Windows.Forms.CheckBox checkBox9;
        protected System.Windows.Forms.GroupBox gbLegacyImportOptions;
        protected System.Windows.Forms.GroupBox gbLegacyExcludedStyles;
        protected System.Windows.Forms.TextBox textBox1;
        protected System.Windows.Forms.Button button1;
        protected System.Windows.Forms.Button button2;
        protected System.Windows.Forms.CheckBox checkBox10;
        protected System.Windows.Forms.ListView listViewStyles;
        protected System.Windows.Forms.ColumnHeader Style;
        protected System.Windows.Forms.ColumnHeader IntExt;
        protected System.Windows.Forms.CheckBox checkBox11;
        protected System.Windows.Forms.CheckBox checkBox14;
        protected System.Windows.Forms.CheckBox chk_Aspose;
        protected System.Windows.Forms.GroupBox gbSelectImportType;
        protected System.Windows.Forms.RadioButton rbDocxImport;
        protected System.Windows.Forms.RadioButton rbLegacyImport;
        protected DOCXConfiguratorControl docxConfigControl;
        protected MSWordConverter converter;
        protected RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;

        #endregion

        #region Static methods

        /// <summary>
        /// Guards the static capability flags. The constructor takes this lock around
        /// DetermineCapability, which does no locking of its own.
        /// </summary>
        internal static object capabilitylock = new object();

        /// <summary>
        /// Stays false when Word is older than version 12 and neither registry key exists, so the
        /// whole probe runs again on the next construction.
        /// </summary>
        private static bool DOCXCapabilityDetemined = false;
        internal static bool DOCXCapable = false;
        internal static bool DOCXCapabilityReachedThroughCompatibilityPack = false;

        /// <summary>
        /// Tries three sources in turn and stops at the first that settles the answer: the running
        /// Word's version, the 32-bit registry path, then the Wow6432Node path. An earlier positive
        /// result or a failure returns at once on later calls.
        /// </summary>
        internal static void DetermineCapability()
        {
            if (DOCXCapabilityDetemined)
            {
                return;
            }

            // In a non-interactive environment the result is settled as not capable without
            // starting Word.
            if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
            {
                DOCXCapabilityDetemined = true;
                DOCXCapable = false;
                return;
            }

            Word.ApplicationClass wordApplication = null;

            try
            {
                // A failure to get Word or to parse its version is logged and settles the result
                // as not capable.
                wordApplication = (Word.ApplicationClass)WordApplicationPool.Instance.GetOfficeApplicationClass();
                int sp = wordApplication.Version.IndexOf('.');
                // Holds the part of the version before the first dot. For "12.0.4518", sp is 2, so
                // "12" is parsed and 12 >= 12 makes DOCXCapable true. A version of "11" has no
                // dot, is parsed whole, and gives false.
                int minor;
                if (sp<0)
                {
                    minor = int.Parse(wordApplication.Version);
                }
                else
                {
                    minor = int.Parse(wordApplication.Version.Substring(0, sp));
                }
                DOCXCapable = (minor >= 12);
                if (DOCXCapable)
                {
                    DOCXCapabilityDetemined = true;
                    DOCXCapabilityReachedThroughCompatibilityPack = false;
                }
            }
            catch (Exception x)
            {
                Bridarix.Utils.Log.WriteError("Capability detection error", x);

                DOCXCapabilityDetemined = true;
                DOCXCapable = false;
                DOCXCapabilityReachedThroughCompatibilityPack = false;
                return;
            }

            // Quits and releases Word before any return that follows, including the capable case.
            // Errors here are ignored so they cannot change the result.
            try
            {
                // Trying to release COM objects
                object saveChanges = false;
                object missingObj = System.Reflection.Missing.Value;
                wordApplication.Quit(ref saveChanges, ref missingObj, ref missingObj);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(wordApplication);
                wordApplication = null;
            }
            catch { }

            if (DOCXCapabilityDetemined)
            {
                return;
            }

            RegistryKey key;

            // reg items on 32-bit systems
            try
            {
                // Only the key's presence matters. The listed exceptions are swallowed, which
                // leaves the result undetermined so the next path is tried.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\MOC", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadPermissions);
                if (key != null)
                {
                    DOCXCapable = true;
                    DOCXCapabilityReachedThroughCompatibilityPack = true;
                    DOCXCapabilityDetemined = true;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            if (DOCXCapabilityDetemined)
            {
                return;
            }

            // reg items on 64-bit systems
            try
            {
                // Reached only when the 32-bit path gave no key. If this key is missing too, the
                // flags stay false and undetermined.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Office\12.0\MOC", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadPermissions);
                if (key != null)
                {
                    DOCXCapable = true;
                    DOCXCapabilityReachedThroughCompatibilityPack = true;
                    DOCXCapabilityDetemined = true;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds only the designer controls and localized texts. The converter and
        /// docxConfigControl stay null, yet the handlers and HasChanges use them.
        /// </summary>
        public MSWordConfiguratorControl2():base()
		{
			InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public MSWordConfiguratorControl2(MSWordConverter converter)
		{
            this.converter = converter;
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Runs the probe before InitializeControls reads DOCXCapable.
            lock (capabilitylock)
            {
                DetermineCapability();
            }
            // Setting Checked fires the CheckedChanged handlers, which write the same values back
            // and call OnChanged. The ResetChanged at the end clears that flag.
            this.checkBox1.Checked = converter.ShowAnnotations;
            this.checkBox8.Checked = converter.ShowFootNotes;
            this.checkBox9.Checked = converter.ShowIndexEntries;

            // Places the nested control at the legacy options group's top-left and width and
            // anchors it on all sides so it resizes with this panel. It stays hidden until DOCX
            // import is shown.
            this.docxConfigControl = new DOCXConfiguratorControl(
                    (this.converter.Configuration as MSWordConverterConfiguration).DOCXConfiguration);
            this.docxConfigControl.ConfigChanged += new Action(docxConfigControl_ConfigChanged);
            this.docxConfigControl.Visible = false;
            this.docxConfigControl.Top = this.gbLegacyImportOptions.Top;
            this.docxConfigControl.Left = this.gbLegacyImportOptions.Left;
            this.docxConfigControl.Width = this.gbLegacyImportOptions.Width;
            this.docxConfigControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(this.docxConfigControl);

            // Order matters. Controls are loaded and visibility set, the style list is filled, the
            // Aspose lock is reapplied, and finally the changes raised by these programmatic
            // updates are cleared.
            InitializeControls();
            FillStylesListBox();
            ActivateControls();
            this.ResetChanged();
        }

        #endregion

        /// <summary>
        /// Forwards DOCX option edits into this panel's change notification so the host sees them.
        /// </summary>
        private void docxConfigControl_ConfigChanged()
        {
            this.OnChanged(null, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.gbLegacyImportOptions = new System.Windows.Forms.GroupBox();
            this.horizontalLine1 = new HorizontalLine();
            this.checkBox14 = new System.Windows.Forms.CheckBox();
            this.gbLegacyExcludedStyles = new System.Windows.Forms.GroupBox();
            this.listViewStyles = new System.Windows.Forms.ListView();
            this.Style = new System.Windows.Forms.ColumnHeader();
            this.IntExt = new System.Windows.Forms.ColumnHeader();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.gbSelectImportType = new System.Windows.Forms.GroupBox();
            this.chk_Aspose = new System.Windows.Forms.CheckBox();
            this.rbDocxImport = new System.Windows.Forms.RadioButton();
            this.rbLegacyImport = new System.Windows.Forms.RadioButton();
            this.gbLegacyImportOptions.SuspendLayout();
            this.gbLegacyExcludedStyles.SuspendLayout();
            this.gbSelectImportType.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.ImeMode = System.Windows.Forms.ImeMode.On;
            this.checkBox1.Location = new System.Drawing.Point(8, 16);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(260, 24);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Import &annotations";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // checkBox11
            // 
            this.checkBox11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox11.Checked = true;
            this.checkBox11.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox11.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBox11.Location = new System.Drawing.Point(8, 100);
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.Size = new System.Drawing.Size(488, 24);
            this.checkBox11.TabIndex = 5;
            this.checkBox11.Text = "Sa&ve RTF files with Word";
            this.checkBox11.UseVisualStyleBackColor = true;
            this.checkBox11.CheckedChanged += new System.EventHandler(this.checkBox11_CheckedChanged);
            // 
            // checkBox8
            // 
            this.checkBox8.Checked = true;
            this.checkBox8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox8.Location = new System.Drawing.Point(8, 40);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new System.Drawing.Size(320, 24);
            this.checkBox8.TabIndex = 2;
            this.checkBox8.Text = "Import &footnotes";
            this.checkBox8.CheckedChanged += new System.EventHandler(this.checkBox8_CheckedChanged);
            // 
            // checkBox9
            // 
            this.checkBox9.Checked = true;
            this.checkBox9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox9.Location = new System.Drawing.Point(8, 64);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new System.Drawing.Size(320, 24);
            this.checkBox9.TabIndex = 3;
            this.checkBox9.Text = "Import Word &index entries";
            this.checkBox9.CheckedChanged += new System.EventHandler(this.checkBox9_CheckedChanged);
            // 
            // gbLegacyImportOptions
            // 
            this.gbLegacyImportOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLegacyImportOptions.Controls.Add(this.horizontalLine1);
            this.gbLegacyImportOptions.Controls.Add(this.checkBox11);
            this.gbLegacyImportOptions.Controls.Add(this.checkBox14);
            this.gbLegacyImportOptions.Controls.Add(this.checkBox1);
            this.gbLegacyImportOptions.Controls.Add(this.checkBox9);
            this.gbLegacyImportOptions.Controls.Add(this.checkBox8);
            this.gbLegacyImportOptions.Location = new System.Drawing.Point(0, 72);
            this.gbLegacyImportOptions.Name = "gbLegacyImportOptions";
            this.gbLegacyImportOptions.Size = new System.Drawing.Size(504, 128);
            this.gbLegacyImportOptions.TabIndex = 1;
            this.gbLegacyImportOptions.TabStop = false;
            this.gbLegacyImportOptions.Text = "General import options";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(4, 92);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(496, 8);
            this.horizontalLine1.TabIndex = 4;
            this.horizontalLine1.TabStop = false;
            // 
            // checkBox14
            // 
            this.checkBox14.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox14.ImeMode = System.Windows.Forms.ImeMode.On;
            this.checkBox14.Location = new System.Drawing.Point(272, 16);
            this.checkBox14.Name = "checkBox14";
            this.checkBox14.Size = new System.Drawing.Size(228, 24);
            this.checkBox14.TabIndex = 1;
            this.checkBox14.Text = "Import &hidden text";
            this.checkBox14.CheckedChanged += new System.EventHandler(this.checkBox12_CheckedChanged);
            // 
            // gbLegacyExcludedStyles
            // 
            this.gbLegacyExcludedStyles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLegacyExcludedStyles.Controls.Add(this.listViewStyles);
            this.gbLegacyExcludedStyles.Controls.Add(this.checkBox10);
            this.gbLegacyExcludedStyles.Controls.Add(this.button2);
            this.gbLegacyExcludedStyles.Controls.Add(this.button1);
            this.gbLegacyExcludedStyles.Controls.Add(this.textBox1);
            this.gbLegacyExcludedStyles.Location = new System.Drawing.Point(0, 204);
            this.gbLegacyExcludedStyles.Name = "gbLegacyExcludedStyles";
            this.gbLegacyExcludedStyles.Size = new System.Drawing.Size(504, 341);
            this.gbLegacyExcludedStyles.TabIndex = 2;
            this.gbLegacyExcludedStyles.TabStop = false;
            this.gbLegacyExcludedStyles.Text = "Excluded styles";
            // 
            // listViewStyles
            // 
            this.listViewStyles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewStyles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Style,
            this.IntExt});
            this.listViewStyles.FullRowSelect = true;
            this.listViewStyles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewStyles.Location = new System.Drawing.Point(8, 40);
            this.listViewStyles.MultiSelect = false;
            this.listViewStyles.Name = "listViewStyles";
            this.listViewStyles.Size = new System.Drawing.Size(308, 292);
            this.listViewStyles.TabIndex = 2;
            this.listViewStyles.UseCompatibleStateImageBehavior = false;
            this.listViewStyles.View = System.Windows.Forms.View.Details;
            this.listViewStyles.SelectedIndexChanged += new System.EventHandler(this.listViewStyles_SelectedIndexChanged);
            // 
            // Style
            // 
            this.Style.Text = "Style";
            this.Style.Width = 200;
            // 
            // IntExt
            // 
            this.IntExt.Text = "Int/Ext";
            this.IntExt.Width = 57;
            // 
            // checkBox10
            // 
            this.checkBox10.Location = new System.Drawing.Point(208, 16);
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.Size = new System.Drawing.Size(108, 22);
            this.checkBox10.TabIndex = 1;
            this.checkBox10.Text = "&External";
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Enabled = false;
            this.button2.Location = new System.Drawing.Point(320, 44);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(176, 22);
            this.button2.TabIndex = 4;
            this.button2.Text = "Remo&ve style";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(320, 16);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(176, 22);
            this.button1.TabIndex = 3;
            this.button1.Text = "A&dd style";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(8, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(192, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // gbSelectImportType
            // 
            this.gbSelectImportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSelectImportType.Controls.Add(this.chk_Aspose);
            this.gbSelectImportType.Controls.Add(this.rbDocxImport);
            this.gbSelectImportType.Controls.Add(this.rbLegacyImport);
            this.gbSelectImportType.Location = new System.Drawing.Point(0, 0);
            this.gbSelectImportType.Name = "gbSelectImportType";
            this.gbSelectImportType.Size = new System.Drawing.Size(504, 68);
            this.gbSelectImportType.TabIndex = 0;
            this.gbSelectImportType.TabStop = false;
            this.gbSelectImportType.Text = "Select import type";
            // 
            // chk_Aspose
            // 
            this.chk_Aspose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chk_Aspose.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chk_Aspose.Location = new System.Drawing.Point(423, 40);
            this.chk_Aspose.Name = "chk_Aspose";
            this.chk_Aspose.Size = new System.Drawing.Size(73, 24);
            this.chk_Aspose.TabIndex = 2;
            this.chk_Aspose.Text = "A&spose";
            this.chk_Aspose.CheckedChanged += new System.EventHandler(this.chk_Aspose_CheckedChanged);
            // 
            // rbDocxImport
            // 
            this.rbDocxImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbDocxImport.Location = new System.Drawing.Point(8, 40);
            this.rbDocxImport.Name = "rbDocxImport";
            this.rbDocxImport.Size = new System.Drawing.Size(488, 24);
            this.rbDocxImport.TabIndex = 1;
            this.rbDocxImport.TabStop = true;
            this.rbDocxImport.Text = "Import as DOC&X";
            this.rbDocxImport.UseVisualStyleBackColor = true;
            // 
            // rbLegacyImport
            // 
            this.rbLegacyImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLegacyImport.Location = new System.Drawing.Point(8, 16);
            this.rbLegacyImport.Name = "rbLegacyImport";
            this.rbLegacyImport.Size = new System.Drawing.Size(488, 24);
            this.rbLegacyImport.TabIndex = 0;
            this.rbLegacyImport.TabStop = true;
            this.rbLegacyImport.Text = "Import as &RTF";
            this.rbLegacyImport.UseVisualStyleBackColor = true;
            this.rbLegacyImport.CheckedChanged += new System.EventHandler(this.rbLegacyImport_CheckedChanged);
            // 
            // MSWordConfiguratorControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.gbSelectImportType);
            this.Controls.Add(this.gbLegacyExcludedStyles);
            this.Controls.Add(this.gbLegacyImportOptions);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "MSWordConfiguratorControl2";
            this.Size = new System.Drawing.Size(504, 548);
            this.gbLegacyImportOptions.ResumeLayout(false);
            this.gbLegacyExcludedStyles.ResumeLayout(false);
            this.gbLegacyExcludedStyles.PerformLayout();
            this.gbSelectImportType.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Checkbox events
		protected void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowAnnotations = checkBox1.Checked;
			OnChanged(sender, e);
		}
		/// <summary>
		/// Rebuilds the list in the same order as ExcludedStyles, so a list index is also an index
		/// into the converter's list. Each entry carries a one-character prefix: 'E' shows as "Ext"
		/// and any other character as "Int". For example, "EHeading 1" becomes the row "Heading 1"
		/// | "Ext".
		/// </summary>
		protected void FillStylesListBox()
		{
			listViewStyles.Items.Clear();
			ArrayList list = converter.ExcludedStyles;
			foreach (string s in list)
			{
				string[] stylearr = new string[2]; 
				stylearr[1] = (s[0] == 'E')?"Ext":"Int"; 
				stylearr[0] = s.Substring(1); 
				ListViewItem li = new ListViewItem(stylearr);
				listViewStyles.Items.Add(li);
			}
		}
		protected void checkBox8_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowFootNotes = checkBox8.Checked;
			OnChanged(sender, e);
		}
		protected void checkBox9_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowIndexEntries = checkBox9.Checked;
			OnChanged(sender, e);
		}
		#endregion

		#region Button events
		/// <summary>
		/// The button is enabled only by textBox1_TextChanged, for non-empty text that is not
		/// already listed. Clearing the text fires TextChanged again, which disables the button.
		/// </summary>
		protected void button1_Click(object sender, System.EventArgs e)
		{
			if (textBox1.Text != "")
			{
				if (checkBox10.Checked)
                {
                    converter.ExcludedStyles.Add("E" + textBox1.Text);
                }
				else
                {
                    converter.ExcludedStyles.Add("I" + textBox1.Text);
                }
				textBox1.Text = "";
				FillStylesListBox();
				OnChanged(sender, e);
			}
		}
		/// <summary>
		/// Relies on the list and ExcludedStyles sharing the same order. After the refresh clears
		/// the selection, the two handler calls disable Remove and may re-enable Add for text that
		/// is no longer a duplicate. OnChanged is raised even when nothing was removed.
		/// </summary>
		protected void button2_Click(object sender, System.EventArgs e)
		{
			if (listViewStyles.SelectedIndices != null && listViewStyles.SelectedIndices.Count>0)
			{
				converter.ExcludedStyles.RemoveAt(listViewStyles.SelectedIndices[0]);
			}
			FillStylesListBox();
			listViewStyles_SelectedIndexChanged(null, null);
			textBox1_TextChanged(this, null);
			OnChanged(sender, e);
		}
		/// <summary>
		/// MultiSelect is off, so the count is 0 or 1.
		/// </summary>
		protected void listViewStyles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			button2.Enabled = (listViewStyles.SelectedIndices.Count == 1);
		}
		/// <summary>
		/// The duplicate check is an exact, case-sensitive match against both prefixes. For
		/// example, with "EQuote" listed, typing "Quote" disables Add whatever the External box
		/// says.
		/// </summary>
		protected void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			string int_style = "I"+textBox1.Text;
			string ext_style = "E"+textBox1.Text;
			bool dupe = false;
			ArrayList list = converter.ExcludedStyles;
			foreach (string o in list)
			{
				if (o.ToString() == int_style || o.ToString() == ext_style)
				{
					dupe = true;
				}
			}
			button1.Enabled = (textBox1.Text != null && textBox1.Text.Length!=0 && !dupe);
		}
		#endregion

		protected void checkBox11_CheckedChanged(object sender, EventArgs e)
		{
			converter.SaveRtfWithWord = checkBox11.Checked;
			OnChanged(sender, e);
		}

        /// <summary>
        /// Copies the source converter's settings into this converter and into the controls.
        /// Several values (ShowDOMAfterImport, RemoveUnusedKWs and others) are set to fixed values
        /// instead of being copied. ExcludedStyles is cloned, so list edits here do not touch the
        /// source's list object.
        /// </summary>
        public void LoadOptionsFromConverter(MSWordConverter sourceConverter)
		{
            MSWordConverterConfiguration.MSWordImportType importtype = sourceConverter.ImportType;
            // An ImportType other than DOC or DOCX leaves the converter's type and the radio
            // buttons unchanged.
            switch (importtype)
			{
				case MSWordConverterConfiguration.MSWordImportType.DOC:
					converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOC;
                    // Checking either radio button changes rbLegacyImport, whose handler also sets
                    // ImportType, updates visibility and raises OnChanged. ResetChanged at the end
                    // clears that.
                    rbLegacyImport.Checked = true;
					break;
				case MSWordConverterConfiguration.MSWordImportType.DOCX:
					converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
                    rbDocxImport.Checked = true;
					break;
			}

            (this.converter.Configuration as MSWordConverterConfiguration).DOCXConfiguration.CopyData(
                (sourceConverter.Configuration as MSWordConverterConfiguration).DOCXConfiguration);
            this.docxConfigControl.LoadOptionsFromConfiguration();
			converter.ShowAnnotations = checkBox1.Checked = sourceConverter.ShowAnnotations;
			converter.ShowDOMAfterImport = false;
			converter.ShowDOMAfterBeautify = false;
			converter.RemoveUnusedKWs = true;
			converter.UnifyGroups = true;
			converter.MeltGroups = true;
			converter.ShowFootNotes = checkBox8.Checked = sourceConverter.ShowFootNotes;
			converter.ShowIndexEntries = checkBox9.Checked = sourceConverter.ShowIndexEntries;
			converter.SaveRtfWithWord = checkBox11.Checked = sourceConverter.SaveRtfWithWord;
			converter.Type = sourceConverter.Type;
			converter.ImportHiddenText = checkBox14.Checked = sourceConverter.ImportHiddenText;
			converter.UseAsposeForConversions = chk_Aspose.Checked = sourceConverter.UseAsposeForConversions;
            converter.ExcludedStyles = sourceConverter.ExcludedStyles.Clone() as ArrayList;
            FillStylesListBox();
            ActivateControls();
            this.ResetChanged();
        }

        private void checkBox12_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ImportHiddenText = checkBox14.Checked;
			OnChanged(sender, e);	
		}

		private void chk_Aspose_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.UseAsposeForConversions = chk_Aspose.Checked;
			OnChanged(sender, e);
		}

        /// <summary>
        /// The setter throws InvalidCastException for a configuration of another type. After
        /// copying, it reloads from this same converter so that every control reflects the new
        /// values.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return this.converter.Configuration;
            }
            set
            {
                this.converter.Configuration.CopyData((MSWordConverterConfiguration)value);
                LoadOptionsFromConverter(this.converter);
                ActivateControls();
                this.ResetChanged();
            }
        }

        /// <summary>
        /// Forces Aspose on before the checkboxes read the converter, so chk_Aspose shows checked
        /// and disabled whenever DOCX capability is absent.
        /// </summary>
        private void InitializeControls()
		{
            if (!DOCXCapable)
			{
				this.converter.UseAsposeForConversions = true;
				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}

            this.docxConfigControl.LoadOptionsFromConfiguration();
			checkBox1.Checked = converter.ShowAnnotations;
			checkBox8.Checked = converter.ShowFootNotes;
			checkBox9.Checked = converter.ShowIndexEntries;
			checkBox11.Checked = converter.SaveRtfWithWord;
			checkBox14.Checked = converter.ImportHiddenText;
			chk_Aspose.Checked = converter.UseAsposeForConversions;
			// If ImportType is neither value, both buttons end unchecked, and showSelectedControl
			// then shows the DOCX control.
			rbLegacyImport.Checked = converter.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC;
			rbDocxImport.Checked = converter.ImportType == MSWordConverterConfiguration.MSWordImportType.DOCX;

            this.showSelectedControl();
            this.ResetChanged();
        }

		/// <summary>
		/// Reapplies the Aspose lock because LoadOptionsFromConverter can copy a false
		/// UseAsposeForConversions from its source.
		/// </summary>
		private void ActivateControls()
		{
			if (!DOCXCapable)
			{
				this.converter.UseAsposeForConversions = true;
				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}
			this.showSelectedControl();
		}

        /// <summary>
        /// Only the RTF button has a handler. The two buttons share one group box, so checking DOCX
        /// unchecks this one and fires the handler, which covers both directions.
        /// </summary>
        private void rbLegacyImport_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbLegacyImport.Checked)
            {
                this.converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOC;
            }
            else
            {
                this.converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
            }

            this.showSelectedControl();

            OnChanged(sender, e);
        }

		/// <summary>
		/// Reports a change when either this panel or the nested DOCX control has one.
		/// </summary>
		public override bool HasChanges
		{
			get
			{
                bool result = base.HasChanges;
                if (!result)
                {
                    result = this.docxConfigControl.HasChanges;
                }
                return result;
			}
		}

        /// <summary>
        /// Exactly one set is visible: the two legacy groups when RTF is checked, otherwise the
        /// DOCX control.
        /// </summary>
        private void showSelectedControl()
        {
            this.gbLegacyExcludedStyles.Visible = this.rbLegacyImport.Checked;
            this.gbLegacyImportOptions.Visible = this.rbLegacyImport.Checked;
            this.docxConfigControl.Visible = !this.rbLegacyImport.Checked;
        }
	}
}
