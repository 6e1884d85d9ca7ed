/*
 * Shows translation memory settings in three groups of radio buttons and check boxes, and exposes
 * each group through typed properties that a hosting form reads and writes. The constructor builds
 * the controls and localizes their texts. Outside the designer, it also disables the context
 * choices and reverse lookup unless the activation check passes. The store-document-name box
 * decides whether the full-path box is usable, and the multiple-translations box forwards its
 * changes through MultipleTranslationsCheckedChanged. SetEditingModeToReadonly,
 * SetEditingModeToModification and DisableReadOnly only disable controls and never re-enable them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Controls;
using RentaZo.Common;
using System.Reflection;
using RentaZo.Common.Activation;

namespace RentaZo.TranslationMemory.GUI.Management
{
	public class TMPropertiesControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private GroupBox groupBoxContext;
		private GroupBox groupBoxRecordOfOrigin;
		private GroupBox groupBoxBehavior;
		private RadioButton rbContextIceSpice;
		private RadioButton rbContextSimple;
		private RadioButton rbContextNone;
		private CheckBox cbStoreFullPath;
		private CheckBox cbStoreDocumentName;
		private CheckBox cbAllowReverse;
		private CheckBox cbAllowMultiple;
		/// <summary>
		/// Label used as a warning icon: its image comes from the resource "warn", it starts
		/// hidden, and ShowAllowMultipleTranslationsWarnIcon shows or hides it.
		/// </summary>
		private Label lblAllowMultipleWarningImage;
		private ToolTip tltpAllowMultipleWarningImage;
		private CheckBox cbReadOnly;

		public TMPropertiesControl()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			this.InitializeComponent();

			// Returning here skips localization and the activation gate, so the designer shows the
			// layout exactly as InitializeComponent built it.
			if( RentaZo.Common.DesignHelper.IsDesigning() )
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// Unless the auth code for this product code is 1, simple context, double context and
			// reverse lookup are disabled and unchecked, and No context is forced, so Context then
			// reads None and AllowReverseLookup reads false.
			if (1 != ActivationHandler.GetAuthCode(ARC.ActivationKeyGenerator.ProductCode.eTranslationMemoryServerOnly))
			{
				rbContextSimple.Enabled = false;
				rbContextIceSpice.Enabled = false;
				cbAllowReverse.Enabled = false;
				rbContextSimple.Checked = false;
				rbContextIceSpice.Checked = false;
				cbAllowReverse.Checked = false;
				rbContextNone.Checked = true;
			}
		}

		/// <summary>
		/// Raised with the multiple-translations check box as sender and its new state, whether the
		/// change came from the user or from the AllowMultipleTranslations setter.
		/// </summary>
		public delegate void MultipleTranslationsCheckedChangedHandler(Control sender, bool isChecked);

		public event MultipleTranslationsCheckedChangedHandler MultipleTranslationsCheckedChanged;

		#region Properties
		public TMContextType Context
		{
			// Maps the checked radio button to the enum; the three buttons sit in one group box,
			// so at most one of them is checked at a time.
			get
			{
				if( this.rbContextNone.Checked )
				{
					return TMContextType.None;
				}
				else if( this.rbContextSimple.Checked )
				{
					return TMContextType.Simple;
				}
				else if( this.rbContextIceSpice.Checked )
				{
					return TMContextType.IceSpice;
				}

				// should not get here
				return TMContextType.Default;
			}
			set
			{
				// Each case sets all three buttons explicitly; TMContextType.Default, or any value
				// other than the three handled ones, throws instead of selecting a button.
				switch( value )
				{
					case TMContextType.None:
						this.rbContextNone.Checked = true;
						this.rbContextSimple.Checked = false;
						this.rbContextIceSpice.Checked = false;
						break;
					case TMContextType.Simple:
						this.rbContextNone.Checked = false;
						this.rbContextSimple.Checked = true;
						this.rbContextIceSpice.Checked = false;
						break;
					case TMContextType.IceSpice:
						this.rbContextNone.Checked = false;
						this.rbContextSimple.Checked = false;
						this.rbContextIceSpice.Checked = true;
						break;
					default:
						throw new InvalidOperationException( "TMContextType is undefined." );
				}
			}
		}

		public bool AllowMultipleTranslations
		{
			get { return this.cbAllowMultiple.Checked; }
			set { this.cbAllowMultiple.Checked = value; }
		}

		public bool ShowAllowMultipleTranslationsWarnIcon
		{
			get { return this.lblAllowMultipleWarningImage.Visible; }
			set { this.lblAllowMultipleWarningImage.Visible = value; }
		}

		public bool AllowReverseLookup
		{
			get { return this.cbAllowReverse.Checked; }
			set { this.cbAllowReverse.Checked = value; }
		}

		/// <summary>
		/// Reads true only when both simple and double context are enabled; No context is not
		/// touched here, so it stays selectable either way.
		/// </summary>
		public bool EnableContext
		{
			get { return rbContextSimple.Enabled && rbContextIceSpice.Enabled; }
			set
			{
				rbContextSimple.Enabled = value;
				rbContextIceSpice.Enabled = value;
			}
		}

		public bool ReadOnly
		{
			get { return this.cbReadOnly.Checked; }
			set { this.cbReadOnly.Checked = value; }
		}

		public bool StoreDocumentName
		{
			get 
			{
				return this.cbStoreDocumentName.Checked;
			}
			set 
			{
				// The full-path box is enabled only while document names are stored, so full path
				// can be edited only in that state.
				cbStoreFullPath.Enabled = value;
				this.cbStoreDocumentName.Checked = value;
			}
		}

		public bool StoreFullPath
		{
			get
			{
				// Full path counts only while its box is enabled; for example, a checked full-path
				// box with document name unchecked reads false, and the check mark is kept for
				// when document name is turned back on.
				return this.cbStoreFullPath.Checked && cbStoreFullPath.Enabled;				
			}
			set
			{
				this.cbStoreFullPath.Checked = value;
			}
		}
		#endregion

		public void SetEditingModeToReadonly()
		{
			cbAllowReverse.Enabled = false;
			cbAllowMultiple.Enabled = false;
			rbContextNone.Enabled = false;
			rbContextSimple.Enabled = false;
			rbContextIceSpice.Enabled = false;
			cbReadOnly.Enabled = false;
		}

		/// <summary>
		/// Unlike SetEditingModeToReadonly, this leaves the read-only box enabled, so the read-only
		/// flag is the only option that stays editable.
		/// </summary>
		public void SetEditingModeToModification()
		{
			cbAllowMultiple.Enabled = false;
			cbAllowReverse.Enabled = false;
			rbContextNone.Enabled = false;
			rbContextSimple.Enabled = false;
			rbContextIceSpice.Enabled = false;

		}

		public void DisableReadOnly()
		{
			this.cbReadOnly.Enabled = false;
		}

		#region Handlers
		private void cbStoreDocumentName_CheckedChanged(object sender, System.EventArgs e)
		{
			// Routes user clicks through the StoreDocumentName setter to update the full-path box;
			// setting Checked to its current value raises no second CheckedChanged, so this does
			// not loop.
			StoreDocumentName = cbStoreDocumentName.Checked;
		}

		private void cbAllowMultiple_CheckedChanged( object sender, EventArgs e )
		{
			// The null check skips raising the event when nothing is subscribed.
			if ( this.MultipleTranslationsCheckedChanged != null )
			{
				this.MultipleTranslationsCheckedChanged( cbAllowMultiple, this.cbAllowMultiple.Checked );
			}
		}
		#endregion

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMSettingsForm));
			this.groupBoxContext = new System.Windows.Forms.GroupBox();
			this.rbContextIceSpice = new System.Windows.Forms.RadioButton();
			this.rbContextSimple = new System.Windows.Forms.RadioButton();
			this.rbContextNone = new System.Windows.Forms.RadioButton();
			this.groupBoxRecordOfOrigin = new System.Windows.Forms.GroupBox();
			this.cbStoreFullPath = new System.Windows.Forms.CheckBox();
			this.cbStoreDocumentName = new System.Windows.Forms.CheckBox();
			this.groupBoxBehavior = new System.Windows.Forms.GroupBox();
			this.cbReadOnly = new System.Windows.Forms.CheckBox();
			this.cbAllowReverse = new System.Windows.Forms.CheckBox();
			this.cbAllowMultiple = new System.Windows.Forms.CheckBox();
			this.lblAllowMultipleWarningImage = new System.Windows.Forms.Label();
			this.tltpAllowMultipleWarningImage = new System.Windows.Forms.ToolTip();
			this.groupBoxContext.SuspendLayout();
			this.groupBoxRecordOfOrigin.SuspendLayout();
			this.groupBoxBehavior.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxContext
			// 
			this.groupBoxContext.Controls.Add(this.rbContextIceSpice);
			this.groupBoxContext.Controls.Add(this.rbContextSimple);
			this.groupBoxContext.Controls.Add(this.rbContextNone);
			this.groupBoxContext.Location = new System.Drawing.Point(4, 4);
			this.groupBoxContext.Name = "groupBoxContext";
			this.groupBoxContext.Size = new System.Drawing.Size(359, 92);
			this.groupBoxContext.TabIndex = 0;
			this.groupBoxContext.TabStop = false;
			this.groupBoxContext.Text = "Context";
			// 
			// rbContextIceSpice
			// 
			this.rbContextIceSpice.Location = new System.Drawing.Point(6, 64);
			this.rbContextIceSpice.Name = "rbContextIceSpice";
			this.rbContextIceSpice.Size = new System.Drawing.Size(292, 24);
			this.rbContextIceSpice.TabIndex = 26;
			this.rbContextIceSpice.TabStop = true;
			this.rbContextIceSpice.Text = "&Double context";
			this.rbContextIceSpice.UseVisualStyleBackColor = true;
			// 
			// rbContextSimple
			// 
			this.rbContextSimple.Checked = true;
			this.rbContextSimple.Location = new System.Drawing.Point(6, 42);
			this.rbContextSimple.Name = "rbContextSimple";
			this.rbContextSimple.Size = new System.Drawing.Size(292, 24);
			this.rbContextSimple.TabIndex = 25;
			this.rbContextSimple.TabStop = true;
			this.rbContextSimple.Text = "&Simple context";
			this.rbContextSimple.UseVisualStyleBackColor = true;
			// 
			// rbContextNone
			// 
			this.rbContextNone.Location = new System.Drawing.Point(6, 19);
			this.rbContextNone.Name = "rbContextNone";
			this.rbContextNone.Size = new System.Drawing.Size(292, 24);
			this.rbContextNone.TabIndex = 24;
			this.rbContextNone.TabStop = true;
			this.rbContextNone.Text = "&No context";
			this.rbContextNone.UseVisualStyleBackColor = true;
			// 
			// groupBoxRecordOfOrigin
			// 
			this.groupBoxRecordOfOrigin.Controls.Add(this.cbStoreFullPath);
			this.groupBoxRecordOfOrigin.Controls.Add(this.cbStoreDocumentName);
			this.groupBoxRecordOfOrigin.Location = new System.Drawing.Point(368, 4);
			this.groupBoxRecordOfOrigin.Name = "groupBoxRecordOfOrigin";
			this.groupBoxRecordOfOrigin.Size = new System.Drawing.Size(370, 66);
			this.groupBoxRecordOfOrigin.TabIndex = 1;
			this.groupBoxRecordOfOrigin.TabStop = false;
			this.groupBoxRecordOfOrigin.Text = "Record of origin";
			// 
			// cbStoreFullPath
			// 
			this.cbStoreFullPath.AutoSize = true;
			this.cbStoreFullPath.Location = new System.Drawing.Point(26, 42);
			this.cbStoreFullPath.Name = "cbStoreFullPath";
			this.cbStoreFullPath.Size = new System.Drawing.Size(118, 21);
			this.cbStoreFullPath.TabIndex = 29;
			this.cbStoreFullPath.Text = "Store full path";
			this.cbStoreFullPath.UseVisualStyleBackColor = true;
			// 
			// cbStoreDocumentName
			// 
			this.cbStoreDocumentName.Checked = true;
			this.cbStoreDocumentName.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbStoreDocumentName.Location = new System.Drawing.Point(6, 19);
			this.cbStoreDocumentName.Name = "cbStoreDocumentName";
			this.cbStoreDocumentName.Size = new System.Drawing.Size(292, 20);
			this.cbStoreDocumentName.TabIndex = 28;
			this.cbStoreDocumentName.Text = "Store doc&ument name";
			this.cbStoreDocumentName.CheckedChanged += new System.EventHandler(this.cbStoreDocumentName_CheckedChanged);
			// 
			// groupBoxBehavior
			// 
			this.groupBoxBehavior.Controls.Add(this.cbReadOnly);
			this.groupBoxBehavior.Controls.Add(this.cbAllowReverse);
			this.groupBoxBehavior.Controls.Add(this.cbAllowMultiple);
			this.groupBoxBehavior.Controls.Add(this.lblAllowMultipleWarningImage);
			this.groupBoxBehavior.Location = new System.Drawing.Point(3, 102);
			this.groupBoxBehavior.Name = "groupBoxBehavior";
			this.groupBoxBehavior.Size = new System.Drawing.Size(360, 97);
			this.groupBoxBehavior.TabIndex = 2;
			this.groupBoxBehavior.TabStop = false;
			this.groupBoxBehavior.Text = "Behavior";
			// 
			// cbReadOnly
			// 
			this.cbReadOnly.Location = new System.Drawing.Point(7, 65);
			this.cbReadOnly.Name = "cbReadOnly";
			this.cbReadOnly.Size = new System.Drawing.Size(292, 20);
			this.cbReadOnly.TabIndex = 32;
			this.cbReadOnly.Text = "R&ead-only";
			// 
			// cbAllowReverse
			// 
			this.cbAllowReverse.Checked = true;
			this.cbAllowReverse.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAllowReverse.Location = new System.Drawing.Point(7, 42);
			this.cbAllowReverse.Name = "cbAllowReverse";
			this.cbAllowReverse.Size = new System.Drawing.Size(292, 20);
			this.cbAllowReverse.TabIndex = 31;
			this.cbAllowReverse.Text = "Allow re&verse lookup";
			// 
			// cbAllowMultiple
			// 
			this.cbAllowMultiple.Location = new System.Drawing.Point(7, 19);
			this.cbAllowMultiple.Name = "cbAllowMultiple";
			this.cbAllowMultiple.Size = new System.Drawing.Size(292, 20);
			this.cbAllowMultiple.TabIndex = 30;
			this.cbAllowMultiple.Text = "Allow &multiple translations";
			this.cbAllowMultiple.CheckedChanged += new System.EventHandler(this.cbAllowMultiple_CheckedChanged);
			// 
			// lblAllowMultipleWarningImage
			// 
			this.lblAllowMultipleWarningImage.BackColor = System.Drawing.Color.Transparent;
			this.lblAllowMultipleWarningImage.Location = new System.Drawing.Point(329, 17);
			this.lblAllowMultipleWarningImage.Name = "cbAllowMultipleWarningImage";
			this.lblAllowMultipleWarningImage.Size = new System.Drawing.Size(20, 20);
			this.lblAllowMultipleWarningImage.TabIndex = 30;
			this.lblAllowMultipleWarningImage.Image = ((System.Drawing.Image)(resources.GetObject("warn")));
			this.lblAllowMultipleWarningImage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAllowMultipleWarningImage.Visible = false;
			// 
			// tltpAllowMultipleWarningImage
			// 
			this.tltpAllowMultipleWarningImage.AutoPopDelay = 10000;
			this.tltpAllowMultipleWarningImage.ShowAlways = true;
			this.tltpAllowMultipleWarningImage.SetToolTip(this.lblAllowMultipleWarningImage, 
				global::RentaZo.Common.RentaZoResourceManager.Instance.GetString(
					"TranslationMemory.TMCreateForm.TMPropertiesControl.AllowMultipleWarningImageTooltip"));
			// 
			// TMPropertiesControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.groupBoxBehavior);
			this.Controls.Add(this.groupBoxRecordOfOrigin);
			this.Controls.Add(this.groupBoxContext);
			this.Name = "TMPropertiesControl";
			this.Size = new System.Drawing.Size(744, 199);
			this.groupBoxContext.ResumeLayout(false);
			this.groupBoxRecordOfOrigin.ResumeLayout(false);
			this.groupBoxRecordOfOrigin.PerformLayout();
			this.groupBoxBehavior.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
