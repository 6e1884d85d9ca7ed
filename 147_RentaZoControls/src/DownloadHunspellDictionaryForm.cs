using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// Downloads the Hunspell dictionaries of a language. No dictionary download server can be
	/// reached from this build, so the form says that no dictionary could be downloaded and closes
	/// with Cancel; DownloadedFiles stays empty (dictionary name to its files).
	/// </summary>
	public class DownloadHunspellDictionaryForm : Form
	{
		private readonly string langCode;
		private readonly Dictionary<string, IReadOnlyList<string>> downloadedFiles = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);

		public DownloadHunspellDictionaryForm(Bridarix.Utils.Language language) : this(language.LangCode, true) { }

		public DownloadHunspellDictionaryForm(string langCode, bool installFiles)
		{
			this.langCode = langCode;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public IReadOnlyDictionary<string, IReadOnlyList<string>> DownloadedFiles => downloadedFiles;

		public IEnumerable<string> DownloadedDictionaries => downloadedFiles.Keys.ToList();

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			MessageBox.Show(this, string.Format(RentaZoResourceManager.Instance.GetString("Spelling.DownloadHunspellDictionary.NoneDownloaded"), langCode),
				RentaZoResourceManager.Instance.GetString("Spelling.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			DialogResult = DialogResult.Cancel;
		}
	}
}
