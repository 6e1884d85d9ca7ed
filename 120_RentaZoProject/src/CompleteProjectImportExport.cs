/*
 * Packs a whole project into one ZIP archive, or unpacks such an archive into a new project
 * folder; each operation runs entirely inside one of the two constructors. Export runs on a
 * background worker behind a five-stage progress display. It writes the trimmed project file, the
 * configuration, translation and aligner documents, and local translation memories and term bases
 * under numbered entry names, then a "__filenames" entry that maps those names back to real
 * relative paths. Import checks and extracts every entry, renames files through that mapping,
 * rebuilds the translation documents, recreates local memories and term bases, registers remote
 * ones, and saves the project file. A failed import deletes the folder and the local resources it
 * created; a failed or cancelled export deletes the partial archive.
 */
using System;
using Bridarix.Utils;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.Application;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Application;
using RentaZo.Termbase.Common;
using RentaZo.Termbase;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Security;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using RentaZo.Activator.Common;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record (177's older TranslationDocInfo is out, see 022's csproj)
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using LocalTMXExporter = RentaZo.TranslationMemory.GUI.Export.LocalTMXExporter; // the current exporter of a local TM into a writer (as the handoff package's export uses it)

namespace RentaZo.Project {
    /// <summary>
    /// Each instance performs exactly one operation, chosen by the constructor used. The export
    /// constructor returns once the background export has ended. The import constructor leaves its
    /// outcome in importSucceeded for the caller to read.
    /// </summary>
    public class CompleteProjectImportExport : AsyncProcessingBase
    {
        /// <summary>
        /// Set only by the export constructor. The background export reads the project directory,
        /// name, translation document records and TM/TB lists from it.
        /// </summary>
        private ProjectDocument projectDocument;
        /// <summary>
        /// Set by the background export's catch block and read by the handler after
        /// execInBackgroundWithProgress returns, so the failure text can be shown on the progress
        /// form.
        /// </summary>
        private bool operationFailed;
        /// <summary>
        /// Archive path for the export, kept in a field because the background delegate takes no
        /// parameters; the finally block deletes this file when the export failed or was cancelled.
        /// </summary>
        private String destinationFile;
        /// <summary>
        /// Reset to true when an import starts and set to false by every import catch block; the
        /// caller reads it after the import constructor returns to learn whether the new project
        /// folder and its resources exist.
        /// </summary>
        public bool importSucceeded = true;

        /// <summary>
        /// The export starts from the constructor, so once the object exists the archive has either
        /// been written or, on failure or cancellation, removed again.
        /// </summary>
        public CompleteProjectImportExport(ProjectDocument projectDocument, String saveFilePath)
            : base(RentaZoApp.Instance.MainWindow)
        {
            this.projectDocument = projectDocument;

            exportCompleteProjectHandler(saveFilePath);
        }

        /// <summary>
        /// The import runs synchronously on the calling thread. Errors are shown in message boxes
        /// rather than thrown; only an error during the rollback reaches the caller.
        /// </summary>
        public CompleteProjectImportExport(String openFilePath, String projectPath, String projectName) : base(RentaZoApp.Instance.MainWindow)
        {
            importCompleteProjectHandler(openFilePath, projectPath, projectName);
        }

        /// <summary>
        /// Runs ExportCompleteProjectInBackground behind a progress form with a localized caption.
        /// operationFailed is checked once execInBackgroundWithProgress has returned, and the main
        /// window stays disabled until then.
        /// </summary>
        private void exportCompleteProjectHandler(String saveFilePath)
        {
            // The main window is disabled so the project cannot be changed through it while it is
            // being packed; it is enabled again at the end of this method.
            RentaZoApp.Instance.MainWindow.Enabled = false;
            destinationFile = saveFilePath; 
            String progressCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Caption");
            execInBackgroundWithProgress(new AsyncProcessingBase.SimpleProcessingDelegate(ExportCompleteProjectInBackground), progressCaption);           

            // On failure the label is switched to the failure text. The exception itself was
            // already passed to the global exception handler inside the worker.
            if (operationFailed)
            {
                String progressLabelText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExportFailed.Text");
                updateProgressLabelText(progressLabelText); 
            }

            RentaZoApp.Instance.MainWindow.Enabled = true;
        }

        /// <summary>
        /// Writes the archive in five stages and checks for cancellation after every entry.
        /// Returning early still runs the finally block, which finishes, closes and then deletes
        /// the archive. Every entry built from data carries a CRC-32 over the bytes written. A
        /// single counter, id, numbers entries across all stages, so names such as trfile0, alfile1
        /// and tm2 never collide, and their real names are recorded only in the __filenames
        /// mapping.
        /// </summary>
        private void ExportCompleteProjectInBackground()
        {
            ZipOutputStream zipfile = null;

            // Five overall steps, one for each stage: project file with configuration, translation
            // documents, aligner documents, translation memories and term bases. Each stage ends
            // with exactly one stepProgress call.
            setMaxProgressForAll(5);
            resetProgress(true);

            MemoryStream ms = null;
            StreamWriter sw = null;

            try
            {
                // One checksum object is reused for every entry, so it is reset before each
                // update; without the reset, each CRC would include the bytes of earlier entries.
                Crc32 crc32 = new Crc32();

                string direcotryName = projectDocument.ProjectDirectory + "\\";
                // Collects pairs of lines, the archive name followed by the real path relative to
                // the project folder, e.g. "Translation Documents/trfile0\nTranslation
                // Documents/Intro.docx\n". It is written last as the __filenames entry, which
                // import reads pair by pair.
                string filenames = "";
                // Shared by documents, aligner files, memories and term bases; a memory's tmN and
                // tmN.lang entries use the same value before it is incremented.
                int id = 0;


                zipfile = new ZipOutputStream(File.Create(destinationFile));
                // Level 9 selects the strongest deflate compression the library offers.
                zipfile.SetLevel(9);

                resetProgress(false);
                // The per-stage maximum is one step per entry of the Configuration folder plus one
                // for the project file entry; e.g. 3 entries give 4 steps.
                int numberOfFiles = Directory.GetFileSystemEntries(projectDocument.ProjectDirectory + "\\Configuration").Length + 1;
                setMaxProgress(numberOfFiles);
                updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Step1"));

              
                    // The project file is read from disk, not taken from the open project, so the
                    // copy placed in the archive can be trimmed without changing the project in
                    // use.
                    ProjectInfo info = (ProjectInfo)SerializationHelper.DeserializeXML(typeof(ProjectInfo), direcotryName + projectDocument.Name + ".mpr");

                    // Local memories are removed from the packed project file because they travel
                    // as separate entries and import adds them back to the project info. They are
                    // collected first and removed afterwards because the list cannot be changed
                    // while it is being enumerated.
                    ArrayList tmInfosToRemove = new ArrayList();
                    foreach (TMProjectInfo tmInfo in info.TMProjectInfos)
                    {
                        if (tmInfo.GlobalInfo.IsLocal())
                        {
                            tmInfosToRemove.Add(tmInfo);
                        }
                    }
                    
                    foreach (object tmInfoToRemove in tmInfosToRemove)
                    {
                        info.TMProjectInfos.Remove((TMProjectInfo)tmInfoToRemove);
                    }

                    if (cancelled)
                    {
                        return;
                    }

                    // Local term bases are removed the same way; import adds them back from the
                    // "Term bases" entries.
                    ArrayList tbInfosToRemove = new ArrayList();
                    foreach (TBProjectInfo tbInfo in info.TBProjectInfos)
                    {
                        if (tbInfo.GlobalInfo.IsLocal())
                        {
                            tbInfosToRemove.Add(tbInfo);
                        }
                    }

                    foreach (object tbInfoToRemove in tbInfosToRemove)
                    {
                        info.TBProjectInfos.Remove((TBProjectInfo)tbInfoToRemove);
                    }

                    // View settings are not packed into the archive's project file.
                    info.ViewInfos.Clear();

                    if (cancelled)
                    {
                        return;
                    }

                    // The trimmed project info is serialized to XML in memory and becomes the
                    // first entry.
                    ms = SerializationHelper.SerializeXMLToMemory(info);
                    byte[] data = new byte[ms.Length];
                    data = ms.GetBuffer();

                    // The project file entry has a fixed name that import recognises and writes as
                    // "<projectName>.mpr". Its comment holds the product version as
                    // Major.Minor.Build, e.g. "5.2.1".
                    ZipEntry xmlZE = new ZipEntry("projectfile");
                    xmlZE.DateTime = DateTime.Now;
                    xmlZE.Comment = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().Major.ToString() + "." + RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().Minor.ToString() + "." + RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().Build.ToString();
                    xmlZE.Size = data.Length;
                    ms.Close();

                    crc32.Reset();
                    crc32.Update(data);
                    xmlZE.Crc = crc32.Value;

                    // PutNextEntry opens the entry, and the following Write supplies its content;
                    // each Write belongs to the most recently opened entry.
                    zipfile.PutNextEntry(xmlZE);
                    zipfile.Write(data, 0, data.Length);
                    stepProgressValue(true);
                    if (cancelled)
                    {
                        return;
                    }

                    // An explicit directory entry; import creates a folder for every directory
                    // entry, even one that holds no files.
                    ZipEntry dir1 = new ZipEntry("Configuration/");
                    dir1.DateTime = DateTime.Now;
                    zipfile.PutNextEntry(dir1);


                    // Configuration files keep their real names in the archive (the part after the
                    // last backslash), so they need no mapping and are extracted directly to their
                    // final place. Only top-level files are packed.
                    foreach (string confPath in Directory.GetFiles(projectDocument.ProjectDirectory + "\\Configuration"))
                    {
                        FileStream confFile = File.OpenRead(confPath);
                        data = new byte[confFile.Length];
                        confFile.Read(data, 0, data.Length);

                        // E.g. "C:\Proj\Configuration\settings.xml" is stored as
                        // "Configuration/settings.xml".
                        ZipEntry ZE = new ZipEntry("Configuration/" + confPath.Remove(0, confPath.LastIndexOf("\\") + 1));
                        ZE.DateTime = File.GetLastWriteTime(confPath);
                        ZE.Size = confFile.Length;
                        confFile.Close();

                        crc32.Reset();
                        crc32.Update(data);
                        ZE.Crc = crc32.Value;

                        zipfile.PutNextEntry(ZE);
                        zipfile.Write(data, 0, data.Length);
                        stepProgressValue(true);
                        if (cancelled)
                        {
                            return;
                        }
                    }

                    // Ends stage one and restarts the per-stage bar for the translation documents.
                    stepProgress(false);
                    resetProgress(false);

                    numberOfFiles = 0;

                    if (Directory.Exists(projectDocument.ProjectDirectory + "\\Translation Documents"))
                    {
                        // The per-stage maximum is one less than the folder's top-level entries
                        // plus one per translation document record; e.g. 4 entries and 3 records
                        // give 3 + 3 = 6.
                        numberOfFiles += Directory.GetFileSystemEntries(projectDocument.ProjectDirectory + "\\Translation Documents").Length - 1;
                    }

                    numberOfFiles += projectDocument.TranslationInfos.Count;

                    setMaxProgress(numberOfFiles);
                    updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Step2"));
                    
                    if (Directory.Exists(projectDocument.ProjectDirectory + "\\Translation Documents"))
                    {
                        ZipEntry trDir = new ZipEntry("Translation Documents/");
                        trDir.DateTime = DateTime.Now;
                        zipfile.PutNextEntry(trDir);

                        string trDirFolder = projectDocument.ProjectDirectory + "\\Translation Documents";
                        // Files are collected recursively with backslash-separated relative paths
                        // such as "Sub\a.dat". Import uses that path from the mapping to rebuild
                        // the folder structure, creating "Sub" before moving the file.
                        List<string> allFiles = GetAllRelativeFilePaths(new DirectoryInfo(trDirFolder));

                        foreach (string file in allFiles)
                        {
                            // Files with the .sdf extension are left out of the archive.
                            if (Path.GetExtension(file) == ".sdf")
                            {
                                continue;
                            }
                            FileStream trFile = File.OpenRead(trDirFolder + '\\' + file);
                            data = new byte[trFile.Length];
                            trFile.Read(data, 0, data.Length);

                            // Stored under a numbered name; the real relative path is recorded
                            // only in filenames.
                            ZipEntry trZE = new ZipEntry("Translation Documents/trfile" + id.ToString());
                            filenames += "Translation Documents/trfile" + id.ToString() + "\nTranslation Documents/" + file + "\n";
                            id++;
                            trZE.DateTime = File.GetLastWriteTime(trDirFolder + '\\' + file);
                            trZE.Size = trFile.Length;
                            trFile.Close();

                            crc32.Reset();
                            crc32.Update(data);
                            trZE.Crc = crc32.Value;

                            zipfile.PutNextEntry(trZE);
                            zipfile.Write(data, 0, data.Length);
                            stepProgressValue(true);
                            if (cancelled)
                            {
                                return;
                            }
                        }

                        // Each document record is serialized from its in-memory form and mapped to
                        // "<Name>.mtd". Import loads each of these files for the matching record,
                        // so every record in the project file needs one.
                        foreach (TranslationDocInfo docInfo in projectDocument.TranslationInfos)
                        {
                            // Remembered so that only documents opened here are closed afterwards;
                            // a document that was already open stays open.
                            bool docWasOpen = (docInfo.Document != null);
                            TranslationDocument doc = projectDocument.OpenTranslationDocument(docInfo);
                            // Switched to Global addressing only for serialization and switched
                            // back to Relative right after the data is taken. Import converts the
                            // unpacked document to Relative again before saving it.
                            doc.ConvertTextHolderAddressing(Common.SegmentCollection.TextHolderAddressingType.Global); // source and target (older name AbsoluteIndex)

                            data = doc.SerializeDataToMemory().GetBuffer();

                            doc.ConvertTextHolderAddressing(Common.SegmentCollection.TextHolderAddressingType.Relative); // source and target (older name Explicit)

                            ZipEntry trZE = new ZipEntry("Translation Documents/trfile" + id.ToString());
                            filenames += "Translation Documents/trfile" + id.ToString() + "\nTranslation Documents/" + docInfo.Name + ".mtd\n";
                            id++;
                            trZE.DateTime = DateTime.Now;
                            trZE.Size = data.Length;

                            crc32.Reset();
                            crc32.Update(data);
                            trZE.Crc = crc32.Value;

                            zipfile.PutNextEntry(trZE);
                            zipfile.Write(data, 0, data.Length);
                            if (!docWasOpen)
                            {
                                // Only a document opened by this loop is closed, after its data
                                // has been written to the archive.
                                projectDocument.CloseDocument(doc);
                            }
                            stepProgressValue(true);
                            if (cancelled)
                            {
                                return;
                            }
                        }
                    }

                    stepProgress(false);
                    resetProgress(false);

                    updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Step3"));

                    // Aligner files are stored as alfileN and mapped back to their file names;
                    // only top-level files are packed.
                    if (Directory.Exists(projectDocument.ProjectDirectory + "\\Aligner Documents"))
                    {
                        // The maximum is the number of top-level entries in the folder.
                        setMaxProgress(Directory.GetFileSystemEntries(projectDocument.ProjectDirectory + "\\Aligner Documents").Length);

                        ZipEntry aliDir = new ZipEntry("Aligner Documents/");
                        aliDir.DateTime = DateTime.Now;
                        zipfile.PutNextEntry(aliDir);

                        foreach (String aliPath in Directory.GetFiles(projectDocument.ProjectDirectory + "\\Aligner Documents"))
                        {
                            FileStream aliFile = File.OpenRead(aliPath);
                            data = new byte[aliFile.Length];
                            aliFile.Read(data, 0, data.Length);

                            ZipEntry aliZE = new ZipEntry("Aligner Documents/alfile" + id.ToString());
                            filenames += "Aligner Documents/alfile" + id.ToString() + "\nAligner Documents/" + aliPath.Remove(0, aliPath.LastIndexOf("\\") + 1) + "\n";
                            id++;
                            aliZE.DateTime = File.GetLastWriteTime(aliPath);
                            aliZE.Size = aliFile.Length;
                            aliFile.Close();

                            crc32.Reset();
                            crc32.Update(data);
                            aliZE.Crc = crc32.Value;

                            zipfile.PutNextEntry(aliZE);
                            zipfile.Write(data, 0, data.Length);
                            stepProgressValue(true);
                            if (cancelled)
                            {
                                return;
                            }
                        }
                    }

                    stepProgress(false);
                    resetProgress(false);

                    updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Step4"));
                    // Only memories whose info is local get entries; every memory still advances
                    // the bar. The "Translation Memories/" directory entry is written once, before
                    // the first local memory, and not at all when there is none.
                    if (projectDocument.TMProjectInfos.Count > 0)
                    {
                        setMaxProgress(projectDocument.TMProjectInfos.Count);
                        bool tmMainDirMade = false;
                        foreach (TMProjectInfo tmInfo in projectDocument.TMProjectInfos)
                        {
                            if (tmInfo.GlobalInfo.IsLocal())
                            {
                                if (!tmMainDirMade)
                                {
                                    ZipEntry tmDir = new ZipEntry("Translation Memories/");
                                    tmDir.DateTime = DateTime.Now;
                                    zipfile.PutNextEntry(tmDir);
                                    tmMainDirMade = true;
                                }

                                LocalTMXExporter exporter;

                                ms = new MemoryStream();
                                sw = new StreamWriter(ms);


                                // Only a memory of type TMType.Local is exported as TMX. For any
                                // other local kind nothing is written to the stream, so its tmN
                                // entry is empty and the memory is described only by its .lang
                                // entry.
                                if (tmInfo.GlobalInfo.TMType == TMType.Local)
                                {
                                    exporter = new LocalTMXExporter(tmInfo.GlobalInfo, sw, null);
                                    exporter.DoJob(); // on this (background) thread, as the older ExportThread
                                }

                                sw.Flush();
                                data = ms.GetBuffer();

                                ZipEntry tmZE = new ZipEntry("Translation Memories/tm" + id.ToString());
                                filenames += "Translation Memories/tm" + id.ToString() + "\nTranslation Memories/" + ((GlobalInfo)tmInfo.GlobalInfo).Name + ".tmx\n";
                                tmZE.DateTime = DateTime.Today;
                                // The comment is "True" or "False". Import reads it with
                                // Convert.ToBoolean to find the primary memory again after
                                // renaming.
                                tmZE.Comment = Convert.ToString(tmInfo.IsPrimary); //Save if tm was the primary tm in pq
                                ms.Close();
                                sw.Close();

                                crc32.Reset();
                                crc32.Update(data);
                                tmZE.Crc = crc32.Value;

                                zipfile.PutNextEntry(tmZE);
                                zipfile.Write(data, 0, data.Length);

                                // An Offline memory is packed with type Remote, so import
                                // registers it as a remote resource and does not create a local
                                // copy.
                                TMGlobalInfo tmInfoCopy = tmInfo.GlobalInfo.Clone(); //MakeCopy of global info.
                                if (tmInfoCopy.TMType == TMType.Offline) // the local copy of a server TM (older name NuevoLocal)
                                {
                                    tmInfoCopy.TMType = TMType.Remote;
                                }
                           
                                ms = SerializationHelper.SerializeToMemory(tmInfoCopy);
                                data = ms.GetBuffer();

                                // The .lang entry shares the memory's number, so "tm2" pairs with
                                // "tm2.lang". After renaming, import finds "Main.lang" next to
                                // "Main.tmx" by replacing the last four characters of the path.
                                ZipEntry langZE = new ZipEntry("Translation Memories/tm" + id.ToString() + ".lang");
                                filenames += "Translation Memories/tm" + id.ToString() + ".lang\nTranslation Memories/" + ((GlobalInfo)tmInfo.GlobalInfo).Name + ".lang\n";
                                id++;
                                langZE.DateTime = DateTime.Now;
                                langZE.Size = data.Length;
                                sw.Close();

                                crc32.Reset();
                                crc32.Update(data);
                                langZE.Crc = crc32.Value;

                                zipfile.PutNextEntry(langZE);
                                zipfile.Write(data, 0, data.Length);
                            }
                            stepProgressValue(true);
                            if (cancelled)
                            {
                                return;
                            }
                        }
                    }

                    // Ends stage four; the term base stage follows with its own per-stage maximum.
                    stepProgress(true);
                    resetProgress(false);
                    updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExport.ProgressForm.Step5"));

                    // Term bases follow the same pattern as memories: a tbN entry holding CSV for
                    // a TBType.Local term base, and a tbN.info entry with the serialized settings,
                    // where Offline is packed as Remote.
                    if (projectDocument.TBProjectInfos.Count > 0)
                    {
                        setMaxProgress(projectDocument.TBProjectInfos.Count);
                        bool tbMainDirMade = false;
                        foreach (TBProjectInfo tbInfo in projectDocument.TBProjectInfos)
                        {
                            if (tbInfo.GlobalInfo.IsLocal())
                            {
                                if (!tbMainDirMade)
                                {
                                    ZipEntry tbDir = new ZipEntry("Term bases/");
                                    tbDir.DateTime = DateTime.Now;
                                    zipfile.PutNextEntry(tbDir);
                                    tbMainDirMade = true;
                                }

                                ms = new MemoryStream();
                                // UTF-8 matches the encoding import uses when it reads the CSV
                                // back.
                                sw = new StreamWriter(ms, Encoding.UTF8);

                                if (tbInfo.GlobalInfo.TBType == TBType.Local)
                                {   // the whole termbase as CSV with a header, by the current cell-based exporter (as the handoff package exports it; the older static CSVExporter.Export is in no part)
                                    RentaZo.Controls.Job.ClientJobExecuter.ExecuteNoProgressForm(RentaZo.Termbase.CellBased.Export.CellBasedExporterFactory<RentaZo.Termbase.GUI.Export.CellBasedExporter>.CreateJob(new RentaZo.Termbase.CellBased.Export.CellBasedExporterFactoryParams { ExportFormat = TermbaseExportFormat.CSV, WriterToUse = sw, TBGlobalInfo = tbInfo.GlobalInfo,
                                        Configuration = new CSVExportConfiguration { WriteHeader = true, Encoding = Encoding.UTF8, EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(tbInfo.GlobalInfo.IsQTerm, false) } }), null);
                                    sw.Flush();
                                }

                                // For a local term base of any other kind nothing was written, so
                                // this entry is empty.
                                data = ms.GetBuffer();

                                ZipEntry tbZE = new ZipEntry("Term bases/tb" + id.ToString());
                                filenames += "Term bases/tb" + id.ToString() + "\nTerm bases/" + ((GlobalInfo)tbInfo.GlobalInfo).Name + ".csv\n";
                                tbZE.DateTime = DateTime.Today;
                                // Primary flag as "True" or "False", read back on import with
                                // Convert.ToBoolean.
                                tbZE.Comment = Convert.ToString(tbInfo.IsPrimary);  //Save if term base was the primary term base in PQ
                                ms.Close();

                                crc32.Reset();
                                crc32.Update(data);
                                tbZE.Crc = crc32.Value;

                                zipfile.PutNextEntry(tbZE);
                                zipfile.Write(data, 0, data.Length);

                                TBGlobalInfo tbInfoCopy = tbInfo.GlobalInfo.Clone();
                                if (tbInfoCopy.TBType == TBType.Offline) // the local copy of a server termbase (older name NuevoLocal)
                                {
                                    tbInfoCopy.TBType = TBType.Remote;
                                }

                                ms = SerializationHelper.SerializeToMemory(tbInfoCopy);
                                data = ms.GetBuffer();

                                // The .info entry shares the term base's number; import requires
                                // it, since it has no fallback format for term bases.
                                ZipEntry infoZE = new ZipEntry("Term bases/tb" + id.ToString() + ".info");
                                filenames += "Term bases/tb" + id.ToString() + ".info\nTerm bases/" + ((GlobalInfo)tbInfo.GlobalInfo).Name + ".info\n";
                                id++;
                                infoZE.DateTime = DateTime.Today;
                                infoZE.Size = data.Length;
                                ms.Close();

                                crc32.Reset();
                                crc32.Update(data);
                                infoZE.Crc = crc32.Value;

                                zipfile.PutNextEntry(infoZE);
                                zipfile.Write(data, 0, data.Length);
                            }
                            stepProgressValue(true);
                            if (cancelled)
                            {
                                return;
                            }
                        }
                    }

                    stepProgress(false);
                    // The mapping is written as UTF-16 (Encoding.Unicode); import opens it with
                    // the same encoding, and reading it any other way would garble every name.
                    Encoding enc = Encoding.Unicode;
                    data = enc.GetBytes(filenames);
                    ZipEntry fileNamesZE = new ZipEntry("__filenames");
                    fileNamesZE.DateTime = DateTime.Today;
                    fileNamesZE.Size = data.Length;

                    crc32.Reset();
                    crc32.Update(data);
                    fileNamesZE.Crc = crc32.Value;

                    zipfile.PutNextEntry(fileNamesZE);
                    zipfile.Write(data, 0, data.Length);

                    RentaZoVersion version = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
                    // An empty entry whose name carries the version, e.g. "RentaZo.5.2.1". Import
                    // skips it because the part after its last dot parses as a number.
                    ZipEntry infoFileNameZE = new ZipEntry("RentaZo." + version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString());
                    zipfile.PutNextEntry(infoFileNameZE);
                
            }
            catch (Exception exception)
            {
                // A failure shows the failure text, sets the flag the handler reads, and passes a
                // wrapping exception to the global handler instead of throwing from the worker.
                updateProgressLabelText(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExportFailed.Text"));
                operationFailed = true;
                String errorStr = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnExportFailed.Text");
                RentazoAppException exc = new RentazoAppException(errorStr, exception);
                ExceptionHandler.Instance.Process(exc);
            }
            finally
            {
                // Finish completes the archive before Close. This also runs on cancellation and
                // failure, so the file is closed before it is deleted below.
                if (zipfile != null)
                {
                    zipfile.Finish();
                    zipfile.Close();
                }

                // Errors while closing the memory stream and writer are ignored, so they cannot
                // stop the cleanup that follows.
                try
                {
                    if (ms != null)
                    {
                        ms.Close();
                    }

                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
                catch
                {
                }
                // A failed or cancelled export leaves no partial archive behind; an error while
                // deleting it is ignored.
                if (operationFailed || cancelled)
                {
                    if (File.Exists(destinationFile))
                    {
                        try
                        {
                            File.Delete(destinationFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts into &lt;projectPath&gt;\&lt;projectName&gt;\ and then, in order, renames files
        /// by __filenames, rebuilds translation documents, imports memories, imports term bases and
        /// saves the project file. Every exception is reported in a message box and leads to
        /// rollback. importedLocalTms and importedLocalTbs hold the Guids of the local resources
        /// created so far, so the rollback can remove them.
        /// </summary>
        private void importCompleteProjectHandler(String openFilePath, String projectPath, String projectName)
        {
            ZipFile file = null;
            StreamReader sr = null;
            RentaZo.Translation.Storage.SqlCeStorageService projectDB = null; // the project's document database (the older Translation2SQLCeSerialiser's connection)
            ArrayList importedLocalTms = new ArrayList();
            ArrayList importedLocalTbs = new ArrayList();
            // Archive names of the entries marked primary. After renaming they are reduced to file
            // names, e.g. "Main.tmx", and compared with each memory or term base file below.
            String transOfTmFilePathInZip = null, transOfTbFilePathInZip = null;

            try
            {
                importSucceeded = true;
                String projectDirectory = projectPath + "\\" + projectName;
                // CreateDirectory succeeds without error when the folder already exists.
                System.IO.Directory.CreateDirectory(projectDirectory);
                projectDirectory += "\\";

                file = new ZipFile(openFilePath);

                foreach (ZipEntry zipEntry in file)
                {
                    // Every entry name must resolve inside the project folder. A name such as
                    // "../x.dll" fails the check, and the ZipException aborts the whole import
                    // with the archive error message.
                    if (!IsPathInsideDirectory(projectDirectory, projectDirectory + zipEntry.Name))
                    {
                        throw new ZipException("Invalid entry name: " + zipEntry.Name);
                    }

                    Stream inputStream = file.GetInputStream(zipEntry);
                    // Directory entries only create their folder; nothing is written for them.
                    if (zipEntry.IsDirectory)
                    {
                        System.IO.Directory.CreateDirectory(projectDirectory + zipEntry.Name);
                        inputStream.Close();
                        continue;
                    }

                    // do not extract application version files
                    if (zipEntry.Name.StartsWith("RentaZo.") && Path.HasExtension(zipEntry.Name)
                        && int.TryParse(Path.GetExtension(zipEntry.Name).Substring(1), out int versionPart)
                        )
                    {
                        // For "RentaZo.5.2.1" the extension is ".1", which parses as a number, so
                        // the entry is skipped; a name whose extension is not a number is
                        // extracted like any other entry.
                        continue;
                    }


                    // Entries land under their archive name, e.g. "Translation Documents/trfile0",
                    // until the mapping renames them; only the project file gets a different name
                    // here.
                    string destinationFilePath = projectDirectory + zipEntry.Name;
                    if (zipEntry.Name == "projectfile")
                    {
                        if (zipEntry.Comment != null)
                        {
                            try
                            {
                                string legacyProjectVersion = zipEntry.Comment;
                                Convert.ToInt16(legacyProjectVersion.Remove(legacyProjectVersion.IndexOf("."), legacyProjectVersion.Length - legacyProjectVersion.IndexOf(".")));
                                legacyProjectVersion = legacyProjectVersion.Remove(0, legacyProjectVersion.IndexOf(".") + 1);

                                Convert.ToInt16(legacyProjectVersion.Remove(legacyProjectVersion.IndexOf("."), legacyProjectVersion.Length - legacyProjectVersion.IndexOf(".")));
                                legacyProjectVersion = legacyProjectVersion.Remove(0, legacyProjectVersion.IndexOf(".") + 1);

                                Convert.ToInt16(legacyProjectVersion); 
                            }
                            catch { }
                        }

                        // The project file is written as "<projectName>.mpr", the name that is
                        // read back after extraction.
                        destinationFilePath = projectDirectory + projectName + ".mpr";
                    }
                    // Convert.ToBoolean returns false for a missing comment, so .lang and .info
                    // entries, which carry none, never match. Only the entry packed with "True" is
                    // recorded; a comment that is not a boolean throws and fails the import.
                    if (zipEntry.Name.StartsWith("Translation Memories/tm") && Convert.ToBoolean(zipEntry.Comment))
                    {
                        transOfTmFilePathInZip = zipEntry.Name;
                    }
                    if (zipEntry.Name.StartsWith("Term bases/tb") && Convert.ToBoolean(zipEntry.Comment))
                    {
                        transOfTbFilePathInZip = zipEntry.Name;
                    }

                    FileStream outputStream = File.Create(destinationFilePath);

                    // Copies in 1024-byte chunks. bufferSize is reused to hold the count actually
                    // read, and a read of zero ends the entry.
                    int bufferSize = 1024;
                    byte[] dataBuffer = new byte[bufferSize];
                    while (true)
                    {
                        bufferSize = inputStream.Read(dataBuffer, 0, dataBuffer.Length);
                        if (bufferSize <= 0)
                        {
                            break;
                        }
                        outputStream.Write(dataBuffer, 0, bufferSize);
                    }

                    outputStream.Close();

                    inputStream.Close();
                }

                // The archive is closed before renaming, and file is set to null so the rollback
                // does not close it a second time.
                file.Close();
                file = null;
                try
                {
                    // Read as pairs of lines: archive name, then real path. A trailing line
                    // without a partner is ignored, and any error here, including a missing
                    // mapping file, is swallowed, leaving the files under their archive names.
                    sr = new StreamReader(projectDirectory + "__filenames", Encoding.Unicode); 
                    String fileName;
                    while ((fileName = sr.ReadLine()) != null)
                    {
                        String newFilePath;
                        if ((newFilePath = sr.ReadLine()) != null)
                        {
                            // Both names of a pair are checked against the project folder. A pair
                            // pointing outside it is skipped, and its file keeps its extracted
                            // name.
                            if (!IsPathInsideDirectory(projectDirectory, projectDirectory + fileName)
                                || !IsPathInsideDirectory(projectDirectory, projectDirectory + newFilePath))
                            {
                                continue;
                            }
                            try
                            {
                                // Creates the target subfolder first, e.g. "Translation
                                // Documents\Sub" for a nested file.
                                DirectoryInfo newFolder = new DirectoryInfo(Path.GetDirectoryName(projectDirectory + newFilePath));
                                if (!newFolder.Exists)
                                {
                                    newFolder.Create();
                                }
                                File.Move(projectDirectory + fileName, projectDirectory + newFilePath);
                            }
                            catch
                            {
                                // If the move fails, for example because the target already
                                // exists, the extracted numbered file is deleted instead.
                                File.Delete(projectDirectory + fileName);
                            }
                            // E.g. "Translation Memories/tm3" mapped to "Translation
                            // Memories/Main.tmx" leaves "Main.tmx", the form compared with memory
                            // file names later.
                            if (fileName == transOfTmFilePathInZip)
                            {
                                    transOfTmFilePathInZip = newFilePath.Substring(newFilePath.LastIndexOf('/') + 1);
                            }
                            if (fileName == transOfTbFilePathInZip)
                            {
                                transOfTbFilePathInZip = newFilePath.Substring(newFilePath.LastIndexOf('/') + 1);
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (sr != null)
                    sr.Close();
                }
                try
                {
                    // The mapping file is removed once it has been used; an error while deleting
                    // it is ignored.
                    File.Delete(projectDirectory + "__filenames");
                }
                catch
                {
                }

                // Without the project file the import throws IOException, which the general catch
                // below reports before rolling back.
                if (File.Exists(projectDirectory + projectName + ".mpr"))
                {
                    ProjectInfo info = (ProjectInfo)SerializationHelper.DeserializeXML(typeof(ProjectInfo), projectDirectory + projectName + ".mpr");
                    // The project takes the name chosen for the import, not the name stored in the
                    // archive.
                    info.CoreInfo.Name = projectName;

                    string projDir = projectPath + "\\" + projectName + "\\";

                    String projectDir  =  Path.Combine(projectPath, projectName);
                    
                    /*Get the specific folder for translation documents, save their doctype as the original */
                    String translationDocumentsPath = Path.Combine(projectDir, RentaZo.ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[(typeof(TranslationDocument))].WorkingDirectory);

                    // The project database is created in the translation documents working folder
                    // under the project's ID. It is disposed in the finally block, including after
                    // a failure.
                    projectDB = RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(translationDocumentsPath, info.CoreInfo.ID, null); // the current project database (the older Translation2SQLCeSerialiser.CreateProjectDB)
                    // Each record's .mtd file was written by the export in Global addressing. It
                    // is loaded into memory, its file is deleted, the document is converted to
                    // Relative addressing and saved to the same path. A record without its file
                    // makes OpenRead throw, which fails the import.
                    foreach (TranslationDocInfo docInfo in info.TranslationInfos)
                    {
                        String pathToDoc = System.IO.Path.Combine(System.IO.Path.Combine(projDir, "Translation Documents\\"), docInfo.Name + ".mtd");
                        MemoryStream memStream = new MemoryStream();
                        FileStream _stream = File.OpenRead(pathToDoc);

                        byte[] _data = new byte[_stream.Length];
                        _stream.Read(_data, 0, _data.Length);
                        memStream.Write(_data, 0, _data.Length);
                        
                        _stream.Close();

                        memStream.Seek(0, SeekOrigin.Begin);

                        docInfo.Document = new TranslationDocument();
                        docInfo.Document.DeserializeDataFromMemory(memStream);
                        docInfo.Document.Name = docInfo.Name; // not serialized
                        try
                        {
                            // The unpacked file is removed before OnSaveDocument writes the
                            // document to the same path; an error while deleting it is ignored.
                            System.IO.File.Delete(pathToDoc);
                        }
                        catch
                        {
                        }

                        memStream.Dispose();

                        docInfo.Document.ConvertTextHolderAddressing(Common.SegmentCollection.TextHolderAddressingType.Relative); // source and target (older name Explicit)

                        docInfo.Document.OnSaveDocument(pathToDoc);
                        docInfo.Document.OnCloseDocument();

                        // The record's document reference is cleared once the document has been
                        // saved and closed.
                        docInfo.Document = null;
                    }

                    // Import the TMs

                    if (Directory.Exists(projectPath + "\\" + projectName + "\\" + "Translation memories\\"))
                    {
                        // Every file in the memory folder except .lang files becomes one memory,
                        // and its .lang partner describes it.
                        foreach (String tmPath in Directory.GetFiles(projectPath + "\\" + projectName + "\\" + "Translation memories\\"))
                        {
                            if (tmPath.EndsWith(".lang"))    // not import .lang files as tm filew
                            {
                                continue;
                            }


                            // E.g. project "Alpha" and file "Main.tmx" give "Alpha Main.tmx", and
                            // cutting the last four characters gives "Alpha Main".
                            String tmName = projectName + " " + tmPath.Substring(tmPath.LastIndexOf("\\") + 1);
                            tmName = tmName.Substring(0, tmName.Length - 4);        //tmName as it appears in Local TMs window without .tmx
                            int passNumb = 1;

                            // Each pass walks the whole registry, and a local memory with the
                            // current name renames the new one to "Alpha Main1", then "Alpha
                            // Main2", and so on. The loop ends after a pass in which any entry was
                            // not a local memory of the current name, or at once when the registry
                            // is empty.
                            while (TMFunctions.Registry.AllInfoCount > 0)
                            {
                                IEnumerable<TMGlobalInfo> tms = TMFunctions.Registry.GetAllInfos();
                                bool jump = false;
                                foreach (TMGlobalInfo tmInfo in tms)
                                {
                                    if (tmInfo.Name == tmName && tmInfo.IsLocal())
                                    {
                                        tmName = projectName + " " + System.IO.Path.GetFileNameWithoutExtension(tmPath) + (passNumb++).ToString() + System.IO.Path.GetExtension(tmPath);
                                        tmName = tmName.Substring(0, tmName.Length - 4);        //tmName as it appears in Local TMs window without .tmx
                                    }
                                    else
                                    {
                                        jump = true;
                                    }
                                }
                                if (jump)
                                {
                                    break;
                                }
                            }

                            // Each memory gets its own folder, named after its final name.
                            String tmDir = projectPath + "\\" + projectName + "\\" + "Translation memories\\" + tmName + "\\";

                            TMGlobalInfo tmInfoDeserialized = null;

                            bool newFileFormat = false;
                            // A .lang file holding TMGlobalInfo is the newer format. If that
                            // deserialization throws, the file is read as a bare LanguagePair
                            // below, the memory is typed Local, and the other settings take the
                            // defaults shown in the constructor call.
                            try
                            {
                                tmInfoDeserialized = (TMGlobalInfo)SerializationHelper.DeserializeBinary(typeof(TMGlobalInfo), tmPath.Substring(0, tmPath.Length - 4) + ".lang");
                                try
                                {
                                    File.Delete(tmPath.Substring(0, tmPath.Length - 4) + ".lang");
                                }
                                catch
                                {
                                }
                                newFileFormat = true;
                            }
                            catch
                            {
                                /*OldProject file format!!*/
                            }
                            LanguagePair lp;
                            TMType tmType;
                            if (newFileFormat)
                            {
                              lp = tmInfoDeserialized.LanguagePair;
                              tmType = tmInfoDeserialized.TMType;
                            }
                            else //old binary deserialisation
                            {
                                LanguagePair oldFormatLanguagePair = null;
                                oldFormatLanguagePair = (LanguagePair)SerializationHelper.DeserializeBinary(typeof(LanguagePair), tmPath.Substring(0, tmPath.Length - 4) + ".lang");
                                try
                                {
                                    File.Delete(tmPath.Substring(0, tmPath.Length - 4) + ".lang");
                                }
                                catch
                                {
                                }
                                lp = oldFormatLanguagePair;
                                tmType = TMType.Local;
                            }
                            
                            // Built anew with the final name and folder. Settings come from the
                            // packed info when it is present; otherwise context use, reverse
                            // lookup and storing the document name are on, and the rest are off or
                            // empty.
                            TMGlobalInfo tmInfo2 = new TMGlobalInfo(
                                   tmType,
                                   tmName,
                                   tmDir,
                                   newFileFormat ? tmInfoDeserialized.Url : "",
                                   lp,
                                   newFileFormat ? tmInfoDeserialized.DefaultDomain : "",
                                   newFileFormat ? tmInfoDeserialized.DefaultSubject : "",
                                   newFileFormat ? tmInfoDeserialized.Description : "",
                                   newFileFormat ? tmInfoDeserialized.AuthorInfo : "",
                                   newFileFormat ? tmInfoDeserialized.ClientID : "",
                                   newFileFormat ? tmInfoDeserialized.ProjectID : "",
                                   newFileFormat ? tmInfoDeserialized.MultipleTranslationSetting.AllowForMultipleTranslation : false,
                                   newFileFormat ? tmInfoDeserialized.UseContext : true,
                                   newFileFormat ? tmInfoDeserialized.IceSpice : false,
                                   newFileFormat ? tmInfoDeserialized.AllowReverseLookup : true,
                                   false,
                                   newFileFormat ? tmInfoDeserialized.StoreDocumentName : true,
                                   newFileFormat ? tmInfoDeserialized.StoreFullPath : false, DateTime.Now, DateTime.Now
                                   );

                            // The packed OriginalGuid is kept; for a remote memory it also becomes
                            // the Guid it is registered under.
                            tmInfo2.OriginalGuid = newFileFormat ? tmInfoDeserialized.OriginalGuid : Guid.Empty;

                            TMProjectInfo tmProjectInfo = new TMProjectInfo();
                            tmProjectInfo.GlobalInfo = tmInfo2;

                            // A local memory is created, recorded for rollback, then filled from
                            // the TMX file by a job run without a progress form. The read-only
                            // flag is applied only after the memory has been filled.
                            if (tmInfo2.TMType == TMType.Local)
                            {
                                TMFunctions.CreateLocal(tmProjectInfo.GlobalInfo);
                                importedLocalTms.Add(tmProjectInfo.GlobalInfo.Guid);
                                RentaZo.Controls.Job.ClientJobExecuter.ExecuteNoProgressForm(new RentaZo.TranslationMemory.GUI.Import.LocalTMImporter(tmProjectInfo.GlobalInfo, tmPath, new RentaZo.TranslationMemory.Import.TMTmxParser(tmProjectInfo.GlobalInfo, TMFunctions.GetMetaScheme(tmProjectInfo.GlobalInfo), tmPath, true)), RentaZoApp.Instance.MainWindow); // the current TMX import (the older static TMImporter.Import is in no part)                                
                                if (newFileFormat)
                                {
                                    if (((GlobalInfo)tmInfoDeserialized).ReadOnly)
                                    { 
                                        tmProjectInfo.GlobalInfo.ReadOnly = true;
                                        TMFunctions.UpdateLocal(tmProjectInfo.GlobalInfo);
                                    }
                                }                           
                            }
                            else if (tmInfo2.TMType == TMType.Remote)
                            {
                                // A remote memory takes the packed OriginalGuid as its Guid, or a
                                // new Guid for the LanguagePair-only format, and is only
                                // registered; no content is imported.
                                tmInfo2.Guid = (newFileFormat ? tmInfoDeserialized.OriginalGuid : Guid.NewGuid());
                                TMFunctions.Registry.RegisterResource(tmInfo2);
                            }

                            info.TMProjectInfos.Add(tmProjectInfo);

                            // The memory whose file name equals the translated primary name, e.g.
                            // "Main.tmx", is marked primary in the project.
                            if (transOfTmFilePathInZip == tmPath.Substring(tmPath.LastIndexOf("\\") + 1))
                            {
                                info.TMProjectInfos[tmProjectInfo.GlobalInfo.Guid, tmInfo2.Type, null].IsPrimary = true;
                            }

                            try
                            {
                                // The TMX file is removed after import; an error while deleting it
                                // is ignored.
                                File.Delete(tmPath);
                            }
                            catch { }
                        }
                    }

                    // Import the TBs

                    if (Directory.Exists(projectPath + "\\" + projectName + "\\" + "Term bases\\"))
                    {
                        foreach (String tbPath in Directory.GetFiles(projectPath + "\\" + projectName + "\\" + "Term bases\\"))
                        {
                            // .info files hold settings and are read together with their .csv
                            // file.
                            if (tbPath.EndsWith(".info"))   //do not import .info files as tbs
                            {
                                continue;
                            }

                            // E.g. project "Alpha" and file "Terms.csv" give "Alpha Terms";
                            // duplicates are renamed by the same loop as memories.
                            String tbName = projectName + " " + tbPath.Substring(tbPath.LastIndexOf("\\") + 1);
                            tbName = tbName.Substring(0, tbName.Length - 4);        //tbName as it appears in Local TBs window, without .csv
                            int passNumb = 1;

                            while (TBFunctions.Registry.AllInfoCount > 0)
                            {
                                IEnumerable<TBGlobalInfo> tbs = TBFunctions.Registry.GetAllInfos();
                                bool jump = false;
                                foreach (TBGlobalInfo tbInfo in tbs)
                                {
                                    if ((tbInfo.Name == tbName) && (tbInfo.IsLocal()))
                                    {
                                        tbName = projectName + " " + System.IO.Path.GetFileNameWithoutExtension(tbPath) + (passNumb++).ToString() + System.IO.Path.GetExtension(tbPath);
                                        tbName = tbName.Substring(0, tbName.Length - 4);
                                    }
                                    else
                                    {
                                        jump = true;
                                    }
                                }
                                if (jump)
                                {
                                    break;
                                }
                            }

                            String tbDir = projectPath + "\\" + projectName + "\\" + "Term bases\\" + tbName + "\\";

                            // Unlike memories, there is no fallback format: the .info file must
                            // deserialize as TBGlobalInfo, otherwise the import fails and rolls
                            // back.
                            TBGlobalInfo tbInfo_11 = (TBGlobalInfo)SerializationHelper.DeserializeBinary(typeof(TBGlobalInfo), tbPath.Substring(0, tbPath.Length - 4) + ".info");
                            try
                            {
                                System.IO.File.Delete(tbPath.Substring(0, tbPath.Length - 4) + ".info");
                            }
                            catch
                            {
                            }

                            // New settings with the final name and folder; the languages are added
                            // one by one after construction.
                            TBGlobalInfo tbInfo_20 = new TBGlobalInfo(
                                tbInfo_11.Type,
                                tbName,
                                tbDir,
                                tbInfo_11.Url,
                                tbInfo_11.DefaultDomain,
                                tbInfo_11.DefaultSubject,
                                tbInfo_11.Description,
                                tbInfo_11.AuthorInfo,
                                tbInfo_11.ClientID,
                                tbInfo_11.ProjectID,
                                false,
                                tbInfo_11.IsModerated,
                                tbInfo_11.ModLateDisclosure, 
                                tbInfo_11.IsLogged);
                            foreach (string lang in tbInfo_11.Languages)
                            {
                                tbInfo_20.AddLanguage(lang);
                            }
                            tbInfo_20.OriginalGuid = tbInfo_11.OriginalGuid;

                            TBProjectInfo tbProjectInfo = new TBProjectInfo();
                            tbProjectInfo.GlobalInfo = tbInfo_20;

                            if (tbInfo_20.TBType == TBType.Local)
                            {
                                // The info returned by CreateLocal replaces the built one, so the
                                // Guid recorded for rollback and used when marking the primary
                                // term base is the registered one.
                                tbProjectInfo.GlobalInfo = TBFunctions.CreateLocal(tbProjectInfo.GlobalInfo); // the registered info, with the Guid the engine gave it
                                // AddAsNotProject and RemoveAsNotProject bracket the CSV import
                                // and the read-only update.
                                TermbaseManager.Instance.AddAsNotProject(tbProjectInfo.GlobalInfo);

                                importedLocalTbs.Add(tbProjectInfo.GlobalInfo.Guid);

                                ITBImportHandler tbImportHandler = null;
                                // The import handler is released in the finally block, even if the
                                // CSV import throws.
                                TBDirectAccessHelper.InitTBImportHandler(tbProjectInfo.GlobalInfo, out tbImportHandler, false);
                                try
                                {
                                    RentaZo.Termbase.GUI.Import.CSVImporter csvImp = new RentaZo.Termbase.GUI.Import.CSVImporter(tbPath, tbProjectInfo.GlobalInfo); // the current CSV parser and import job, as the handoff termbase import runs them
                                    using (FileStream csvStream = File.OpenRead(tbPath)) csvImp.AutoInitConfig(csvStream, Encoding.UTF8, tbInfo_20.Languages, null, true); // settings from the file's header, in UTF-8
                                    RentaZo.Controls.Job.ClientJobExecuter.ExecuteNoProgressForm(new TBImporter(null, tbProjectInfo.GlobalInfo, tbPath, tbImportHandler, csvImp), null);
                                }
                                finally
                                {
                                    TBDirectAccessHelper.UnInitTBImportHandler(tbProjectInfo.GlobalInfo, ref tbImportHandler);
                                }
                                // The read-only flag is applied only after the CSV content has
                                // been imported.
                                if (tbInfo_11.ReadOnly)
                                {
                                    tbProjectInfo.GlobalInfo.ReadOnly = true;
                                    TBFunctions.UpdateLocal(tbProjectInfo.GlobalInfo);
                                }

                                TermbaseManager.Instance.RemoveAsNotProject(tbProjectInfo.GlobalInfo);
                            }
                            
                            else if (tbInfo_20.TBType == TBType.Remote)
                            {
                                // A remote term base is registered under its packed OriginalGuid;
                                // no content is imported.
                                tbInfo_20.Guid = (tbInfo_11.OriginalGuid);
                                TBFunctions.Registry.RegisterResource(tbInfo_20);
                            }

                            info.TBProjectInfos.Add(tbProjectInfo);

                            // The term base whose file name equals the translated primary name,
                            // e.g. "Terms.csv", is marked primary.
                            if (transOfTbFilePathInZip == tbPath.Substring(tbPath.LastIndexOf("\\") + 1))
                            {
                                info.TBProjectInfos.FindTBProjectInfos(tbProjectInfo.GlobalInfo.Guid, tbInfo_20.Type)[0].IsPrimary = true;
                            }

                            try
                            { 
                                // The CSV file is removed after import; an error while deleting it
                                // is ignored.
                                File.Delete(tbPath);
                            }
                            catch { }
                        }
                    }

                    /*Save project info in .mpr file*/
                    SerializationHelper.SerializeXML(info, projectDirectory + projectName + ".mpr");  //the imported project structure is complete -> so save all the info in .mpr
                }
                else
                {
                    throw new IOException();
                }
            }
            catch (ZipException)
            {
                // ZipException covers both an unreadable archive and a failed path check. Each
                // catch shows a message and sets importSucceeded to false instead of rethrowing,
                // so the rollback below runs.
                importSucceeded = false;
                string filenameErrorString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.zipText");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.Caption");

                MessageBox.Show(filenameErrorString, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.NotSupportedException ex)
            {
                importSucceeded = false;
                // The exception message is added to the text, for path problems such as a name
                // with an unsupported format.
                string filenameErrorString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.fileNameText") +"\n" + ex.Message;
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.Caption");

                MessageBox.Show(filenameErrorString, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.ArgumentException ex)
            {
                importSucceeded = false;
                string filenameErrorString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.fileNameText") + "\n" + ex.Message;
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.Caption");

                MessageBox.Show(filenameErrorString, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                importSucceeded = false;

                string errorMessage = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.Text");
                string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.OnImportFailed.Caption");

                MessageBox.Show(errorMessage + "\n\n" + ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sr != null)
                    sr.Close();

                // Disposing closes the project database, also after a failure, before the rollback
                // deletes its folder.
                if (projectDB != null) projectDB.Dispose(); // closes it (the older CloseProjectDB)
            }

            // Rollback deletes the whole project folder, then unregisters and deletes every local
            // memory and term base this import created, using the recorded Guids.
            if (!importSucceeded)
            {
                try
                {
                    if (Directory.Exists(projectPath + "\\" + projectName))
                    {
                        Directory.Delete(projectPath + "\\" + projectName, true);
                    }

                    if (file != null)
                    {
                        file.Close();
                    }

                    foreach (object guid in importedLocalTms)
                    {
                        TMFunctions.UnregisterAndDeleteLocal((Guid)guid, false);
                    }

                    foreach (object guid in importedLocalTbs)
                    {
                        TBFunctions.UnregisterAndDeleteLocal((Guid)guid, false);
                    }
                }
                catch (Exception)
                {
                    // An error during rollback is rethrown to the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Resolves both paths so that ".." segments are applied, then adds a separator to the base
        /// so that "C:\Proj" does not accept "C:\Project2\a"; the comparison ignores case. E.g.
        /// base "C:\P\" and path "C:\P\..\x" resolve to "C:\P\" and "C:\x", so the path is
        /// rejected.
        /// </summary>
        private static bool IsPathInsideDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Lists files below di recursively as paths relative to it, top-level files first and then
        /// each subfolder's files prefixed with its name and a backslash, e.g. "a.dat" then
        /// "Sub\b.dat"; an empty folder gives an empty list.
        /// </summary>
        List<String> GetAllRelativeFilePaths(DirectoryInfo di)
        {
            List<String> temporaryList = new List<String>();

            foreach (FileInfo fi in di.GetFiles())
            {
                temporaryList.Add(fi.Name);
            }

            foreach (DirectoryInfo diChild in di.GetDirectories())
            {
                List<String> tempChildList = GetAllRelativeFilePaths(diChild);
                foreach (String childFile in tempChildList)
                {
                    temporaryList.Add(diChild.Name + '\\' + childFile);
                }
            }

            return temporaryList;
        }
    }
}
