/*
 * Edit dialog for the path text of a single export path rule. The constructor reads the rule type
 * to choose the title and whether import-folder tokens are offered, then loads the rule text into
 * ExportRuleEditControl. validateContent checks a temporary copy of the edited text. ResourceData
 * writes the text back into the original rule object, so that object's other data is kept for
 * saving.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Utils.Gui;
using RentaZo.Project.ExportPath;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.Dialogs.ExportPath
{
	using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;
	[DesignerCategory("Form")]
	public class ExportPathRuleEditForm : ResourceEditFormBase
	{
		private ExportPathResourceInfo.ExportPathRuleType ruleType;
		private bool changed;
		private ExportPathRule exportPathRule;	// to preserve server timestamp between loading and saving
		private System.ComponentModel.IContainer components;
		private ExportRuleEditControl exportRuleEditControl;

		public ExportPathRuleEditForm(ExportPathResourceInfo resourceInfo, ExportPathRule rule, ResourceEditSaveDelegate handleCommit)
			: base(resourceInfo, handleCommit, "Edit-export-path-rules.html")
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Set title and token visibility according to export rule type
			ruleType = resourceInfo.RuleType;
			string title;
			if(ruleType == ExportPathResourceInfo.ExportPathRuleType.File)
			{
				title = RentaZoResourceManager.Instance.GetResFxString("ExportPathRuleEditForm.DialogTitle.File");
				// File rules never offer import-folder tokens; Folder rules do.
				exportRuleEditControl.IncludeImportFolderTokens = false;
			}
			else if (ruleType == ExportPathResourceInfo.ExportPathRuleType.Folder)
			{
				title = RentaZoResourceManager.Instance.GetResFxString("ExportPathRuleEditForm.DialogTitle.Folder");
				exportRuleEditControl.IncludeImportFolderTokens = true;
			}
			else
			{
				throw new NotImplementedException("Forgotten export path rule type");
			}
		
			this.Text = title;

			// Set current rule value
			this.exportPathRule = rule;
			exportRuleEditControl.PathRule = rule.Rule;

			// The handler is attached after the text is loaded, and the flag is reset, so loading
			// the initial rule does not count as a change.
			exportRuleEditControl.RuleChanged += new EventHandler<EventArgs>(exportRuleEditControl_RuleChanged);
			changed = false;
		}

		private void exportRuleEditControl_RuleChanged(object sender, EventArgs e)
		{
			changed = true;
		}

		protected override bool validateContent()
		{
			// Validate for illegal characters
			ExportPathRule temporaryRule = new ExportPathRule(exportRuleEditControl.PathRule);
			List<string> invalidTokens;
			if (!temporaryRule.IsValid(false, true, false, ruleType == ExportPathResourceInfo.ExportPathRuleType.Folder, out invalidTokens))
			{
				string message = RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValid");
				// Invalid tokens are appended comma-separated after the base message, for example
				// "a, b".
				if (invalidTokens.Count > 0)
				{
					message += " " + RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.InvalidTokens");
					message += " ";
					message += String.Join(", ", invalidTokens.ToArray());
				}
				
				MessageBoxEx.ShowFromUIThread(
					message,
					RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValidHeader"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
				);
				return false;
			}

			return true;
		}

		public override IDataWithTimestamp ResourceData
		{
			get 
			{
				// Reassemble export path rule from form GUI to send to the server
				exportPathRule.Rule = exportRuleEditControl.PathRule;
				return exportPathRule; 
			}
		}

		protected override bool HasChanges()
		{
			// Only RuleChanged sets this flag, and only the constructor clears it.
			return changed;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.exportRuleEditControl = new ExportRuleEditControl();
			this.SuspendLayout();
			// 
			// exportRuleEditControl
			// 
			this.exportRuleEditControl.IncludeDriveTokens = true;
			this.exportRuleEditControl.IncludeExportDriveTokens = true;
			this.exportRuleEditControl.IncludeExportTokens = false;
			this.exportRuleEditControl.IncludeImportFolderTokens = false;
			this.exportRuleEditControl.Location = new System.Drawing.Point(8, 8);
			this.exportRuleEditControl.Name = "exportRuleEditControl";
			this.exportRuleEditControl.PathRule = "";
			this.exportRuleEditControl.Size = new System.Drawing.Size(600, 164);
			this.exportRuleEditControl.TabIndex = 0;
			// 
			// ExportPathRuleEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(614, 205);
			this.Controls.Add(this.exportRuleEditControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ExportPathRuleEditForm";
			this.Text = "";
			this.Controls.SetChildIndex(this.exportRuleEditControl, 0);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
