/*
 * A Windows Forms settings panel that edits a layered-image converter configuration through two
 * checkboxes, one for hidden and one for locked text layers. A private PSDConfig holds the working
 * values. The ViewState setter copies incoming settings into it and pushes them to the checkboxes,
 * while each checkbox handler writes its state back and reports a change. The ViewState getter
 * hands out a clone of that working object.
 */
using System;
using Bridarix.Utils.GUI;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Utils.Gui;

namespace RentaZo.DocConverters.PSD
{
	public class PSDConfigControl : ParagraphBasedConfigControlBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private CheckBox cbImportHiddenLayer;
		private CheckBox cbImportLockedLayer;

		/// <summary>
		/// Working copy edited in place: ViewState copies into it and returns clones of it, so this
		/// instance itself is never handed out.
		/// </summary>
		private PSDConfig internalViewState = new PSDConfig();

		#region Constructors

		/// <summary>
		/// Creates the configuration control for layered image documents.
		/// </summary>
		public PSDConfigControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			UpdateControlStates();

			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Setting Checked above raises CheckedChanged, whose handlers call OnChanged, so the
			// changed state is reset only after the checkboxes are filled.
			ResetChanged();
		}

		#endregion // Constructors

		private void UpdateControlStates()
		{
			cbImportHiddenLayer.Checked = internalViewState.ImportHidden;
			cbImportLockedLayer.Checked = internalViewState.ImportLocked;
		}

		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				return internalViewState.Clone() as ParagraphBasedConverterConfigBase;
			}
			set
			{
				PSDConfig v = value as PSDConfig;
				// Null or any config type other than PSDConfig is rejected before any state is
				// touched.
				if (v == null)
				{
					throw new System.ArgumentException();
				}
				internalViewState.CopyData(value);

				UpdateControlStates();

				// Follows the constructor's order and clears the change reported by the checkbox
				// updates just above.
				ResetChanged();
			}
		}

		private void ConfigurationChanged(object sender, System.EventArgs e)
		{
			OnChanged(sender, e);
		}

		private void cbImportHiddenLayer_CheckedChanged(object sender, EventArgs e)
		{
			internalViewState.ImportHidden = cbImportHiddenLayer.Checked;
			OnChanged(sender, e);
		}

		private void cbImportLockedLayer_CheckedChanged(object sender, EventArgs e)
		{
			internalViewState.ImportLocked = cbImportLockedLayer.Checked;
			OnChanged(sender, e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			cbImportHiddenLayer = new System.Windows.Forms.CheckBox();
			cbImportLockedLayer = new System.Windows.Forms.CheckBox();
			SuspendLayout();
			// 
			// cbImportHiddenLayer
			// 
			cbImportHiddenLayer.Location = new System.Drawing.Point(8, 12);
			cbImportHiddenLayer.Name = "cbImportHiddenLayer";
			cbImportHiddenLayer.Size = new System.Drawing.Size(469, 17);
			cbImportHiddenLayer.TabIndex = 0;
			cbImportHiddenLayer.Text = "Import text from &hidden text layers";
			cbImportHiddenLayer.UseVisualStyleBackColor = true;
			cbImportHiddenLayer.CheckedChanged += new System.EventHandler(cbImportHiddenLayer_CheckedChanged);
			// 
			// cbImportLockedLayer
			// 
			cbImportLockedLayer.Location = new System.Drawing.Point(8, 28);
			cbImportLockedLayer.Name = "cbImportLockedLayer";
			cbImportLockedLayer.Size = new System.Drawing.Size(469, 24);
			cbImportLockedLayer.TabIndex = 1;
			cbImportLockedLayer.Text = "Import text from &locked text layers";
			cbImportLockedLayer.UseVisualStyleBackColor = true;
			cbImportLockedLayer.CheckedChanged += new System.EventHandler(cbImportLockedLayer_CheckedChanged);
			// 
			// PSDConfigControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(cbImportHiddenLayer);
			Controls.Add(cbImportLockedLayer);
			MinimumSize = new System.Drawing.Size(504, 548);
			Name = "PSDConfigControl";
			Size = new System.Drawing.Size(504, 548);
			ResumeLayout(false);
		}
		#endregion
    }
}
