/*
 * Provides the settings panel for the Word document converter. It lets the user choose RTF
 * (legacy) or DOCX import, set the legacy import options and keep a list of excluded styles, and
 * it hosts a child DOCX configurator. Before the panel is built, the shared static
 * DetermineCapability check decides whether DOCX can be read. It does this by starting Word and
 * checking its version, then by looking for registry keys. If DOCX cannot be read, the
 * UseAsposeForConversions setting is forced on. Every check box and radio handler writes straight
 * into the converter and raises OnChanged, so each bulk load ends with ResetChanged.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using Microsoft.Win32;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.MSWord;
using System.Security.AccessControl;
using System.Collections;
using Word = Microsoft.Office.Interop.Word;


namespace RentaZo.DocConverters.MSWord.UI
{
	/// <summary>
	/// Configurator control for the Word document converter.
	/// </summary>
	[Control( typeof(MSWordConverterConfiguration) )]
	public class MSWordConfiguratorControl2 : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// Lock the constructor takes around DetermineCapability, so that controls built at the
		/// same time do not run the detection, and start Word, more than once.
		/// </summary>
		internal static Object syncRoot = new Object();
		/// <summary>
		/// Becomes true once a final answer is found. It stays false when Word is older than
		/// version 12 and neither registry key exists, so the next call runs the whole detection
		/// again.
		/// </summary>
		private static bool DOCXCapabilityDetemined = false;
		/// <summary>
		/// Read by InitializeControls and ActivateControls to decide whether
		/// UseAsposeForConversions is forced on and its check box locked.
		/// </summary>
		internal static bool DOCXCapable = false;
		/// <summary>
		/// Checks in order: the non-interactive shortcut, then the Word version, then the native
		/// registry key, then the 32-bit (Wow6432Node) registry key. It stops at the first check
		/// that gives a result. The configuration argument only receives the
		/// DOCXCapabilityReachedThroughCompatibilityPack flag.
		/// </summary>
		internal static void DetermineCapability( MSWordConverterConfiguration configuration )
		{
			if (DOCXCapabilityDetemined)
				return;

			// Doublecheck if we are running under a unit test 
			// (Unit tests are not interactive through web). 
			if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment)
			{
				// Records "not capable" as final, without starting Word or reading the registry.
				DOCXCapabilityDetemined = true;
				DOCXCapable = false;
				return; // Bust the registry checks.
			}

			// Determine the DOCX support through running an instance of Word.
			// If it is working, then we can read DOCX
			Word.ApplicationClass appClass = null;
			try
			{
				// The pooled object must be an ApplicationClassWrapper. A failed cast, like any
				// other error in this block, goes to the catch below.
				RentaZo.DocConverters.WordInteropWrappers.ApplicationClassWrapper wrapper =
					(RentaZo.DocConverters.WordInteropWrappers.ApplicationClassWrapper)RentaZo.DocConverters.WordInteropWrappers.WordApplicationPool.Instance.GetOfficeApplicationClass();
				appClass = wrapper.ApplicationClass;
				// Try to instantiate the Word application. 
				int dotPosition = appClass.Version.IndexOf('.');
				int versionNumber = 0;
				if (dotPosition < 0)
				{
					versionNumber = Int32.Parse(appClass.Version);
				}
				else
				{
					versionNumber = Int32.Parse(appClass.Version.Substring(0, dotPosition));
				}
				// Only version 12 or higher ends detection here. A lower version leaves the flags
				// open for the registry checks.
				DOCXCapable = versionNumber >= 12;
				if (DOCXCapable)
				{
					DOCXCapabilityDetemined = true;
					configuration.DOCXCapabilityReachedThroughCompatibilityPack = false;
				}
			}
			catch (Exception x)
			{
				// This could not be, we should have required a Word 2003 before.
				Log.WriteError("Capability detection error", x);
				// Any failure is final: not capable, no compatibility pack. It returns before the
				// Quit step and before the registry checks.
				DOCXCapabilityDetemined = true;
				DOCXCapable = false;
				configuration.DOCXCapabilityReachedThroughCompatibilityPack = false;
				return;
			}

			// Close the WinWord instance.
			try 
			{
				// Word's Quit takes SaveChanges, OriginalFormat and RouteDocument by reference.
				// False discards changes, and Missing leaves the other two at their defaults.
				object fSave = false;
				object missing = System.Reflection.Missing.Value;
				appClass.Quit(ref fSave, ref missing, ref missing);
				System.Runtime.InteropServices.Marshal.ReleaseComObject(appClass);
				appClass = null;
			}
			catch
			{
				// We don't go beserk if this is not working.
			}

			// True here only when Word itself is version 12 or higher.
			if (DOCXCapabilityDetemined)
			{
				// Word itself handles DOCX, no further checks are needed.
				return;
			}

			// Checking if the compatibility pack installer ran.
			try 
			{
				// Only whether the key exists matters. OpenSubKey returns null when the key is
				// absent, and the listed exceptions are caught so they count as "absent" too.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\Microsoft\Office\12.0\MOC", 
					RegistryKeyPermissionCheck.ReadSubTree, 
					RegistryRights.ReadPermissions );
				if (null != rk)
				{
					DOCXCapable = true;
					configuration.DOCXCapabilityReachedThroughCompatibilityPack = true;
					DOCXCapabilityDetemined = true;
				}
			}
			catch (ArgumentException) {} 
			catch (System.IO.IOException) {}
			catch (System.Security.SecurityException) {}
			catch (ObjectDisposedException) {}
			if (DOCXCapabilityDetemined)
				return;
			try
			{
				// Same check in the 32-bit registry view used on 64-bit Windows.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\Wow6432Node\Microsoft\Office\12.0\MOC", 
					RegistryKeyPermissionCheck.ReadSubTree, 
					RegistryRights.ReadPermissions );
				if (null != rk)
				{
					DOCXCapable = true;
					configuration.DOCXCapabilityReachedThroughCompatibilityPack = true;
					DOCXCapabilityDetemined = true;
				}
			}
			catch (ArgumentException) {} 
			catch (System.IO.IOException) {}
			catch (System.Security.SecurityException) {}
			catch (ObjectDisposedException) {}
		}	// determineCapability
		/// <summary>
		/// Creates a new instance of the configurator control
		/// </summary>
		public MSWordConfiguratorControl2()
		{
			// Builds and localizes the controls only. No converter is attached and no detection
			// runs.
			InitializeComponent();
			ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}	// MSWordConfiguratorControl2

		/// <summary>
		/// Creates a new instance of the configurator control attached to a MSWordConverter
		/// </summary>
		/// <param name="configuration">the configuration to attach to</param>
		public MSWordConfiguratorControl2(MSWordConverterConfiguration configuration)
		{
			// The converter comes from the factory, and the given configuration is then attached
			// to it. Later code reads the DOCX sub-configuration through converter.Configuration.
			this.converter = (MSWordConverter)DocumentConverterFactoryProvider.Instance.GetConverterForConfiguration(configuration);
			this.converter.Configuration = configuration;

			InitializeComponent();
			ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
			// Must run before InitializeControls, which reads DOCXCapable.
			lock (syncRoot)
			{
				DetermineCapability(configuration);
			}
			// Setting Checked in code can fire the CheckedChanged handlers, which call OnChanged.
			// The ResetChanged at the end clears that.
			this.checkBox1.Checked = this.converter.ShowAnnotations;
			this.checkBox8.Checked = this.converter.ShowFootNotes;
			this.checkBox9.Checked = this.converter.ShowIndexEntries;

			// Initialize the DOCX control
			this.docxConfigControl = new RentaZo.DocConverters.DOCX.UI.DOCXConfiguratorControl(( this.converter.Configuration as MSWordConverterConfiguration ).DOCXConfiguration);
			this.docxConfigControl.ConfigChanged += new Action(docxConfigControl_ConfigChanged);
			this.docxConfigControl.Visible = false;
			this.docxConfigControl.Top = this.gbLegacyImportOptions.Top;
			this.docxConfigControl.Left = this.gbLegacyImportOptions.Left;
			this.docxConfigControl.Width = this.gbLegacyImportOptions.Width;
			this.docxConfigControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.docxConfigControl);

			InitializeControls();
			this.FillStylesListBox();

			ActivateControls(); // Activate / VIsibility adjustment of controls
			// Clears the change state raised by the setup assignments, so a freshly built panel
			// reports no changes.
			this.ResetChanged();
		}	// (constructor)

		/// <summary>
		/// Passes edits made in the child DOCX control on to this control's change notification.
		/// </summary>
		private void docxConfigControl_ConfigChanged()
		{
			OnChanged( null, null );
		}	// docxConfigControl_ConfigChanged

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}	// Dispose


		protected System.Windows.Forms.CheckBox checkBox1;
		protected System.ComponentModel.Container components;
		protected System.Windows.Forms.CheckBox checkBox8;
		protected System.Windows.Forms.CheckBox checkBox9;

		protected void InitializeComponent()
		{
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox11 = new System.Windows.Forms.CheckBox();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.checkBox9 = new System.Windows.Forms.CheckBox();
			this.gbLegacyImportOptions = new System.Windows.Forms.GroupBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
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

		}	// InitializeComponent


		protected void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowAnnotations = checkBox1.Checked;
			this.OnChanged(sender,e);
		}	// checkBox1_CheckedChanged
		protected MSWordConverter converter;


		/// <summary>
		/// Each ExcludedStyles entry is a one-letter prefix plus a style name. For example,
		/// "EHeading 1" becomes the row "Heading 1" / "Ext". Any first letter other than 'E' shows
		/// "Int". Each entry must have at least one character. Rows are added in list order, and
		/// button2_Click depends on that order.
		/// </summary>
		protected void FillStylesListBox()
		{
			listViewStyles.Items.Clear();
			foreach (string s in converter.ExcludedStyles)
			{
				string[] substrings = new string[2];
				substrings[0] = null;
				substrings[1] = (s[0]=='E') ? "Ext" : "Int";
				substrings[0] = s.Substring(1);
				ListViewItem item = new ListViewItem(substrings);
				listViewStyles.Items.Add(item);
			}
		}	// FillStylesListBox


		protected void checkBox8_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowFootNotes = checkBox8.Checked;
			OnChanged(sender, e);
		}	// checkBox8_CheckedChanged


		protected void checkBox9_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ShowIndexEntries = checkBox9.Checked;
			OnChanged(sender, e);
		}	// checkBox9_CheckedChanged


		/// <summary>
		/// With checkBox10 checked, the text "Quote" is stored as "EQuote". Otherwise it is stored
		/// as "IQuote". Clearing the text fires textBox1_TextChanged, which disables button1 again.
		/// </summary>
		protected void button1_Click(object sender, System.EventArgs e)
		{
			if (textBox1.Text != "")
			{
				if (checkBox10.Checked)
					converter.ExcludedStyles.Add("E" + textBox1.Text);
				else
					converter.ExcludedStyles.Add("I" + textBox1.Text);
				textBox1.Text = "";
				FillStylesListBox();
				OnChanged(sender, e);
			}
		}	// button1_Click
		protected System.Windows.Forms.GroupBox gbLegacyImportOptions;
		protected System.Windows.Forms.GroupBox gbLegacyExcludedStyles;
		protected System.Windows.Forms.TextBox textBox1;
		protected System.Windows.Forms.Button button1;
		protected System.Windows.Forms.Button button2;


		/// <summary>
		/// Removes by the selected row index, which matches the ExcludedStyles index because
		/// FillStylesListBox keeps list order. It then recalculates both button states for the
		/// rebuilt list.
		/// </summary>
		protected void button2_Click(object sender, System.EventArgs e)
		{
			if ((listViewStyles.SelectedIndices != null) && (listViewStyles.SelectedIndices.Count > 0))
			{
				converter.ExcludedStyles.RemoveAt(listViewStyles.SelectedIndices[0]);
			}
			FillStylesListBox();
			listViewStyles_SelectedIndexChanged(null, null);
			textBox1_TextChanged(this, null);
			OnChanged(sender, e);
		}	// button2_Click


		protected void listViewStyles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			button2.Enabled = (listViewStyles.SelectedIndices.Count == 1);
		}	// listViewStyles_SelectedIndexChanged
		protected System.Windows.Forms.CheckBox checkBox10;
		protected System.Windows.Forms.ListView listViewStyles;
		protected System.Windows.Forms.ColumnHeader Style;
		protected System.Windows.Forms.ColumnHeader IntExt;


		/// <summary>
		/// Enables "Add style" only for non-empty text whose name is not already listed with either
		/// prefix. So one name cannot be excluded as both internal and external.
		/// </summary>
		protected void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			string tmpInt = "I"+textBox1.Text;  // looks for both I and E styles including field in "Add Style" button
			string tmpExt = "E"+textBox1.Text;
			
			bool bExclude = false;
			foreach (string style in converter.ExcludedStyles)
			{
				if ( (style.ToString() == tmpInt) || (style.ToString() == tmpExt) )	
					bExclude = true;
			}
			button1.Enabled = ((textBox1.Text != null) && (textBox1.Text.Length != 0) && !bExclude);
		}	// textBox1_TextChanged


		protected void checkBox11_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.SaveRtfWithWord = checkBox11.Checked;
			OnChanged( sender, e );
		}	// checkBox11_CheckedChanged
		protected System.Windows.Forms.CheckBox checkBox11;
		protected System.Windows.Forms.CheckBox checkBox14;


		/// <summary>
		/// Copies settings from another converter into this one and into the controls.
		/// ShowDOMAfterImport, ShowDOMAfterBeautify, RemoveUnusedKWs, UnifyGroups and MeltGroups
		/// are set to fixed values, whatever the source has. An ImportType other than DOC or DOCX
		/// leaves the current type and radios as they are.
		/// </summary>
		public void LoadOptionsFromConverter(MSWordConverter sourceConverter)
		{
			MSWordConverterConfiguration.MSWordImportType it = sourceConverter.ImportType;
			switch (it) 
			{
				case MSWordConverterConfiguration.MSWordImportType.DOC:
					converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOC;
					this.rbLegacyImport.Checked = true;
					break;
				case MSWordConverterConfiguration.MSWordImportType.DOCX:
					converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
					this.rbDocxImport.Checked = true;
					break;
			}
			( ( converter.Configuration as MSWordConverterConfiguration ).DOCXConfiguration ).CopyData(
				( sourceConverter.Configuration as MSWordConverterConfiguration ).DOCXConfiguration );
			this.docxConfigControl.LoadOptionsFromConfiguration();
			// The chained assignments set the converter and the check box to the source value. The
			// check box's handler may also fire and write the same value again.
			converter.ShowAnnotations = this.checkBox1.Checked = sourceConverter.ShowAnnotations;
			converter.ShowDOMAfterImport = false;
			converter.ShowDOMAfterBeautify = false;
			converter.RemoveUnusedKWs = true;
			converter.UnifyGroups = true;
			converter.MeltGroups = true;
			converter.ShowFootNotes = this.checkBox8.Checked = sourceConverter.ShowFootNotes;
			converter.ShowIndexEntries = this.checkBox9.Checked = sourceConverter.ShowIndexEntries;
			converter.SaveRtfWithWord = this.checkBox11.Checked = sourceConverter.SaveRtfWithWord;
			converter.Type = sourceConverter.Type;
			converter.ImportHiddenText = this.checkBox14.Checked = sourceConverter.ImportHiddenText;
			converter.UseAsposeForConversions = this.chk_Aspose.Checked = sourceConverter.UseAsposeForConversions;
			// Cloned so that adding or removing styles here does not change the source converter's
			// list.
			converter.ExcludedStyles = sourceConverter.ExcludedStyles.Clone() as ArrayList;

			FillStylesListBox();
			ActivateControls(); // Activate / VIsibility adjustment of controls
			this.ResetChanged();
		}	// LoadOptionsFromConverter


		private void checkBox12_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.ImportHiddenText = checkBox14.Checked;
			this.OnChanged(sender, e);
		}	// checkBox12_CheckedChanged

		private void chk_Aspose_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.UseAsposeForConversions = chk_Aspose.Checked;
			this.OnChanged(sender, e);
		}	// chk_Aspose_CheckedChanged


		public override RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase Configuration
		{
			get { return converter.Configuration; }
			set 
			{
				// Copies the new values into the existing configuration, then reloads the controls
				// using this control's own converter as the source.
				converter.Configuration.CopyData( value as MSWordConverterConfiguration );
				this.LoadOptionsFromConverter(converter as MSWordConverter);
				this.ActivateControls();
				ResetChanged();
			}
		}	// Configuration


		private void InitializeControls()
		{
			// Force the use of Aspose
			if (!MSWordConfiguratorControl2.DOCXCapable)
			{
				converter.UseAsposeForConversions = true;
				this.chk_Aspose.Checked = true;
				this.chk_Aspose.Enabled = false;
			}
			// Initialize settings on the tabs.
			this.docxConfigControl.LoadOptionsFromConfiguration();
			this.checkBox1.Checked = this.converter.ShowAnnotations;
			this.checkBox8.Checked = this.converter.ShowFootNotes;
			this.checkBox9.Checked = this.converter.ShowIndexEntries;
			this.checkBox11.Checked = this.converter.SaveRtfWithWord;
			this.checkBox14.Checked = this.converter.ImportHiddenText;
			this.chk_Aspose.Checked = this.converter.UseAsposeForConversions;
			this.rbLegacyImport.Checked = this.converter.ImportType == MSWordConverterConfiguration.MSWordImportType.DOC;
			this.rbDocxImport.Checked = this.converter.ImportType == MSWordConverterConfiguration.MSWordImportType.DOCX;

			showSelectedControl();
			ResetChanged();
		}	// InitializeControls


		private void ActivateControls()
		{
			// Force the use of Aspose
			if (!MSWordConfiguratorControl2.DOCXCapable)
			{
				converter.UseAsposeForConversions = true;
				this.chk_Aspose.Checked = true;
				this.chk_Aspose.Enabled = false;
			}
			showSelectedControl();
		}	// ActivateControls


		/// <summary>
		/// Both radios share gbSelectImportType, so checking rbDocxImport unchecks rbLegacyImport
		/// and raises this event. This one handler therefore covers both choices.
		/// </summary>
		private void rbLegacyImport_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbLegacyImport.Checked)
			{
				converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOC;
			}
			else
			{
				converter.ImportType = MSWordConverterConfiguration.MSWordImportType.DOCX;
			}
			showSelectedControl();
			this.OnChanged(sender, e);
		}	// rbLegacyImport_CheckedChanged


		protected System.Windows.Forms.GroupBox gbSelectImportType;
		protected System.Windows.Forms.RadioButton rbDocxImport;
		protected System.Windows.Forms.RadioButton rbLegacyImport;
		protected System.Windows.Forms.CheckBox chk_Aspose;
		protected RentaZo.DocConverters.DOCX.UI.DOCXConfiguratorControl docxConfigControl;
		/// <summary>
		/// Also reports unsaved edits held only in the child DOCX control.
		/// </summary>
		public override bool HasChanges 
		{
			get { return base.HasChanges || this.docxConfigControl.HasChanges; }
		}	// HasChanges


		/// <summary>
		/// RTF import shows the legacy groups; DOCX import shows the DOCX control in their place.
		/// </summary>
		private void showSelectedControl()
		{
			this.gbLegacyExcludedStyles.Visible = this.rbLegacyImport.Checked;
			this.gbLegacyImportOptions.Visible = this.rbLegacyImport.Checked;
			this.docxConfigControl.Visible = !this.rbLegacyImport.Checked;
		}	// showSelectedControl

		protected RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
	}	// class MSWordConfiguratorControl2
}
