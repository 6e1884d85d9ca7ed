using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// (In no part: written from its caller, 064's MultiAlignDocFilterSettingsControl, which adds documents to one side
	/// of a multi-document alignment import.) The files picked, each with the filter given for it (else the one the
	/// factory detects); the user may change a file's filter or its settings before OK. The caller opens it only when
	/// a file is unrecognized or must be configured, or when the documents are imported "as".
	/// </summary>
	public class MultiDocImportSettingsForm : Form
	{
		private readonly SortableBindingList<ImportableFile> importableFiles = new SortableBindingList<ImportableFile>();
		private readonly IProjectNameProvider projNameProvider;
		private readonly DataGridView dgvFiles = new DataGridView();
		private readonly LinkLabel lnkChangeFilter = new LinkLabel();
		private readonly LinkLabel lnkChangeSettings = new LinkLabel();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();

		public MultiDocImportSettingsForm(List<string> files, string[] converterNames, object[] converterConfigurations, bool importAs, IProjectNameProvider projNameProvider)
		{
			this.projNameProvider = projNameProvider;
			for (int i = 0; i < files.Count; i++)
			{
				IDocumentConverter converter = (converterConfigurations != null && i < converterConfigurations.Length ? converterConfigurations[i] as IDocumentConverter : null)
					?? DocumentConverterFactory.GetConverter(files[i]);
				string converterName = converterNames != null && i < converterNames.Length ? converterNames[i] : null;
				importableFiles.Add(new ImportableFile(files[i], converterName, converter));
			}

			Text = RentaZoResourceManager.Instance.GetString("MultiDocImportSettingsForm.Text");
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(560, 320);

			dgvFiles.SetBounds(8, 8, 544, 240);
			dgvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			dgvFiles.AutoGenerateColumns = false;
			dgvFiles.AllowUserToAddRows = false;
			dgvFiles.AllowUserToDeleteRows = false;
			dgvFiles.ReadOnly = true;
			dgvFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FileName", HeaderText = RentaZoResourceManager.Instance.GetString("MultiDocImportSettingsForm.FileName"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FileType", HeaderText = RentaZoResourceManager.Instance.GetString("MultiDocImportSettingsForm.FileType"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ImportSetting", HeaderText = RentaZoResourceManager.Instance.GetString("MultiDocImportSettingsForm.ImportSetting"), AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			dgvFiles.DataSource = importableFiles;

			lnkChangeFilter.Text = RentaZoResourceManager.Instance.GetString("MultiAlignImportControl.ChangeFilter");
			lnkChangeFilter.SetBounds(8, 256, 200, 20);
			lnkChangeFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			lnkChangeFilter.LinkClicked += lnkChangeFilter_LinkClicked;
			lnkChangeSettings.Text = RentaZoResourceManager.Instance.GetString("MultiAlignImportControl.ChangeImportSettings");
			lnkChangeSettings.SetBounds(216, 256, 200, 20);
			lnkChangeSettings.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			lnkChangeSettings.LinkClicked += lnkChangeSettings_LinkClicked;

			btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(396, 288, 75, 23);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(477, 288, 75, 23);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { dgvFiles, lnkChangeFilter, lnkChangeSettings, btnOK, btnCancel });
		}

		/// <summary>The files with the filter and settings each gets, in the order given.</summary>
		public SortableBindingList<ImportableFile> ImportableFiles
		{
			get { return importableFiles; }
		}

		/// <summary>True when no filter was given or detected for a file.</summary>
		public bool HasUnrecognizedFile
		{
			get { return importableFiles.Any(f => !f.Recognized); }
		}

		/// <summary>True when a file must be configured before its import (see ImportableFile.HasMustConfigureConverter).</summary>
		public bool HasMustConfigureConverter
		{
			get { return importableFiles.Any(f => f.HasMustConfigureConverter); }
		}

		/// <summary>True when every file has the same extension (one configuration then serves all).</summary>
		public bool FilesWithSameFileType()
		{
			return importableFiles.Select(f => Path.GetExtension(f.FullPath).ToLowerInvariant()).Distinct().Count() <= 1;
		}

		private IEnumerable<ImportableFile> selectedFiles()
		{
			return dgvFiles.SelectedRows.Cast<DataGridViewRow>().Select(r => (ImportableFile)r.DataBoundItem).ToList();
		}

		// A new filter starts unconfigured, as the caller's own "change filter" link does it.
		private void lnkChangeFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (var selForm = new SelectConverterForm())
			{
				if (selForm.ShowDialog(this) != DialogResult.OK || selForm.SelectedConverter == null)
					return;
				foreach (ImportableFile file in selectedFiles())
				{
					file.SetConverterName = selForm.SelectedConverter.FilterName;
					file.SetDocumentConverterAndImportMetaData(null, file.ImportMetaData);
					file.SettingCount = 0;
				}
			}
			dgvFiles.Refresh();
		}

		// The settings of the first selected file are configured, and go to every selected file.
		private void lnkChangeSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			List<ImportableFile> files = selectedFiles().ToList();
			if (files.Count == 0)
				return;
			using (var configForm = new ConverterConfigForm(files[0].FullPath, files[0].SetDocumentConverter, projNameProvider))
			{
				if (configForm.ShowDialog(this) != DialogResult.OK)
					return;
				foreach (ImportableFile file in files)
				{
					file.SetDocumentConverterAndImportMetaData(configForm.ConfiguredConverter, file.ImportMetaData);
				}
			}
			dgvFiles.Refresh();
		}
	}
}
