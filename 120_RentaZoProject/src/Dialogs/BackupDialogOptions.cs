/*
 * Holds the backup dialog's last choices, local or online destination, online remark and last
 * folder, and persists them as XML in a per-user application data file. Load returns a fresh
 * instance with both flags false and null strings when that file is absent; Save writes the
 * current values and logs any failure instead of throwing.
 */
using System;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Project.Dialogs
{
    public class BackupDialogOptions
    {
        /// <summary>
        /// Per-user file under the ApplicationData folder, in the directory named by
        /// AppDefines.ClientAppDirName; computed once per process.
        /// </summary>
        private static string preferencesFilePath = System.IO.Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName), @"Preferences-backup.xml");

        private bool localBackup;
        private bool onlineBackup;
        private string remark;
        private string diretoryPath;

        public bool LocalBackup
        {
            get { return localBackup; }
            set { localBackup = value; }
        }

        public bool OnlineBackup
        {
            get { return onlineBackup; }
            set { onlineBackup = value; }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        public string DirectoryPath
        {
            get { return diretoryPath; }
            set { diretoryPath = value; }    
        }

        public BackupDialogOptions()
        { 
        }

        public BackupDialogOptions(bool _localBackup, bool _onlineBackup, string _remark, string _dirPath)
        {
            this.localBackup = _localBackup;
            this.onlineBackup = _onlineBackup;
            this.remark = _remark;
            this.diretoryPath = _dirPath;
        }

        /// <summary>
        /// Failures are logged and swallowed, so a caller cannot tell whether the choices were
        /// kept.
        /// </summary>
        public void Save()
        {
            try
            {
                SerializationHelper.SerializeXML(this, preferencesFilePath);
            } 
            catch (Exception ex)
            {
                Log.WriteError("BackupDialogOptions.Save error.", ex);
            }
        }

        public static BackupDialogOptions Load()
        {
            if (SafeSaveLoadFileStream.FileExists(preferencesFilePath))
            {
                return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<BackupDialogOptions>(preferencesFilePath, true);
            } 
            else
            {
                return new BackupDialogOptions();
            }
        }
    }
}
