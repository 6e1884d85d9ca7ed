/*
 * Wraps an OpenFileDialog behind IFileDialog, passing each property and ShowDialog straight
 * through to one inner dialog instance.
 */
using System.Windows.Forms;
using System.IO;

namespace RentaZo.TranslationMemory.GUI.Testability
{
    class OpenFileDialogWrapper : IFileDialog
    {
        private OpenFileDialog _dialog = new OpenFileDialog();

        public string FileName {get {return _dialog.FileName;}}
        public string[] FileNames {get {return _dialog.FileNames;}}
        public string InitialDirectory {get {return _dialog.InitialDirectory;} set { _dialog.InitialDirectory = value; }}
        public bool Multiselect {get {return _dialog.Multiselect;} set { _dialog.Multiselect = value; }}
        public bool CheckFileExists {get {return _dialog.CheckFileExists;} set {_dialog.CheckFileExists = value; }}
        public bool CheckPathExists {get {return _dialog.CheckPathExists;} set {_dialog.CheckPathExists = value; }}
        public bool RestoreDirectory {get {return _dialog.RestoreDirectory;} set {_dialog.RestoreDirectory = value; }}
        public bool ShowHelp {get {return _dialog.ShowHelp;} set {_dialog.ShowHelp = value; }}
        public bool DereferenceLinks { get { return _dialog.DereferenceLinks; } set { _dialog.DereferenceLinks = value; } }
        public string Filter { get { return _dialog.Filter; } set { _dialog.Filter = value; } }

        public DialogResult ShowDialog()
        {
            return _dialog.ShowDialog();
        }
        /// <summary>
        /// Replaces the inner dialog, so every setting and any earlier selection go back to a fresh
        /// dialog's defaults.
        /// </summary>
        public void reset()
        {
            _dialog = new OpenFileDialog();
        }

        /// <summary>
        /// Both helpers derive from the selected file name. For a file in a folder named Sales,
        /// GetDirectoryName gives that folder's full path and GetDirectoryFilename gives Sales.
        /// </summary>
        public string GetDirectoryName()
        {
            return Path.GetDirectoryName(_dialog.FileName);
        }

        public string GetDirectoryFilename()
        {
            return Path.GetFileName(GetDirectoryName());
        }
    }
}
