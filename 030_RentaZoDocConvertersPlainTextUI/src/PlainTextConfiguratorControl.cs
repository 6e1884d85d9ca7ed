/*
 * Presents a plain-text converter's configuration as a WinForms control for choosing the input
 * encoding, auto-detection, the output encoding and the BOM mode, with a read-only preview of a
 * sample file. The constructor fills both encoding lists from the configuration and selects its
 * current values. Event handlers then write each user choice straight back into the shared
 * configuration object and call OnChanged. LoadOptionsFromConverter pushes configuration values
 * back into the controls; while it runs, suppressChangeNotifications mutes most handlers, and
 * ResetChanged is called at the end. AddSampleFiles supplies the file that the preview reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using static Bridarix.Utils.GUI.ControlLocalizerBase;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

using RentaZo.DocConverters.PlainText;
using RentaZo.Common;

namespace RentaZo.DocConverters.PlainText.UI
{
	[Control(typeof(PlainTextFilterConfiguration))]
	public class PlainTextConfiguratorControl : ConverterConfiguratorControlBase
	{
		#region Instance variables
		/// <summary>
		/// Path of the sample file used for the preview; while it is null the preview is empty.
		/// </summary>
		private string currentFile = null;

		private System.Windows.Forms.GroupBox gbInputEncoding;
		private System.Windows.Forms.CheckBox cbAutoDetectInputEncoding;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.GroupBox gbOutputEncoding;
		private System.Windows.Forms.CheckBox cbOutputSameAsInput;
		private System.Windows.Forms.Label labOutputEncoding;
		private System.Windows.Forms.ComboBox cobOutputEncoding;
		private System.Windows.Forms.Label lbOutputBom;
		private System.Windows.Forms.ComboBox cobOutputBom;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor
		public PlainTextConfiguratorControl(PlainTextFilterConfiguration configuration) : base()
		{
			this.configuration = configuration;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;
			
			// The list items come from CodePageKeys, but selection matches against CodePageValues
			// by the same index, so the two lists are treated as parallel.
			string[] codePageKeys = configuration.CodePageKeys.ToArray();
			EncodingList.Items.AddRange(codePageKeys);
			cobOutputEncoding.Items.AddRange(codePageKeys);
			InitializeOutputBomModeList();
			// Selection must follow AddRange, because SelectInputEncoding and selectOutputEncoding
			// only search up to Items.Count.
			SelectInputEncoding();
			selectOutputEncoding();
			cbAutoDetectInputEncoding.Checked = configuration.AutoDetectImportEncoding;
			cbOutputSameAsInput.Checked = configuration.OutputEncodingSameAsInput;
			cobOutputEncoding.Enabled = !configuration.OutputEncodingSameAsInput;
			// Casting WriteBomMode to an index relies on the items being added in enum order by
			// InitializeOutputBomModeList.
			cobOutputBom.SelectedIndex = (int)configuration.WriteBom;
			HandleCreateConfigControlFinished();
		}
		#endregion

		#region Overrides
		public override void AddSampleFiles(string primarySample, string[] additionalSamples,
			bool configModificationAllowedIfNeeded)
		{
			// Only the primary sample is used; additionalSamples and the modification flag are
			// ignored.
			if (primarySample == null || !File.Exists(primarySample))
				return;
			
			if (configuration == null)
				configuration = new PlainTextFilterConfiguration();
			this.currentFile = primarySample;
			// Calls the list handler directly to store the selected encoding and rebuild the
			// preview; the handler casts sender to ListBox, so listBox1 must be passed.
			listBox1_SelectedIndexChanged(this.listBox1, null);
			ResetChanged();
		}
		#endregion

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
		private void InitializeComponent()
		{
			this.gbInputEncoding = new System.Windows.Forms.GroupBox();
			this.cbAutoDetectInputEncoding = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.gbOutputEncoding = new System.Windows.Forms.GroupBox();
			this.cbOutputSameAsInput = new System.Windows.Forms.CheckBox();
			this.labOutputEncoding = new System.Windows.Forms.Label();
			this.cobOutputEncoding = new System.Windows.Forms.ComboBox();
			this.lbOutputBom = new System.Windows.Forms.Label();
			this.cobOutputBom = new System.Windows.Forms.ComboBox();
			this.gbInputEncoding.SuspendLayout();
			this.gbOutputEncoding.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbInputEncoding
			// 
			this.gbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbInputEncoding.Controls.Add(this.cbAutoDetectInputEncoding);
			this.gbInputEncoding.Controls.Add(this.label1);
			this.gbInputEncoding.Controls.Add(this.listBox1);
			this.gbInputEncoding.Controls.Add(this.label2);
			this.gbInputEncoding.Controls.Add(this.textBox1);
			this.gbInputEncoding.Location = new System.Drawing.Point(8, 2);
			this.gbInputEncoding.Name = "gbInputEncoding";
			this.gbInputEncoding.Size = new System.Drawing.Size(488, 170);
			this.gbInputEncoding.TabIndex = 0;
			this.gbInputEncoding.TabStop = false;
			this.gbInputEncoding.Text = "Set import settings";
			// 
			// cbAutoDetectInputEncoding
			// 
			this.cbAutoDetectInputEncoding.Location = new System.Drawing.Point(9, 19);
			this.cbAutoDetectInputEncoding.Name = "cbAutoDetectInputEncoding";
			this.cbAutoDetectInputEncoding.Size = new System.Drawing.Size(470, 18);
			this.cbAutoDetectInputEncoding.TabIndex = 0;
			this.cbAutoDetectInputEncoding.Text = "&Automatically detect input encoding if possible";
			this.cbAutoDetectInputEncoding.UseVisualStyleBackColor = true;
			this.cbAutoDetectInputEncoding.CheckedChanged += new System.EventHandler(this.cbAutoDetectInputEncoding_CheckedChanged);
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label1.Location = new System.Drawing.Point(3, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 14);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select &input encoding";
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listBox1.IntegralHeight = false;
			this.listBox1.Location = new System.Drawing.Point(6, 57);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(232, 100);
			this.listBox1.TabIndex = 2;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(250, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(232, 14);
			this.label2.TabIndex = 3;
			this.label2.Text = "Previe&w";
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.BackColor = System.Drawing.SystemColors.Window;
			this.textBox1.Font = new System.Drawing.Font("Arial", 9.75F);
			this.textBox1.Location = new System.Drawing.Point(250, 57);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox1.Size = new System.Drawing.Size(232, 100);
			this.textBox1.TabIndex = 4;
			// 
			// gbOutputEncoding
			// 
			this.gbOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbOutputEncoding.Controls.Add(this.cbOutputSameAsInput);
			this.gbOutputEncoding.Controls.Add(this.labOutputEncoding);
			this.gbOutputEncoding.Controls.Add(this.cobOutputEncoding);
			this.gbOutputEncoding.Controls.Add(this.lbOutputBom);
			this.gbOutputEncoding.Controls.Add(this.cobOutputBom);
			this.gbOutputEncoding.Location = new System.Drawing.Point(8, 176);
			this.gbOutputEncoding.Name = "gbOutputEncoding";
			this.gbOutputEncoding.Size = new System.Drawing.Size(488, 110);
			this.gbOutputEncoding.TabIndex = 1;
			this.gbOutputEncoding.TabStop = false;
			this.gbOutputEncoding.Text = "Set export settings";
			// 
			// cbOutputSameAsInput
			// 
			this.cbOutputSameAsInput.Checked = true;
			this.cbOutputSameAsInput.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbOutputSameAsInput.Location = new System.Drawing.Point(9, 20);
			this.cbOutputSameAsInput.Name = "cbOutputSameAsInput";
			this.cbOutputSameAsInput.Size = new System.Drawing.Size(467, 18);
			this.cbOutputSameAsInput.TabIndex = 0;
			this.cbOutputSameAsInput.Text = "Use the &same encoding as the input file";
			this.cbOutputSameAsInput.UseVisualStyleBackColor = true;
			this.cbOutputSameAsInput.CheckedChanged += new System.EventHandler(this.cbOutputSameAsInput_CheckedChanged);
			// 
			// labOutputEncoding
			// 
			this.labOutputEncoding.Location = new System.Drawing.Point(6, 45);
			this.labOutputEncoding.Name = "labOutputEncoding";
			this.labOutputEncoding.Size = new System.Drawing.Size(170, 14);
			this.labOutputEncoding.TabIndex = 1;
			this.labOutputEncoding.Text = "Select &output encoding";
			// 
			// cobOutputEncoding
			// 
			this.cobOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cobOutputEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cobOutputEncoding.FormattingEnabled = true;
			this.cobOutputEncoding.Location = new System.Drawing.Point(179, 42);
			this.cobOutputEncoding.Name = "cobOutputEncoding";
			this.cobOutputEncoding.Size = new System.Drawing.Size(303, 21);
			this.cobOutputEncoding.TabIndex = 2;
			this.cobOutputEncoding.SelectedIndexChanged += new System.EventHandler(this.cobOutputEncoding_SelectedIndexChanged);
			// 
			// lbOutputBom
			// 
			this.lbOutputBom.Location = new System.Drawing.Point(6, 70);
			this.lbOutputBom.Name = "lbOutputBom";
			this.lbOutputBom.Size = new System.Drawing.Size(170, 14);
			this.lbOutputBom.TabIndex = 3;
			this.lbOutputBom.Text = "Handle &BOM for unicode export";
			// 
			// cobOutputBom
			// 
			this.cobOutputBom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cobOutputBom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cobOutputBom.FormattingEnabled = true;
			this.cobOutputBom.Location = new System.Drawing.Point(179, 67);
			this.cobOutputBom.Name = "cobOutputBom";
			this.cobOutputBom.Size = new System.Drawing.Size(303, 21);
			this.cobOutputBom.TabIndex = 4;
			this.cobOutputBom.SelectedIndexChanged += new System.EventHandler(this.cobOutputBom_SelectedIndexChanged);
			// 
			// PlainTextConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.gbOutputEncoding);
			this.Controls.Add(this.gbInputEncoding);
			this.Name = "PlainTextConfiguratorControl";
			this.Size = new System.Drawing.Size(504, 288);
			this.gbInputEncoding.ResumeLayout(false);
			this.gbInputEncoding.PerformLayout();
			this.gbOutputEncoding.ResumeLayout(false);
			this.gbOutputEncoding.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Config Changing
		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// If nothing is selected, SelectedItem is null and CurrentEncodingString becomes null,
			// which makes the preview empty.
			this.configuration.CurrentEncodingString = (string)((ListBox)sender).SelectedItem;
			this.textBox1.Text = createPreviewWithCurrentEncoding();
			// Unlike the other handlers, this one ignores suppressChangeNotifications and always
			// calls OnChanged.
			OnChanged(sender, e);
		}

		private void cbAutoDetectInputEncoding_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.AutoDetectImportEncoding = this.cbAutoDetectInputEncoding.Checked;
			textBox1.Text = createPreviewWithCurrentEncoding();
			
			if (!suppressChangeNotifications)
				OnChanged(sender, e);
		}

		private void cbOutputSameAsInput_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.OutputEncodingSameAsInput = this.cbOutputSameAsInput.Checked;
			cobOutputEncoding.Enabled = !cbOutputSameAsInput.Checked;
			if (!suppressChangeNotifications)
				OnChanged(sender, e);
		}
		
		private void cobOutputEncoding_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cobOutputEncoding.SelectedItem == null)
				return;
			
			configuration.OutputEncodingString = (string)cobOutputEncoding.SelectedItem;
			
			if (!suppressChangeNotifications)
				OnChanged(sender,e);
		}
		
		private void cobOutputBom_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when the selection is cleared, which has no WriteBomMode to map
			// to.
			if (cobOutputBom.SelectedIndex < 0)
				return;
			
			configuration.WriteBom = (WriteBomMode)cobOutputBom.SelectedIndex;
			if (!suppressChangeNotifications)
				OnChanged(sender,e);
		}
		#endregion
		
		#region Code page stuff

		/// <summary>
		/// Set only inside LoadOptionsFromConverter so that programmatic updates to the check boxes
		/// and combo boxes skip OnChanged.
		/// </summary>
		private bool suppressChangeNotifications = false;
		
		/// <summary>
		/// Selects the current input encoding in the list.
		/// </summary>
		private void SelectInputEncoding()
		{
			string currentCodePageString = (configuration.CurrentEncoding == null ? 
				null : configuration.CurrentEncoding.CodePage.ToString());
			if (currentCodePageString == null)
			{
				this.EncodingList.SelectedIndex = -1;
				return;
			}
			
			List<string> codePageStrings = configuration.CodePageValues;
			// Math.Min stops the loop if the list and CodePageValues differ in length. For
			// example, a current code page of 1252 selects the index whose value is "1252", and no
			// match clears the selection.
			int itemCount = Math.Min(this.EncodingList.Items.Count, codePageStrings.Count);
			for (int i = 0; i != itemCount; ++i)
			{
				if (codePageStrings[i] == currentCodePageString)
				{
					this.EncodingList.SelectedIndex = i;
					return;
				}
			}
			this.EncodingList.SelectedIndex = -1;
		}
		
		private void selectOutputEncoding()
		{
			// With no output encoding set, UTF-8 (code page 65001) is looked up instead. A match
			// is also written back to OutputEncodingString.
			string currentCodePageString = (configuration.OutputEncoding == null ? 
				Encoding.UTF8 : configuration.OutputEncoding).CodePage.ToString();
			List<string> codePageStrings = configuration.CodePageValues;
			int selectIndex = -1;
			int itemCount = Math.Min(this.cobOutputEncoding.Items.Count, codePageStrings.Count);
			for (int i = 0; i != itemCount; ++i)
			{
				if (codePageStrings[i] == currentCodePageString)
				{
					selectIndex = i;
					break;
				}
			}
			if (selectIndex < 0)
				cobOutputEncoding.SelectedIndex = -1;
			else
			{
				cobOutputEncoding.SelectedIndex = selectIndex;
				configuration.OutputEncodingString = (string)cobOutputEncoding.SelectedItem;
			}
		}
		private void InitializeOutputBomModeList()
		{
			cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.SameAsImport"));
			cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.Write"));
			cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.DoNotWrite"));
		}
		/// <summary>
		/// Creates a preview with the current encoding.
		/// </summary>
		/// <returns>The preview text.</returns>
		private string createPreviewWithCurrentEncoding()
		{
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// The cursor is restored on this early return as well as at the end.
			if (configuration.CurrentEncodingString == null)
			{
				Cursor.Current = oldCursor;
				return string.Empty;
			}

			const int lINES_TO_PREVIEW = 250;
			
			StringBuilder builder = new StringBuilder();
			int lineCount = 0;
			string line = string.Empty;
			if (this.currentFile != null)
			{
				// The final false turns off StreamReader's own BOM detection; the encoding comes
				// only from previewEncoding.
				using (StreamReader sr = new StreamReader(currentFile, this.previewEncoding(), false))
				{
					while ((line = sr.ReadLine()) != null)
					{
						builder.Append(line);
						builder.Append("\r\n");
						
						// Reading stops after 250 lines, each terminated with CRLF.
						if (++lineCount == lINES_TO_PREVIEW)
							break;
					}
				}
			}
			// Every NUL character in the preview is replaced by U+9999.
			builder.Replace((char) 0, '\u9999');
			
			Cursor.Current = oldCursor;
			return builder.ToString();
		}
		
		private Encoding previewEncoding()
		{
			if (!configuration.AutoDetectImportEncoding)
				return configuration.CurrentEncoding;
			
			// A null result means no encoding name was found for the file, so the configured
			// encoding is used instead.
			string encodingName = RentaZoXmlReader.DetermineEncodingByBOM(this.currentFile);	
			if (encodingName == null)
				return configuration.CurrentEncoding;
			else
				return Encoding.GetEncoding(encodingName);
		}
		#endregion

		public void LoadOptionsFromConverter()
		{
			// The input list and preview are refreshed before the suppression flag is set, so the
			// list handler's OnChanged may fire here; the ResetChanged call at the end follows it.
			if (configuration.EncodingIsSet)
			{
				SelectInputEncoding();
				string preview = createPreviewWithCurrentEncoding();
				textBox1.Text = preview;
			}
			suppressChangeNotifications = true;
			// The finally block clears the flag even if a setter throws, so later user changes
			// still raise notifications.
			try
			{
				cbAutoDetectInputEncoding.Checked = configuration.AutoDetectImportEncoding;
				cbOutputSameAsInput.Checked = configuration.OutputEncodingSameAsInput;
				cobOutputEncoding.Enabled = !configuration.OutputEncodingSameAsInput;
				this.selectOutputEncoding();
				cobOutputBom.SelectedIndex = (int)configuration.WriteBom;
			}
			finally
			{
				suppressChangeNotifications = false;
			}
			ResetChanged();
		}
		
		public ListBox EncodingList
		{
			get
			{
				return this.listBox1;
			}
		}

		private void cbRightToLeft_CheckedChanged(object sender, EventArgs e)
		{
			OnChanged(sender, e);
		}
		
		private PlainTextFilterConfiguration configuration = new PlainTextFilterConfiguration();
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return this.configuration;
			}
			set
			{
				// The value is copied into the existing configuration object rather than replacing
				// it. Any type other than PlainTextFilterConfiguration makes the cast throw.
				this.configuration.CopyData((PlainTextFilterConfiguration)value);
				LoadOptionsFromConverter();
				ResetChanged();
			}
		}
				
		public override void DoExtraWorkAfterControlInitialization()
		{
			if (!configuration.EncodingIsSet)
			{
				// With no encoding set, UTF-8 becomes the default, and selecting its string in the
				// list runs the list handler, which rebuilds the preview.
				configuration.SetCurrentEncoding(Encoding.UTF8);
				listBox1.SelectedItem = configuration.CurrentEncodingString;
			}
			HandleCreateConfigControlFinished();
		}		
	}
}
