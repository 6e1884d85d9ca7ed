/*
 * Hosts the settings editor for the spreadsheet converter and keeps the form in step with an
 * MSExcelFilterConfiguration. In interop mode it shows four group boxes: reading direction,
 * excluded ranges, comments and additional options. In XLSX mode those are hidden and an embedded
 * XLSXConfiguratorControl covers the same area. On load, or when a sample file arrives, it starts
 * an Excel COM instance under a switched thread culture and opens the sample read-only, or a blank
 * workbook. It hands COM wrappers to the converter and initialises the range selectors and option
 * dialogs against that workbook. The Configuration setter copies settings into the controls; the
 * getter and Validating copy them back, and CloseExcel releases the COM objects on restart and
 * Dispose.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using Bridarix.Utils;
using RentaZo.DocConverters.ExcelInteropWrappers;
using System.Globalization;
using System.Threading;
using RentaZo.DocConverters.XLSX.UI;

#endregion

namespace RentaZo.DocConverters.MSExcel
{
	/// <summary>
	/// Summary description for MSExcelConfiguratorControl.
	/// </summary>
	[ControlAttribute(typeof(MSExcelFilterConfiguration))]
	public class MSExcelConfiguratorControl : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// Workbook open in the COM instance. It stays null until startExcel succeeds and is reset
		/// by CloseExcel; the range selectors and both option dialogs are initialised against it.
		/// </summary>
		public Excel9.Interop.Workbook actWB=null;
		public AdvancedCommentsForm advComOptions = new AdvancedCommentsForm();
		/// <summary>
		/// Context-ID rule dialog; startExcel turns this instance into the context selector form,
		/// while advComOptions keeps the comment layout.
		/// </summary>
		public AdvancedCommentsForm contextOptions = new AdvancedCommentsForm();
		/// <summary>
		/// Replaced in startExcel with a rule bound to the active sheet's name;
		/// txt_GeneralComment_TextChanged validates the typed cell through it.
		/// </summary>
		private MyRange generalComment = new MyRange("A$1", ""); 
		/// <summary>
		/// Set by the four direction radio handlers; StoreGuiDataInConfig reads the radios
		/// themselves, not this field.
		/// </summary>
		public LinearizationDirOptions orientation;
  
		private System.Windows.Forms.Button btn_CommentOptions;
		public System.Windows.Forms.RadioButton radioAdvancedComment;
		public System.Windows.Forms.RadioButton radioSimpleComment;
		public System.Windows.Forms.RadioButton radioNoComment;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton radioTDRL;
		private System.Windows.Forms.RadioButton radioRLTD;
		private System.Windows.Forms.RadioButton radioTDLR;
		private System.Windows.Forms.RadioButton radioLRTD;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.TextBox txt_GeneralComment;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True until startExcel runs and again after CloseExcel; CloseExcel only releases COM
		/// objects while it is false, and the comment and context buttons stay disabled while it is
		/// true.
		/// </summary>
		private bool closed=true;
		private string srcFilename=null;
		/// <summary>
		/// The setter forwards the path to the XLSX child so both modes use one file; it does not
		/// reopen the workbook, which AddSampleFiles does.
		/// </summary>
		public string SourceFilename
		{
			get
			{
				return srcFilename;
			}
			set
			{
				srcFilename=value;
				if (xlsxConfigControl != null)
				{
					xlsxConfigControl.FileName = srcFilename;
				}
			}
		}

		XLSXConfiguratorControl xlsxConfigControl;
        /// <summary>
        /// Keeps the missing-Office message to one showing per control even when startExcel is
        /// retried after a failure.
        /// </summary>
        private bool officeMissingErrorMessageAlreadyShown;
        /// <summary>
        /// Forces a restart so the new primary sample replaces any workbook already open, then
        /// passes all samples to the XLSX child.
        /// </summary>
        public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
        {
			srcFilename=primarySample;

			//with the child control we can show excelSampleFile now:
			startExcel(true);
			if (xlsxConfigControl != null)
			{
				xlsxConfigControl.AddSampleFiles(primarySample, additionalSamples, configModificationAllowedIfNeeded);
			}
		}
		
		/// <summary>
		/// Taken from the factory for the edited configuration; startExcel stores the COM wrappers
		/// on it and checks its workbook to decide whether Excel must be started.
		/// </summary>
		private MSExcelConverter myConverter;

		public RangeSelector excludedRangeSelector;
		private MSExcelFilterConfiguration config;
		private Excel9.Interop.ApplicationClass sourceApp=null;

		/// <summary>
		/// Formula bar setting recorded by startExcel just before it hides the bar.
		/// </summary>
		public bool originalFormulaBarState=false;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button btn_ContextOptions;
		public System.Windows.Forms.CheckBox chk_IncludeSheetNames;
		public System.Windows.Forms.CheckBox chk_Aspose;
		public System.Windows.Forms.CheckBox chk_IncludeFormulae;
		public System.Windows.Forms.CheckBox chk_UseContextIDs;
		private System.Windows.Forms.Label lblNonTrans;
		public System.Windows.Forms.CheckBox chk_IncludeHidden;
		private System.Windows.Forms.GroupBox gbImportType;
		private System.Windows.Forms.RadioButton rbImportAsXLSX;
		private System.Windows.Forms.RadioButton rbImportAsXLS;
		/// <summary>
		/// Thread culture name captured before Excel starts; restored when the culture block ends
		/// and again in CloseExcel.
		/// </summary>
		private string originalCulture;

		/// <summary>
		/// Order matters: the designer controls must exist before the child is placed by
		/// groupBox1's bounds. InitializeControls and ActivateControls then set check states and
		/// visibility, and ResetChanged comes last so these setup changes are not counted as user
		/// edits.
		/// </summary>
		public MSExcelConfiguratorControl(MSExcelFilterConfiguration configuration)
		{
			InitializeComponent();
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this);
			myConverter=(MSExcelConverter)DocumentConverterFactoryProvider.Instance.GetConverterForConfiguration(configuration);
			myConverter.Configuration=configuration;

			this.config=configuration;
			// The child takes groupBox1's position and width, so showSelectedControl can swap it
			// in where the interop group boxes stood.
			xlsxConfigControl = new XLSXConfiguratorControl(configuration.XLSXConfiguration);
			// Child edits raise this control's own change event, so the host sees one change
			// source.
			xlsxConfigControl.ConfigChanged += new Action(xlsxConfigControl_ConfigChanged);
			xlsxConfigControl.Visible = false;
			xlsxConfigControl.Top = groupBox1.Top;
			xlsxConfigControl.Left = groupBox1.Left;
			xlsxConfigControl.Width = groupBox1.Width;
			xlsxConfigControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(xlsxConfigControl);
			
			InitializeControls();
			ActivateControls();
			ResetChanged();
		}

		void xlsxConfigControl_ConfigChanged()
		{
			OnChanged(null, null);
		}

		/// <summary>
		/// When XLSX is unavailable the alternate-conversion flag is forced on and its checkbox
		/// locked, then the visible controls are picked from the import radio.
		/// </summary>
		private void ActivateControls()
		{
			if (!XlsxAvailabilityManager.XLSXCapable)
			{
				config.UseAsposeForConversions = true;
				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}

			showSelectedControl();
		}

		private void InitializeControls()
		{
            // ImportType is set to XLSX before the radio is read, so rbImportAsXLS starts
            // unchecked; only the Configuration setter can later select XLS from a stored
            // configuration.
            config.ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLSX;
            rbImportAsXLS.Checked = (config.ImportType == MSExcelFilterConfiguration.MSExcelImportType.XLS);
			rbImportAsXLSX.Checked = !rbImportAsXLS.Checked;
			
            if (!XlsxAvailabilityManager.XLSXCapable)
			{
				config.UseAsposeForConversions = true;
				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}


			xlsxConfigControl.LoadDataFromConfiguration();
		}

        /// <summary>
        /// Passing false here only starts Excel if the converter holds no workbook yet.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
			startExcel(false);
        }

	
		private void startExcel(bool forceRestart=false)
		{
		
			try
			{
				this.closed=false;
		
				// A new instance is started when the converter has no workbook or a restart is
				// forced. Otherwise the existing sourceApp and actWB are reused, and only the
				// setup after this block runs again.
				if (myConverter.sourceWorkbookCom == null | forceRestart) 
				{
					if (forceRestart)
					{
						CloseExcel();
					}

					originalCulture = Thread.CurrentThread.CurrentCulture.Name;

					// The two delegates switch the thread culture to OfficeFeasibleLanguage, or
					// en-US when that is null, and back to originalCulture around creating Excel
					// and opening the workbook.
					using (new GeneralDisposableBlock(
						 delegate { Thread.CurrentThread.CurrentCulture = new CultureInfo(OfficeFeasibleLanguageProvider.OfficeFeasibleLanguage ?? "en-US"); },
						 delegate { Thread.CurrentThread.CurrentCulture = new CultureInfo(originalCulture); }))
					{
							try
							{
								// If creation throws, the error is logged, the message box is
								// shown at most once, and the method returns with no workbook
								// loaded.
								sourceApp = new Excel9.Interop.ApplicationClass();
							}
							catch(Exception e)
							{
								Log.WriteError(string.Format("MSExcelConfiguratorControl - startExcel - error {0}", e));
								if (!officeMissingErrorMessageAlreadyShown)
								{
									MessageBox.Show(this.ParentForm, RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.OfficeError"), RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
									officeMissingErrorMessageAlreadyShown = true;
								}
								return;
							}
					
							myConverter.sourceAppCom = new ApplicationClassWrapper(sourceApp);
							if (this.srcFilename != null)
							{
								// The third argument is ReadOnly=true, so the sample is opened
								// without write access; the other optional parameters keep Excel
								// defaults.
								actWB = sourceApp.Workbooks.Open(this.srcFilename,Type.Missing,true,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing,Type.Missing);
							}
							else
							{
								// Without a source file a blank workbook is added, so the
								// selectors and dialogs still have a workbook to bind to.
								actWB = sourceApp.Workbooks.Add(Type.Missing);
							}
							myConverter.sourceWorkbookCom = new WorkbookWrapper(actWB);
							
							

					}  // i.e. if(register localization to some fixed language)
				}  /*  if(first time around)  */
			

				// Alerts and workbook event procedures are turned off so Excel does not raise
				// dialogs or run event code while ranges are picked.
				sourceApp.DisplayAlerts = false;
				sourceApp.EnableEvents = false;

				// init context id settings store:
				contextOptions.Init(actWB);
				contextOptions.Changed+=new EventHandler(OnChanged);
				contextOptions.TransformToContextSelectorForm();
		
				// init comment settings store:
				advComOptions.Init(actWB);
				advComOptions.Changed+=new EventHandler(OnChanged);

				// init general comment rule:
				generalComment= new MyRange("$A$1", ((Excel9.Interop.Worksheet)actWB.ActiveSheet).Name);

				// init excludedRangeSelector:
				excludedRangeSelector.Enabled=true;
				// Enabled before Init; any failure in this block reaches the catch, which disables
				// the selector again.
				excludedRangeSelector.Init(actWB);
				excludedRangeSelector.MarkMyRangeWithColor=33;

				// backup and modify formula bar state
				originalFormulaBarState=sourceApp.DisplayFormulaBar;
				// Hidden while the configurator uses the instance; CloseExcel turns it back on
				// before quitting.
				sourceApp.DisplayFormulaBar=false;  // to create specified state
			}
			catch(Exception e)
			{
                // A failure anywhere in start-up is logged and leaves range selection disabled
                // instead of being thrown to the host form.
                Log.WriteError(string.Format("MSExcelConfiguratorControl - startExcel - error: {0}", e));
                excludedRangeSelector.Enabled=false; 
			}
		}




		/// <summary>
		/// Restores the culture first, then shuts down only while an instance is open. The workbook
		/// closes before Excel quits, each step swallows its own exceptions, and closed becomes
		/// true even if a step failed.
		/// </summary>
		public void CloseExcel()
		{
			if(!string.IsNullOrEmpty(originalCulture))
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo(originalCulture);
			}

			if (! closed) 
			{
				try 
				{
		
					if (actWB!=null) 
					{
						try 
						{
							// SaveChanges=false discards anything changed in the session, then the
							// reference is released and cleared.
							actWB.Close(false,Type.Missing,Type.Missing);
							Marshal.ReleaseComObject(actWB);
							actWB=null;
						} 
						catch 
						{ // if exceptions, then no workbook
						}

					}
					if (sourceApp!=null) 
					{  
						try 
						{
							sourceApp.DisplayFormulaBar=true;
							// Quit is followed by ReleaseComObject so no .NET reference keeps the
							// Excel process alive.
							sourceApp.Quit();
							Marshal.ReleaseComObject(sourceApp);
							sourceApp=null;
						} 
						catch 
						{
						}
					}
				} 
				catch 
				{
				}
				closed=true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Runs on both the dispose and finalizer paths, before designer components are
			// disposed.
			CloseExcel();
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MSExcelConfiguratorControl));
			this.btn_CommentOptions = new System.Windows.Forms.Button();
			this.radioAdvancedComment = new System.Windows.Forms.RadioButton();
			this.radioSimpleComment = new System.Windows.Forms.RadioButton();
			this.radioNoComment = new System.Windows.Forms.RadioButton();
			this.txt_GeneralComment = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lblNonTrans = new System.Windows.Forms.Label();
			this.excludedRangeSelector = new RentaZo.DocConverters.MSExcel.RangeSelector();
			this.radioTDRL = new System.Windows.Forms.RadioButton();
			this.radioRLTD = new System.Windows.Forms.RadioButton();
			this.radioTDLR = new System.Windows.Forms.RadioButton();
			this.radioLRTD = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.chk_IncludeHidden = new System.Windows.Forms.CheckBox();
			this.chk_UseContextIDs = new System.Windows.Forms.CheckBox();
			this.chk_IncludeSheetNames = new System.Windows.Forms.CheckBox();
			this.btn_ContextOptions = new System.Windows.Forms.Button();
			this.chk_IncludeFormulae = new System.Windows.Forms.CheckBox();
			this.gbImportType = new System.Windows.Forms.GroupBox();
			this.chk_Aspose = new System.Windows.Forms.CheckBox();
			this.rbImportAsXLSX = new System.Windows.Forms.RadioButton();
			this.rbImportAsXLS = new System.Windows.Forms.RadioButton();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.gbImportType.SuspendLayout();
			this.SuspendLayout();
			// 
			// btn_CommentOptions
			// 
			this.btn_CommentOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_CommentOptions.Enabled = false;
			this.btn_CommentOptions.Location = new System.Drawing.Point(360, 73);
			this.btn_CommentOptions.Name = "btn_CommentOptions";
			this.btn_CommentOptions.Size = new System.Drawing.Size(132, 23);
			this.btn_CommentOptions.TabIndex = 4;
			this.btn_CommentOptions.Text = "Comment &options";
			this.btn_CommentOptions.Click += new System.EventHandler(this.btn_CommentOptions_Click);
			// 
			// radioAdvancedComment
			// 
			this.radioAdvancedComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.radioAdvancedComment.Location = new System.Drawing.Point(8, 70);
			this.radioAdvancedComment.Name = "radioAdvancedComment";
			this.radioAdvancedComment.Size = new System.Drawing.Size(324, 24);
			this.radioAdvancedComment.TabIndex = 3;
			this.radioAdvancedComment.Text = "Ad&vanced comment rules";
			this.radioAdvancedComment.CheckedChanged += new System.EventHandler(this.radioAdvancedComment_CheckedChanged);
			// 
			// radioSimpleComment
			// 
			this.radioSimpleComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.radioSimpleComment.Location = new System.Drawing.Point(8, 44);
			this.radioSimpleComment.Name = "radioSimpleComment";
			this.radioSimpleComment.Size = new System.Drawing.Size(424, 24);
			this.radioSimpleComment.TabIndex = 1;
			this.radioSimpleComment.Text = "&Use a general comment rule; comment for cell A1 is";
			this.radioSimpleComment.CheckedChanged += new System.EventHandler(this.radioSimpleComment_CheckedChanged);
			// 
			// radioNoComment
			// 
			this.radioNoComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.radioNoComment.Checked = true;
			this.radioNoComment.Location = new System.Drawing.Point(8, 20);
			this.radioNoComment.Name = "radioNoComment";
			this.radioNoComment.Size = new System.Drawing.Size(424, 24);
			this.radioNoComment.TabIndex = 0;
			this.radioNoComment.TabStop = true;
			this.radioNoComment.Text = "Do &not import comments";
			// 
			// txt_GeneralComment
			// 
			this.txt_GeneralComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txt_GeneralComment.Enabled = false;
			this.txt_GeneralComment.Location = new System.Drawing.Point(444, 46);
			this.txt_GeneralComment.Name = "txt_GeneralComment";
			this.txt_GeneralComment.Size = new System.Drawing.Size(48, 20);
			this.txt_GeneralComment.TabIndex = 2;
			this.txt_GeneralComment.Text = "A$1";
			this.txt_GeneralComment.TextChanged += new System.EventHandler(this.txt_GeneralComment_TextChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.btn_CommentOptions);
			this.groupBox3.Controls.Add(this.radioAdvancedComment);
			this.groupBox3.Controls.Add(this.radioSimpleComment);
			this.groupBox3.Controls.Add(this.radioNoComment);
			this.groupBox3.Controls.Add(this.txt_GeneralComment);
			this.groupBox3.Location = new System.Drawing.Point(0, 310);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(504, 102);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Comments";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.lblNonTrans);
			this.groupBox2.Controls.Add(this.excludedRangeSelector);
			this.groupBox2.Location = new System.Drawing.Point(0, 143);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(504, 166);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Non-translatable data ranges";
			// 
			// lblNonTrans
			// 
			this.lblNonTrans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNonTrans.Location = new System.Drawing.Point(8, 18);
			this.lblNonTrans.Name = "lblNonTrans";
			this.lblNonTrans.Size = new System.Drawing.Size(472, 16);
			this.lblNonTrans.TabIndex = 0;
			this.lblNonTrans.Text = "Select the ranges that will not &be imported";
			// 
			// excludedRangeSelector
			// 
			this.excludedRangeSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.excludedRangeSelector.Enabled = false;
			this.excludedRangeSelector.Location = new System.Drawing.Point(8, 36);
			this.excludedRangeSelector.MyRanges = ((System.Collections.ArrayList)(resources.GetObject("excludedRangeSelector.MyRanges")));
			this.excludedRangeSelector.Name = "excludedRangeSelector";
			this.excludedRangeSelector.Size = new System.Drawing.Size(488, 124);
			this.excludedRangeSelector.TabIndex = 1;
			// 
			// radioTDRL
			// 
			this.radioTDRL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.radioTDRL.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioTDRL.Location = new System.Drawing.Point(256, 55);
			this.radioTDRL.Name = "radioTDRL";
			this.radioTDRL.Size = new System.Drawing.Size(244, 29);
			this.radioTDRL.TabIndex = 3;
			this.radioTDRL.Text = "Top-do&wn and right-to-left";
			this.radioTDRL.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioTDRL.CheckedChanged += new System.EventHandler(this.radioTDRL_CheckedChanged);
			// 
			// radioRLTD
			// 
			this.radioRLTD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.radioRLTD.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioRLTD.Location = new System.Drawing.Point(256, 20);
			this.radioRLTD.Name = "radioRLTD";
			this.radioRLTD.Size = new System.Drawing.Size(244, 29);
			this.radioRLTD.TabIndex = 1;
			this.radioRLTD.Text = "R&ight-to-left and top-down";
			this.radioRLTD.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioRLTD.CheckedChanged += new System.EventHandler(this.radioRLTD_CheckedChanged);
			// 
			// radioTDLR
			// 
			this.radioTDLR.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioTDLR.Location = new System.Drawing.Point(8, 54);
			this.radioTDLR.Name = "radioTDLR";
			this.radioTDLR.Size = new System.Drawing.Size(244, 29);
			this.radioTDLR.TabIndex = 2;
			this.radioTDLR.Text = "&Top-down and left-to-right";
			this.radioTDLR.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioTDLR.CheckedChanged += new System.EventHandler(this.radioTDLR_CheckedChanged);
			// 
			// radioLRTD
			// 
			this.radioLRTD.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioLRTD.Checked = true;
			this.radioLRTD.Location = new System.Drawing.Point(8, 20);
			this.radioLRTD.Name = "radioLRTD";
			this.radioLRTD.Size = new System.Drawing.Size(244, 29);
			this.radioLRTD.TabIndex = 0;
			this.radioLRTD.TabStop = true;
			this.radioLRTD.Text = "&Left-to-right and top-down";
			this.radioLRTD.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioLRTD.CheckedChanged += new System.EventHandler(this.radioLRTD_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.radioTDRL);
			this.groupBox1.Controls.Add(this.radioRLTD);
			this.groupBox1.Controls.Add(this.radioTDLR);
			this.groupBox1.Controls.Add(this.radioLRTD);
			this.groupBox1.Location = new System.Drawing.Point(0, 48);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(504, 94);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Direction of linearization";
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.Controls.Add(this.chk_IncludeHidden);
			this.groupBox4.Controls.Add(this.chk_UseContextIDs);
			this.groupBox4.Controls.Add(this.chk_IncludeSheetNames);
			this.groupBox4.Controls.Add(this.btn_ContextOptions);
			this.groupBox4.Controls.Add(this.chk_IncludeFormulae);
			this.groupBox4.Location = new System.Drawing.Point(0, 414);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(504, 116);
			this.groupBox4.TabIndex = 4;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Additional options";
			// 
			// chk_IncludeHidden
			// 
			this.chk_IncludeHidden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chk_IncludeHidden.Location = new System.Drawing.Point(8, 39);
			this.chk_IncludeHidden.Name = "chk_IncludeHidden";
			this.chk_IncludeHidden.Size = new System.Drawing.Size(488, 24);
			this.chk_IncludeHidden.TabIndex = 1;
			this.chk_IncludeHidden.Text = "Include &hidden worksheets";
			// 
			// chk_UseContextIDs
			// 
			this.chk_UseContextIDs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chk_UseContextIDs.Location = new System.Drawing.Point(8, 88);
			this.chk_UseContextIDs.Name = "chk_UseContextIDs";
			this.chk_UseContextIDs.Size = new System.Drawing.Size(324, 24);
			this.chk_UseContextIDs.TabIndex = 3;
			this.chk_UseContextIDs.Text = "Import context I&Ds";
			this.chk_UseContextIDs.CheckedChanged += new System.EventHandler(this.chk_UseContextIDs_CheckedChanged);
			// 
			// chk_IncludeSheetNames
			// 
			this.chk_IncludeSheetNames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chk_IncludeSheetNames.Checked = true;
			this.chk_IncludeSheetNames.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chk_IncludeSheetNames.Location = new System.Drawing.Point(8, 16);
			this.chk_IncludeSheetNames.Name = "chk_IncludeSheetNames";
			this.chk_IncludeSheetNames.Size = new System.Drawing.Size(488, 24);
			this.chk_IncludeSheetNames.TabIndex = 0;
			this.chk_IncludeSheetNames.Text = "Im&port sheet labels at the beginning of document";
			// 
			// btn_ContextOptions
			// 
			this.btn_ContextOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_ContextOptions.Enabled = false;
			this.btn_ContextOptions.Location = new System.Drawing.Point(360, 87);
			this.btn_ContextOptions.Name = "btn_ContextOptions";
			this.btn_ContextOptions.Size = new System.Drawing.Size(132, 23);
			this.btn_ContextOptions.TabIndex = 4;
			this.btn_ContextOptions.Text = "Conte&xt options";
			this.btn_ContextOptions.Click += new System.EventHandler(this.btn_ContextOptions_Click);
			// 
			// chk_IncludeFormulae
			// 
			this.chk_IncludeFormulae.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chk_IncludeFormulae.Location = new System.Drawing.Point(8, 63);
			this.chk_IncludeFormulae.Name = "chk_IncludeFormulae";
			this.chk_IncludeFormulae.Size = new System.Drawing.Size(488, 24);
			this.chk_IncludeFormulae.TabIndex = 2;
			this.chk_IncludeFormulae.Text = "Include c&ells containing formulas";
			// 
			// gbImportType
			// 
			this.gbImportType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.gbImportType.Controls.Add(this.chk_Aspose);
			this.gbImportType.Controls.Add(this.rbImportAsXLSX);
			this.gbImportType.Controls.Add(this.rbImportAsXLS);
			this.gbImportType.Location = new System.Drawing.Point(0, 3);
			this.gbImportType.Name = "gbImportType";
			this.gbImportType.Size = new System.Drawing.Size(504, 44);
			this.gbImportType.TabIndex = 0;
			this.gbImportType.TabStop = false;
			this.gbImportType.Text = "Select import type";
			// 
			// chk_Aspose
			// 
			this.chk_Aspose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chk_Aspose.Location = new System.Drawing.Point(432, 17);
			this.chk_Aspose.Name = "chk_Aspose";
			this.chk_Aspose.Size = new System.Drawing.Size(64, 24);
			this.chk_Aspose.TabIndex = 2;
			this.chk_Aspose.Text = "&Aspose";
			this.chk_Aspose.CheckedChanged += new System.EventHandler(this.chk_Aspose_CheckedChanged);
			// 
			// rbImportAsXLSX
			// 
			this.rbImportAsXLSX.Location = new System.Drawing.Point(253, 19);
			this.rbImportAsXLSX.Name = "rbImportAsXLSX";
			this.rbImportAsXLSX.Size = new System.Drawing.Size(173, 18);
			this.rbImportAsXLSX.TabIndex = 1;
			this.rbImportAsXLSX.TabStop = true;
			this.rbImportAsXLSX.Text = "Import as &XLSX";
			this.rbImportAsXLSX.UseVisualStyleBackColor = true;
			// 
			// rbImportAsXLS
			// 
			this.rbImportAsXLS.Location = new System.Drawing.Point(8, 19);
			this.rbImportAsXLS.Name = "rbImportAsXLS";
			this.rbImportAsXLS.Size = new System.Drawing.Size(239, 18);
			this.rbImportAsXLS.TabIndex = 0;
			this.rbImportAsXLS.TabStop = true;
			this.rbImportAsXLS.Text = "Import through Office Intero&p";
			this.rbImportAsXLS.UseVisualStyleBackColor = true;
			this.rbImportAsXLS.CheckedChanged += new System.EventHandler(this.rbImportAsXLS_CheckedChanged);
			// 
			// MSExcelConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.gbImportType);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.MinimumSize = new System.Drawing.Size(504, 548);
			this.Name = "MSExcelConfiguratorControl";
			this.Size = new System.Drawing.Size(504, 548);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.MSExcelConfiguratorControl_Validating);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.gbImportType.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the comment-rule dialog modally; its edits reach the configuration only through
		/// StoreGuiDataInConfig.
		/// </summary>
		private void btn_CommentOptions_Click(object sender, System.EventArgs e)
		{
			// init and popup comment operation modification dialog
			advComOptions.ShowDialog();
		}

		/// <summary>
		/// AddCommentCell judges the typed cell; a rejected value turns the box ColorBad, an
		/// accepted one ColorOK, and either way a change is signalled.
		/// </summary>
		private void txt_GeneralComment_TextChanged(object sender, System.EventArgs e)
		{
		
			// check and remove general comment (if there was one)
			Color c = MyRange.ColorOK;
			if (!generalComment.AddCommentCell(this.txt_GeneralComment.Text)) 
			{ 
				c=MyRange.ColorBad;
			}
			txt_GeneralComment.BackColor=c;
			OnChanged(sender,e);
		}

		/// <summary>
		/// CheckedChanged fires on both the radio being cleared and the one being set, so
		/// orientation is only written for the checked one; OnChanged still fires for both.
		/// </summary>
		private void radioLRTD_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioLRTD.Checked) orientation=LinearizationDirOptions.LRTD;
			OnChanged(sender,e);
		}

		private void radioRLTD_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioRLTD.Checked) orientation=LinearizationDirOptions.RLTD;
			OnChanged(sender,e);
		}

		private void radioTDLR_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioTDLR.Checked) orientation=LinearizationDirOptions.TDLR;
			OnChanged(sender,e);
		}

		private void radioTDRL_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioTDRL.Checked) orientation=LinearizationDirOptions.TDRL;
			OnChanged(sender,e);
		}

		/// <summary>
		/// The text box is only enabled while an Excel instance is open, since the rule is checked
		/// against the workbook.
		/// </summary>
		private void radioSimpleComment_CheckedChanged(object sender, System.EventArgs e)
		{
			txt_GeneralComment.Enabled=radioSimpleComment.Checked && !closed;
			OnChanged(sender,e);
		}

		private void radioAdvancedComment_CheckedChanged(object sender, System.EventArgs e)
		{
			btn_CommentOptions.Enabled=radioAdvancedComment.Checked && !closed;
			OnChanged(sender,e);
		}

		/// <summary>
		/// Clears the target and adds the same MyRange references from the source, so both lists
		/// share objects. A non-MyRange item throws InvalidCastException in the foreach.
		/// </summary>
		private void CopyRanges(ArrayList src, ArrayList trgt)
		{
			trgt.Clear();
			foreach(MyRange m in src) trgt.Add(m);
		}

		/// <summary>
		/// The context options button follows the checkbox, and only while Excel is open.
		/// </summary>
		private void chk_UseContextIDs_CheckedChanged(object sender, System.EventArgs e)
		{
			btn_ContextOptions.Enabled=chk_UseContextIDs.Checked && !closed;
			OnChanged(sender,e);
		}

		private void btn_ContextOptions_Click(object sender, System.EventArgs e)
		{
			// init and popup context settings modification dialog
			contextOptions.ShowDialog();
		}

		/// <summary>
		/// Reading flushes the controls into config first and returns that same instance, not a
		/// copy.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				StoreGuiDataInConfig();
				return config;
			}
			set
			{
				// A null value is replaced by a default configuration. Setting the controls below
				// fires their change handlers, which is why ResetChanged runs at the end.
				config=(MSExcelFilterConfiguration)value;
				if (config==null) config=new MSExcelFilterConfiguration();
				radioLRTD.Checked=config.LinearizationDir==LinearizationDirOptions.LRTD;
				radioRLTD.Checked=config.LinearizationDir==LinearizationDirOptions.RLTD;
				radioTDLR.Checked=config.LinearizationDir==LinearizationDirOptions.TDLR;
				radioTDRL.Checked=config.LinearizationDir==LinearizationDirOptions.TDRL;
				radioNoComment.Checked=config.CommentType==CommentTypes.No;
				radioSimpleComment.Checked=config.CommentType==CommentTypes.Simple;
				radioAdvancedComment.Checked=config.CommentType==CommentTypes.Advanced;
				chk_Aspose.Checked=config.UseAsposeForConversions;
				chk_IncludeFormulae.Checked=config.IncludeFormulae;
				chk_IncludeSheetNames.Checked=config.IncludeSheetNames;
				chk_UseContextIDs.Checked=config.UseContextIDs;
				chk_IncludeHidden.Checked=config.IncludeHiddenWorksheets;
				txt_GeneralComment.Text=config.GeneralComment;
				// Each range list is cleared and refilled from the configuration, then its list
				// box is rebuilt so the display matches.
				excludedRangeSelector.MyRanges.Clear();
				foreach(MyRange m in config.ExcludedRangeList) 
				{
					excludedRangeSelector.MyRanges.Add(m);
				}
				excludedRangeSelector.RebuildListBoxContent();
				advComOptions.excludeRangeSelector.MyRanges.Clear();
				advComOptions.ruleRangeSelector.MyRanges.Clear();
				CopyRanges(config.NoCommentRanges,advComOptions.excludeRangeSelector.MyRanges);
				CopyRanges(config.AdvCommentRules,advComOptions.ruleRangeSelector.MyRanges);

				advComOptions.excludeRangeSelector.RebuildListBoxContent();
				advComOptions.ruleRangeSelector.RebuildListBoxContent();
				contextOptions.excludeRangeSelector.MyRanges.Clear();
				contextOptions.ruleRangeSelector.MyRanges.Clear();
				CopyRanges(config.NoContextRanges,contextOptions.excludeRangeSelector.MyRanges);
				CopyRanges(config.AdvContextRules,contextOptions.ruleRangeSelector.MyRanges);
		
				contextOptions.excludeRangeSelector.RebuildListBoxContent();
				contextOptions.ruleRangeSelector.RebuildListBoxContent();

				// Setting rbImportAsXLS runs rbImportAsXLS_CheckedChanged when the state changes,
				// which writes ImportType back and swaps the visible controls.
				xlsxConfigControl.Configuration = config.XLSXConfiguration;
				rbImportAsXLS.Checked = (config.ImportType == MSExcelFilterConfiguration.MSExcelImportType.XLS);

				ActivateControls();

				ResetChanged();
			}
		}

		/// <summary>
		/// Only one radio per group can be checked, so at most one assignment per group applies; if
		/// none is checked, the stored value stays. ImportType is XLS only when that radio is
		/// checked, otherwise XLSX. The child's settings are copied in through CopyData.
		/// </summary>
		private void StoreGuiDataInConfig()
		{
			if(radioLRTD.Checked) config.LinearizationDir=LinearizationDirOptions.LRTD;
			if(radioRLTD.Checked) config.LinearizationDir=LinearizationDirOptions.RLTD;
			if(radioTDLR.Checked) config.LinearizationDir=LinearizationDirOptions.TDLR;
			if(radioTDRL.Checked) config.LinearizationDir=LinearizationDirOptions.TDRL;
			if(radioNoComment.Checked) config.CommentType=CommentTypes.No;
			if(radioSimpleComment.Checked) config.CommentType=CommentTypes.Simple;
			if(radioAdvancedComment.Checked) config.CommentType=CommentTypes.Advanced;
			config.UseAsposeForConversions=chk_Aspose.Checked;
			config.IncludeFormulae=chk_IncludeFormulae.Checked;
			config.IncludeSheetNames=chk_IncludeSheetNames.Checked;
			config.UseContextIDs=chk_UseContextIDs.Checked;
			config.IncludeHiddenWorksheets=chk_IncludeHidden.Checked;
			config.GeneralComment=txt_GeneralComment.Text;

			config.ExcludedRangeList.Clear();
			foreach(MyRange m in excludedRangeSelector.MyRanges) config.ExcludedRangeList.Add(m);
			CopyRanges(advComOptions.excludeRangeSelector.MyRanges,config.NoCommentRanges);
			CopyRanges(advComOptions.ruleRangeSelector.MyRanges,config.AdvCommentRules);
			CopyRanges(contextOptions.excludeRangeSelector.MyRanges,config.NoContextRanges);
			CopyRanges(contextOptions.ruleRangeSelector.MyRanges,config.AdvContextRules);

			config.ImportType = rbImportAsXLS.Checked ? MSExcelFilterConfiguration.MSExcelImportType.XLS : MSExcelFilterConfiguration.MSExcelImportType.XLSX;
			config.XLSXConfiguration.CopyData(xlsxConfigControl.Configuration);
		}
		
		/// <summary>
		/// Keeps config.ImportType in step with the radio immediately, before the getter runs, then
		/// shows the matching control set.
		/// </summary>
		private void rbImportAsXLS_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportAsXLS.Checked)
			{
				config.ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLS;
			}
			else
			{
				config.ImportType = MSExcelFilterConfiguration.MSExcelImportType.XLSX;
			}
			showSelectedControl();
			OnChanged(sender, e);
		}
		
		/// <summary>
		/// Save and change tracking are passed on to the XLSX child, so its state follows the
		/// host's.
		/// </summary>
		public override void OnConfigurationSaved()
		{
			base.OnConfigurationSaved();
			xlsxConfigControl.OnConfigurationSaved();
		}

		public override bool HasChanges
		{
			get
			{
				// Reports changes made here or in the child control.
				return base.HasChanges || xlsxConfigControl.HasChanges;
			}
		}

		public override void HandleCreateConfigControlFinished()
		{
			base.HandleCreateConfigControlFinished();
			xlsxConfigControl.HandleCreateConfigControlFinished();
		}

		private void showSelectedControl()
		{
			// The XLS radio alone decides the mode: checked shows the four interop group boxes,
			// unchecked shows only the XLSX child.
			bool useSourceApp = rbImportAsXLS.Checked;

			groupBox1.Visible = useSourceApp;
			groupBox2.Visible = useSourceApp;
			groupBox3.Visible = useSourceApp;
			groupBox4.Visible = useSourceApp;
			xlsxConfigControl.Visible = !useSourceApp;
		}

		/// <summary>
		/// Validation writes the current controls into config so it is up to date without the
		/// getter being called.
		/// </summary>
		private void MSExcelConfiguratorControl_Validating(object sender, CancelEventArgs e)
		{
			StoreGuiDataInConfig();
		}

		/// <summary>
		/// Only marks the configuration changed; the flag is written in StoreGuiDataInConfig.
		/// </summary>
		private void chk_Aspose_CheckedChanged(object sender, EventArgs e)
		{
			OnChanged(null, null);
		}
	}
}
