// The progress window of a Hunspell dictionary download (in no part; written from HunspellDictionaryFileManager's calls):
// it shows the file being downloaded and its percentage, and closes with the outcome.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Translation
{
	public class DownloadHunspellDictionaryProgressForm : Form
	{
		private readonly Label lblStatus = new Label();
		private readonly ProgressBar progressBar = new ProgressBar();

		public DownloadHunspellDictionaryProgressForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new System.Drawing.Size(360, 70);
			lblStatus.SetBounds(10, 10, 340, 20);
			progressBar.SetBounds(10, 38, 340, 20);
			Controls.Add(lblStatus);
			Controls.Add(progressBar);
		}

		/// <summary>
		/// The dictionaries installed by the download (empty until it has finished).
		/// </summary>
		public List<string> DownloadedDictionaries { get; private set; } = new List<string>();

		public virtual void fileDownloadStartedAction(string dictionaryName)
		{
			lblStatus.Text = string.Format(RentaZoResourceManager.Instance.GetString("Spelling.DownloadHunspellDictionaryProgressForm.Downloading"), dictionaryName);
			progressBar.Value = 0;
		}

		public virtual void fileDownloadStateChangedAction(int percent)
		{
			progressBar.Value = Math.Max(0, Math.Min(100, percent));
		}

		public virtual void downloadFinishedAction()
		{
			progressBar.Value = 100;
			lblStatus.Text = RentaZoResourceManager.Instance.GetString("Spelling.DownloadHunspellDictionaryProgressForm.Installing");
		}

		public virtual void connectionLostAction()
		{
			MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Spelling.FTPServerIsNotAvailable"), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			DialogResult = DialogResult.Abort;
		}

		public virtual void noDictionaryAction()
		{
			MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Spelling.DownloadHunspellDictionaryProgressForm.NoDictionary"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			DialogResult = DialogResult.Cancel;
		}

		public virtual void finishedAction(List<string> downloadedDictionaries)
		{
			DownloadedDictionaries = downloadedDictionaries;
			DialogResult = DialogResult.OK;
		}
	}
}
