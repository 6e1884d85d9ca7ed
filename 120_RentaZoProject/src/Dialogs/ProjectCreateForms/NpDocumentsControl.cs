/*
 * Wraps a TranslationProjectSettingsControl that fills the whole page, passing the project
 * document, demo mode and refresh calls on to it, and re-raising its DocumentListChanged as
 * OptionsChanged so the wizard can react to document list changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using System.Reflection;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Languages;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	public class NpDocumentsControl : UserControl
	{
		public NpDocumentsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            
			// Localization runs even in the designer, but the event subscription is skipped there.
			if (DesignHelper.IsDesigning())
				return;

			translationProjectSettingsControl.DocumentListChanged += translationProjectSettingsControl_DocumentListChanged;
		}

        /// <summary>
        /// Raises OptionsChanged with null event arguments, and only when someone has subscribed.
        /// </summary>
        private void translationProjectSettingsControl_DocumentListChanged()
        {
            if (OptionsChanged != null)
                OptionsChanged(this, null);
        }

        public event EventHandler OptionsChanged;

		/// <summary>
		/// Each assignment also turns FullFunctionality off on the inner control.
		/// </summary>
		public ProjectDocument ProjectDocument
		{
			set
			{
				projectDoc = value;
				translationProjectSettingsControl.Document = value;
				translationProjectSettingsControl.FullFunctionality = false;
			}
		}
    
        /// <summary>
        /// The value is kept locally and also passed on to the inner control.
        /// </summary>
        public bool DemoMode
		{
			set
			{
				demoMode = value;
				translationProjectSettingsControl.DemoMode = value;
			}
		}

		public void UpdateDataGrid()
		{
			translationProjectSettingsControl.UpdateDataGrid();
		}

		public void FillTranslationList()
		{
			translationProjectSettingsControl.FillTranslationList();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.translationProjectSettingsControl = new TranslationProjectSettingsControl();
			this.SuspendLayout();
			//
			// translationProjectSettingsControl
			//
			this.translationProjectSettingsControl.Dock = DockStyle.Fill;
			this.translationProjectSettingsControl.Location = new Point(0, 0);
			this.translationProjectSettingsControl.Name = "translationProjectSettingsControl";
			this.translationProjectSettingsControl.Size = new Size(596, 287);
			this.translationProjectSettingsControl.TabIndex = 0;
			//
			// NpDocumentsControl
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.translationProjectSettingsControl);
			this.Name = "NpDocumentsControl";
			this.Size = new Size(596, 287);
			this.ResumeLayout(false);
		}

		#region local members
		private ProjectDocument projectDoc;
		private bool demoMode;
		private IContainer components;
		private TranslationProjectSettingsControl translationProjectSettingsControl;
		#endregion
	}
}
