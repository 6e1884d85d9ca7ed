using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
	/// <summary>
	/// The editor's auto-correct settings (no part held it; written from TranslationControl's call): the project's
	/// auto-correct lists (the AutoCorrect resources of its registry, those of the target language where the type is
	/// assigned per language), one at a time edited with AutoCorrectRuleEditControl, the primary one first; the text
	/// selected in the editor is offered as the replacement of a new rule. OK saves the lists that changed.
	/// </summary>
	public class AutoCorrectSettingsForm : Form
	{
		private const string resourceTypeName = "AutoCorrect";

		private ComboBox cbLists;
		private AutoCorrectRuleEditControl autoCorrectRuleEditControl;
		private Button btnOK;
		private Button btnCancel;
		private FlowLayoutPanel pnlButtons;

		private readonly List<ResourceRef> listRefs = new List<ResourceRef>();
		private readonly List<AutoCorrectData> listData = new List<AutoCorrectData>();
		private string selectedText;

		public AutoCorrectSettingsForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			cbLists.SelectedIndexChanged += (s, e) => autoCorrectRuleEditControl.AutoCorrectData = cbLists.SelectedIndex < 0 ? null : listData[cbLists.SelectedIndex];
			btnOK.Click += btnOK_Click;
		}

		/// <summary>
		/// Opens the lists of the registry; must run before the form is shown.
		/// </summary>
		public void Initialize(string targetLangCode, ProjectResourceRegistry autoCorrectResources, string selectedText)
		{
			this.selectedText = selectedText;
			List<ResourceRef> refs = ResourceManager.Instance.GetResourceType(autoCorrectResources.ResourceTypeName).AssociationType == ResourceAssociationType.PerLanguageOrOtherObject
				? autoCorrectResources.GetResources(targetLangCode) : autoCorrectResources.GetResources();
			foreach (ResourceRef r in refs)
			{
				ClientResourceManager.Instance.OpenResource(r.Url, resourceTypeName, r.Guid);
				listRefs.Add(r);
				listData.Add((AutoCorrectData)ClientResourceManager.Instance.GetData(r.Url, resourceTypeName, r.Guid));
				cbLists.Items.Add(r.Name);
			}
			cbLists.SelectedIndex = listRefs.Count == 0 ? -1 : Math.Max(0, listRefs.FindIndex(r => r.Primary));
			autoCorrectRuleEditControl.AutoCorrectData = cbLists.SelectedIndex < 0 ? null : listData[cbLists.SelectedIndex];
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (autoCorrectRuleEditControl.AutoCorrectData != null && selectedText != null)
				autoCorrectRuleEditControl.SetReplacerText(selectedText);
			autoCorrectRuleEditControl.FocusOriginal();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < listRefs.Count; i++)
			{
				if (!listData[i].HasChanges)
					continue;
				try
				{
					ClientResourceManager.Instance.SaveData(listRefs[i].Url, resourceTypeName, listRefs[i].Guid, listData[i]);
				}
				catch (Exception ex)
				{
					// Reported as the resource controls report a failed save; the form stays open.
					RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "BasicResourceControl.Messages.EditSaveFailed", true);
					return;
				}
			}
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (ResourceRef r in listRefs)
					ClientResourceManager.Instance.CloseResource(r.Url, r.Guid);
				listRefs.Clear();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.cbLists = new ComboBox();
			this.autoCorrectRuleEditControl = new AutoCorrectRuleEditControl();
			this.pnlButtons = new FlowLayoutPanel();
			this.btnCancel = new Button();
			this.btnOK = new Button();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbLists
			// 
			this.cbLists.Dock = DockStyle.Top;
			this.cbLists.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbLists.Name = "cbLists";
			this.cbLists.TabIndex = 0;
			// 
			// autoCorrectRuleEditControl
			// 
			this.autoCorrectRuleEditControl.Dock = DockStyle.Fill;
			this.autoCorrectRuleEditControl.Name = "autoCorrectRuleEditControl";
			this.autoCorrectRuleEditControl.TabIndex = 1;
			// 
			// pnlButtons
			// 
			this.pnlButtons.AutoSize = true;
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Controls.Add(this.btnOK);
			this.pnlButtons.Dock = DockStyle.Bottom;
			this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			// 
			// AutoCorrectSettingsForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(454, 330);
			this.Controls.Add(this.autoCorrectRuleEditControl);
			this.Controls.Add(this.cbLists);
			this.Controls.Add(this.pnlButtons);
			this.MinimumSize = new System.Drawing.Size(470, 335);
			this.Name = "AutoCorrectSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "AutoCorrect";
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
