/*
 * A page of four list editors bound to one handler: rules, custom lists, translation pairs and
 * conversions. UpdateControl splits the handler's stored strings into the editors. Each edit joins
 * every list back, revalidates the regular expressions, then marks the editors, toggles the
 * preview buttons and raises ContentValidityChanged with the result. Preview builds a separate
 * handler from what is on screen, and onApply writes the handler's data to its file path in binary
 * form. The handler must be assigned through the VeldeViklationHandler property before
 * UpdateControl or any edit.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.VeldeViklation;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Summary description for VeldeViklationControl.
	/// </summary>
	[RentaZo.Common.RentaZoLocalized()]
	public class VeldeViklationControl : RentaZo.Controls.ConfigPageBase2
	{

		/// <summary>
		/// Protected so the subclass can resize and reposition the tabs and pages.
		/// </summary>
		protected System.Windows.Forms.TabControl tabControl;
		protected System.Windows.Forms.TabPage tabPage1;
		protected System.Windows.Forms.TabPage tabPage3;
		protected System.Windows.Forms.TabPage tabPage4;
		protected System.Windows.Forms.TabPage tabPage5;

/// <summary>
/// UpdateControl gives each editor a ControlNumber, and SubControlChanged matches against it to
/// choose which editor to mark red.
/// </summary>
public SettingsControl veldeViklateRulesControl;
		public SettingsControlEx lang2Control;
		public RentaZo.TranslationEnvironment.GUI.VeldeViklation.ConvControl convControl;
		public SettingsControl regexExtensionControl;

		protected RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler veldeViklationHandler;
		/// <summary>
		/// Only the property setter keeps these two in step. Assigning the protected field directly
		/// leaves this reference on the old handler, which SubControlChanged still writes to.
		/// </summary>
		private RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler localVeldeViklationHandler;

		/// <summary>
		/// Backing delegate for ContentValidityChanged; it is invoked directly in
		/// SubControlChanged.
		/// </summary>
		private ContentValidityChangedHandler k;
		public event ContentValidityChangedHandler ContentValidityChanged
		{
			// Synchronized makes add and remove lock on this instance, so concurrent subscriptions
			// do not lose each other.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				k += value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				k -= value;
			}
		}

		/// <summary>
		/// Receives true when all expressions validated after an edit, and false when one threw.
		/// </summary>
		public delegate void ContentValidityChangedHandler(bool b);

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VeldeViklationControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// These inner label texts are set from resource keys after the localizer pass.
			veldeViklateRulesControl.MainLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.veldeViklateRulesControl.MainLabel.Text");
			veldeViklateRulesControl.ChildLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.veldeViklateRulesControl.ChildLabel.Text");
			lang2Control.ChildLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.lang2Control.ChildLabel.Text");
			lang2Control.MainLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.lang2Control.MainLabel.Text");
			regexExtensionControl.ChildLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.regexExtensionControl.ChildLabel.Text");
			regexExtensionControl.MainLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.regexExtensionControl.MainLabel.Text");
			convControl.MainLabel.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.VeldeViklationControl.convControl.MainLabel.Text");
	
			// Set event handlers
			veldeViklateRulesControl.ListChanged +=new SettingsControl.ListChangedEventHandler(SubControlChanged);
			// All four editors report to the same handler, which rewrites every list in the
			// handler whichever one changed.
			regexExtensionControl.ListChanged +=new SettingsControl.ListChangedEventHandler(SubControlChanged);
			lang2Control.ListChanged +=new SettingsControlEx.ListChangedEventHandler(SubControlChanged);
			convControl.ListChanged+=new RentaZo.TranslationEnvironment.GUI.VeldeViklation.ConvControl.ListChangedEventHandler(SubControlChanged);

			// A preview from any tab covers the lists of all tabs together.
			veldeViklateRulesControl.PreviewRequested+=new SettingsControl.EventHandler(PreviewRequested);
			regexExtensionControl.PreviewRequested +=new SettingsControl.EventHandler(PreviewRequested);
			lang2Control.PreviewRequested+=new SettingsControlEx.PreviewRequestHandler(PreviewRequested);
			convControl.PreviewRequested+=new RentaZo.TranslationEnvironment.GUI.VeldeViklation.ConvControl.PreviewRequestHandler(PreviewRequested);

			veldeViklateRulesControl.MaxChildElement= 1;
		}

		/// <summary>
		/// GlobalVeldeViklationControl replaces this method without calling it, so steps added
		/// here do not run in that variant.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The base load runs first, then all four editors get their layout setup, which the
			// subclass's replacement only partly repeats.
			base.OnLoad (e);
			regexExtensionControl.InitNastyLayout();
			regexExtensionControl.ImportExportEnabled=false;
			veldeViklateRulesControl.InitNastyLayout();
			veldeViklateRulesControl.ImportExportEnabled=false;
			lang2Control.InitNastyLayout();
			convControl.InitNastyLayout();
			// Makes the tab control cover this whole page.
			tabControl.Dock=DockStyle.Fill;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			//After changing anything here, check the source of the resource file
			//Non-standard Values are to be removed before localizing!
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VeldeViklationControl));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.veldeViklateRulesControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.regexExtensionControl = new RentaZo.TranslationEnvironment.GUI.SettingsControl();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.lang2Control =new RentaZo.TranslationEnvironment.GUI.SettingsControlEx();
			this.tabPage4 = new System.Windows.Forms.TabPage();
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
			this.tabControl.Size = new System.Drawing.Size(616, 370);
			this.tabControl.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.veldeViklateRulesControl);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(608, 344);
			this.tabPage1.TabIndex = 2;
			this.tabPage1.Text = "Auto-translation rules";
			this.tabPage1.UseVisualStyleBackColor = true;
			this.tabPage1.Leave += new System.EventHandler(this.tabPage1_Leave);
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
			this.veldeViklateRulesControl.Size = new System.Drawing.Size(608, 344);
			this.veldeViklateRulesControl.TabIndex = 3;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.regexExtensionControl);
			this.tabPage5.Location = new System.Drawing.Point(4, 22);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(608, 344);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "Custom lists";
			this.tabPage5.UseVisualStyleBackColor = true;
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
			this.regexExtensionControl.Size = new System.Drawing.Size(608, 344);
			this.regexExtensionControl.TabIndex = 5;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.lang2Control);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(608, 344);
			this.tabPage3.TabIndex = 6;
			this.tabPage3.Text = "Translation pairs";
			this.tabPage3.UseVisualStyleBackColor = true;
			this.tabPage3.Visible = false;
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
			this.lang2Control.Size = new System.Drawing.Size(608, 344);
			this.lang2Control.TabIndex = 7;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.convControl);
			this.tabPage4.Location = new System.Drawing.Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(608, 344);
			this.tabPage4.TabIndex = 8;
			this.tabPage4.Text = "Conversions";
			this.tabPage4.UseVisualStyleBackColor = true;
			this.tabPage4.Visible = false;
			// 
			// convControl
			// 
			this.convControl.ControlNumber = 0;
			this.convControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.convControl.Location = new System.Drawing.Point(0, 0);
			this.convControl.MetricConverterList = ((System.Collections.ArrayList)(resources.GetObject("convControl.MetricConverterList")));
			this.convControl.Name = "convControl";
			this.convControl.Size = new System.Drawing.Size(608, 344);
			this.convControl.TabIndex = 9;
			// 
			// VeldeViklationControl All
			// 
			//After changing anything here, check the source of the resource file
			//Non-standard Values are to be removed before localizing!
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.tabControl);
			this.Name = "VeldeViklationControl";
			this.Size = new System.Drawing.Size(616, 370);
			this.tabControl.ResumeLayout(false);   
			this.tabPage1.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);           
			this.tabPage4.ResumeLayout(false);     
			this.ResumeLayout(false);

		}
		#endregion

		#region public methods
		/// <summary>
		/// Does nothing without a handler. Each stored string is split into editor rows with
		/// SplitTransform.
		/// </summary>
		public void UpdateControl()
		{

			if (veldeViklationHandler != null)
			{
				veldeViklateRulesControl.MainList = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.VeldeViklateList, false);
				regexExtensionControl.MainList = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.RegexExtensionNames, false);
				lang2Control.MainList1 = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.TranslationSource, false);
				lang2Control.MainList2 = veldeViklationHandler.RulePreprocesser.SplitTransform(veldeViklationHandler.TranslationDest, false);
				convControl.MetricConverterList=veldeViklationHandler.MetricsConverterList;

				// The designer sets every ControlNumber to 0; these distinct numbers 1 to 4 let
				// SubControlChanged tell the editors apart.
				veldeViklateRulesControl.ControlNumber=1;
				regexExtensionControl.ControlNumber=2;
				lang2Control.ControlNumber=3;
				convControl.ControlNumber=4;

				// Clears any red marks from the three text editors; convControl has no fill call.
				veldeViklateRulesControl.FillWhite();
				regexExtensionControl.FillWhite();
				lang2Control.FillWhite();
			}
		
		}

		/// <summary>
		/// The setter assigns both handler fields so the subclass and SubControlChanged see the
		/// same object.
		/// </summary>
		public RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler VeldeViklationHandler
		{
			set
			{
				veldeViklationHandler=value;
				localVeldeViklationHandler=value;
			}

			get
			{
				return(veldeViklationHandler);
			}
		}

		#endregion

		#region eventhandlers

		/// <summary>
		/// Requires VeldeViklationHandler to be set before the first edit. Every list is copied
		/// back, not only the edited one, so the handler always matches the screen.
		/// </summary>
		public bool SubControlChanged(object sender, bool mainList, int controlNumber)
		{
			localVeldeViklationHandler.VeldeViklateList = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(veldeViklateRulesControl.MainList, false);
			localVeldeViklationHandler.RegexExtensionNames = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);
			localVeldeViklationHandler.TranslationSource = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList1, false);
			localVeldeViklationHandler.TranslationDest = localVeldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList2, false);
			localVeldeViklationHandler.MetricsConverterList = convControl.MetricConverterList;

			// The page is marked changed before validation, so even an edit that fails validation
			// counts as a change.
			setChanged();

			try
			{
				// If validation succeeds, all marks are cleared, previews are re-enabled, the
				// failing-string record is reset to empty and listeners get true.
				localVeldeViklationHandler.UpdateRegexList();
				veldeViklateRulesControl.FillWhite();
				regexExtensionControl.FillWhite();
				lang2Control.FillWhite();
				veldeViklateRulesControl.BtnPreview=true;
				regexExtensionControl.BtnPreview=true;
				lang2Control.BtnPreview=true;
				localVeldeViklationHandler.StringBeingValidated="";
				if(k!=null)
					k(true);
			}
			catch (ArgumentException ae)
			{
				// Only the editor whose ControlNumber equals controlNumber is marked, and mainList
				// picks which of its lists. For example, controlNumber 2 marks
				// regexExtensionControl. convControl's number 4 has no branch, so no editor is
				// marked for it.
				if (controlNumber==veldeViklateRulesControl.ControlNumber)
				{
					veldeViklateRulesControl.FillRed(mainList);
				}
				else if (controlNumber==regexExtensionControl.ControlNumber)
				{
					regexExtensionControl.FillRed(mainList);
				}
				else if (controlNumber==lang2Control.ControlNumber)
				{
					lang2Control.FillRed(mainList);
				}
				// While any expression is invalid, preview is off in all three editors, not only
				// the failing one.
				veldeViklateRulesControl.BtnPreview=false;
				regexExtensionControl.BtnPreview=false;
				lang2Control.BtnPreview=false;
				if(k!=null)
					k(false);

				string msg = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text"), localVeldeViklationHandler.StringBeingValidated);

				string capt = AppDefines.AppName;
				MessageBox.Show(msg, capt, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}



			// Always returns true; failure is reported through the event and the message box
			// instead.
			return(true);
		}

		public void PreviewRequested(object sender)
		{
			// This local variable hides the field: the preview uses a fresh handler and data built
			// from the screen, so the stored handler is left untouched.
			RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler veldeViklationHandler=new RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationHandler();
			RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData veldeViklationData=new RentaZo.TranslationEnvironment.VeldeViklation.VeldeViklationData();
			veldeViklationData.VeldeViklateList=veldeViklationHandler.RulePreprocesser.ConcatTransform(veldeViklateRulesControl.MainList,false);
			veldeViklationData.RegexExtensionNames=veldeViklationHandler.RulePreprocesser.ConcatTransform(regexExtensionControl.MainList, false);
			veldeViklationData.TranslationSource=veldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList1, false);
			veldeViklationData.TranslationDest=veldeViklationHandler.RulePreprocesser.ConcatTransform(lang2Control.MainList2, false);
			veldeViklationData.MetricsConverterList=convControl.MetricConverterList;
			veldeViklationHandler.VeldeViklationData=veldeViklationData;

			try
			{
				// On a validation error the message is shown, but the preview dialog still opens
				// afterwards.
				veldeViklationHandler.UpdateRegexList();
			}
			catch (ArgumentException ae)
			{
				string msg =string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.InvalidRegularExpression.Text"), veldeViklationHandler.StringBeingValidated);

				string capt = AppDefines.AppName;
				MessageBox.Show(msg, capt, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			VeldeViklationPreviewForm dlg = new VeldeViklationPreviewForm(veldeViklationHandler);
			// The dialog takes the parent form's TopMost setting.
			dlg.TopMost=ParentForm.TopMost;
			// Modal; the dialog is disposed only after it closes.
			dlg.ShowDialog();
			dlg.Dispose();
		}

		#endregion

		#region override functions
		protected override bool onApply()
		{
			// The subclass overrides this to save through SaveChanges instead, so this binary
			// write applies only to this base page.
			SerializationHelper.SerializeBinary(VeldeViklationHandler.VeldeViklationData, VeldeViklationHandler.FilePath);
			return(true);
		}

		protected override bool onInit()
		{
			return(true);
		}

		#endregion

		private void tabPage1_Leave(object sender, System.EventArgs e)
		{
			// Leaving the rules tab only warns; the tab change is not cancelled.
			if(veldeViklateRulesControl.isEmptyReplaceOrderRules())
			{
				string msg = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationEnvironment.EmptyReplaceOrderRules.Text");
				MessageBox.Show(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
