using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DownloadHunspellDictionaryProgressForm = RentaZo.Translation.DownloadHunspellDictionaryProgressForm;
using TranslationHunspellDictionaryFileManager = RentaZo.Translation.HunspellDictionaryFileManager;

namespace RentaZo.Networking.Client.WebSpelling
{
	/// <summary>
	/// The Hunspell dictionary download of the web spelling jobs (in no part; written from its
	/// callers, DownloadAllHunspellDictionariesJob and UploadHunspellFilesJob). It hands each call
	/// on to 022's RentaZo.Translation.HunspellDictionaryFileManager, which lists and downloads the
	/// dictionaries through its FTP client from the server its FtpUrl/FtpFolder settings name and
	/// installs them; the job's callbacks follow the download through that manager's progress
	/// form calls. Built in 022 by path with the web spelling jobs and page (160 is below 022).
	/// </summary>
	internal class HunspellDictionaryFileManager
	{
		private readonly TranslationHunspellDictionaryFileManager manager = TranslationHunspellDictionaryFileManager.Instance;

		/// <param name="serverSide">Both callers download on the client (false); 022's manager
		/// works in the client's dictionary folder.</param>
		public HunspellDictionaryFileManager(bool serverSide)
		{
		}

		public Action<string> DownloadStarted { get; set; }
		public Action<int> DownloadStateChanged { get; set; }
		public Action DownloadFinished { get; set; }
		public Action ConnectionLost { get; set; }
		public Action NoDictionaryFound { get; set; }

		/// <summary>Names of the dictionaries the download server offers.</summary>
		public Task<List<string>> ListAllDictionariesAsync()
		{
			// Null means the server could not be reached or listed (022's manager has told the user).
			List<string> dictionaries = manager.DownloadDictionaryList(TranslationHunspellDictionaryFileManager.FtpUrl, TranslationHunspellDictionaryFileManager.FtpFolder, null);
			if (dictionaries == null)
			{
				ConnectionLost?.Invoke();
				dictionaries = new List<string>();
			}
			else if (dictionaries.Count == 0)
			{
				NoDictionaryFound?.Invoke();
			}
			return Task.FromResult(dictionaries);
		}

		/// <summary>
		/// Downloads and installs the named dictionaries; the result maps each installed dictionary
		/// to its files (.dic, .aff) in the dictionary folder.
		/// </summary>
		public Task<IReadOnlyDictionary<string, IReadOnlyList<string>>> DownloadDictionariesAsync(List<string> dictionaries)
		{
			var result = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);
			// 022's manager takes the main language from the first name, so an empty list downloads nothing.
			if (dictionaries.Count > 0)
			{
				using (var progress = new JobProgress(this))
				{
					manager.DownloadDictionaries(dictionaries, progress);
					foreach (string dictionary in progress.DownloadedDictionaries)
					{
						var files = new List<string>();
						foreach (string extension in new[] { ".dic", ".aff" })
						{
							string file = Path.Combine(manager.DictionaryPath, dictionary + extension);
							if (File.Exists(file))
							{
								files.Add(file);
							}
						}
						// A dictionary the user declined to install has no files and is left out.
						if (files.Count > 0)
						{
							result[dictionary] = files;
						}
					}
				}
			}
			return Task.FromResult<IReadOnlyDictionary<string, IReadOnlyList<string>>>(result);
		}

		public void RemoveTemporaryFiles()
		{
			manager.DeleteTemporaryFiles();
		}

		/// <summary>
		/// The progress form 022's manager reports to, never shown: it hands each report on to the
		/// job's callbacks (the job logs the errors instead of a message box).
		/// </summary>
		private class JobProgress : DownloadHunspellDictionaryProgressForm
		{
			private readonly HunspellDictionaryFileManager owner;

			public JobProgress(HunspellDictionaryFileManager owner)
			{
				this.owner = owner;
			}

			public override void fileDownloadStartedAction(string dictionaryName) => owner.DownloadStarted?.Invoke(dictionaryName);

			public override void fileDownloadStateChangedAction(int percent) => owner.DownloadStateChanged?.Invoke(percent);

			public override void downloadFinishedAction() => owner.DownloadFinished?.Invoke();

			public override void connectionLostAction() => owner.ConnectionLost?.Invoke();

			public override void noDictionaryAction() => owner.NoDictionaryFound?.Invoke();
		}
	}
}
