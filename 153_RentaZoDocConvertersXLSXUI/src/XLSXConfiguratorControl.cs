/*
 * A Windows Forms control that edits an XLSXConverterConfiguration in place. Each control's change
 * handler writes its value straight into the shared config object and raises OnChanged.
 * LoadDataFromConfiguration copies config values back into the controls, and UpdateControlStates
 * then enables or disables the dependent inputs from the config. Ranges can be typed in through
 * AddRangeManuallyForm or picked in a live Excel instance driven over COM. StartExcel opens that
 * instance and switches the thread culture to en-US; CloseExcel restores the culture and releases
 * the COM objects. InitializeLocalizedContent must run before LoadDataFromConfiguration, because
 * the linearization combo's Tag holds the enum list that maps combo indexes to directions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO; 
using RentaZo.DocConverters.XLSX;
using RentaZo.Common;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.DocConverterFramework.Sdk.UI;
using System.Threading;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Framework;

namespace RentaZo.DocConverters.XLSX.UI
{
	[ControlAttribute(typeof(XLSXConverterConfiguration))]
	public class XLSXConfiguratorControl : ConverterConfiguratorControlBase
	{
		#region ------------------------------------- private member fields -------------
		/// <summary>
		/// Shared configuration object; the Configuration setter copies into it instead of
		/// reassigning it, so the reference stays the same for the control's lifetime.
		/// </summary>
		XLSXConverterConfiguration config;
		/// <summary>
		/// Culture name saved by StartExcel only when the thread was not already en-US; CloseExcel
		/// restores it only when it is non-empty.
		/// </summary>
		string originalCulture;

		private System.Windows.Forms.ComboBox cbLinearization;
		private System.Windows.Forms.Label lbDirectionOfLinearization;
		private System.Windows.Forms.RadioButton rbDoImportRanges;
		private System.Windows.Forms.RadioButton rbDoNotImportRanges;
		/// <summary>
		/// Holds the Range objects of config.DefinedContentRanges in the same order, so a
		/// SelectedIndex here is also a valid index into that array.
		/// </summary>
		private System.Windows.Forms.ListBox listIncExclRanges;
		private LinkLabelEx lnkAddRange;
		private LinkLabelEx lnkEditRange;
		private LinkLabelEx lnkRemoveRange;
		private LinkLabelEx lnkRemoveAllRanges;
		private LinkLabelEx lnkSelectInExcel;
		public System.Windows.Forms.CheckBox chkIncludeHiddenSheets;
		public System.Windows.Forms.CheckBox chkIncludeSheetNames;
		public System.Windows.Forms.CheckBox chkIncludeFormulae;
		public System.Windows.Forms.RadioButton rbCustomComment;
		public System.Windows.Forms.RadioButton rbSimpleComment;
		public System.Windows.Forms.TextBox txtCommentRelCol;
		public System.Windows.Forms.CheckBox chkSkipHiddenCells;
		public System.Windows.Forms.CheckBox chkImportContextIDs;
		public System.Windows.Forms.CheckBox chkImportComments;
		public System.Windows.Forms.TextBox txtCommentRelRow;
		private System.Windows.Forms.Label lblCommentRelCol;
		private System.Windows.Forms.Label lblCommentRelRow;
		private LinkLabelEx lnkEditCustomComment;
		private LinkLabelEx lnkEditCustomContext;
		private System.Windows.Forms.Label lblContextRelRow;
		private System.Windows.Forms.Label lblContextRelCol;
		public System.Windows.Forms.TextBox txtContextRelRow;
		public System.Windows.Forms.RadioButton rbCustomContext;
		public System.Windows.Forms.RadioButton rbSimpleContext;
		public System.Windows.Forms.TextBox txtContextRelCol;
		public System.Windows.Forms.RadioButton rbContextSameAsComment;
		private GroupBox gbGeneral;
		private GroupBox gbExcludeInclude;
		private GroupBox gbCommentContext;
		private Panel pComments;
		private System.Windows.Forms.CheckBox cbImportCellComments;
		private System.Windows.Forms.TabControl tcOptions;
		private System.Windows.Forms.TabPage tpGeneral;
		private System.Windows.Forms.TabPage tpCommentContext;
		private System.Windows.Forms.CheckBox cbTryCorrectingReferences;
		private CheckBox cbImportLineBreakAsInlineTag;
		private CheckBox cbImportHeaderFooter;
		private CheckBox cbImportChartsAndTextboxes;
		private TabPage tpCompatibilityOptions;
		private GroupBox gbCompatibility;
		private RadioButton rbImportFallbackBranch;
		private RadioButton rbImportMostRecentAltCont;
		private RadioButton rbImportAllAltCont;
		private GroupBox gbFidelity;
		private CheckBox cbIgnoreLocalFormatting;
		private CheckBox cbImportAltTexts;

		private IContainer components = null;

		/// <summary>
		/// Sample workbook path; while it is null StartExcel refuses to run and shows a warning.
		/// </summary>
		private string filename;
		/// <summary>
		/// Workbook and application COM objects; they are non-null only between a successful
		/// StartExcel and the next CloseExcel.
		/// </summary>
		private Excel9.Interop.Workbook actWB;
		private Excel9.Interop.ApplicationClass sourceApp;
		
		/// <summary>
		/// Worksheet information read from the sample file and handed to the range dialogs; it
		/// stays null when no file exists or reading it failed.
		/// </summary>
		private WorksheetInformation wsi;

		/// <summary>
		/// Keeps the cell-coloring warning to at most one display per control instance.
		/// </summary>
		private bool worksheetIsProtectedAgainstColoringWarningShown = false;

		#endregion

		/// <summary>
		/// Keeps only the primary sample path; it does not reread worksheet information, so wsi is
		/// unchanged.
		/// </summary>
		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			this.filename = primarySample;
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return config;
			}
			// Copies the incoming values into the existing config and refreshes the controls.
			// Setting the controls fires their change handlers, which call OnChanged. ResetChanged
			// runs last so that loading does not count as a user edit.
			set
			{
				config.CopyData(value as XLSXConverterConfiguration);
				LoadDataFromConfiguration();
				ResetChanged();
			}
		}


		/// <summary>
		/// Sets the path only; worksheet information is read only by the two-argument constructor.
		/// </summary>
		public string FileName
		{
			set { this.filename = value; }
		}

		internal Excel9.Interop.Workbook ActWB
		{
			get { return actWB; }
		}

		/// <summary>
		/// The order matters. InitializeComponent creates the controls. InitializeLocalizedContent
		/// fills the combo and its Tag, which LoadDataFromConfiguration needs. The texts are then
		/// localized, and config is assigned before LoadDataFromConfiguration, whose control
		/// updates trigger handlers that write into config.
		/// </summary>
		public XLSXConfiguratorControl(XLSXConverterConfiguration config)
		{
			InitializeComponent();
			InitializeLocalizedContent();

			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
						
			this.config = config;

			this.CascadingChanged += new EventHandler(cascadeChanged);

			LoadDataFromConfiguration();
		}

		/// <summary>
		/// Shows the fidelity group and its checkbox only while IsCascadingConfig is true; both
		/// start hidden in InitializeComponent.
		/// </summary>
		void cascadeChanged(object sender, EventArgs e)
		{
			if(IsCascadingConfig)
			{
				cbIgnoreLocalFormatting.Visible = true;
				gbFidelity.Visible = true;
			}
			else
			{
				cbIgnoreLocalFormatting.Visible = false;
				gbFidelity.Visible = false;
			}
		}

		/// <summary>
		/// Chains to the main constructor, then reads worksheet information. Any failure is
		/// swallowed, leaving wsi null while the control remains usable.
		/// </summary>
		public XLSXConfiguratorControl(XLSXConverterConfiguration config, string filename) : this(config)
		{
			this.filename = filename;
			try
			{
				ReadFileInformations();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads only when the file exists; otherwise wsi keeps its current value.
		/// </summary>
		void ReadFileInformations()
		{
			if ((filename != null) && File.Exists(filename))
			{
				wsi = WorksheetInformation.GetInformations(filename);
			}
		}

		/// <summary>
		/// Returns true when a workbook is open and ready. A workbook that is already open is
		/// reused, and only a missing one causes Excel to be started and the file opened.
		/// </summary>
		internal bool StartExcel()
		{
			if (filename == null)
			{
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("XLSXConfigControl.NoSampleFile"),
					"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			try
			{
				if (actWB == null)
				{
					// Switches the thread to en-US before any Excel COM call and records the
					// previous culture so CloseExcel can put it back.
					if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "en-US")
					{
						originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
						System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");						
					}
					try
					{
						// If the Excel application cannot be created, CloseExcel still runs so
						// that the culture switch made just above is undone.
						this.sourceApp = new Excel9.Interop.ApplicationClass();
					}
					catch
					{
						MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("DocConverters.OfficeError"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						CloseExcel();
						return false;
					}

					// Opens the sample read-only; the third argument of Workbooks.Open is
					// ReadOnly, and the remaining optional parameters are passed as Missing.
					actWB = sourceApp.Workbooks.Open(filename, 
						Missing.Value, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
						Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
				}
				// Alerts and events are turned off on every call, including when an existing
				// workbook is reused.
				sourceApp.DisplayAlerts = false;
				sourceApp.EnableEvents = false;				
			}
			catch
			{
				// Any failure while opening closes whatever was started, restores the culture, and
				// reports that the file could not be opened.
				CloseExcel();
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("XLSXConfigControl.UnableToOpenFile"),
					"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each release step has its own try block, so a failing COM call on the workbook does not
		/// stop the application from being quit. The workbook is closed without saving and released
		/// before the application quits. Both references are set to null so the next StartExcel
		/// starts fresh.
		/// </summary>
		internal void CloseExcel()
		{
			try
			{
				if (!string.IsNullOrEmpty(originalCulture))
				{
					System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(originalCulture);
				}
				if (actWB != null)
				{
					try
					{
						actWB.Close(false, Missing.Value, Missing.Value);
						Marshal.ReleaseComObject(actWB);
						actWB = null;
					}
					catch (Exception)
					{
					}
				}
				if (sourceApp != null)
				{
					try
					{
						sourceApp.DisplayFormulaBar = true;
						sourceApp.Quit();
						Marshal.ReleaseComObject(sourceApp);
						sourceApp = null;
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only drops the workbook reference, and only in an interactive environment; it does
			// not call CloseExcel.
			if (disposing)
			{
				if(!AppDefines.RunningInNonInteractiveEnvironment)
				{
					this.actWB = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region ----------------------------------- Load controls ------------------------

		/// <summary>
		/// Pushes every config value into its control and finishes with UpdateControlStates. The
		/// linearization index is found by searching the Tag list; if no entry matches, the combo
		/// selection stays as it was.
		/// </summary>
		public void LoadDataFromConfiguration()
		{
			List<XLSXConverterConfiguration.LinearizationDirection> lst = cbLinearization.Tag as List<XLSXConverterConfiguration.LinearizationDirection>;
			for (int i = 0; i < lst.Count; i++)
			{
				if (lst[i] == config.LinDirection) 
				{
					this.cbLinearization.SelectedIndex = i;
					break;
				}
			}

			cbIgnoreLocalFormatting.Checked = config.IgnoreLocalFormattingInChain;

			chkIncludeSheetNames.Checked = config.ImportSheetLabels;
			cbTryCorrectingReferences.Checked = config.CorrectSheetNameReferences;
			cbImportHeaderFooter.Checked = config.ImportHeaderFooter;
			cbImportChartsAndTextboxes.Checked = config.ImportChartAndTextbox;
			cbImportAltTexts.Checked = config.ImportAltTexts;
			chkSkipHiddenCells.Checked = config.SkipHiddenCells;
			chkIncludeHiddenSheets.Checked = config.ImportHiddenWorksheets;
			chkIncludeFormulae.Checked = config.ImportFormulaCells;
			cbImportLineBreakAsInlineTag.Checked = config.ImportNewLineInline;

			// Both radio buttons derive from ImportManner, so a value other than these two leaves
			// both unchecked.
			rbDoImportRanges.Checked = config.ImportManner == XLSXConverterConfiguration.RangeImportManner.ImportSpecifiedRanges;
			rbDoNotImportRanges.Checked = config.ImportManner == XLSXConverterConfiguration.RangeImportManner.ExcludeSpecifiedRanges;
			
			chkImportComments.Checked = config.ImportComments;
			chkImportContextIDs.Checked = config.ImportContext;
			rbSimpleComment.Checked = config.CommentImportOption == XLSXConverterConfiguration.CommentImportOptions.RelativePositions;
			rbSimpleContext.Checked = config.ContextImportOption == XLSXConverterConfiguration.ContextImportOptions.RelativePositions;
			rbCustomComment.Checked = config.CommentImportOption == XLSXConverterConfiguration.CommentImportOptions.CustomRules;
			rbCustomContext.Checked = config.ContextImportOption == XLSXConverterConfiguration.ContextImportOptions.CustomRules;
			rbContextSameAsComment.Checked = config.ContextImportOption == XLSXConverterConfiguration.ContextImportOptions.UseCommentImportOptions;

			// The list is rebuilt from scratch so its indexes line up with
			// config.DefinedContentRanges, which lnkEditRange_LinkClicked relies on.
			listIncExclRanges.Items.Clear();
			foreach (Range r in config.DefinedContentRanges)
				listIncExclRanges.Items.Add(r);

			this.txtCommentRelCol.Text = config.DefaultCommentRangeRule.RelativeColumn;
			this.txtCommentRelRow.Text = config.DefaultCommentRangeRule.RelativeRow;
			this.txtContextRelCol.Text = config.DefaultContextRangeRule.RelativeColumn;
			this.txtContextRelRow.Text = config.DefaultContextRangeRule.RelativeRow;
			this.cbImportCellComments.Checked = config.ImportCellComments;

			// Every CompatibilityHandling value needs its own case and radio button; any value not
			// handled here throws, and LoadDataFromConfiguration stops before UpdateControlStates.
			switch (config.CompatibilityHandling)
			{
				case OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches:
					rbImportAllAltCont.Checked = true;
					break;
				case OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
					rbImportMostRecentAltCont.Checked = true;
					break;
				case OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
					rbImportFallbackBranch.Checked = true;
					break;
				default:
					throw new Exception("Unhandled CompatibilityHandling value.");
			}

			UpdateControlStates();
		}

		/// <summary>
		/// Reads config rather than the controls, so it must run after the config has been updated.
		/// For example, with ImportComments true and CustomRules selected, the offset boxes are
		/// disabled, both radio buttons are enabled, and the edit link is enabled.
		/// </summary>
		void UpdateControlStates()
		{
			this.txtCommentRelCol.Enabled = this.txtCommentRelRow.Enabled = config.ImportComments && config.CommentImportOption == XLSXConverterConfiguration.CommentImportOptions.RelativePositions;
			// The edit link first takes ImportComments here, and the next line then ANDs it with
			// the custom-rules condition.
			this.rbCustomComment.Enabled = this.rbSimpleComment.Enabled = this.lnkEditCustomComment.Enabled = config.ImportComments;
			this.lnkEditCustomComment.Enabled = this.lnkEditCustomComment.Enabled && config.CommentImportOption == XLSXConverterConfiguration.CommentImportOptions.CustomRules;

			this.txtContextRelCol.Enabled = this.txtContextRelRow.Enabled = config.ImportContext && config.ContextImportOption == XLSXConverterConfiguration.ContextImportOptions.RelativePositions;
			// Choosing UseCommentImportOptions disables both context offset boxes and the context
			// edit link, leaving only the three radio buttons enabled.
			this.rbSimpleContext.Enabled = this.rbCustomContext.Enabled = this.rbContextSameAsComment.Enabled = this.lnkEditCustomContext.Enabled = config.ImportContext;
			this.lnkEditCustomContext.Enabled = this.lnkEditCustomContext.Enabled && config.ContextImportOption == XLSXConverterConfiguration.ContextImportOptions.CustomRules;
		}

		#endregion

		/// <summary>
		/// Adds each combo item and its enum value in pairs, so combo index i maps to lind[i]
		/// across the four directions. Each display text is a resource looked up with the key
		/// prefix followed by the enum member name.
		/// </summary>
		void InitializeLocalizedContent()
		{
			this.cbLinearization.Items.Clear();
			List<XLSXConverterConfiguration.LinearizationDirection> lind = new List<XLSXConverterConfiguration.LinearizationDirection> ();
			
			cbLinearization.Items.Add(RentaZoResourceManager.Instance.GetString("XSLXConfigControl.LinDir." + XLSXConverterConfiguration.LinearizationDirection.LeftRightTopDown.ToString()));
			lind.Add(XLSXConverterConfiguration.LinearizationDirection.LeftRightTopDown);
			cbLinearization.Items.Add(RentaZoResourceManager.Instance.GetString("XSLXConfigControl.LinDir." + XLSXConverterConfiguration.LinearizationDirection.RightLeftTopDown.ToString()));
			lind.Add(XLSXConverterConfiguration.LinearizationDirection.RightLeftTopDown);
			cbLinearization.Items.Add(RentaZoResourceManager.Instance.GetString("XSLXConfigControl.LinDir." + XLSXConverterConfiguration.LinearizationDirection.TopDownLeftRight.ToString()));
			lind.Add(XLSXConverterConfiguration.LinearizationDirection.TopDownLeftRight);
			cbLinearization.Items.Add(RentaZoResourceManager.Instance.GetString("XSLXConfigControl.LinDir." + XLSXConverterConfiguration.LinearizationDirection.TopDownRightLeft.ToString()));
			lind.Add(XLSXConverterConfiguration.LinearizationDirection.TopDownRightLeft);

			this.cbLinearization.Tag = lind;
		}

		#region ----------------------- Form events ---------------------------------------

		/// <summary>
		/// Translates the selected combo index back to an enum through the Tag list built in
		/// InitializeLocalizedContent.
		/// </summary>
		private void cbLinearization_SelectedIndexChanged(object sender, EventArgs e)
		{
			List<XLSXConverterConfiguration.LinearizationDirection> lst = cbLinearization.Tag as List<XLSXConverterConfiguration.LinearizationDirection>;
			config.LinDirection = lst[cbLinearization.SelectedIndex];
			OnChanged(sender, e);
		}

		private void chkIncludeSheetNames_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportSheetLabels = chkIncludeSheetNames.Checked;
			OnChanged(sender, e);
			UpdateControlStates();
		}

		private void chkSkipHiddenCells_CheckedChanged(object sender, EventArgs e)
		{
			config.SkipHiddenCells = chkSkipHiddenCells.Checked;
			OnChanged(sender, e);
		}

		private void chkIncludeHiddenSheets_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportHiddenWorksheets = chkIncludeHiddenSheets.Checked;
			OnChanged(sender, e);
		}

		private void chkIncludeFormulae_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportFormulaCells = chkIncludeFormulae.Checked;
			OnChanged(sender, e);
		}

		/// <summary>
		/// Writes to config only for the button that became checked. OnChanged still fires for the
		/// one being unchecked, so switching modes raises it twice.
		/// </summary>
		private void rbDoNotImportRanges_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbDoNotImportRanges.Checked) 
			{
				config.ImportManner = XLSXConverterConfiguration.RangeImportManner.ExcludeSpecifiedRanges;
			}
			OnChanged(sender, e);
		}

		private void rbDoImportRanges_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbDoImportRanges.Checked) 
			{
				config.ImportManner = XLSXConverterConfiguration.RangeImportManner.ImportSpecifiedRanges;				
			}
			OnChanged(sender, e);
		}

		private void chkImportComments_CheckedChanged(object sender, System.EventArgs e)
		{
			config.ImportComments = chkImportComments.Checked;
			UpdateControlStates();
			OnChanged(sender, e);
		}

		private void chkImportContextIDs_CheckedChanged(object sender, System.EventArgs e)
		{
			config.ImportContext = chkImportContextIDs.Checked;
			UpdateControlStates();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Both the config write and OnChanged happen only for the button that became checked, so a
		/// switch between comment options produces one update.
		/// </summary>
		private void rbSimpleComment_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbSimpleComment.Checked)
			{
				config.CommentImportOption = XLSXConverterConfiguration.CommentImportOptions.RelativePositions;
				UpdateControlStates();
				OnChanged(sender, e);
			}
		}

		private void rbCustomComment_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbCustomComment.Checked)
			{
				config.CommentImportOption = XLSXConverterConfiguration.CommentImportOptions.CustomRules;
				UpdateControlStates();
				OnChanged(sender, e);
			}
		}

		private void rbSimpleContext_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbSimpleContext.Checked)
			{
				config.ContextImportOption = XLSXConverterConfiguration.ContextImportOptions.RelativePositions;
				UpdateControlStates();
				OnChanged(sender, e);
			}
		}

		private void rbContextSameAsComment_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbContextSameAsComment.Checked)
			{
				config.ContextImportOption = XLSXConverterConfiguration.ContextImportOptions.UseCommentImportOptions;
				UpdateControlStates();
				OnChanged(sender, e);
			}
		}

		private void rbCustomContext_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbCustomContext.Checked)
			{
				config.ContextImportOption = XLSXConverterConfiguration.ContextImportOptions.CustomRules;
				UpdateControlStates();
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Returns early on an empty list so that clearing nothing raises no change.
		/// </summary>
		private void lnkRemoveAllRanges_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (config.DefinedContentRanges.Length == 0)
				return;
			config.ClearDefinedContentRanges();

			LoadDataFromConfiguration();
			OnChanged(sender, e);
		}

		private void lnkRemoveRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (listIncExclRanges.SelectedIndex < 0)
				return;

			// Removes by object identity, using the Range instance that LoadDataFromConfiguration
			// placed in the list.
			config.RemoveDefinedContentRange(listIncExclRanges.SelectedItem as Range);

			LoadDataFromConfiguration();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Reloads and raises OnChanged only when AddDefinedContentRange reports that the range was
		/// added.
		/// </summary>
		private void lnkAddRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (AddRangeManuallyForm arf = new AddRangeManuallyForm(String.Empty, this.wsi))
			{
				if (arf.ShowDialog() == DialogResult.OK)
				{
					if (config.AddDefinedContentRange(arf.DefinedRange))
					{
						LoadDataFromConfiguration();
						OnChanged(sender, e);
					}
				}
			}
		}

		private void lnkEditRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (listIncExclRanges.SelectedIndex < 0)
				return;

			// Prefills the dialog with the selected range's text. The same index serves the list
			// and the config array because the list mirrors that array's order.
			using (AddRangeManuallyForm arf = new AddRangeManuallyForm(config.DefinedContentRanges[listIncExclRanges.SelectedIndex].ToString(), this.wsi))
			{
				if (arf.ShowDialog() == DialogResult.OK)
				{
					config.ChangeDefinedContentRange(listIncExclRanges.SelectedIndex, arf.DefinedRange);
					LoadDataFromConfiguration();
					OnChanged(sender, e);
				}
			}
		}

		/// <summary>
		/// Puts the label's right edge against the text box's left edge. For example, a text box at
		/// X=476 and a label 32 wide give X=444.
		/// </summary>
		private void PositionToLeft(System.Windows.Forms.Label lbl, System.Windows.Forms.TextBox txt)
		{
			lbl.Location = 
				new Point(txt.Location.X - lbl.Width, lbl.Location.Y);
		}

		#endregion

		/// <summary>
		/// Starts Excel, closes any Excel selection form that is already open, shows Excel, and
		/// opens a new selection form modally while the hosting form is hidden. The form's two
		/// callbacks add ranges straight into config. Excel is closed when the dialog ends, and the
		/// control is then reloaded. The Parent walk assumes the control sits inside a Form.
		/// </summary>
		private void lnkSelectInExcel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (!StartExcel())
				return;

			if (AddRangeThroughExcelForm.activeInstance != null)
			{
				AddRangeThroughExcelForm.activeInstance.Close();
			}

			this.actWB.Application.Visible = true;
			using (AddRangeThroughExcelForm f = new AddRangeThroughExcelForm())
			{
				f.ConfirmSelectedRanges += new SimpleEventHandler(AddSelectedRangesFromExcel);
				f.ConfirmSheetSelected += new SimpleEventHandler(AddCurrentSheetFromExcel);
				Control par = this.Parent;
				while (! (par is Form))
					par = par.Parent;
				((Form)par).Visible = false;
				f.ShowDialog();

				CloseExcel();

				((Form)par).Visible = true;
			}
			this.LoadDataFromConfiguration();
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Adds the active sheet's UsedRange. If reading the sheet fails, it returns without adding
		/// anything.
		/// </summary>
		void AddCurrentSheetFromExcel()
		{
			Excel9.Interop.Worksheet act = null;
			Excel9.Interop.Range sel = null;

            try
			{
				act = (Excel9.Interop.Worksheet)actWB.ActiveSheet;
				sel = act.UsedRange;
			}
			catch
			{
				return;
			}

			this.AddSelection(sel, act.Name);

			this.actWB.Application.Visible = true;
		}

		/// <summary>
		/// Adds the current Excel selection. If the selection cannot be cast to a Range, the catch
		/// returns and nothing is added.
		/// </summary>
		void AddSelectedRangesFromExcel()
		{
			Excel9.Interop.Worksheet act = null;
			Excel9.Interop.Range sel = null;

            try
			{
				act = (Excel9.Interop.Worksheet)actWB.ActiveSheet;
                sel = (Excel9.Interop.Range)actWB.Application.Selection;

			}
			catch
			{
				return;
			}

			this.AddSelection(sel, act.Name);

			this.actWB.Application.Visible = true;
		}

		/// <summary>
		/// The flag can only go from false to true; assigning false is ignored.
		/// </summary>
		internal bool WorksheetIsProtectedAgainstColoringWarningShown
		{
			get { return worksheetIsProtectedAgainstColoringWarningShown; }
			set 
			{ 
				if (!value) return;
				this.worksheetIsProtectedAgainstColoringWarningShown = true; 
			}
		}

		/// <summary>
		/// Colors the selection first, then adds one configured range per area, because a
		/// multi-area selection has several areas, indexed from 1 as COM requires. Finally it
		/// selects the top-left cell of the last range added.
		/// </summary>
		void AddSelection(Excel9.Interop.Range sel, string sheetname)
		{
			// Boxed true is passed for the row-absolute and column-absolute arguments of
			// get_Address; the resulting $ signs are removed when the range text is built.
			object tru = true;
			int colorIndex = 37;
			if (colorIndex > 0)
			{
				// If coloring fails, for example on a protected sheet, the user is warned once,
				// but the ranges below are still added.
				try
				{
					sel.Interior.ColorIndex = colorIndex;
					sel.Interior.Pattern = Excel9.Interop.Constants.xlSolid;
					sel.Interior.PatternColorIndex = Excel9.Interop.Constants.xlPatternAutomatic;
				}
				catch
				{
					if (!worksheetIsProtectedAgainstColoringWarningShown)
					{
						string msg = RentaZoResourceManager.Instance.GetString("ExcelImport.CellColoringProtection");
						MessageBox.Show(this.ParentForm, msg,
							AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						worksheetIsProtectedAgainstColoringWarningShown = true;
					}
				}
			}
			
			Range lastRange = null;
			for (int j = 1; j <= sel.Areas.Count; ++j)
			{
				// Builds text in the form sheet!address with the dollar signs removed; for
				// example, sheet Data with area $A$1:$C$4 becomes Data!A1:C4.
				lastRange = new Range(sheetname + "!" + sel.Areas[j].get_Address(tru, tru, Excel9.Interop.XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Replace("$", ""));

				config.AddDefinedContentRange(lastRange);
			}

			// Joins the last range's left column and top row into a single-cell address for the
			// select call below.
			string lastcc = lastRange.LeftColumn + lastRange.TopRow;
			this.actWB.Application.get_Range(lastcc, lastcc).Select(); // to jump back
		}

		#region comment and context editing
		/// <summary>
		/// Passes the comment rule collection and wsi to the dialog. OnChanged is raised whatever
		/// the dialog result was.
		/// </summary>
		private void lnkEditCustomComment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            using (AdvancedRangeForm advancedRangeForm = new AdvancedRangeForm(config.CommentRangeRules, this, this.wsi))
			{
				advancedRangeForm.ShowDialog();
			}
			this.OnChanged(sender, e);
		}

		private void lnkEditCustomContext_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (AdvancedRangeForm advancedRangeForm = new AdvancedRangeForm(config.ContextRangeRules, this, this.wsi))
			{
				advancedRangeForm.ShowDialog();
			}			
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Serves both as the Validating handler of the four offset boxes and as a check called
		/// from their TextChanged handlers. Setting Cancel in Validating keeps focus in the box.
		/// Non-integer text turns the background light red; valid text restores the window color.
		/// </summary>
		void OffsetValidating(object sender, CancelEventArgs e)
		{
			if (!IsInteger((sender as TextBox).Text))
			{
				e.Cancel = true;
				(sender as TextBox).BackColor = ControlPaint.Light(Color.Red);
			}
			else
			{
				(sender as TextBox).BackColor = SystemColors.Window;
			}
		}

		/// <summary>
		/// Runs the validator with a fresh CancelEventArgs and stores the text only when it parses.
		/// For example, typing "-" leaves the last valid value, such as "-1", in config. The value
		/// is stored as the text, not as a parsed number.
		/// </summary>
		private void txtCommentRelCol_TextChanged(object sender, EventArgs e)
		{
			System.ComponentModel.CancelEventArgs evt = new System.ComponentModel.CancelEventArgs(false);
			OffsetValidating(sender, evt);
			if (!evt.Cancel)
			{
				config.DefaultCommentRangeRule.RelativeColumn = (sender as TextBox).Text;
				OnChanged(sender, e);
			}
		}

		private void txtCommentRelRow_TextChanged(object sender, EventArgs e)
		{
			System.ComponentModel.CancelEventArgs evt = new System.ComponentModel.CancelEventArgs(false);
			OffsetValidating(sender, evt);
			if (!evt.Cancel)
			{
				config.DefaultCommentRangeRule.RelativeRow = (sender as TextBox).Text;
				OnChanged(sender, e);
			}
		}

		private void txtContextRelCol_TextChanged(object sender, EventArgs e)
		{
			System.ComponentModel.CancelEventArgs evt = new System.ComponentModel.CancelEventArgs(false);
			OffsetValidating(sender, evt);
			if (!evt.Cancel)
			{
				config.DefaultContextRangeRule.RelativeColumn = (sender as TextBox).Text;
				OnChanged(sender, e);
			}
		}

		private void txtContextRelRow_TextChanged(object sender, EventArgs e)
		{
			System.ComponentModel.CancelEventArgs evt = new System.ComponentModel.CancelEventArgs(false);
			OffsetValidating(sender, evt);
			if (!evt.Cancel)
			{
				config.DefaultContextRangeRule.RelativeRow = (sender as TextBox).Text;
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Uses int.TryParse under the current culture, so "+2" and " 3 " pass, while "1.5", an
		/// empty string, and values beyond the Int32 range fail.
		/// </summary>
		bool IsInteger(string text)
		{
			int value = 0;
			return int.TryParse(text, out value);
		}
		#endregion

		private void cbImportCellComments_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportCellComments = cbImportCellComments.Checked;
			OnChanged(sender, e);
		}

		private void cbTryCorrectingReferences_CheckedChanged(object sender, EventArgs e)
		{
			config.CorrectSheetNameReferences = cbTryCorrectingReferences.Checked;
			OnChanged(sender, e);
		}

		private void cbImportLineBreakAsInlineTag_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportNewLineInline = cbImportLineBreakAsInlineTag.Checked;
			OnChanged(sender, e);
		}

		private void cbImportHeaderFooter_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportHeaderFooter = cbImportHeaderFooter.Checked;
			OnChanged(sender, e);
		}

		private void cbImportChartsAndTextboxes_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportChartAndTextbox = cbImportChartsAndTextboxes.Checked;
			OnChanged(sender, e);
		}

        #region Compatibility handling
		/// <summary>
		/// The compatibility radio buttons follow the same pattern: only the checked button writes
		/// to config, but each one raises OnChanged.
		/// </summary>
		private void rbImportAllAltCont_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportAllAltCont.Checked)
			{
				config.CompatibilityHandling = OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
			}

			this.OnChanged(sender, e);
		}

		private void rbImportMostRecentAltCont_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportMostRecentAltCont.Checked)
			{
				config.CompatibilityHandling = OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
			}

			this.OnChanged(sender, e);
		}

		private void rbImportFallbackBranch_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportFallbackBranch.Checked)
			{
				config.CompatibilityHandling = OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
			}

			this.OnChanged(sender, e);
		}
#endregion

		/// <summary>
		/// Editable only while the fidelity group is visible, which depends on cascadeChanged.
		/// </summary>
		private void cbIgnoreLocalFormatting_CheckedChanged(object sender, EventArgs e)
		{
			config.IgnoreLocalFormattingInChain = cbIgnoreLocalFormatting.Checked;
			this.OnChanged(sender, e);
		}

		private void cbImportAltTexts_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportAltTexts = cbImportAltTexts.Checked;
			this.OnChanged(sender, e);
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds the three-tab layout. The default Checked values are set before their
		/// CheckedChanged handlers are attached, so no handler runs before config is assigned. The
		/// offset boxes start disabled until UpdateControlStates runs, and the fidelity group
		/// starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbLinearization = new System.Windows.Forms.ComboBox();
			this.lbDirectionOfLinearization = new System.Windows.Forms.Label();
			this.lnkAddRange = new LinkLabelEx();
			this.lnkEditRange = new LinkLabelEx();
			this.lnkRemoveRange = new LinkLabelEx();
			this.lnkRemoveAllRanges = new LinkLabelEx();
			this.lnkSelectInExcel = new LinkLabelEx();
			this.listIncExclRanges = new System.Windows.Forms.ListBox();
			this.rbDoImportRanges = new System.Windows.Forms.RadioButton();
			this.rbDoNotImportRanges = new System.Windows.Forms.RadioButton();
			this.chkIncludeHiddenSheets = new System.Windows.Forms.CheckBox();
			this.chkIncludeSheetNames = new System.Windows.Forms.CheckBox();
			this.chkIncludeFormulae = new System.Windows.Forms.CheckBox();
			this.rbCustomComment = new System.Windows.Forms.RadioButton();
			this.rbSimpleComment = new System.Windows.Forms.RadioButton();
			this.txtCommentRelCol = new System.Windows.Forms.TextBox();
			this.chkSkipHiddenCells = new System.Windows.Forms.CheckBox();
			this.chkImportContextIDs = new System.Windows.Forms.CheckBox();
			this.chkImportComments = new System.Windows.Forms.CheckBox();
			this.txtCommentRelRow = new System.Windows.Forms.TextBox();
			this.lblCommentRelCol = new System.Windows.Forms.Label();
			this.lblCommentRelRow = new System.Windows.Forms.Label();
			this.lnkEditCustomComment = new LinkLabelEx();
			this.lnkEditCustomContext = new LinkLabelEx();
			this.lblContextRelRow = new System.Windows.Forms.Label();
			this.lblContextRelCol = new System.Windows.Forms.Label();
			this.txtContextRelRow = new System.Windows.Forms.TextBox();
			this.rbCustomContext = new System.Windows.Forms.RadioButton();
			this.rbSimpleContext = new System.Windows.Forms.RadioButton();
			this.txtContextRelCol = new System.Windows.Forms.TextBox();
			this.rbContextSameAsComment = new System.Windows.Forms.RadioButton();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.cbImportChartsAndTextboxes = new System.Windows.Forms.CheckBox();
			this.cbImportHeaderFooter = new System.Windows.Forms.CheckBox();
			this.cbImportLineBreakAsInlineTag = new System.Windows.Forms.CheckBox();
			this.cbTryCorrectingReferences = new System.Windows.Forms.CheckBox();
			this.gbExcludeInclude = new System.Windows.Forms.GroupBox();
			this.gbCommentContext = new System.Windows.Forms.GroupBox();
			this.cbImportCellComments = new System.Windows.Forms.CheckBox();
			this.pComments = new System.Windows.Forms.Panel();
			this.tcOptions = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.gbFidelity = new System.Windows.Forms.GroupBox();
			this.cbIgnoreLocalFormatting = new System.Windows.Forms.CheckBox();
			this.tpCommentContext = new System.Windows.Forms.TabPage();
			this.tpCompatibilityOptions = new System.Windows.Forms.TabPage();
			this.gbCompatibility = new System.Windows.Forms.GroupBox();
			this.rbImportFallbackBranch = new System.Windows.Forms.RadioButton();
			this.rbImportMostRecentAltCont = new System.Windows.Forms.RadioButton();
			this.rbImportAllAltCont = new System.Windows.Forms.RadioButton();
			this.cbImportAltTexts = new System.Windows.Forms.CheckBox();
			this.gbGeneral.SuspendLayout();
			this.gbExcludeInclude.SuspendLayout();
			this.gbCommentContext.SuspendLayout();
			this.pComments.SuspendLayout();
			this.tcOptions.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.gbFidelity.SuspendLayout();
			this.tpCommentContext.SuspendLayout();
			this.tpCompatibilityOptions.SuspendLayout();
			this.gbCompatibility.SuspendLayout();
			this.SuspendLayout();

			this.cbLinearization.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbLinearization.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbLinearization.FormattingEnabled = true;
			this.cbLinearization.Location = new Point(240, 20);
			this.cbLinearization.Margin = new Padding(4, 4, 4, 4);
			this.cbLinearization.Name = "cbLinearization";
			this.cbLinearization.Size = new Size(389, 24);
			this.cbLinearization.TabIndex = 1;
			this.cbLinearization.SelectedIndexChanged += new EventHandler(this.cbLinearization_SelectedIndexChanged);

			this.lbDirectionOfLinearization.Location = new Point(5, 25);
			this.lbDirectionOfLinearization.Margin = new Padding(4, 0, 4, 0);
			this.lbDirectionOfLinearization.Name = "lbDirectionOfLinearization";
			this.lbDirectionOfLinearization.Size = new Size(235, 25);
			this.lbDirectionOfLinearization.TabIndex = 0;
			this.lbDirectionOfLinearization.Text = "Direction of &linearization";

			this.lnkAddRange.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkAddRange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lnkAddRange.Font = new Font("Verdana", 8.25F);
			this.lnkAddRange.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkAddRange.LinkArea = new LinkArea(0, 13);
			this.lnkAddRange.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkAddRange.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkAddRange.Location = new Point(341, 98);
			this.lnkAddRange.Margin = new Padding(4, 0, 4, 0);
			this.lnkAddRange.Name = "lnkAddRange";
			this.lnkAddRange.Size = new Size(295, 22);
			this.lnkAddRange.TabIndex = 4;
			this.lnkAddRange.TabStop = true;
			this.lnkAddRange.Text = "• &Add range";
			this.lnkAddRange.UseCompatibleTextRendering = true;
			this.lnkAddRange.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkAddRange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkAddRange_LinkClicked);

			this.lnkEditRange.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditRange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lnkEditRange.Font = new Font("Verdana", 8.25F);
			this.lnkEditRange.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkEditRange.LinkArea = new LinkArea(0, 8);
			this.lnkEditRange.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkEditRange.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditRange.Location = new Point(341, 123);
			this.lnkEditRange.Margin = new Padding(4, 0, 4, 0);
			this.lnkEditRange.Name = "lnkEditRange";
			this.lnkEditRange.Size = new Size(295, 22);
			this.lnkEditRange.TabIndex = 5;
			this.lnkEditRange.TabStop = true;
			this.lnkEditRange.Text = "• &Edit";
			this.lnkEditRange.UseCompatibleTextRendering = true;
			this.lnkEditRange.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditRange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkEditRange_LinkClicked);

			this.lnkRemoveRange.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveRange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lnkRemoveRange.Font = new Font("Verdana", 8.25F);
			this.lnkRemoveRange.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveRange.LinkArea = new LinkArea(0, 10);
			this.lnkRemoveRange.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkRemoveRange.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveRange.Location = new Point(341, 148);
			this.lnkRemoveRange.Margin = new Padding(4, 0, 4, 0);
			this.lnkRemoveRange.Name = "lnkRemoveRange";
			this.lnkRemoveRange.Size = new Size(295, 22);
			this.lnkRemoveRange.TabIndex = 6;
			this.lnkRemoveRange.TabStop = true;
			this.lnkRemoveRange.Text = "• &Remove";
			this.lnkRemoveRange.UseCompatibleTextRendering = true;
			this.lnkRemoveRange.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveRange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRemoveRange_LinkClicked);

			this.lnkRemoveAllRanges.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveAllRanges.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lnkRemoveAllRanges.Font = new Font("Verdana", 8.25F);
			this.lnkRemoveAllRanges.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveAllRanges.LinkArea = new LinkArea(0, 14);
			this.lnkRemoveAllRanges.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkRemoveAllRanges.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveAllRanges.Location = new Point(341, 172);
			this.lnkRemoveAllRanges.Margin = new Padding(4, 0, 4, 0);
			this.lnkRemoveAllRanges.Name = "lnkRemoveAllRanges";
			this.lnkRemoveAllRanges.Size = new Size(295, 22);
			this.lnkRemoveAllRanges.TabIndex = 7;
			this.lnkRemoveAllRanges.TabStop = true;
			this.lnkRemoveAllRanges.Text = "• Remove a&ll";
			this.lnkRemoveAllRanges.UseCompatibleTextRendering = true;
			this.lnkRemoveAllRanges.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkRemoveAllRanges.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRemoveAllRanges_LinkClicked);

			this.lnkSelectInExcel.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkSelectInExcel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lnkSelectInExcel.Font = new Font("Verdana", 8.25F);
			this.lnkSelectInExcel.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkSelectInExcel.LinkArea = new LinkArea(0, 26);
			this.lnkSelectInExcel.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkSelectInExcel.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkSelectInExcel.Location = new Point(341, 74);
			this.lnkSelectInExcel.Margin = new Padding(4, 0, 4, 0);
			this.lnkSelectInExcel.Name = "lnkSelectInExcel";
			this.lnkSelectInExcel.Size = new Size(295, 22);
			this.lnkSelectInExcel.TabIndex = 3;
			this.lnkSelectInExcel.TabStop = true;
			this.lnkSelectInExcel.Text = "• &Select ranges in Excel";
			this.lnkSelectInExcel.UseCompatibleTextRendering = true;
			this.lnkSelectInExcel.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkSelectInExcel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkSelectInExcel_LinkClicked);

			this.listIncExclRanges.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listIncExclRanges.FormattingEnabled = true;
			this.listIncExclRanges.IntegralHeight = false;
			this.listIncExclRanges.ItemHeight = 16;
			this.listIncExclRanges.Location = new Point(11, 74);
			this.listIncExclRanges.Margin = new Padding(4, 4, 4, 4);
			this.listIncExclRanges.Name = "listIncExclRanges";
			this.listIncExclRanges.Size = new Size(324, 122);
			this.listIncExclRanges.TabIndex = 2;

			this.rbDoImportRanges.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbDoImportRanges.Location = new Point(11, 49);
			this.rbDoImportRanges.Margin = new Padding(4, 4, 4, 4);
			this.rbDoImportRanges.Name = "rbDoImportRanges";
			this.rbDoImportRanges.Size = new Size(625, 25);
			this.rbDoImportRanges.TabIndex = 1;
			this.rbDoImportRanges.TabStop = true;
			this.rbDoImportRanges.Text = "Import onl&y these ranges";
			this.rbDoImportRanges.UseVisualStyleBackColor = true;
			this.rbDoImportRanges.CheckedChanged += new EventHandler(this.rbDoImportRanges_CheckedChanged);

			this.rbDoNotImportRanges.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbDoNotImportRanges.Location = new Point(11, 25);
			this.rbDoNotImportRanges.Margin = new Padding(4, 4, 4, 4);
			this.rbDoNotImportRanges.Name = "rbDoNotImportRanges";
			this.rbDoNotImportRanges.Size = new Size(625, 25);
			this.rbDoNotImportRanges.TabIndex = 0;
			this.rbDoNotImportRanges.TabStop = true;
			this.rbDoNotImportRanges.Text = "Do &not import these ranges";
			this.rbDoNotImportRanges.UseVisualStyleBackColor = true;
			this.rbDoNotImportRanges.CheckedChanged += new EventHandler(this.rbDoNotImportRanges_CheckedChanged);

			this.chkIncludeHiddenSheets.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.chkIncludeHiddenSheets.Location = new Point(11, 230);
			this.chkIncludeHiddenSheets.Margin = new Padding(4, 4, 4, 4);
			this.chkIncludeHiddenSheets.Name = "chkIncludeHiddenSheets";
			this.chkIncludeHiddenSheets.Size = new Size(620, 25);
			this.chkIncludeHiddenSheets.TabIndex = 7;
			this.chkIncludeHiddenSheets.Text = "Include hidden &worksheets";
			this.chkIncludeHiddenSheets.CheckedChanged += new EventHandler(this.chkIncludeHiddenSheets_CheckedChanged);

			this.chkIncludeSheetNames.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.chkIncludeSheetNames.Checked = true;
			this.chkIncludeSheetNames.CheckState = CheckState.Checked;
			this.chkIncludeSheetNames.Location = new Point(11, 54);
			this.chkIncludeSheetNames.Margin = new Padding(4, 4, 4, 4);
			this.chkIncludeSheetNames.Name = "chkIncludeSheetNames";
			this.chkIncludeSheetNames.Size = new Size(620, 25);
			this.chkIncludeSheetNames.TabIndex = 2;
			this.chkIncludeSheetNames.Text = "I&mport sheet labels at the beginning of document";
			this.chkIncludeSheetNames.CheckedChanged += new EventHandler(this.chkIncludeSheetNames_CheckedChanged);

			this.chkIncludeFormulae.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.chkIncludeFormulae.Location = new Point(11, 259);
			this.chkIncludeFormulae.Margin = new Padding(4, 4, 4, 4);
			this.chkIncludeFormulae.Name = "chkIncludeFormulae";
			this.chkIncludeFormulae.Size = new Size(620, 25);
			this.chkIncludeFormulae.TabIndex = 8;
			this.chkIncludeFormulae.Text = "Include cells containing &formulas";
			this.chkIncludeFormulae.CheckedChanged += new EventHandler(this.chkIncludeFormulae_CheckedChanged);

			this.rbCustomComment.Location = new Point(4, 30);
			this.rbCustomComment.Margin = new Padding(4, 4, 4, 4);
			this.rbCustomComment.Name = "rbCustomComment";
			this.rbCustomComment.Size = new Size(225, 25);
			this.rbCustomComment.TabIndex = 1;
			this.rbCustomComment.Text = "Cu&stom rules";
			this.rbCustomComment.CheckedChanged += new EventHandler(this.rbCustomComment_CheckedChanged);

			this.rbSimpleComment.Location = new Point(4, 4);
			this.rbSimpleComment.Margin = new Padding(4, 4, 4, 4);
			this.rbSimpleComment.Name = "rbSimpleComment";
			this.rbSimpleComment.Size = new Size(397, 25);
			this.rbSimpleComment.TabIndex = 0;
			this.rbSimpleComment.Text = "&Relative position (C: column, R: row)";
			this.rbSimpleComment.CheckedChanged += new EventHandler(this.rbSimpleComment_CheckedChanged);

			this.txtCommentRelCol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.txtCommentRelCol.Enabled = false;
			this.txtCommentRelCol.Location = new Point(476, 54);
			this.txtCommentRelCol.Margin = new Padding(4, 4, 4, 4);
			this.txtCommentRelCol.Name = "txtCommentRelCol";
			this.txtCommentRelCol.Size = new Size(57, 22);
			this.txtCommentRelCol.TabIndex = 3;
			this.txtCommentRelCol.Text = "-1";
			this.txtCommentRelCol.TextChanged += new EventHandler(this.txtCommentRelCol_TextChanged);
			this.txtCommentRelCol.Validating += new CancelEventHandler(this.OffsetValidating);

			this.chkSkipHiddenCells.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.chkSkipHiddenCells.Location = new Point(11, 200);
			this.chkSkipHiddenCells.Margin = new Padding(4, 4, 4, 4);
			this.chkSkipHiddenCells.Name = "chkSkipHiddenCells";
			this.chkSkipHiddenCells.Size = new Size(620, 25);
			this.chkSkipHiddenCells.TabIndex = 6;
			this.chkSkipHiddenCells.Text = "Skip &hidden rows and columns";
			this.chkSkipHiddenCells.CheckedChanged += new EventHandler(this.chkSkipHiddenCells_CheckedChanged);

			this.chkImportContextIDs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.chkImportContextIDs.Location = new Point(11, 123);
			this.chkImportContextIDs.Margin = new Padding(4, 4, 4, 4);
			this.chkImportContextIDs.Name = "chkImportContextIDs";
			this.chkImportContextIDs.Size = new Size(625, 25);
			this.chkImportContextIDs.TabIndex = 6;
			this.chkImportContextIDs.Text = "Import conte&xt IDs";
			this.chkImportContextIDs.CheckedChanged += new EventHandler(this.chkImportContextIDs_CheckedChanged);

			this.chkImportComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.chkImportComments.Location = new Point(11, 25);
			this.chkImportComments.Margin = new Padding(4, 4, 4, 4);
			this.chkImportComments.Name = "chkImportComments";
			this.chkImportComments.Size = new Size(625, 25);
			this.chkImportComments.TabIndex = 0;
			this.chkImportComments.Text = "Import comm&ents";
			this.chkImportComments.CheckedChanged += new EventHandler(this.chkImportComments_CheckedChanged);

			this.txtCommentRelRow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.txtCommentRelRow.Enabled = false;
			this.txtCommentRelRow.Location = new Point(572, 54);
			this.txtCommentRelRow.Margin = new Padding(4, 4, 4, 4);
			this.txtCommentRelRow.Name = "txtCommentRelRow";
			this.txtCommentRelRow.Size = new Size(57, 22);
			this.txtCommentRelRow.TabIndex = 5;
			this.txtCommentRelRow.Text = "0";
			this.txtCommentRelRow.TextChanged += new EventHandler(this.txtCommentRelRow_TextChanged);
			this.txtCommentRelRow.Validating += new CancelEventHandler(this.OffsetValidating);

			this.lblCommentRelCol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblCommentRelCol.Location = new Point(444, 54);
			this.lblCommentRelCol.Margin = new Padding(4, 0, 4, 0);
			this.lblCommentRelCol.Name = "lblCommentRelCol";
			this.lblCommentRelCol.Size = new Size(32, 25);
			this.lblCommentRelCol.TabIndex = 2;
			this.lblCommentRelCol.Text = "C:";
			this.lblCommentRelCol.TextAlign = ContentAlignment.MiddleRight;

			this.lblCommentRelRow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblCommentRelRow.Location = new Point(540, 54);
			this.lblCommentRelRow.Margin = new Padding(4, 0, 4, 0);
			this.lblCommentRelRow.Name = "lblCommentRelRow";
			this.lblCommentRelRow.Size = new Size(35, 25);
			this.lblCommentRelRow.TabIndex = 4;
			this.lblCommentRelRow.Text = "R:";
			this.lblCommentRelRow.TextAlign = ContentAlignment.MiddleRight;

			this.lnkEditCustomComment.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomComment.Font = new Font("Verdana", 8.25F);
			this.lnkEditCustomComment.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomComment.LinkArea = new LinkArea(0, 9);
			this.lnkEditCustomComment.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkEditCustomComment.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomComment.Location = new Point(237, 30);
			this.lnkEditCustomComment.Margin = new Padding(4, 0, 4, 0);
			this.lnkEditCustomComment.Name = "lnkEditCustomComment";
			this.lnkEditCustomComment.Size = new Size(161, 25);
			this.lnkEditCustomComment.TabIndex = 2;
			this.lnkEditCustomComment.TabStop = true;
			this.lnkEditCustomComment.Text = "E&dit...";
			this.lnkEditCustomComment.TextAlign = ContentAlignment.MiddleLeft;
			this.lnkEditCustomComment.UseCompatibleTextRendering = true;
			this.lnkEditCustomComment.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomComment.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkEditCustomComment_LinkClicked);

			this.lnkEditCustomContext.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomContext.Font = new Font("Verdana", 8.25F);
			this.lnkEditCustomContext.ForeColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomContext.LinkArea = new LinkArea(0, 9);
			this.lnkEditCustomContext.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkEditCustomContext.LinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomContext.Location = new Point(272, 202);
			this.lnkEditCustomContext.Margin = new Padding(4, 0, 4, 0);
			this.lnkEditCustomContext.Name = "lnkEditCustomContext";
			this.lnkEditCustomContext.Size = new Size(171, 25);
			this.lnkEditCustomContext.TabIndex = 14;
			this.lnkEditCustomContext.TabStop = true;
			this.lnkEditCustomContext.Text = "Edi&t...";
			this.lnkEditCustomContext.TextAlign = ContentAlignment.MiddleLeft;
			this.lnkEditCustomContext.UseCompatibleTextRendering = true;
			this.lnkEditCustomContext.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.lnkEditCustomContext.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkEditCustomContext_LinkClicked);

			this.lblContextRelRow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblContextRelRow.Location = new Point(540, 153);
			this.lblContextRelRow.Margin = new Padding(4, 0, 4, 0);
			this.lblContextRelRow.Name = "lblContextRelRow";
			this.lblContextRelRow.Size = new Size(32, 25);
			this.lblContextRelRow.TabIndex = 10;
			this.lblContextRelRow.Text = "R:";
			this.lblContextRelRow.TextAlign = ContentAlignment.MiddleRight;

			this.lblContextRelCol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblContextRelCol.Location = new Point(444, 153);
			this.lblContextRelCol.Margin = new Padding(4, 0, 4, 0);
			this.lblContextRelCol.Name = "lblContextRelCol";
			this.lblContextRelCol.Size = new Size(29, 25);
			this.lblContextRelCol.TabIndex = 8;
			this.lblContextRelCol.Text = "C:";
			this.lblContextRelCol.TextAlign = ContentAlignment.MiddleRight;

			this.txtContextRelRow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.txtContextRelRow.Enabled = false;
			this.txtContextRelRow.Location = new Point(572, 153);
			this.txtContextRelRow.Margin = new Padding(4, 4, 4, 4);
			this.txtContextRelRow.Name = "txtContextRelRow";
			this.txtContextRelRow.Size = new Size(57, 22);
			this.txtContextRelRow.TabIndex = 11;
			this.txtContextRelRow.Text = "0";
			this.txtContextRelRow.TextChanged += new EventHandler(this.txtContextRelRow_TextChanged);
			this.txtContextRelRow.Validating += new CancelEventHandler(this.OffsetValidating);

			this.rbCustomContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbCustomContext.Location = new Point(37, 202);
			this.rbCustomContext.Margin = new Padding(4, 4, 4, 4);
			this.rbCustomContext.Name = "rbCustomContext";
			this.rbCustomContext.Size = new Size(225, 25);
			this.rbCustomContext.TabIndex = 13;
			this.rbCustomContext.Text = "Cust&om rules";
			this.rbCustomContext.CheckedChanged += new EventHandler(this.rbCustomContext_CheckedChanged);

			this.rbSimpleContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbSimpleContext.Location = new Point(37, 153);
			this.rbSimpleContext.Margin = new Padding(4, 4, 4, 4);
			this.rbSimpleContext.Name = "rbSimpleContext";
			this.rbSimpleContext.Size = new Size(401, 25);
			this.rbSimpleContext.TabIndex = 7;
			this.rbSimpleContext.Text = "Rel&ative position (C: column, R: row)";
			this.rbSimpleContext.CheckedChanged += new EventHandler(this.rbSimpleContext_CheckedChanged);

			this.txtContextRelCol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.txtContextRelCol.Enabled = false;
			this.txtContextRelCol.Location = new Point(476, 153);
			this.txtContextRelCol.Margin = new Padding(4, 4, 4, 4);
			this.txtContextRelCol.Name = "txtContextRelCol";
			this.txtContextRelCol.Size = new Size(57, 22);
			this.txtContextRelCol.TabIndex = 9;
			this.txtContextRelCol.Text = "-1";
			this.txtContextRelCol.TextChanged += new EventHandler(this.txtContextRelCol_TextChanged);
			this.txtContextRelCol.Validating += new CancelEventHandler(this.OffsetValidating);

			this.rbContextSameAsComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbContextSameAsComment.Location = new Point(37, 177);
			this.rbContextSameAsComment.Margin = new Padding(4, 4, 4, 4);
			this.rbContextSameAsComment.Name = "rbContextSameAsComment";
			this.rbContextSameAsComment.Size = new Size(593, 25);
			this.rbContextSameAsComment.TabIndex = 12;
			this.rbContextSameAsComment.Text = "&Use the same rules for context IDs as for comments";
			this.rbContextSameAsComment.CheckedChanged += new EventHandler(this.rbContextSameAsComment_CheckedChanged);

			this.gbGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbGeneral.Controls.Add(this.cbImportAltTexts);
			this.gbGeneral.Controls.Add(this.cbImportChartsAndTextboxes);
			this.gbGeneral.Controls.Add(this.cbImportHeaderFooter);
			this.gbGeneral.Controls.Add(this.cbImportLineBreakAsInlineTag);
			this.gbGeneral.Controls.Add(this.cbTryCorrectingReferences);
			this.gbGeneral.Controls.Add(this.lbDirectionOfLinearization);
			this.gbGeneral.Controls.Add(this.cbLinearization);
			this.gbGeneral.Controls.Add(this.chkIncludeFormulae);
			this.gbGeneral.Controls.Add(this.chkIncludeSheetNames);
			this.gbGeneral.Controls.Add(this.chkIncludeHiddenSheets);
			this.gbGeneral.Controls.Add(this.chkSkipHiddenCells);
			this.gbGeneral.Location = new Point(4, 7);
			this.gbGeneral.Margin = new Padding(4, 4, 4, 4);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Padding = new Padding(4, 4, 4, 4);
			this.gbGeneral.Size = new Size(641, 326);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "General";

			this.cbImportChartsAndTextboxes.Location = new Point(11, 144);
			this.cbImportChartsAndTextboxes.Margin = new Padding(4, 4, 4, 4);
			this.cbImportChartsAndTextboxes.Name = "cbImportChartsAndTextboxes";
			this.cbImportChartsAndTextboxes.Size = new Size(620, 21);
			this.cbImportChartsAndTextboxes.TabIndex = 5;
			this.cbImportChartsAndTextboxes.Text = "Import text from &charts and text boxes";
			this.cbImportChartsAndTextboxes.UseVisualStyleBackColor = true;
			this.cbImportChartsAndTextboxes.CheckedChanged += new EventHandler(this.cbImportChartsAndTextboxes_CheckedChanged);

			this.cbImportHeaderFooter.Location = new Point(11, 114);
			this.cbImportHeaderFooter.Margin = new Padding(4, 4, 4, 4);
			this.cbImportHeaderFooter.Name = "cbImportHeaderFooter";
			this.cbImportHeaderFooter.Size = new Size(620, 21);
			this.cbImportHeaderFooter.TabIndex = 4;
			this.cbImportHeaderFooter.Text = "Import hea&der and footer texts";
			this.cbImportHeaderFooter.UseVisualStyleBackColor = true;
			this.cbImportHeaderFooter.CheckedChanged += new EventHandler(this.cbImportHeaderFooter_CheckedChanged);

			this.cbImportLineBreakAsInlineTag.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.cbImportLineBreakAsInlineTag.Location = new Point(11, 289);
			this.cbImportLineBreakAsInlineTag.Margin = new Padding(4, 4, 4, 4);
			this.cbImportLineBreakAsInlineTag.Name = "cbImportLineBreakAsInlineTag";
			this.cbImportLineBreakAsInlineTag.Size = new Size(620, 25);
			this.cbImportLineBreakAsInlineTag.TabIndex = 9;
			this.cbImportLineBreakAsInlineTag.Text = "Import line&breaks as inline tags";
			this.cbImportLineBreakAsInlineTag.UseVisualStyleBackColor = true;
			this.cbImportLineBreakAsInlineTag.CheckedChanged += new EventHandler(this.cbImportLineBreakAsInlineTag_CheckedChanged);

			this.cbTryCorrectingReferences.Location = new Point(11, 82);
			this.cbTryCorrectingReferences.Margin = new Padding(4, 4, 4, 4);
			this.cbTryCorrectingReferences.Name = "cbTryCorrectingReferences";
			this.cbTryCorrectingReferences.Size = new Size(620, 30);
			this.cbTryCorrectingReferences.TabIndex = 3;
			this.cbTryCorrectingReferences.Text = "Try correcting references containing translated te&xt";
			this.cbTryCorrectingReferences.UseVisualStyleBackColor = true;
			this.cbTryCorrectingReferences.CheckedChanged += new EventHandler(this.cbTryCorrectingReferences_CheckedChanged);

			this.gbExcludeInclude.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbExcludeInclude.Controls.Add(this.rbDoNotImportRanges);
			this.gbExcludeInclude.Controls.Add(this.listIncExclRanges);
			this.gbExcludeInclude.Controls.Add(this.lnkSelectInExcel);
			this.gbExcludeInclude.Controls.Add(this.rbDoImportRanges);
			this.gbExcludeInclude.Controls.Add(this.lnkRemoveAllRanges);
			this.gbExcludeInclude.Controls.Add(this.lnkRemoveRange);
			this.gbExcludeInclude.Controls.Add(this.lnkEditRange);
			this.gbExcludeInclude.Controls.Add(this.lnkAddRange);
			this.gbExcludeInclude.Location = new Point(4, 341);
			this.gbExcludeInclude.Margin = new Padding(4, 4, 4, 4);
			this.gbExcludeInclude.Name = "gbExcludeInclude";
			this.gbExcludeInclude.Padding = new Padding(4, 4, 4, 4);
			this.gbExcludeInclude.Size = new Size(641, 207);
			this.gbExcludeInclude.TabIndex = 1;
			this.gbExcludeInclude.TabStop = false;
			this.gbExcludeInclude.Text = "Exclude or include ranges";

			this.gbCommentContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbCommentContext.Controls.Add(this.cbImportCellComments);
			this.gbCommentContext.Controls.Add(this.chkImportComments);
			this.gbCommentContext.Controls.Add(this.txtCommentRelCol);
			this.gbCommentContext.Controls.Add(this.rbContextSameAsComment);
			this.gbCommentContext.Controls.Add(this.lnkEditCustomContext);
			this.gbCommentContext.Controls.Add(this.chkImportContextIDs);
			this.gbCommentContext.Controls.Add(this.lblContextRelRow);
			this.gbCommentContext.Controls.Add(this.txtCommentRelRow);
			this.gbCommentContext.Controls.Add(this.lblContextRelCol);
			this.gbCommentContext.Controls.Add(this.lblCommentRelCol);
			this.gbCommentContext.Controls.Add(this.txtContextRelRow);
			this.gbCommentContext.Controls.Add(this.lblCommentRelRow);
			this.gbCommentContext.Controls.Add(this.rbCustomContext);
			this.gbCommentContext.Controls.Add(this.rbSimpleContext);
			this.gbCommentContext.Controls.Add(this.txtContextRelCol);
			this.gbCommentContext.Controls.Add(this.pComments);
			this.gbCommentContext.Location = new Point(4, 7);
			this.gbCommentContext.Margin = new Padding(4, 4, 4, 4);
			this.gbCommentContext.Name = "gbCommentContext";
			this.gbCommentContext.Padding = new Padding(4, 4, 4, 4);
			this.gbCommentContext.Size = new Size(641, 263);
			this.gbCommentContext.TabIndex = 0;
			this.gbCommentContext.TabStop = false;
			this.gbCommentContext.Text = "Comments and context";

			this.cbImportCellComments.Location = new Point(11, 231);
			this.cbImportCellComments.Margin = new Padding(4, 4, 4, 4);
			this.cbImportCellComments.Name = "cbImportCellComments";
			this.cbImportCellComments.Size = new Size(629, 25);
			this.cbImportCellComments.TabIndex = 15;
			this.cbImportCellComments.Text = "Import &cell comments";
			this.cbImportCellComments.UseVisualStyleBackColor = true;
			this.cbImportCellComments.CheckedChanged += new EventHandler(this.cbImportCellComments_CheckedChanged);

			this.pComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pComments.Controls.Add(this.lnkEditCustomComment);
			this.pComments.Controls.Add(this.rbSimpleComment);
			this.pComments.Controls.Add(this.rbCustomComment);
			this.pComments.Location = new Point(37, 49);
			this.pComments.Margin = new Padding(4, 4, 4, 4);
			this.pComments.Name = "pComments";
			this.pComments.Size = new Size(405, 59);
			this.pComments.TabIndex = 1;

			this.tcOptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tcOptions.Controls.Add(this.tpGeneral);
			this.tcOptions.Controls.Add(this.tpCommentContext);
			this.tcOptions.Controls.Add(this.tpCompatibilityOptions);
			this.tcOptions.Location = new Point(4, 4);
			this.tcOptions.Margin = new Padding(4, 4, 4, 4);
			this.tcOptions.Name = "tcOptions";
			this.tcOptions.SelectedIndex = 0;
			this.tcOptions.Size = new Size(664, 667);
			this.tcOptions.TabIndex = 0;

			this.tpGeneral.Controls.Add(this.gbFidelity);
			this.tpGeneral.Controls.Add(this.gbGeneral);
			this.tpGeneral.Controls.Add(this.gbExcludeInclude);
			this.tpGeneral.Location = new Point(4, 25);
			this.tpGeneral.Margin = new Padding(4, 4, 4, 4);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new Padding(4, 4, 4, 4);
			this.tpGeneral.Size = new Size(656, 638);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "Importable ranges and general options";
			this.tpGeneral.UseVisualStyleBackColor = true;

			this.gbFidelity.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbFidelity.Controls.Add(this.cbIgnoreLocalFormatting);
			this.gbFidelity.Location = new Point(4, 555);
			this.gbFidelity.Margin = new Padding(4, 4, 4, 4);
			this.gbFidelity.Name = "gbFidelity";
			this.gbFidelity.Padding = new Padding(4, 4, 4, 4);
			this.gbFidelity.Size = new Size(641, 73);
			this.gbFidelity.TabIndex = 2;
			this.gbFidelity.TabStop = false;
			this.gbFidelity.Text = "Fidelity";
			this.gbFidelity.Visible = false;

			this.cbIgnoreLocalFormatting.Location = new Point(11, 25);
			this.cbIgnoreLocalFormatting.Margin = new Padding(4, 4, 4, 4);
			this.cbIgnoreLocalFormatting.Name = "cbIgnoreLocalFormatting";
			this.cbIgnoreLocalFormatting.Size = new Size(620, 30);
			this.cbIgnoreLocalFormatting.TabIndex = 0;
			this.cbIgnoreLocalFormatting.Text = "&Ignore inline formatting tags in cascading import";
			this.cbIgnoreLocalFormatting.UseVisualStyleBackColor = true;
			this.cbIgnoreLocalFormatting.Visible = false;
			this.cbIgnoreLocalFormatting.CheckedChanged += new EventHandler(this.cbIgnoreLocalFormatting_CheckedChanged);

			this.tpCommentContext.Controls.Add(this.gbCommentContext);
			this.tpCommentContext.Location = new Point(4, 25);
			this.tpCommentContext.Margin = new Padding(4, 4, 4, 4);
			this.tpCommentContext.Name = "tpCommentContext";
			this.tpCommentContext.Padding = new Padding(4, 4, 4, 4);
			this.tpCommentContext.Size = new Size(656, 610);
			this.tpCommentContext.TabIndex = 1;
			this.tpCommentContext.Text = "Comment and context options";
			this.tpCommentContext.UseVisualStyleBackColor = true;

			this.tpCompatibilityOptions.Controls.Add(this.gbCompatibility);
			this.tpCompatibilityOptions.Location = new Point(4, 25);
			this.tpCompatibilityOptions.Margin = new Padding(4, 4, 4, 4);
			this.tpCompatibilityOptions.Name = "tpCompatibilityOptions";
			this.tpCompatibilityOptions.Padding = new Padding(4, 4, 4, 4);
			this.tpCompatibilityOptions.Size = new Size(656, 610);
			this.tpCompatibilityOptions.TabIndex = 3;
			this.tpCompatibilityOptions.Text = "Compatibility";
			this.tpCompatibilityOptions.UseVisualStyleBackColor = true;

			this.gbCompatibility.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbCompatibility.Controls.Add(this.rbImportFallbackBranch);
			this.gbCompatibility.Controls.Add(this.rbImportMostRecentAltCont);
			this.gbCompatibility.Controls.Add(this.rbImportAllAltCont);
			this.gbCompatibility.Location = new Point(5, 5);
			this.gbCompatibility.Margin = new Padding(4, 4, 4, 4);
			this.gbCompatibility.Name = "gbCompatibility";
			this.gbCompatibility.Padding = new Padding(4, 4, 4, 4);
			this.gbCompatibility.Size = new Size(640, 127);
			this.gbCompatibility.TabIndex = 0;
			this.gbCompatibility.TabStop = false;
			this.gbCompatibility.Text = "Compatibility";

			this.rbImportFallbackBranch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbImportFallbackBranch.Location = new Point(12, 84);
			this.rbImportFallbackBranch.Margin = new Padding(4, 4, 4, 4);
			this.rbImportFallbackBranch.Name = "rbImportFallbackBranch";
			this.rbImportFallbackBranch.Size = new Size(624, 25);
			this.rbImportFallbackBranch.TabIndex = 4;
			this.rbImportFallbackBranch.TabStop = true;
			this.rbImportFallbackBranch.Text = "Do&wngrade document to Office 2007";
			this.rbImportFallbackBranch.UseVisualStyleBackColor = true;
			this.rbImportFallbackBranch.CheckedChanged += new EventHandler(this.rbImportFallbackBranch_CheckedChanged);

			this.rbImportMostRecentAltCont.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbImportMostRecentAltCont.Location = new Point(11, 52);
			this.rbImportMostRecentAltCont.Margin = new Padding(4, 4, 4, 4);
			this.rbImportMostRecentAltCont.Name = "rbImportMostRecentAltCont";
			this.rbImportMostRecentAltCont.Size = new Size(624, 25);
			this.rbImportMostRecentAltCont.TabIndex = 2;
			this.rbImportMostRecentAltCont.TabStop = true;
			this.rbImportMostRecentAltCont.Text = "Keep compatible with o&riginal Office version and newer";
			this.rbImportMostRecentAltCont.UseVisualStyleBackColor = true;
			this.rbImportMostRecentAltCont.CheckedChanged += new EventHandler(this.rbImportMostRecentAltCont_CheckedChanged);

			this.rbImportAllAltCont.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rbImportAllAltCont.Location = new Point(11, 20);
			this.rbImportAllAltCont.Margin = new Padding(4, 4, 4, 4);
			this.rbImportAllAltCont.Name = "rbImportAllAltCont";
			this.rbImportAllAltCont.Size = new Size(624, 25);
			this.rbImportAllAltCont.TabIndex = 0;
			this.rbImportAllAltCont.TabStop = true;
			this.rbImportAllAltCont.Text = "Keep compatible with a&ll Office versions (some content may be multiplied)";
			this.rbImportAllAltCont.UseVisualStyleBackColor = true;
			this.rbImportAllAltCont.CheckedChanged += new EventHandler(this.rbImportAllAltCont_CheckedChanged);

			this.cbImportAltTexts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbImportAltTexts.Checked = true;
			this.cbImportAltTexts.CheckState = CheckState.Checked;
			this.cbImportAltTexts.Location = new Point(11, 172);
			this.cbImportAltTexts.Margin = new Padding(4);
			this.cbImportAltTexts.Name = "cbImportAltTexts";
			this.cbImportAltTexts.Size = new Size(299, 25);
			this.cbImportAltTexts.TabIndex = 10;
			this.cbImportAltTexts.Text = "Import alternative text of images";
			this.cbImportAltTexts.UseVisualStyleBackColor = true;
			this.cbImportAltTexts.CheckedChanged += new EventHandler(this.cbImportAltTexts_CheckedChanged);

			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tcOptions);
			this.Margin = new Padding(4, 4, 4, 4);
			this.Name = "XLSXConfiguratorControl";
			this.Size = new Size(672, 674);
			this.gbGeneral.ResumeLayout(false);
			this.gbExcludeInclude.ResumeLayout(false);
			this.gbCommentContext.ResumeLayout(false);
			this.gbCommentContext.PerformLayout();
			this.pComments.ResumeLayout(false);
			this.tcOptions.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.gbFidelity.ResumeLayout(false);
			this.tpCommentContext.ResumeLayout(false);
			this.tpCompatibilityOptions.ResumeLayout(false);
			this.gbCompatibility.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
