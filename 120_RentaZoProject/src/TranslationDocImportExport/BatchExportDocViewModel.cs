/*
 * The view model drives a modal dialog that walks through an array of export units one at a time.
 * For each unit the user picks an output file, or, with "export all files here", picks one folder
 * that serves every remaining unit. The constructor finds units that would export under the same
 * file name and stores a relative subfolder for each in folderStructureHelper, so those files land
 * in distinct directories. stepToNextDoc advances currentDocIndex and recomputes ExportPath and
 * the language-code flags. export calls saveExportPath, which writes the final path into each
 * unit, resolves clashes with existing or already assigned paths, and records them in
 * exportFinalPathSet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class BatchExportDocViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The units being exported, in dialog order; currentDocIndex indexes into this array, and
        /// each unit's ExportPath is what this view model produces.
        /// </summary>
        private readonly IExportPathProvider[] allDocs;

        /// <summary>
        /// True when the project has more than one target language; it sets the AppendLangCode
        /// default and adds a language code to the displayed file name.
        /// </summary>
        private readonly bool isMultilingualProject;

        private readonly ProjectDocumentBase projectDoc;

        private readonly ExportModes exportMode;

        private string exportPath;

        private bool isExportButtonEnabled;

        private bool appendLangCode;

        private bool isAppendLangCodeEnabled;

        private bool exportAllFilesHere;

        /// <summary>
        /// Maps a unit index to a relative subfolder, filled only for units whose export file name
        /// collides with another unit's; units absent from it export straight into the chosen
        /// location.
        /// </summary>
        private Dictionary<int, string> folderStructureHelper = new Dictionary<int, string>();

        /// <summary>
        /// Starts at -1 so that the constructor's first stepToNextDoc moves to index 0.
        /// </summary>
        private int currentDocIndex = -1;

        private BatchExportResult result = BatchExportResult.Processing;

        /// <summary>
        /// Starts true; the IDataErrorInfo indexer rewrites it each time ExportPath is validated.
        /// </summary>
        private bool pathIsInvalid = true;

        /// <summary>
        /// Final export paths already handed out in this dialog, compared case-insensitively, so
        /// two units are kept apart even before either file exists on disk.
        /// </summary>
        private HashSet<string> exportFinalPathSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public BatchExportResult Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.Set("Result", ref this.result, value);
            }
        }

        /// <summary>
        /// Index of the unit that was current when the window closed without success; set by
        /// ResetExporthPathsForCanceledUnits.
        /// </summary>
        public int CanceledAt { get; private set; }

        public bool PathIsInvalid
        {
            get
            {
                return this.pathIsInvalid;
            }
            set
            {
                this.Set("PathIsInvalid", ref this.pathIsInvalid, value);
            }
        }

        public string FileNameLabel
        {
            get
            {
                // The position is one-based: index 2 of 5 documents passes 3 and 5 as format
                // arguments.
                return string.Format(RentaZoResourceManager.Instance.GetString("ProjectExportController.BatchExportDialog.FileName"), this.currentDocIndex + 1, this.allDocs.Length);
            }
        }

        public string FileName
        {
            get
            {
                // Which name is shown depends on calculatePathWithCommonParrents. Null means no
                // other unit has this display name, so the display name alone is used. False means
                // a shortened "..." path tells the units apart, and true means the paths share no
                // root, so the full path is shown. Multilingual projects also append the target
                // language code in parentheses.
                DocumentInfo documentInfo = this.allDocs[this.currentDocIndex].DocumentInfo;
                bool? displayFullPath = default(bool?);
                string pathWithCommonParrents = calculatePathWithCommonParrents(documentInfo, ref displayFullPath);
                if (displayFullPath == null)
                {
                    if (!isMultilingualProject)
                    {
                        return documentInfo.DisplayName;
                    }
                    return documentInfo.DisplayName + " (" + documentInfo.TargetLangCode + ")";
                }
                if (displayFullPath == false)
                {
                    if (!isMultilingualProject)
                    {
                        return pathWithCommonParrents;
                    }
                    return pathWithCommonParrents + " (" + documentInfo.TargetLangCode + ")";
                }
                if (!isMultilingualProject)
                {
                    return documentInfo.FullPath;
                }
                return documentInfo.FullPath + " (" + documentInfo.TargetLangCode + ")";
            }
        }

        public string ExportPath
        {
            get
            {
                return this.exportPath;
            }
            set
            {
                this.Set("ExportPath", ref this.exportPath, value);
            }
        }

        public bool IsExportButtonEnabled
        {
            get
            {
                return this.isExportButtonEnabled;
            }
            set
            {
                this.Set("IsExportButtonEnabled", ref this.isExportButtonEnabled, value);
            }
        }

        public bool AppendLangCode
        {
            get
            {
                return this.appendLangCode;
            }
            set
            {
                this.Set("AppendLangCode", ref this.appendLangCode, value);
                // Rewrites the path to add or strip the language code suffix, leaving a null path
                // null; the notifications that follow refresh bindings that depend on this flag.
                this.ExportPath = ((this.ExportPath == null) ? null : getExportPathAccordingToAppendLangCode(value, this.allDocs[this.currentDocIndex]));
                this.RaisePropertyChanged("ExportPath");
                this.RaisePropertyChanged("FileName");
                this.RaisePropertyChanged("IsPathTextBoxEnabled");
            }
        }

        /// <summary>
        /// Returns ExportPath with its file name ending, or not ending, in "_" plus ep's target
        /// language code. In folder mode the path is a directory and comes back unchanged; null and
        /// empty paths come back as they are. Example: "C:\out\report.docx" with code "de" becomes
        /// "C:\out\report_de.docx", and unchecking turns it back into "C:\out\report.docx".
        /// </summary>
        private string getExportPathAccordingToAppendLangCode(bool appLangCode, IExportPathProvider ep)
        {
            if (this.ExportPath == null)
            {
                return null;
            }
            if (this.ExportPath == string.Empty)
            {
                return string.Empty;
            }
            if (exportAllFilesHere)
            {
                return this.ExportPath;
            }

            // When the export button is enabled, the current path passed validation, so its own
            // folder, name and extension are reused. Otherwise the stored document folder is
            // combined with the name and extension of the current unit's source document.
            string text = this.IsExportButtonEnabled ? Path.GetDirectoryName(this.ExportPath) : UserApplicationData.Instance.DocumentPath;
            string text2 = Path.GetFileNameWithoutExtension(this.IsExportButtonEnabled ? this.ExportPath : this.allDocs[this.currentDocIndex].DocumentInfo.FullPath);
            string extension = Path.GetExtension(this.IsExportButtonEnabled ? this.ExportPath : this.allDocs[this.currentDocIndex].DocumentInfo.FullPath);
            if (appLangCode)
            {
                text2 = text2 + "_" + ep.DocumentInfo.TargetLangCode;
            }
            else if (text2.EndsWith("_" + ep.DocumentInfo.TargetLangCode))
            {
                text2 = text2.Substring(0, text2.Length - ep.DocumentInfo.TargetLangCode.Length - 1);
            }

            return Path.Combine(text, text2 + extension);
        }

        public bool IsAppendLangCodeEnabled
        {
            get
            {
                return this.isAppendLangCodeEnabled;
            }
            set
            {
                this.Set("IsAppendLangCodeEnabled", ref this.isAppendLangCodeEnabled, value);
            }
        }

        /// <summary>
        /// In single-file mode with the language code appended, the path box is disabled; in folder
        /// mode, or without the suffix, it stays enabled.
        /// </summary>
        public bool IsPathTextBoxEnabled
        {
            get
            {
                if (this.AppendLangCode)
                {
                    return this.exportAllFilesHere;
                }

                return true;
            }
        }

        public bool ExportAllFilesHere
        {
            get
            {
                return this.exportAllFilesHere;
            }
            set
            {
                this.Set("ExportAllFilesHere", ref this.exportAllFilesHere, value);
                if (value)
                {
                    // Turning on folder mode replaces the file path with the last used document
                    // folder. In a multilingual project it also forces the suffix on and locks its
                    // checkbox, so that saveExportPath gives each non-multilingual unit a file
                    // name carrying its language code in the shared folder.
                    this.ExportPath = UserApplicationData.Instance.DocumentPath;
                    if (isMultilingualProject)
                    {
                        this.IsAppendLangCodeEnabled = false;
                        this.AppendLangCode = true;
                        this.RaisePropertyChanged("AppendLangCode");
                        this.RaisePropertyChanged("IsAppendLangCodeEnabled");
                    }
                }
                else
                {
                    // Turning folder mode off recomputes the default single-file path for the
                    // current unit, honouring the current AppendLangCode.
                    this.ExportPath = ExportDocumentHelper.GetDefaultPath(this.allDocs[this.currentDocIndex], this.projectDoc, this.exportMode, this.AppendLangCode);
                    this.IsAppendLangCodeEnabled = true;
                    this.RaisePropertyChanged("IsAppendLangCodeEnabled");
                }

                this.RaisePropertyChanged("ExportButtonText");
                this.RaisePropertyChanged("IsPathTextBoxEnabled");
                this.RaisePropertyChanged("ExportPath");
            }
        }

        public string ExportButtonText
        {
            get
            {
                if (!this.ExportAllFilesHere)
                {
                    return RentaZoResourceManager.Instance.GetString("ProjectExportController.BatchExportDialog.ExportButton");
                }

                // The remaining count includes the current unit: at index 0 of 4 units it shows 4.
                int arg = this.allDocs.Length - this.currentDocIndex;
                return string.Format(RentaZoResourceManager.Instance.GetString("ProjectExportController.BatchExportDialog.ExportButton.Remaining"), arg);
            }
        }

        public RelayCommand BrowseCommand { get; private set; }

        public RelayCommand HelpCommand { get; private set; }

        public RelayCommand<Window> ExportCommand { get; private set; }

        /// <summary>
        /// No object-level error is ever reported; validation happens only per property, in the
        /// indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// WPF calls this indexer for binding validation. For "ExportPath" an empty-string result
        /// means the path is valid, and as a side effect the getter updates PathIsInvalid and
        /// IsExportButtonEnabled. Every other property name returns null, which counts as no error.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string text = null;
                if (name == "ExportPath")
                {
                    text = performPathValidation(this.ExportPath);
                    this.PathIsInvalid = text != string.Empty;
                    this.RaisePropertyChanged("PathIsInvalid");
                    this.IsExportButtonEnabled = ((text == string.Empty) ? true : false);
                }

                return text;
            }
        }

        public BatchExportDocViewModel(IExportPathProvider[] allDocs, ProjectDocumentBase projectDoc, ExportModes exportMode)
        {
            this.allDocs = allDocs;
            this.projectDoc = projectDoc;
            this.exportMode = exportMode;
            // A project counts as multilingual only with two or more target language codes.
            this.isMultilingualProject = (projectDoc.TargetLangCodes.Count > 1);
            // ExportPath is still null here, so the AppendLangCode setter does not yet read
            // allDocs through the index of -1.
            this.AppendLangCode = this.isMultilingualProject;
            this.BrowseCommand = new RelayCommand(browse);
            this.ExportCommand = new RelayCommand<Window>(export);
            this.HelpCommand = new RelayCommand(help);

            // Collision subfolders must exist before the first unit is shown and before any path
            // is saved.
            collectFolderStructureDifferencesForFilesWithSameName();

            // With an empty array, currentDocIndex -1 already equals Length - 1, so no unit is
            // selected.
            stepToNextDoc();
        }

        /// <summary>
        /// Clears ExportPath on the current unit and every later one, so only units saved before
        /// the cancel keep a path.
        /// </summary>
        public void ResetExporthPathsForCanceledUnits()
        {
            this.CanceledAt = this.currentDocIndex;
            for (int i = 0; i < this.allDocs.Length; i++)
            {
                if (i >= this.CanceledAt)
                {
                    allDocs[i].ExportPath = null;
                }
            }
        }

        /// <summary>
        /// Compares doc with every other unit that has the same display name but a different full
        /// path. The first match sets text2 to the common directory of the two paths; each later
        /// match narrows text2 against that directory. The "dummy.txt" segment makes the helper
        /// keep text2 whole when it strips the last segment. The result is "..." plus doc's path
        /// below the common directory, with displayFullPath false; different roots set it to true
        /// and return "". With no match it stays null. Example: C:\a\x\r.docx and C:\a\y\r.docx
        /// give C:\a and "...\x\r.docx".
        /// </summary>
        private string calculatePathWithCommonParrents(DocumentInfo doc, ref bool? displayFullPath)
        {
            string text = string.Empty;
            string text2 = null;
            bool flag = false;
            IExportPathProvider[] array = this.allDocs;
            foreach (IExportPathProvider exportPathProvider in array)
            {
                if (doc.DisplayName == exportPathProvider.DocumentInfo.DisplayName && doc.FullPath != exportPathProvider.DocumentInfo.FullPath)
                {
                    if (flag)
                    {
                        if (text2 != null)
                        {
                            text2 = calculateTheCommonPathForTwoPaths(Path.Combine(text2, "dummy.txt"), exportPathProvider.DocumentInfo.FullPath);
                        }
                    }
                    else
                    {
                        text2 = calculateTheCommonPathForTwoPaths(doc.FullPath, exportPathProvider.DocumentInfo.FullPath);
                    }

                    if (!flag)
                    {
                        flag = true;
                    }

                    if (text2 == null)
                    {
                        displayFullPath = true;
                        text = string.Empty;
                        break;
                    }

                    DirectoryInfo directoryInfo = new DirectoryInfo(text2);
                    displayFullPath = false;
                    text = "..." + doc.FullPath.Remove(0, directoryInfo.FullName.Length);
                }
            }

            return text;
        }

        /// <summary>
        /// Returns the deepest directory both paths share, or null when their roots differ. Each
        /// path is reduced to its directory; for path1 this is skipped when path1IsAlreadyDirectory
        /// is true. The deeper directory climbs until both have the same depth, then both climb
        /// together until their full names match. Example: C:\a\b\c\f.txt and C:\a\d\g.txt give
        /// C:\a\b\c at depth 3 and C:\a\d at depth 2; the first climbs to C:\a\b, then both reach
        /// C:\a.
        /// </summary>
        private string calculateTheCommonPathForTwoPaths(string path1, string path2, bool path1IsAlreadyDirectory = false)
        {
            if (Path.GetPathRoot(path1) != Path.GetPathRoot(path2))
            {
                return null;
            }

            // GetDirectoryName returns null for a root, in which case the path itself is used.
            DirectoryInfo directoryInfo = new DirectoryInfo(path1IsAlreadyDirectory ? path1 : ((Path.GetDirectoryName(path1) == null) ? path1 : Path.GetDirectoryName(path1)));
            DirectoryInfo directoryInfo2 = new DirectoryInfo((Path.GetDirectoryName(path2) == null) ? path2 : Path.GetDirectoryName(path2));
            int num = countDirParrents(directoryInfo);
            int num2 = countDirParrents(directoryInfo2);
            while (num != num2)
            {
                if (num > num2)
                {
                    num--;
                    directoryInfo = directoryInfo.Parent;
                }
                else
                {
                    num2--;
                    directoryInfo2 = directoryInfo2.Parent;
                }
            }

            // The roots matched above, so this loop ends at the shared root at the latest.
            while (directoryInfo.FullName != directoryInfo2.FullName)
            {
                directoryInfo = directoryInfo.Parent;
                directoryInfo2 = directoryInfo2.Parent;
            }

            return directoryInfo.FullName;
        }

        /// <summary>
        /// Counts ancestors up to the root, so a root gives 0 and C:\a\b gives 2.
        /// </summary>
        private int countDirParrents(DirectoryInfo dir)
        {
            int num = 0;
            while (dir.Parent != null)
            {
                dir = dir.Parent;
                num++;
            }

            return num;
        }

        /// <summary>
        /// Returns "" when the path is acceptable, and otherwise a message for the user. A null
        /// path also returns "", so it counts as valid.
        /// </summary>
        private string performPathValidation(string path)
        {
            if (path == null)
            {
                return string.Empty;
            }

            if (path.Trim() == string.Empty)
            {
                return "Path cannot be empty!";
            }

            string pathRoot;
            // These Path calls run only so that malformed input throws here; every result except
            // the root is discarded.
            try
            {
                pathRoot = Path.GetPathRoot(path);
                Path.GetDirectoryName(path);
                Path.IsPathRooted(path);
                Path.GetFullPath(path);
            }
            catch
            {
                return "Path is not correct.";
            }

            // A relative path such as "out\file.docx" has an empty root and is rejected.
            if (pathRoot == string.Empty)
            {
                return "No root specified.";
            }

            if (!Directory.Exists(pathRoot))
            {
                return "The specified root does not exist.";
            }

            // In folder mode the whole path is a directory. Otherwise only its directory part is
            // checked, falling back to the path itself when it is a root.
            string text = (!exportAllFilesHere) ? (Path.GetDirectoryName(path) ?? path) : path;
            // Splits on backslash only, so with "C:\my docs \f.docx" the segment "my docs " fails.
            string[] array = text.Split('\\');
            foreach (string text2 in array)
            {
                if (text2.EndsWith(" "))
                {
                    return "Space is not allowed at the end of a directory name.";
                }
            }

            // The file name is checked only in single-file mode; a path ending in a backslash has
            // an empty file name.
            if (!exportAllFilesHere)
            {
                string fileName;
                try
                {
                    fileName = Path.GetFileName(path);
                }
                catch
                {
                    return "Path is not correct.";
                }

                if (fileName.Trim() == string.Empty)
                {
                    return "Filename cannot be empty.";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Moves to the next unit and does nothing when already at the last one. Multilingual units
        /// never take the language code suffix and lock its checkbox. The first ordinary unit after
        /// a multilingual one gets the project default back. The path is recomputed after these
        /// flags, because the default path depends on AppendLangCode.
        /// </summary>
        private void stepToNextDoc()
        {
            if (this.currentDocIndex == this.allDocs.Length - 1)
            {
                return;
            }

            this.currentDocIndex++;
            IExportPathProvider exportPathProvider = this.allDocs[this.currentDocIndex];
            if (exportPathProvider is MultilingualExportUnit)
            {
                // The AppendLangCode setter already rewrites ExportPath for the new unit; the path
                // assignment below then replaces that result.
                this.AppendLangCode = false;
                this.IsAppendLangCodeEnabled = false;
            }
            else
            {
                if (this.currentDocIndex > 0 && this.allDocs[this.currentDocIndex - 1] is MultilingualExportUnit)
                {
                    this.AppendLangCode = this.isMultilingualProject;
                }

                this.IsAppendLangCodeEnabled = true;
            }

            if (this.exportAllFilesHere)
            {
                // Folder mode keeps the chosen folder; only when none is set does it take the
                // folder of the new unit's stored export path.
                this.ExportPath = ((this.ExportPath == null) ? Path.GetDirectoryName(this.allDocs[this.currentDocIndex].ExportPath) : this.ExportPath);
            }
            else
            {
                this.ExportPath = ExportDocumentHelper.GetDefaultPath(this.allDocs[this.currentDocIndex], this.projectDoc, this.exportMode, this.AppendLangCode);
            }

            this.RaisePropertyChanged("ExportButtonText");
            this.RaisePropertyChanged("FileNameLabel");
            this.RaisePropertyChanged("FileName");
        }

        /// <summary>
        /// In folder mode a folder picker sets ExportPath and remembers the folder for next time.
        /// Otherwise a save dialog is prefilled. Units whose filter name matches the binary
        /// resource converter start at their stored export path, whose folder is created first.
        /// Multilingual units get the plain document name. Other units add "_" and the language
        /// code when AppendLangCode is set.
        /// </summary>
        private void browse()
        {
            if (this.ExportAllFilesHere)
            {
                using (OpenFolderDialog openFolderDialog = new OpenFolderDialog())
                {
                    openFolderDialog.InitialFolder = UserApplicationData.Instance.DocumentPath;
                    if (openFolderDialog.ShowDialog(null) != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    this.ExportPath = openFolderDialog.SelectedPath;
                    UserApplicationData.Instance.DocumentPath = openFolderDialog.SelectedPath;
                    return;
                }
            }

            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                IExportPathProvider exportPathProvider = this.allDocs[this.currentDocIndex];
                saveFileDialog.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                string documentName = ExportDocumentHelper.GetDocumentName(exportPathProvider, this.projectDoc);
                string extension = ExportDocumentHelper.GetExtension(exportPathProvider, this.exportMode);
                if (exportPathProvider.DocumentInfo.FilterName == "RentaZo.DocConverters.BinaryResourceConverter.BinaryResourceConverter")
                {
                    string directoryName = Path.GetDirectoryName(exportPathProvider.ExportPath);
                    IOHelper.EnsureDirExists(directoryName);
                    saveFileDialog.InitialDirectory = directoryName;
                    saveFileDialog.FileName = Path.GetFileName(exportPathProvider.ExportPath);
                }
                else if (exportPathProvider is MultilingualExportUnit)
                {
                    saveFileDialog.FileName = documentName + extension;
                }
                else if (this.AppendLangCode)
                {
                    saveFileDialog.FileName = documentName + "_" + exportPathProvider.DocumentInfo.TargetLangCode + extension;
                }
                else
                {
                    saveFileDialog.FileName = documentName + extension;
                }

                saveFileDialog.DefaultExt = extension;
                // The filter offers only the extension the export mode requires, e.g.
                // "*.docx|*.docx".
                saveFileDialog.Filter = "*" + extension + "|*" + extension;
                saveFileDialog.RestoreDirectory = true;
                // Overwriting is not confirmed here; saveExportPath checks for existing files when
                // Export is pressed.
                saveFileDialog.OverwritePrompt = false;
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // The unit takes the chosen file at once, but saveExportPath rebuilds the unit's
                // path from ExportPath on Export.
                exportPathProvider.ExportPath = saveFileDialog.FileName;
                this.ExportPath = saveFileDialog.FileName;
                UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// In folder mode a single Export press assigns paths to the current unit and every later
        /// one, calling stepToNextDoc for each. In single-file mode it handles only the current
        /// unit. If the overwrite dialog ends with None, processing stops and currentDocIndex is
        /// left one below that unit, so export's following stepToNextDoc returns to it.
        /// </summary>
        private void saveExportPath(Window w)
        {
            bool flag = false;
            CustomSaveAsDialogResult savedResult = CustomSaveAsDialogResult.None;

            if (this.exportAllFilesHere)
            {
                for (int i = this.currentDocIndex; i < this.allDocs.Length; i++)
                {
                    IExportPathProvider exportPathProvider = this.allDocs[i];
                    // Colliding units get their subfolder between the chosen folder and the file
                    // name: "C:\out", "x" and "r.docx" give "C:\out\x\r.docx".
                    string text = this.folderStructureHelper.ContainsKey(i) ? this.folderStructureHelper[i] : "";
                    string text2 = string.Empty;
                    // The field is read afresh for each unit, because stepToNextDoc at the end of
                    // the previous iteration may have changed it.
                    if (this.appendLangCode)
                    {
                        if (exportPathProvider is MultilingualExportUnit)
                        {
                            text2 = Path.Combine(this.ExportPath, text, ExportDocumentHelper.GetDocumentName(exportPathProvider, this.projectDoc) + ExportDocumentHelper.GetExtension(exportPathProvider, this.exportMode));
                        }
                        else
                        {
                            text2 = Path.Combine(this.ExportPath, text, ExportDocumentHelper.GetDocumentName(exportPathProvider, this.projectDoc) + "_" + exportPathProvider.DocumentInfo.TargetLangCode + ExportDocumentHelper.GetExtension(exportPathProvider, this.exportMode));
                        }
                    }
                    else
                    {
                        text2 = Path.Combine(this.ExportPath, text, ExportDocumentHelper.GetDocumentName(exportPathProvider, this.projectDoc) + ExportDocumentHelper.GetExtension(exportPathProvider, this.exportMode));
                    }

                    this.allDocs[i].ExportPath = text2;
                    // flag turns true only after a "to all" answer and stops further dialogs.
                    // After Yes to all, later existing files are overwritten without asking; after
                    // No to all, each later one is renamed. Yes or No covers only this file, so
                    // the next clash asks again.
                    if (File.Exists(text2))
                    {
                        if (!flag)
                        {
                            flag = startCustomSaveAsDialog(ref savedResult, i, w, showForAll: true);
                        }
                        else if (savedResult == CustomSaveAsDialogResult.NoToAll)
                        {
                            renameFileInCurrentExportPath(i);
                        }

                        if (savedResult == CustomSaveAsDialogResult.None)
                        {
                            // The None result can come only from a dialog shown in this iteration,
                            // because after a "to all" answer savedResult keeps that answer.
                            this.currentDocIndex = i - 1;
                            return;
                        }
                    }

                    // Also renames when an earlier unit in this dialog already took the same path.
                    if (this.exportFinalPathSet.Contains(text2))
                    {
                        renameFileInCurrentExportPath(i);
                    }

                    stepToNextDoc();
                    // Records the unit's path after any rename, so later units avoid it.
                    this.exportFinalPathSet.Add(this.allDocs[i].ExportPath);
                }
                return;
            }

            string text3 = this.folderStructureHelper.ContainsKey(this.currentDocIndex) ? this.folderStructureHelper[this.currentDocIndex] : "";
            // Single-file mode puts the collision subfolder below the typed folder and replaces
            // the typed extension with the required one: "C:\out\r.txt" for a ".docx" export
            // becomes "C:\out\r.docx".
            string text4 = Path.Combine(Path.GetDirectoryName(this.ExportPath), text3, Path.GetFileNameWithoutExtension(this.ExportPath) + ExportDocumentHelper.GetExtension(this.allDocs[this.currentDocIndex], this.exportMode));
            this.allDocs[this.currentDocIndex].ExportPath = fixExtensionIfNeeded(text4, ExportDocumentHelper.GetExtension(this.allDocs[this.currentDocIndex], this.exportMode));
            if (File.Exists(this.allDocs[this.currentDocIndex].ExportPath))
            {
                startCustomSaveAsDialog(ref savedResult, this.currentDocIndex, w, showForAll: false);
                if (savedResult == CustomSaveAsDialogResult.None)
                {
                    // Steps back so that export's stepToNextDoc shows this same unit again.
                    this.currentDocIndex--;
                    return;
                }
            }

            // A path already given to an earlier unit in this dialog gets a numbered name.
            if (this.exportFinalPathSet.Contains(text4))
            {
                renameFileInCurrentExportPath(this.currentDocIndex);
            }

            this.exportFinalPathSet.Add(this.allDocs[this.currentDocIndex].ExportPath);
        }

        /// <summary>
        /// Shows the overwrite confirmation for one unit, owned by the batch window. Both No
        /// answers rename that unit's file through renameFileInCurrentExportPath. The method
        /// returns true only for the two "to all" answers, which saveExportPath uses to stop
        /// asking. Any other result, such as closing the dialog, becomes None.
        /// </summary>
        private bool startCustomSaveAsDialog(ref CustomSaveAsDialogResult savedResult, int docIndex, Window w, bool showForAll)
        {
            CustomConfirmSaveAsDialogViewModel customConfirmSaveAsDialogViewModel = new CustomConfirmSaveAsDialogViewModel(Path.GetFileName(this.allDocs[docIndex].ExportPath), showForAll);
            CustomConfirmSaveAsDialogView customConfirmSaveAsDialogView = new CustomConfirmSaveAsDialogView(customConfirmSaveAsDialogViewModel);
            customConfirmSaveAsDialogView.Owner = w;
            customConfirmSaveAsDialogView.ShowDialog();
            switch (customConfirmSaveAsDialogViewModel.Result)
            {
                case CustomSaveAsDialogResult.Yes:
                    savedResult = CustomSaveAsDialogResult.Yes;
                    return false;
                case CustomSaveAsDialogResult.YesToAll:
                    savedResult = CustomSaveAsDialogResult.YesToAll;
                    return true;
                case CustomSaveAsDialogResult.No:
                    renameFileInCurrentExportPath(docIndex);
                    savedResult = CustomSaveAsDialogResult.No;
                    return false;
                case CustomSaveAsDialogResult.NoToAll:
                    renameFileInCurrentExportPath(docIndex);
                    savedResult = CustomSaveAsDialogResult.NoToAll;
                    return true;
                default:
                    savedResult = CustomSaveAsDialogResult.None;
                    return false;
            }
        }

        /// <summary>
        /// Replaces the extension when it differs from extensionToUse, using a case-sensitive
        /// string comparison; a path without an extension just gets it appended. Example: "r.doc"
        /// with ".docx" becomes "r.docx".
        /// </summary>
        private string fixExtensionIfNeeded(string path, string extensionToUse)
        {
            string extension = Path.GetExtension(path);
            if (extension != extensionToUse)
            {
                path = path.Substring(0, path.Length - extension.Length) + extensionToUse;
            }

            return path;
        }

        /// <summary>
        /// Groups units by the file name they would export under, that is document name plus
        /// extension, compared case-sensitively. Only groups with two or more members are passed
        /// on, so folderStructureHelper gets entries only for colliding names.
        /// </summary>
        private void collectFolderStructureDifferencesForFilesWithSameName()
        {
            Dictionary<string, Dictionary<int, IExportPathProvider>> dictionary = new Dictionary<string, Dictionary<int, IExportPathProvider>>();
            for (int i = 0; i < this.allDocs.Length; i++)
            {
                string key = ExportDocumentHelper.GetDocumentName(allDocs[i], this.projectDoc) + ExportDocumentHelper.GetExtension(allDocs[i], this.exportMode);
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key].Add(i, allDocs[i]);
                }
                else
                {
                    dictionary.Add(key, new Dictionary<int, IExportPathProvider>
                {
                    {
                        i,
                        allDocs[i]
                    }
                });
                }
            }

            foreach (KeyValuePair<string, Dictionary<int, IExportPathProvider>> item in dictionary)
            {
                if (item.Value.Count <= 1)
                {
                    continue;
                }

                collectFolderStructureDifferences(item.Value);
            }
        }

        private void collectFolderStructureDifferences(Dictionary<int, IExportPathProvider> epp)
        {
            // If every unit in the group has the same source file path, text stays that file path.
            string text = epp.Values.First().DocumentInfo.SourceFilePath;
            bool path1IsAlreadyDirectory = false;
            foreach (KeyValuePair<int, IExportPathProvider> item in epp)
            {
                if (item.Value.DocumentInfo.SourceFilePath != text)
                {
                    if (!path1IsAlreadyDirectory)
                    {
                        path1IsAlreadyDirectory = true;
                    }

                    // After the first differing path, text is a directory, so later comparisons
                    // use it whole; once it becomes null it stays null.
                    text = calculateTheCommonPathForTwoPaths(text, item.Value.DocumentInfo.SourceFilePath, path1IsAlreadyDirectory);
                }
            }

            if (text == null)
            {
                foreach (KeyValuePair<int, IExportPathProvider> item2 in epp)
                {
                    string pathRoot = Path.GetPathRoot(item2.Value.DocumentInfo.FullPath);
                    // With no shared root, each unit's subfolder is its drive in brackets followed
                    // by its directory below the root: "D:\src\a\r.docx" gives "[D]\src\a".
                    string text2 = "[" + pathRoot.Replace("\\", "").Replace(":", "") + "]";
                    string path = Path.GetDirectoryName(item2.Value.DocumentInfo.FullPath).Replace(pathRoot, "");
                    string value = Path.Combine(text2, path);
                    this.folderStructureHelper.Add(item2.Key, value);
                }
                return;
            }

            // GetDirectoryName drops the last segment: a file path becomes its folder, and a
            // common directory becomes its parent.
            string directoryName = Path.GetDirectoryName(text);
            text = ((directoryName == null) ? text : directoryName);
            foreach (KeyValuePair<int, IExportPathProvider> item3 in epp)
            {
                // Strips the common prefix from the unit's own directory. With common folder
                // C:\src\a, parent C:\src, and a unit in C:\src\a\x, this yields "a\x". A unit
                // sitting directly in the prefix gets no entry.
                string text3 = Path.GetDirectoryName(item3.Value.DocumentInfo.FullPath).Remove(0, text.Length);
                if (!(text3 == string.Empty))
                {
                    if (text3[0] == '\\')
                    {
                        text3 = text3.Substring(1);
                    }

                    this.folderStructureHelper.Add(item3.Key, text3);
                }
            }
        }

        /// <summary>
        /// Acts only when the unit's path exists on disk or was already handed out. It inserts
        /// "-(n)" before the extension, using the smallest n from 1 that is free on both counts:
        /// "r.docx" becomes "r-(1).docx", or "r-(2).docx" if that is taken too.
        /// </summary>
        private void renameFileInCurrentExportPath(int index)
        {
            if (File.Exists(this.allDocs[index].ExportPath) || this.exportFinalPathSet.Contains(this.allDocs[index].ExportPath))
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.allDocs[index].ExportPath);
                string extension = Path.GetExtension(this.allDocs[index].ExportPath);
                string directoryName = Path.GetDirectoryName(this.allDocs[index].ExportPath);
                int num = 1;
                string text;
                while (true)
                {
                    text = Path.Combine(directoryName, $"{fileNameWithoutExtension}-({num}){extension}");
                    if (!File.Exists(text) && !this.exportFinalPathSet.Contains(text))
                    {
                        break;
                    }

                    num++;
                }

                this.allDocs[index].ExportPath = text;
            }
        }

        /// <summary>
        /// Saves the current path or paths, then either shows the next unit or, at the last one,
        /// marks success and closes the window. The window's Closing handler reads Result to decide
        /// whether to clear unsaved paths.
        /// </summary>
        private void export(Window w)
        {
            this.saveExportPath(w);
            if (this.currentDocIndex != this.allDocs.Length - 1)
            {
                this.stepToNextDoc();
            }
            else
            {
                this.result = BatchExportResult.Successful;
                w.Close();
            }
        }

        private void help()
        {
            HelpHelper.ShowHelp("export-choose-path.html");
        }
    }
}
