/*
 * Fetches Hunspell dictionary archives from an FTP server or takes a local zip, unpacks them in a
 * temporary folder under the common application data folder, and moves matched .dic/.aff pairs and
 * their readme files into the dictionary folder. DownloadDictionaryList opens the FTP connection
 * that DownloadDictionaries then reuses, so the list must be fetched first. Both install paths run
 * UnzipAllFilesInTemp and then CopyDictionaryFilesFromTemp, which ends by deleting the temporary
 * folder. Progress and results go to the progress form through Invoke, and questions and errors
 * are shown as message boxes on the main form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RentaZo.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;
using System.Windows.Forms;

using Language = RentaZo.Languages.Language;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager; // as 016's ClientCorpusManager
namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// Downloads, unpacks and installs Hunspell dictionary files.
	/// The view (HunspellInstallationPanel) takes care of showing forms; the download progress form retrieves the required data from the manager.
	/// </summary>
	public class HunspellDictionaryFileManager
	{
		/// <summary>
		/// Created lazily by the Instance getter; the getter takes no lock.
		/// </summary>
		private static HunspellDictionaryFileManager instance = null;

		/// <summary>
		/// One connection is shared by listing and downloading; it stays open between the two
		/// calls.
		/// </summary>
		private Bridarix.Utils.Net.FTP ftp;
		/// <summary>
		/// Installed dictionaries end up here as pairs named like "de_DE.dic" and "de_DE.aff".
		/// </summary>
		private string dictionaryPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\";
		/// <summary>
		/// Scratch folder for archives and their unpacked content; it is wiped at the start of a
		/// download and after every copy.
		/// </summary>
		private string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\Temp\";

		#region Singleton

		private HunspellDictionaryFileManager()
		{
			ftp = new Bridarix.Utils.Net.FTP();
			// Timeout of 15000 ms, i.e. 15 seconds per FTP operation.
			ftp.timeout = 15000; //time in miliseconds => 15 sec
		}
		public static HunspellDictionaryFileManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new HunspellDictionaryFileManager();
				}
				return instance;
			}
		}

		#endregion

		#region Downloading and distributing the files
		/// <summary>
		/// Lists the dictionary archives available on the FTP server for the given language.
		/// Returns null if the server is not available.
		/// </summary>
		/// <param name="host">Host adress</param>
		/// <param name="remoteDir">Target directory</param>
		public List<string> DownloadDictionaryList(string host, string remoteDir, Language lang)
		{
			List<string> dictionaryList = new List<string>();
			
			// Only the first two letters of the mapped code are used to filter archives, so for a
			// mapped code "de_DE" every archive starting with "de" matches.
			string shortLang = LanguageCodeMapper.GetHunspellFromIsoCode3Letter(lang.LangCode).Substring(0, 2);

			try
			{
				int i = 0;
				// Drops any earlier connection so each listing starts with a fresh login.
				CloseFTPConnection();
				// Tries to connect at most twice; the loop exits early on the first success, so i
				// reaches 2 only when both attempts failed.
				for (; i < 2 && !FTPConnect(host); i++)
				{
				}
			
				//if the host is unavailable, the warning is prompted and NULL is returned
				if (i == 2)
					throw new Exception();

				ftp.ChangeDir(remoteDir);

				string[] files = ftp.ListFiles();

				foreach (string file in files)
				{
					// FTP listing lines end with the file name after the last space, e.g.
					// "-rw-r--r-- 1 ftp ftp 1234 de_DE.zip" yields "de_DE.zip".
					string name = file.Substring(file.LastIndexOf(" ") + 1);
					if (name.ToLower(CultureInfo.InvariantCulture).StartsWith(shortLang)
						&&
						name.ToLower(CultureInfo.InvariantCulture).EndsWith(".zip"))
						dictionaryList.Add(name);
				}
			}
			catch (Exception)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Spelling.FTPServerIsNotAvailable");
				MessageBoxEx.ShowInvokeMainForm(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Null, as opposed to an empty list, tells the caller the server could not be
				// reached or listed.
				return null;
			}
			return dictionaryList;
		}

		private bool FTPConnect(string host)
		{
			try
			{
				// Logs in anonymously.
				ftp.Connect(host, "anonymous", "anonymous@noplace.net");
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Dowloads the specified dictionary files; unpacks them to a temporary directory; copies the .dic, .aff and readme files to the dictionary directory and deletes the temporary folder
		/// Form argument is the form which shows the downloading progress (DownloadHunspellDictionaryProgressForm)
		/// </summary>
		public void DownloadDictionaries(List<string> dictionaryNames, DownloadHunspellDictionaryProgressForm form)
		{
			// Clearing the temp folder first keeps leftovers of an earlier run from being unpacked
			// and installed with this batch.
			if (Directory.Exists(tempPath))
				Directory.Delete(tempPath, true);
			Directory.CreateDirectory(tempPath);
			try
			{
				foreach (string dictionary in dictionaryNames)
				{
					int state = 0;
					form.Invoke(new Action<string>(form.fileDownloadStartedAction), dictionary);

					if (File.Exists(Path.Combine(tempPath, dictionary)))
					{
						// A same-named archive already in temp is renamed, e.g. "de_DE.zip"
						// becomes "de_DE_.zip", so the new download does not overwrite it and both
						// are unpacked later.
						string newDictionary = dictionary.Insert(dictionary.IndexOf(".zip"), "_");
						File.Move(Path.Combine(tempPath, dictionary), Path.Combine(tempPath, newDictionary));
					}

					// Uses the connection and directory left open by DownloadDictionaryList.
					ftp.OpenDownload(dictionary, true, tempPath);
					while (ftp.DoDownload() > 0)
					{
						// Percentage of the current file, e.g. 512 of 2048 bytes gives 25.
						state = (int)(ftp.BytesTotal * 100 / ftp.FileSize);
						form.Invoke(new Action<int>(form.fileDownloadStateChangedAction), state);

						//Required to repaint the form. .NET framework synchronizes the method calls, so the form could not be repainted during  the method calls
						Application.DoEvents();
					}
				}
			}
			catch (Exception)
			{
				// Any failure during any file abandons the whole batch and removes what was
				// downloaded so far.
				DeleteTemporaryFiles();
				form.Invoke(new Action(form.connectionLostAction));
				return;
			}
			form.Invoke(new Action(form.downloadFinishedAction));
			
			UnzipAllFilesInTemp();

			// The first archive name's two leading letters decide which dictionaries count as the
			// main language; others need confirmation.
			int success = CopyDictionaryFilesFromTemp(dictionaryNames[0].Substring(0,2));
			if (success == 0)
			{
				form.Invoke(new Action(form.noDictionaryAction));				
				return;
			}
			form.Invoke(new Action<List<string>>(form.finishedAction), dictionaryNames);
		}
		#endregion

		#region Unpacking in temporary directory and copying to the specified directory

		public void UnzipFile(string fileName)
		{
			ZipInputStream s = null;
			try
			{
				// The file name is relative to tempPath.
				s = new ZipInputStream(File.OpenRead(tempPath + fileName));
				string basePath = Path.GetFullPath(tempPath);
				if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
					basePath += Path.DirectorySeparatorChar;
				ZipEntry theEntry;
				while ((theEntry = s.GetNextEntry()) != null)
				{
					// Resolves each entry against the temp folder so ".." segments are collapsed
					// before the check below.
					string entryPath = Path.GetFullPath(Path.Combine(basePath, theEntry.Name));
					// Entries that would land outside the temp folder are skipped.
					if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
						continue;
					if (theEntry.IsDirectory)
					{
						Directory.CreateDirectory(entryPath);
						continue;
					}
					// Creates parent folders for entries whose archive has no separate directory
					// entries.
					Directory.CreateDirectory(Path.GetDirectoryName(entryPath));

					int size = 0;
					using (FileStream streamWriter = new FileStream(entryPath, FileMode.Create, FileAccess.Write))
					{
						// Copies in 64 KB chunks until Read returns 0 at the end of the entry.
						byte[] data = new byte[64 * 1024];
						do
						{
							size = s.Read(data, 0, data.Length);
							streamWriter.Write(data, 0, size);
						} while (size > 0);
						streamWriter.Close();
					}
				}
			}
			catch (Exception)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Spelling.NotValidArchive");
				MessageBoxEx.ShowInvokeMainForm(message + " (" + fileName + ")", caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				if (s != null)
					s.Close();
			}
			// The archive is deleted even when unpacking failed.
			File.Delete(tempPath + fileName);
		}

		/// <summary>
		/// Copies .aff, .dic and .txt files from temporary directory to the specified path
		/// </summary>
		public int CopyDictionaryFilesFromTemp(string mainLang)
		{
			List<string> affDicFiles = new List<string>();
			List<string> readmeFiles = new List<string>();

			// Keeps only the bare file names.
			string[] arhivePaths = Directory.GetFiles(tempPath);
			for (int i = 0; i < arhivePaths.Length; i++)
				arhivePaths[i] = arhivePaths[i].Substring(arhivePaths[i].LastIndexOf('\\') + 1);

			DialogResult result;
			foreach (string dict in arhivePaths)
			{
				// Strips the four-character extension, e.g. "de_DE.dic" becomes "de_DE".
				string dictWithoutExt = dict.Substring(0, dict.Length-4);
				// A name is accepted only when its partner file exists; the .dic and .aff branches
				// both add the same base name, and the Contains check keeps it once.
				if (dict.ToLower(CultureInfo.InvariantCulture).EndsWith(".dic") && File.Exists(tempPath + dict.Replace(".dic", ".aff")))
				{
					if (!affDicFiles.Contains(dictWithoutExt))
						affDicFiles.Add(dictWithoutExt);
			
					// A readme belongs to a pair when it is named "readme_" plus the base name
					// plus ".txt".
					if (File.Exists(tempPath + "readme_" + dictWithoutExt + ".txt") && !readmeFiles.Contains("readme_" + dictWithoutExt))
						readmeFiles.Add("readme_" + dictWithoutExt);
				}
				else if (dict.ToLower(CultureInfo.InvariantCulture).EndsWith(".aff") && File.Exists(tempPath + dict.Replace(".aff", ".dic")))
				{
					if (!affDicFiles.Contains(dictWithoutExt))
						affDicFiles.Add(dictWithoutExt);

					if (File.Exists(tempPath + "readme_" + dictWithoutExt + ".txt") && !readmeFiles.Contains("readme_" + dictWithoutExt))
						readmeFiles.Add("readme_" + dictWithoutExt);
				}
			}

			// Names starting with the main language and an underscore are installed directly; any
			// other pair asks the user first.
			foreach (string dict in affDicFiles)
				if (dict.ToLower(CultureInfo.InvariantCulture).StartsWith(mainLang.ToLower(CultureInfo.InvariantCulture) + "_"))
					CopyDictionaryFileFromTemp(dict);
				else
				{
					string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryAlreadyExists");

					result = MessageBoxEx.ShowInvokeMainForm(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
						CopyDictionaryFileFromTemp(dict);
					else
					{
						File.Delete(tempPath + dict + ".dic");
						File.Delete(tempPath + dict + ".aff");
					}
				}

			foreach (string read in readmeFiles)
				if ( File.Exists(dictionaryPath + read.Substring(7) + ".dic") )
				{
					if (File.Exists(dictionaryPath + read + ".txt"))
						File.Delete(dictionaryPath + read + ".txt");
					File.Move(tempPath + read + ".txt", dictionaryPath + read + ".txt");
				}
				else
					File.Delete(tempPath + read + ".txt");

			// Whatever was not moved into the dictionary folder is discarded here.
			DeleteTemporaryFiles();
			// The count includes pairs the user declined, so 0 means only that no complete pair
			// was found.
			return affDicFiles.Count;
		}

		public void CopyDictionaryFileFromTemp(string name)
		{
			// Either half already present triggers the overwrite question for the whole pair.
			if (File.Exists(dictionaryPath + name + ".dic") || File.Exists(dictionaryPath + name + ".aff"))
			{
				string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryAlreadyExists");

				DialogResult result = MessageBoxEx.ShowInvokeMainForm(message + " (" + name + ")", caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					if (File.Exists(dictionaryPath + name + ".dic"))
						File.Delete(dictionaryPath + name + ".dic");
					if (File.Exists(dictionaryPath + name + ".aff"))
						File.Delete(dictionaryPath + name + ".aff");

					File.Move(tempPath + name + ".dic", dictionaryPath + name + ".dic");
					File.Move(tempPath + name + ".aff", dictionaryPath + name + ".aff");
				}
				else
				{
					File.Delete(tempPath + name + ".dic");
					File.Delete(tempPath + name + ".aff");
				}
			}
			else
			{
				// No existing files: the pair is moved without asking.
				File.Move(tempPath + name + ".dic", dictionaryPath + name + ".dic");
				File.Move(tempPath + name + ".aff", dictionaryPath + name + ".aff");
			}
		}

		public void AddLocalDictionary(string path)
		{
			// Takes the part after the last backslash as the file name, whose first two letters
			// later select the main language.
			string filename = path.Substring(path.LastIndexOf('\\') + 1);
			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);
			File.Copy(path, tempPath + filename);

			UnzipAllFilesInTemp();
			
			// Same path as a download from here on: unpack, then copy matched pairs.
			int success = CopyDictionaryFilesFromTemp(filename.Substring(0, 2));
			if (success == 0)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Spelling.ArchiveDoesNotContainAffDicFiles");
				MessageBoxEx.ShowInvokeMainForm(message + " (" + filename + ")", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Unzips all files in temporary directory, it also unzips the zipfiles unpacked from those zipfiles (two levels)
		/// </summary>
		public void UnzipAllFilesInTemp()
		{
			// First pass unpacks every zip currently in temp.
			string[] archivePaths = Directory.GetFiles(tempPath);
			for (int i = 0; i < archivePaths.Length; i++)
			{
				if (archivePaths[i].ToLower(CultureInfo.InvariantCulture).EndsWith(".zip"))
				{
					archivePaths[i] = archivePaths[i].Substring(archivePaths[i].LastIndexOf('\\') + 1);
					UnzipFile(archivePaths[i]);
					File.Delete(tempPath + archivePaths[i]);
				}
			}
			
			//zipfile in zipfile
			archivePaths = Directory.GetFiles(tempPath);
			// Second pass picks up zips that came out of the first pass; deeper nesting is not
			// unpacked.
			for (int i = 0; i < archivePaths.Length; i++)
			{
				if (archivePaths[i].ToLower(CultureInfo.InvariantCulture).EndsWith(".zip"))
				{
					archivePaths[i] = archivePaths[i].Substring(archivePaths[i].LastIndexOf('\\') + 1);
					UnzipFile(archivePaths[i]);
					File.Delete(tempPath + archivePaths[i]);
				}
			}
		}
		#endregion	

		public void DeleteTemporaryFiles()
		{
			// Recursive delete removes all unpacked content together with the folder.
			if (Directory.Exists(tempPath))
				Directory.Delete(tempPath, true);
		}

		public void CloseFTPConnection()
		{
			// Disconnecting only when connected lets this be called at any time.
			if (ftp.IsConnected)
				ftp.Disconnect();
		}
	}
}
