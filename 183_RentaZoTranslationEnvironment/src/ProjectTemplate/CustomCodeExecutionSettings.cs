/*
 * Stores the settings of a custom code step: the script's files packed as a base64 zip, the
 * command or tool to run with its arguments, a timeout, a file name filter and a SHA1 of the
 * files. The nested FileContentHandler edits those files. The first add or remove extracts the zip
 * into a temp folder, and edits then work on that folder and on FileNames. Commit packs the folder
 * back into the base64 string and rehashes it. Dispose deletes the temp folder, so edits not
 * committed before Dispose are lost. Clone and HasChanges copy the settings and detect edits
 * against a saved copy.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using WorkflowStatus = RentaZo.CoreStructures.WorkflowStatuses;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class CustomCodeExecutionSettings
    {
        /// <summary>
        /// XmlAnyElement collects XML elements this class does not know when it is deserialized
        /// with XmlSerializer, and NonSerialized keeps the array out of binary serialization.
        /// </summary>
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] forwardCompatibleElements;
        /// <summary>
        /// Each new instance gets a fresh Guid; Clone keeps it and CloneWithNewGuid replaces it.
        /// </summary>
        private Guid guid = Guid.NewGuid();
        private string scriptName = string.Empty;
        /// <summary>
        /// AddFiles stores names here lower-cased, and RemoveFiles relies on that when it matches
        /// names exactly.
        /// </summary>
        private List<string> fileNames = new List<string>();
        private string base64EncodedFileContent;
        private string commandName = string.Empty;
        private string commandLineArguments = string.Empty;
        private int timeout = 5;
        private string fileNameFilter = "*.*";
        private string fileContentSHA1;


        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }


        public string ScriptName
        {
            get { return scriptName; }
            set { scriptName = value; }
        }


        public List<string> FileNames
        {
            get { return fileNames; }
            set { fileNames = value; }
        }

        public string Base64EncodedFileContent
        {
            get { return base64EncodedFileContent; }
            set { base64EncodedFileContent = value; }
        }


        [XmlElement("CommandName")]
        public string CommandOrToolId
        {
            get { return commandName; }
            set { commandName = value; }
        }


        public string CommandLineArguments
        {
            get { return commandLineArguments; }
            set { commandLineArguments = value; }
        }


        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }


        public string FileNameFilter
        {
            get { return fileNameFilter; }
            set { fileNameFilter = value; }
        }


        public string FileContentSHA1
        {
            get { return fileContentSHA1; }
            set { fileContentSHA1 = value; }
        }


        /// <summary>
        /// Copies every field except forwardCompatibleElements. The file name list is a new list,
        /// so adding or removing names on the clone leaves the original's list unchanged.
        /// </summary>
        public CustomCodeExecutionSettings Clone()
        {
            var c = new CustomCodeExecutionSettings();
            c.guid = guid;
            c.scriptName = scriptName;
            c.fileNames = new List<string>(fileNames);
            c.base64EncodedFileContent = base64EncodedFileContent;
            c.fileContentSHA1 = fileContentSHA1;
            c.commandName = commandName;
            c.commandLineArguments = commandLineArguments;
            c.timeout = timeout;
            c.fileNameFilter = fileNameFilter;
            return c;
        }

        public CustomCodeExecutionSettings CloneWithNewGuid()
        {
            var c = Clone();
            c.guid = Guid.NewGuid();
            return c;
        }

        /// <summary>
        /// Compares every setting except the Guid. File names count as equal when both lists have
        /// the same size and every current name is in the original, so order is ignored: [a.py,
        /// b.py] and [b.py, a.py] count as unchanged. A null originalData throws
        /// NullReferenceException.
        /// </summary>
        public bool HasChanges(CustomCodeExecutionSettings originalData)
        {
            return
                this.scriptName != originalData.scriptName
                || fileNames.Count != originalData.fileNames.Count || fileNames.Any(f => !originalData.fileNames.Contains(f))
                || this.base64EncodedFileContent != originalData.base64EncodedFileContent
                || this.commandName != originalData.commandName
                || this.commandLineArguments != originalData.commandLineArguments
                || this.timeout != originalData.timeout
                || this.fileNameFilter != originalData.fileNameFilter
                || this.fileContentSHA1 != originalData.fileContentSHA1;
        }

        /// <summary>
        /// Sets the content to empty rather than null; SaveFiles treats both the same and extracts
        /// nothing.
        /// </summary>
        public void ClearBase64EncodedContent()
        {
            this.base64EncodedFileContent = string.Empty;
        }


        /// <summary>
        /// Covers one editing session: create it, call AddFiles or RemoveFiles, call Commit, then
        /// call Dispose.
        /// </summary>
        public class FileContentHandler : IDisposable
        {
            private readonly CustomCodeExecutionSettings data;
            /// <summary>
            /// True once the zip has been extracted to tempDir. Commit needs tempDir whenever
            /// changed is true, and this holds because both edit methods extract before they set
            /// changed.
            /// </summary>
            private bool extracted;
            private string tempDir;
            private bool changed;
            public bool HasPendingChanges
            {
                get { return changed; }
            }


            public FileContentHandler(CustomCodeExecutionSettings data)
            {
                if (data == null)
                    throw new ArgumentNullException("data");

                this.data = data;
                this.extracted = false;
                this.changed = false;
            }

            private void assureExtractedToTempForEditing()
            {
                if (extracted)
                    return;

                tempDir = TempPathHelper.GetTempFolder();
                IOHelper.EnsureDirExists(tempDir);
                // With no file names there is nothing to unpack, so the temp folder starts empty.
                if (data.FileNames.Count > 0)
                    SaveFiles(tempDir);
                this.extracted = true;
            }

            public void AddFiles(List<string> filePaths)
            {

                if (filePaths == null)
                    throw new ArgumentNullException();
                if (!filePaths.Any())
                    throw new ArgumentException();
                assureExtractedToTempForEditing();

                foreach (var f in filePaths)
                {
                    // FileNames receives the lower-cased name, while the copy in the temp folder
                    // keeps the original casing.
                    string fileName = Path.GetFileName(f).ToLower();
                    // Throws partway through if a duplicate is found. Files copied before it stay
                    // added, and changed is already set for them.
                    if (data.FileNames.Contains(fileName, StringComparer.InvariantCultureIgnoreCase))
                        throw new ArgumentException("File with the same name has already been added.");

                    File.Copy(f, Path.Combine(tempDir, Path.GetFileName(f)));
                    data.FileNames.Add(fileName);
                    changed = true;
                }
                changed = true;


            }

            public void RemoveFiles(List<string> fileNamesToRemove)
            {
                if (fileNamesToRemove == null)
                    throw new ArgumentNullException();
                if (!fileNamesToRemove.Any())
                    throw new ArgumentException();
                assureExtractedToTempForEditing();

                // Lower-cases the requested names so they match the entries stored by AddFiles;
                // for example "Main.PY" removes "main.py".
                fileNamesToRemove = fileNamesToRemove.Select(fn => fn.ToLower()).ToList();

                foreach (var fileName in fileNamesToRemove)
                    IOHelper.DeleteFileRetry(Path.Combine(tempDir, Path.GetFileName(fileName)));
                // Drops every entry equal to one of the lower-cased names; names that are not
                // present cause no error.
                data.FileNames.RemoveAll(f => fileNamesToRemove.Contains(f));
                changed = true;
            }

            public void SaveFiles(string targetFolder)
            {
                // Empty content returns before targetFolder is checked, so a null folder only
                // throws when there is content to write.
                if (string.IsNullOrEmpty(data.Base64EncodedFileContent))
                    return;
                if (string.IsNullOrEmpty(targetFolder))
                    throw new ArgumentNullException("targetFolder");

                IOHelper.EnsureDirExists(targetFolder);
                // Decodes the base64 string back into zip bytes and extracts them into
                // targetFolder.
                using (var outStream = new MemoryStream(Convert.FromBase64String(data.Base64EncodedFileContent)))
                    ZipIOHelper.ExtractFile(outStream, targetFolder);
            }

            /// <summary>
            /// Returns without doing anything unless an edit happened, so the content and hash stay
            /// as loaded.
            /// </summary>
            public void Commit()
            {
                if (!changed)
                    return;

                using (MemoryStream ms = new MemoryStream())
                {
                    // Packs the whole temp folder, including extracted files that were not edited,
                    // so the new zip holds the full file set.
                    ZipIOHelper.CompressDirectory(tempDir, ms, null, null, true, false, null);
                    data.Base64EncodedFileContent = Convert.ToBase64String(ms.ToArray());
                }

                data.FileContentSHA1 = CalculateHash(tempDir);
                changed = false;
            }

            /// <summary>
            /// Directory.GetFiles without a search option lists only top-level files. A folder that
            /// is empty or holds only subfolders therefore gives an empty string, and files in
            /// subfolders are never hashed.
            /// </summary>
            public static string CalculateHash(string codeFolder)
            {
                if (!Directory.GetFiles(codeFolder).Any())
                    return string.Empty;

                using (var hashAlgorithm = SHA1.Create())
                {

                    var sortedFilePaths = CryptoHelper.SortFilePathsForHashing(Directory.GetFiles(codeFolder));

                    var hash = CryptoHelper.HashFiles(hashAlgorithm, sortedFilePaths);

                    return CryptoHelper.HashBytesToString(hash);
                }
            }

            /// <summary>
            /// Deletes the temp folder and swallows any error. If deletion throws, extracted stays
            /// true, so a later Dispose or the finalizer tries again.
            /// </summary>
            public void Dispose()
            {
                if (this.extracted)
                {
                    try
                    {
                        if (Directory.Exists(tempDir))
                            IOHelper.DeleteDirectoryRetry(tempDir, true);
                        this.extracted = false;
                    }
                    catch { }

                }
            }

            /// <summary>
            /// Calls Dispose during finalization; after a successful Dispose, extracted is false
            /// and the call does nothing.
            /// </summary>
            ~FileContentHandler()
            {
                Dispose();
            }



        }



        /// <summary>
        /// Maps a numeric workflow status to the name of its WorkflowStatuses member; any other
        /// value gives "n/a".
        /// </summary>
        public static string GetWorkflowStatusString(ushort workflowStatus)
        {
            switch (workflowStatus)
            {
                case (ushort)WorkflowStatus.Unknown:
                    return "Unknown";
                case (ushort)WorkflowStatus.TrNotStarted:
                    return "TrNotStarted";
                case (ushort)WorkflowStatus.TrInProgress:
                    return "TrInProgress";
                case (ushort)WorkflowStatus.R1NotStarted:
                    return "R1NotStarted";
                case (ushort)WorkflowStatus.R1InProgress:
                    return "R1InProgress";
                case (ushort)WorkflowStatus.R2NotStarted:
                    return "R2NotStarted";
                case (ushort)WorkflowStatus.R2InProgress:
                    return "R2InProgress";
                case (ushort)WorkflowStatus.Completed:
                    return "Completed";
                default:
                    return "n/a";

            }



        }


    }



}
