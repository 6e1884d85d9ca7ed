/*
 * Fetches Hunspell dictionary archives from an FTP server or a local file, unpacks them in a temp
 * folder and moves each .dic/.aff pair into the shared dictionary folder, asking the user before
 * replacing files or installing other languages. One lazily created instance owns a single FTP
 * client. DownloadDictionaryList connects, enters the remote folder and filters the listing.
 * DownloadDictionaries then downloads over that same open connection, so the list call must come
 * first. Downloads land in the temp folder, UnzipAllFilesInTemp expands them there, and
 * CopyDictionaryFilesFromTemp installs the pairs and their readmes before deleting the temp
 * folder. Progress and outcomes go to the progress form through InvokeHelper.SyncInvoke, and other
 * problems appear as message boxes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Utils.Zip;
using RentaZo.Controls;
using Bridarix.Utils;
using Bridarix.Utils.Net;
using RentaZo.Common;
// The language table is 001's.
using LanguageData = RentaZo.Languages.LanguageData;

namespace RentaZo.Translation
{
	/// <summary>
	/// Downloads, unpacks and installs Hunspell dictionary files.
	/// </summary>
	public class HunspellDictionaryFileManager
	{
		#region Instance
		/// <summary>
		/// Created by the first read of Instance and reused after that, so all callers share one
		/// FTP client and its open connection.
		/// </summary>
		private static HunspellDictionaryFileManager instance;

		/// <summary>
		/// Server host and remote folder, public and writable; the list methods take their host and
		/// folder as arguments instead.
		/// </summary>
		public static string FtpUrl = "hunspell.dictionaries.example";
		public static string FtpFolder = "/";

		#endregion

		#region Fields
		/// <summary>
		/// Installed dictionaries go here, under the machine-wide application data folder.
		/// </summary>
		private string dictionaryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\";
		/// <summary>
		/// Staging folder inside the dictionary folder for downloads and unpacked archives;
		/// DeleteTemporaryFiles removes it with all of its contents.
		/// </summary>
		private string tempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\Temp\";
		private FTP ftp;
		#endregion

		#region Lifetime
		/// <summary>
		/// Creates a new dictionary file manager.
		/// </summary>
		private HunspellDictionaryFileManager()
		{
			ftp = new FTP();
			ftp.timeout = 15000;
		}

		#endregion

		#region Public members
		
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

		/// <summary>
		/// Returns a list of dictionaries from the
		/// FTP server, which match the language specified.
		/// </summary>
		public List<string> DownloadDictionaryList(
			string host, 
			string remoteDir, 
			Language lang,
			IWin32Window ownerForm)
		{
			List<string> list = new List<string>();
            // Only the first two letters of the Hunspell code are matched. For example "en_US"
            // gives "en", and every "en…" archive is listed. Without a language every archive is.
            string currentLanguage = lang == null ? string.Empty : LanguageData.GetHunspellFromIsoCode3Letter(lang.LangCode).Substring(0, 2);

            try
			{
                int connectAttemptCounter = 0;

                // Drops any connection left from an earlier call, so each listing starts from a
                // fresh login.
                CloseFTPConnection();
                // Makes up to two attempts. FTPConnect returns false instead of throwing, so a
                // counter of 2 means both attempts failed.
                for (; connectAttemptCounter < 2 && !FTPConnect(host); connectAttemptCounter++)
				{

				}
                if (connectAttemptCounter >= 2)
                {
                    // Sends two failed attempts down the same path as any other failure: the catch
                    // shows the server-unavailable message and returns null.
                    throw new Exception();
                }
				// The connection stays open in this folder after the method returns, and
				// DownloadDictionaries downloads through it.
				ftp.ChangeDir(remoteDir);
				string[] result = ftp.ListFiles();
				foreach (string fileName in result)
				{
					// Listing lines can carry permission and size columns before the name, so the
					// name is taken after the last space. For example, "-rw-r--r-- 1 ftp ftp 1234
					// en_US.zip" gives "en_US.zip".
					int fileNameBeginIndex = fileName.LastIndexOf(" ") + 1;
					string downloadFileName = fileName.Substring(fileNameBeginIndex);
                    // Keeps a name only if it has no characters that are invalid in a file name,
                    // starts with the two-letter prefix and ends in .zip, with both tests done in
                    // lower case.
                    if (IsPlainFileName(downloadFileName) &&
                        downloadFileName.ToLower(
                        System.Globalization.CultureInfo.InvariantCulture).StartsWith(currentLanguage) && 
                        downloadFileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".zip"))
					{
                        list.Add(downloadFileName);
					}
				}
			}
			catch (Exception)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Spelling.FTPServerIsNotAvailable");
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Returns null, not an empty list, which separates a failure from a listing with
				// no matching archives.
				return null;
			}

			return list;
		}

		/// <summary>
		/// Returns the list of the dictionaries of every language on the FTP server (the web
		/// spelling page's download of all dictionaries).
		/// </summary>
		public List<string> DownloadDictionaryList(string host, string remoteDir, IWin32Window ownerForm)
		{
			// A null language makes the prefix empty, so every .zip archive that passes the name
			// check is listed.
			return DownloadDictionaryList(host, remoteDir, null, ownerForm);
		}

		/// <summary>
		/// The folder the dictionaries are installed in.
		/// </summary>
		public string DictionaryPath
		{
			get { return dictionaryPath; }
		}

		private static bool IsPlainFileName(string name)
		{
			// Rejects empty names, names with characters invalid in a file name (such as path
			// separators), and "." or "..", so each name stays a single entry inside one folder.
			return !string.IsNullOrEmpty(name) &&
				name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
				name != "." && name != "..";
		}

		private bool FTPConnect(string host)
		{
			try
			{
				// Logs in anonymously. Any exception becomes false, so the caller's loop can try
				// again.
				ftp.Connect(host, "anonymous", "anonymous@noplace.net");
                return true;
			}
			catch (Exception)
			{
                return false;
			}
		}

		/// <summary>
		/// Download the dictionaries in the list, unzip and copy them to the local
		/// dictionary path.
		/// </summary>
        public void DownloadDictionaries(List<string> dictionaryNames, DownloadHunspellDictionaryProgressForm form)
		{
            // Starts from an empty temp folder, so leftovers from an earlier run are neither
            // unpacked nor installed.
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }
            Directory.CreateDirectory(tempPath);

            try
            {
                foreach (string dictionaryName in dictionaryNames)
                {
                    // Names that fail the check are skipped without any progress event.
                    if (!IsPlainFileName(dictionaryName))
                    {
                        continue;
                    }

                    int perc = 0;
                    InvokeHelper.SyncInvoke(form, () => form.fileDownloadStartedAction(dictionaryName));

                    if (File.Exists(Path.Combine(tempPath, dictionaryName)))
                    {
                        // The temp folder was emptied above, so a clash only arises when a name is
                        // listed twice. The earlier copy is renamed, for example "en_US.zip" to
                        // "en_US_.zip", and both copies are unpacked later.
                        string fileName = dictionaryName.Insert(dictionaryName.IndexOf(".zip"), "_");
                        IOHelper.MoveFileRetry(Path.Combine(tempPath, dictionaryName), Path.Combine(tempPath, fileName));
                    }

                    // Downloads through the connection and remote folder left open by
                    // DownloadDictionaryList and writes the file into tempPath.
                    ftp.OpenDownload(dictionaryName, true, tempPath);

                    while (ftp.DoDownload() > 0)
                    {
                        // Percentage of the current file: 512 of 2048 bytes gives 51200 / 2048 =
                        // 25.
                        perc = (int)(ftp.BytesTotal * 100 / ftp.FileSize);
                        InvokeHelper.SyncInvoke(form, () => form.fileDownloadStateChangedAction(perc));
                        // Lets the calling thread's message loop handle pending messages between
                        // chunks.
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception)
            {
                // Any download error discards everything fetched so far and reports a lost
                // connection; nothing is unpacked or installed.
                DeleteTemporaryFiles();
                InvokeHelper.SyncInvoke(form, () => form.connectionLostAction());
                return;
            }
			InvokeHelper.SyncInvoke(form, () => form.downloadFinishedAction());
            // A bad archive produces a message box over the form but does not stop the other
            // archives.
            UnzipAllFilesInTemp(form);

            // The first chosen archive's two leading letters decide which dictionaries install
            // without the extra question; for "en_US.zip" that is "en".
            string mainLanguage = dictionaryNames[0].Substring(0, 2);
            List<string> downloadedDictionaries = CopyDictionaryFilesFromTemp(mainLanguage, form);

            // An empty result means no archive contained a .dic file with its .aff beside it.
            if (downloadedDictionaries.Count == 0)
            {
                InvokeHelper.SyncInvoke(form, () => form.noDictionaryAction());
                return;
            }

			InvokeHelper.SyncInvoke(form, () => form.finishedAction(downloadedDictionaries));
		}

        /// <summary>
        /// Scans the whole temp tree for .dic files that have a same-named .aff, installs the pairs
        /// and moves the matching readmes. It then removes the temp folder and returns the names,
        /// without extension, of every pair found, whether the user installed it or declined.
        /// </summary>
        public List<string> CopyDictionaryFilesFromTemp(string mainLang, IWin32Window ownerForm)
        {
            Dictionary<string, string[]> archiveFileInformation = new Dictionary<string, string[]>();
            List<string> readmeFilesInTemp = new List<string>();
            string[] listedFiles = Directory.GetFiles(tempPath, "*", System.IO.SearchOption.AllDirectories);

            foreach (string fileName in listedFiles)
            {
                string fileNameNoExt = Path.GetFileNameWithoutExtension(fileName);
                string fileNameWithExt = Path.GetFileName(fileName);
                string dirName = Path.GetDirectoryName(fileName);

                if (fileNameWithExt.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".dic") && File.Exists(fileName.Replace(".dic", ".aff")))
                {
                    // Pairs are keyed by file name without extension; when one name occurs in
                    // several folders, the first one listed is kept.
                    if (!archiveFileInformation.ContainsKey(fileNameNoExt))
                    {
                        string[] array = { fileName, fileName.Replace(".dic", ".aff") };
                        archiveFileInformation.Add(fileNameNoExt, array);
                    }

                    // A readme counts only when it sits in the same folder and is named "readme_"
                    // plus the dictionary name, for example "readme_en_US.txt" for "en_US.dic".
                    string readmeFilePath = Path.Combine(dirName, "readme_" + fileNameNoExt + ".txt");
                    if (File.Exists(readmeFilePath) && !readmeFilesInTemp.Contains(readmeFilePath))
                    {
                        readmeFilesInTemp.Add(readmeFilePath);
                    }
                }
            }

            foreach (string key in archiveFileInformation.Keys)
            {
                string fileNameWithExt = Path.GetFileName(archiveFileInformation[key][0]);

                // Installs without the extra question when the name is the main language or one of
                // its regions, and always for nb_NO and nn_NO. With "en", both "en" and "en_GB"
                // pass, while "de_DE" makes the user decide first.
                if (key.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith(mainLang.ToLower(System.Globalization.CultureInfo.InvariantCulture) + "_") ||
                    key == mainLang.ToLower(System.Globalization.CultureInfo.InvariantCulture) ||
                    key == "nb_NO" || key == "nn_NO")
                {
                    CopyDictionaryFileFromTemp(archiveFileInformation[key], key, ownerForm);
                }
                else
                {
                    string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                    string message = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryAlreadyExists");
                    if (MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // A Yes still goes through CopyDictionaryFileFromTemp, which asks again if
                        // the files are already installed.
                        CopyDictionaryFileFromTemp(archiveFileInformation[key], key, ownerForm);
                    }
                    else
                    {
                        // A No deletes the pair from temp, so it is not installed.
                        foreach (string path in archiveFileInformation[key])
                        {
                            File.Delete(path);
                        }
                    }
                }
            }

            foreach (string readmeFile in readmeFilesInTemp)
            {
                // Substring(7) strips the seven-character "readme_" prefix: "readme_en_US.txt"
                // becomes "en_US", and the readme is kept only if "en_US.dic" is now installed.
                if (File.Exists(Path.Combine(dictionaryPath, Path.GetFileNameWithoutExtension(readmeFile).Substring(7) + ".dic")))
                {
                    string bb = Path.Combine(dictionaryPath, Path.GetFileName(readmeFile));

                    // An older readme with the same name is deleted first so the move does not
                    // collide with it.
                    if (File.Exists(bb))
                    {
                        File.Delete(bb);
                    }

                    IOHelper.MoveFileRetry(readmeFile, bb);
                }
                else
                {
                    File.Delete(readmeFile);
                }
            }

            // Removes the temp folder together with anything still left in it.
            DeleteTemporaryFiles();
            return archiveFileInformation.Keys.ToList();
        }

        /// <summary>
        /// Moves one pair into the dictionary folder. If either the .dic or the .aff already exists
        /// there, the user is asked once for the whole pair: Yes replaces both files, and No
        /// deletes the staged ones.
        /// </summary>
        public void CopyDictionaryFileFromTemp(string[] dictPaths, string fileNameWithoutExt, IWin32Window ownerForm)
        {
            if (File.Exists(Path.Combine(dictionaryPath, fileNameWithoutExt + ".dic")) ||
                File.Exists(Path.Combine(dictionaryPath, fileNameWithoutExt + ".aff")))
            {
                string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryAlreadyExists");
                if (MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, message + " (" + fileNameWithoutExt + ")", caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    foreach (string path in dictPaths)
                    {
                        string dictAdress = Path.Combine(dictionaryPath, Path.GetFileName(path));
                        if (File.Exists(dictAdress))
                        {
                            // The old file is removed before the move so the new file can take its
                            // name.
                            File.Delete(dictAdress);
                        }

                        IOHelper.MoveFileRetry(path, Path.Combine(dictionaryPath, Path.GetFileName(path)));
                    }
                }
                else
                {
                    foreach (string path in dictPaths)
                    {
                        File.Delete(path);
                    }
                }
            }
            else
            {
                foreach (string path in dictPaths)
                {
                    IOHelper.MoveFileRetry(path, Path.Combine(dictionaryPath, Path.GetFileName(path)));
                }
            }
        }

        /// <summary>
        /// Installs from a local archive through the same temp-folder steps as a download; the main
        /// language is the first two letters of the archive's file name.
        /// </summary>
        public void AddLocalDictionary(string path, IWin32Window ownerForm)
        {
            // The file name is the text after the last backslash; a path without one yields the
            // whole string.
            string fileName = path.Substring(path.LastIndexOf('\\') + 1);

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            File.Copy(path, Path.Combine(tempPath, fileName));
            UnzipAllFilesInTemp(ownerForm);

            // The returned list counts every pair found, so this warning appears only when the
            // archive held no .dic/.aff pair at all.
            if (CopyDictionaryFilesFromTemp(fileName.Substring(0, 2), ownerForm).Count == 0)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Spelling.ArchiveDoesNotContainAffDicFiles");
                MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, message + " (" + fileName + ")", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

		/// <summary>
		/// Uses two passes. The first unpacks archives at the top of the temp folder; the second
		/// also searches subfolders and so catches archives that came out of the first pass. Each
		/// archive is deleted after its attempt, even when extraction failed.
		/// </summary>
		public void UnzipAllFilesInTemp(IWin32Window ownerForm)
		{
			string[] files = Directory.GetFiles(tempPath);
			for (int i = 0; i < files.Length; i++)
            {
                if (files[i].ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".zip"))
                {
                    unzipFileShowMessageIfFails(files[i], ownerForm);
                    File.Delete(files[i]);
                }
			}

			files = Directory.GetFiles(tempPath, "*", System.IO.SearchOption.AllDirectories);
			for (int i = 0; i < files.Length; i++)
            {
                if (files[i].ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".zip"))
                {
                    unzipFileShowMessageIfFails(files[i], ownerForm);
                    File.Delete(files[i]);
                }
			}
		}

        private void unzipFileShowMessageIfFails(string filePath, IWin32Window ownerForm)
        {
            // Every archive unpacks into the temp root, wherever the archive itself lies. A false
            // return leads to a message naming the file.
            bool success = ZipIOHelper.ExtractFile(filePath, tempPath);

            if (!success)
            {
                string fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Spelling.NotValidArchive");
                MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, message + " (" + fileName + ")", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

		public void DeleteTemporaryFiles()
		{
			if (Directory.Exists(tempPath))
			{
				Directory.Delete(tempPath, true);
			}
		}

        /// <summary>
        /// Disconnects only when a connection is open, so it can be called at any time, including
        /// before the first connect.
        /// </summary>
        public void CloseFTPConnection()
        {
            if (ftp.IsConnected)
            {
                ftp.Disconnect();
            }
        }
        #endregion
    }
}
