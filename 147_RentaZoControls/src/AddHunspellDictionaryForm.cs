using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// Adds Hunspell dictionaries by hand: the user picks .dic files, each paired with the .aff of
	/// the same name beside it. Files maps the dictionary name (e.g. "en_GB") to its .dic and .aff.
	/// With installFiles the pairs are copied into the local Hunspell folder (the desktop's spelling
	/// settings); without it the caller takes the files (the server's spelling page uploads them).
	/// </summary>
	public class AddHunspellDictionaryForm : Form
	{
		public static readonly string DictionaryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo", "Spelling", "Hunspell");

		private readonly bool installFiles;
		private readonly Dictionary<string, IReadOnlyList<string>> files = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);

		public AddHunspellDictionaryForm() : this(true) { }

		public AddHunspellDictionaryForm(bool installFiles)
		{
			this.installFiles = installFiles;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public IReadOnlyDictionary<string, IReadOnlyList<string>> Files => files;

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			using (var dlg = new OpenFileDialog { Multiselect = true, Filter = "Hunspell (*.dic)|*.dic" })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					foreach (string dic in dlg.FileNames)
					{
						string aff = Path.ChangeExtension(dic, ".aff");
						if (File.Exists(aff))
							files[Path.GetFileNameWithoutExtension(dic)] = new[] { dic, aff };
					}
					if (installFiles && files.Count > 0)
					{
						Directory.CreateDirectory(DictionaryPath);
						foreach (IReadOnlyList<string> pair in files.Values)
							foreach (string f in pair)
								File.Copy(f, Path.Combine(DictionaryPath, Path.GetFileName(f)), true);
					}
				}
			}
			DialogResult = files.Count > 0 ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
