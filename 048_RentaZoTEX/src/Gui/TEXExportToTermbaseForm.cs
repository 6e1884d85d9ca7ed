using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.TEX.Stopwords;

namespace RentaZo.TEX
{
	/// <summary>
	/// Asks where the accepted candidates are exported (in no part; written from its caller, TEXControl): the
	/// termbase, the entries' client, domain, subject and project, and whether the dropped candidates go to a
	/// stopword list (which one, as AddDroppedAsStopWordsForm asks).
	/// </summary>
	public class TEXExportToTermbaseForm : TEXDialogBase
	{
		private readonly ComboBox cmbTB = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 390 };
		private readonly TextBox txtClient = new TextBox { Width = 390 }, txtDomain = new TextBox { Width = 390 },
			txtSubject = new TextBox { Width = 390 }, txtProject = new TextBox { Width = 390 };
		private readonly CheckBox chkAddDropped = new CheckBox { AutoSize = true };
		private RadioButton rbAdded, rbCreated, rbNew;

		public TEXExportToTermbaseForm()
			: base("TEX.ExportToTB")
		{
			ClientSize = new System.Drawing.Size(420, 420);
			body.Controls.Add(cmbTB);
			foreach (var (key, box) in new[] { ("Client", txtClient), ("Domain", txtDomain), ("Subject", txtSubject), ("Project", txtProject) })
			{
				body.Controls.Add(new Label { Text = RentaZoResourceManager.Instance.GetString("TEX.ExportToTB." + key), AutoSize = true });
				body.Controls.Add(box);
			}
			chkAddDropped.Text = RentaZoResourceManager.Instance.GetString("TEX.ExportToTB.AddDropped");
			body.Controls.Add(chkAddDropped);
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}

		/// <summary>The termbases offered.</summary>
		public List<TBProjectInfo> TBs { get; set; }

		/// <summary>The session's stopword list (null: none).</summary>
		public ResourceInfo StopwordsResource { get; set; }

		/// <summary>The stopword list the session created (null: none).</summary>
		public ResourceInfo CreatedStopwordsResource { get; set; }

		public TBProjectInfo SelectedTB => cmbTB.SelectedIndex < 0 ? null : TBs[cmbTB.SelectedIndex];

		public string Client => txtClient.Text;

		public string Domain => txtDomain.Text;

		public string Subject => txtSubject.Text;

		public string Project => txtProject.Text;

		public bool AddDroppedCandidatesToStopwordList => chkAddDropped.Enabled && chkAddDropped.Checked;

		public StopwordListSource StopwordListSource =>
			rbAdded != null && rbAdded.Checked ? StopwordListSource.SessionAdded
			: rbCreated != null && rbCreated.Checked ? StopwordListSource.SessionCreated
			: StopwordListSource.CreateNew;

		/// <summary>Offers no adding of dropped candidates (there are none).</summary>
		public void DisableDroppedCandidateControls()
		{
			chkAddDropped.Checked = false;
			chkAddDropped.Enabled = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (TBProjectInfo tb in TBs)
				cmbTB.Items.Add(tb.GlobalInfo.Name);
			if (cmbTB.Items.Count > 0)
				cmbTB.SelectedIndex = 0;
			bool canAdd = StopwordsResource != null && !StopwordsResource.IsReadonly;
			bool canCreated = CreatedStopwordsResource != null && !CreatedStopwordsResource.IsReadonly;
			rbAdded = AddRadio(StopwordsResource != null ? StopwordsHelper.GetDisplayName(StopwordsResource) : RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.SessionList"), canAdd && chkAddDropped.Enabled);
			rbCreated = AddRadio(CreatedStopwordsResource != null ? StopwordsHelper.GetDisplayName(CreatedStopwordsResource) : RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.CreatedList"), canCreated && chkAddDropped.Enabled);
			rbNew = AddRadio(RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.NewList"), chkAddDropped.Enabled);
			(canAdd ? rbAdded : canCreated ? rbCreated : rbNew).Checked = true;
		}
	}
}
