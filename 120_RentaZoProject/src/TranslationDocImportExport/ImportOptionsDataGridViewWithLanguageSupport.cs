/*
 * Extends an import-options grid with an Action column and a clickable Languages column, so that
 * each file queued for import can have its import action and target languages chosen. The
 * DocImportTasks setter is the entry point. It takes the prepared import tasks once and, for each
 * task, works out which stored converter configuration the row points to, registering containers
 * in ConfigRepository where needed. It then builds one display record per task, sets the column
 * availability flags and calls InitDataGrid. After that, the context menu, cell clicks and the
 * SelectAction and SelectLanguage methods edit the display records in place. The Has* properties
 * and FillBilingUpdateOptions read the resulting tasks and write per-format update options back to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RentaZo.DocConverterConfiguration;
using RentaZo.Utils.Gui;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

using RentaZo.Common;
using RentaZo.Utils.Gui.Dialogs;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class ImportOptionsDataGridViewWithLanguageSupport : ImportOptionsDataGridView
    {
        /// <summary>
        /// Requested visibility of the Action column; ActionColumnVisible ANDs it with
        /// ActionColumnAvailable, so the column can only show when it is also available.
        /// </summary>
        protected bool isactioncolumnvisible_ = true;
        /// <summary>
        /// Requested visibility of the Languages column, combined with LanguageColumnAvailable in
        /// the same way as the Action column flag.
        /// </summary>
        protected bool islanguagecolumnvisible_ = true;

        private DataGridViewUniqueComboBoxColumn ActionColumn;
        private DataGridViewLinkColumn LanguagesColumn;


        public ImportOptionsDataGridViewWithLanguageSupport(string serverUrl)
            : base(serverUrl)
        {
            // The components container must exist before Dispose can run. Both availability flags
            // start true here, and the DocImportTasks setter sets them again once the records are
            // known.
            InitializeComponent();
            ActionColumnAvailable = true;
            LanguageColumnAvailable = true;

            // Clicks on the link cells of the Languages column open the per-row language dialog.
            this.CellContentClick += new DataGridViewCellEventHandler(ImportOptionsDataGridView_CellContentClick);
        }


        /// <summary>
        /// Adds the Action and Languages columns after the base columns, reading the availability
        /// flags at the moment this runs, so those flags must already be set before the columns are
        /// built.
        /// </summary>
        protected override void OnInitColumns()
        {
            base.OnInitColumns();

            ActionColumn = new DataGridViewUniqueComboBoxColumn();
            ActionColumn.HeaderText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.Action");
            ActionColumn.DataPropertyName = "Action";
            ActionColumn.Name = "action";
            // Programmatic sort mode means the grid does not sort these columns itself;
            // GetComparer below supplies the comparison for both.
            ActionColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
            ActionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            LanguagesColumn = new DataGridViewLinkColumn();
            LanguagesColumn.HeaderText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.Columns.Languages");
            LanguagesColumn.DataPropertyName = "Languages";
            LanguagesColumn.Name = "languages";
            LanguagesColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
            LanguagesColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Visited-state tracking is off and both colors are blue, so a Languages link looks
            // the same after it has been clicked.
            LanguagesColumn.TrackVisitedState = false;
            LanguagesColumn.LinkColor = Color.Blue;
            LanguagesColumn.VisitedLinkColor = Color.Blue;

            if (ActionColumnAvailable)
            {
                Columns.Add(ActionColumn);
            }

            if (LanguageColumnAvailable)
            {
                Columns.Add(LanguagesColumn);

                // Sizing to the displayed cells first fixes the file-name width that the current
                // names need. Keeping that as the minimum before switching to Fill stops the extra
                // Languages column from squeezing the names below that width.
                FileNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                FileNameColumn.MinimumWidth = FileNameColumn.Width;
                FileNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        /// <summary>
        /// Exposes the task behind each display record in record order; the setter fills the grid
        /// from a task list and may run only once.
        /// </summary>
        public IEnumerable<ImportTaskActionAndLanguageProvider> DocImportTasks
        {
            get
            {
                return displayRecords.Select(x => ((ImportOptionsDisplayRecordWithLanguageSupport)x).ImportTaskActionAndLanguageProvider);
            }
            set
            {
                // A second assignment would add records on top of the existing ones, so any call
                // after records exist throws.
                if (displayRecords.Count != 0)
                    throw new InvalidOperationException("Data grid already initialized!");

                // With an empty task list nothing is built: the column flags stay as they are and
                // InitDataGrid is not called.
                if (value.Count() == 0)
                    return;

                foreach (var importTask in value)
                {
                    // Config container id handed to the display record; it stays -1 when neither
                    // branch below finds or registers a container for this task.
                    int contID = -1;

                    var tdio = importTask.ImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>();

                    if (tdio != null)
                    {
                        // The reimport branch needs a first match carrying both a config and
                        // import metadata, plus a config that can read the new file's extension.
                        // Otherwise control falls to the import-as-new branch.
                        if (tdio.MatchesForReimport != null
                            && tdio.MatchesForReimport.Count != 0
                            && tdio.MatchesForReimport.First() != null
                            && tdio.MatchesForReimport.First().Config != null
                            && tdio.MatchesForReimport.First().ImportMetaData != null
                            && reimportWithStoredConfigSupported(tdio.MatchesForReimport.First().Config, tdio.MatchesForReimport.First().OriginalFilePath, importTask.ImportTask.ImportOptions.OriginalPath))
                        {
                            // Only the first stored match is used; the config is cloned so the
                            // container registered here does not share the match's configuration
                            // object.
                            var matchedDocMatch = tdio.MatchesForReimport.First();

                            ImportConfigContainer importConfigContainer =
                                new ImportConfigContainer(matchedDocMatch.Config.Clone(), matchedDocMatch.ImportMetaData, importTask.ImportTask);

                            if (importConfigContainer.ReimportContainerMetaData.Type == MetaDataType.Default) //if global default was the previous config 
                            {
                                // Looks up the container that the repository currently holds for
                                // this converter and metadata Guid, to compare it with the config
                                // used in the earlier import.
                                var tmpConfCont = ConfigRepository.GetConfigContainer(importConfigContainer.Config.ConverterName,
                                    matchedDocMatch.ImportMetaData.Guid);

                                if (tmpConfCont != null) //check whether it exists and has been modified and if so then
                                {                           //re-save the previous config in the same way as in regular import customs
                                    if (!DocumentConverterConfigurationBase.CompareConfigurations(importConfigContainer.Config, tmpConfCont.Config))
                                    {
                                        // When the stored config differs from the current one,
                                        // both are registered. The earlier config goes in prefixed
                                        // old, and the current config goes in prefixed changed and
                                        // marked as the reimport container. The row, and the
                                        // task's filter config, point at the current one.
                                        importConfigContainer.ReimportContainerPrefix = ReimportContainerPrefix.old;
                                        ConfigRepository.RegisterConfig(importConfigContainer.Config.ConverterName, importConfigContainer);

                                        tmpConfCont.ReimportContainerPrefix = ReimportContainerPrefix.changed;
                                        tmpConfCont.SetAsReimport(importTask.ImportTask);
                                        contID = ConfigRepository.RegisterConfig(tmpConfCont.Config.ConverterName, tmpConfCont);

                                        importTask.SetFilterConfigAndMetaData(tmpConfCont.Config, matchedDocMatch.ImportMetaData);
                                    }
                                    else
                                    {
                                        // When the configs compare equal, only the earlier config
                                        // is registered, prefixed stored, and the task uses it.
                                        importConfigContainer.ReimportContainerPrefix = ReimportContainerPrefix.stored;
                                        contID = ConfigRepository.RegisterConfig(importConfigContainer.Config.ConverterName, importConfigContainer);

                                        importTask.SetFilterConfigAndMetaData(importConfigContainer.Config, matchedDocMatch.ImportMetaData);
                                    }
                                }
                                else //perform it normally 
                                {
                                    // When no current container exists for that Guid, the earlier
                                    // config is registered prefixed old and the task keeps using
                                    // it.
                                    importConfigContainer.ReimportContainerPrefix = ReimportContainerPrefix.old;
                                    contID = ConfigRepository.RegisterConfig(importConfigContainer.Config.ConverterName, importConfigContainer);

                                    importTask.SetFilterConfigAndMetaData(importConfigContainer.Config, matchedDocMatch.ImportMetaData);
                                }
                            }

                            else //for non-default config perform it in the standard way
                            {
                                // A non-default earlier config is always reused as is, prefixed
                                // stored.
                                importConfigContainer.ReimportContainerPrefix = ReimportContainerPrefix.stored;
                                contID = ConfigRepository.RegisterConfig(importConfigContainer.Config.ConverterName, importConfigContainer);

                                importTask.SetFilterConfigAndMetaData(importConfigContainer.Config, matchedDocMatch.ImportMetaData);
                            }

                        }
                        else if (tdio.ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew &&
                                importTask.ImportTask.ImportOptions.ImportConfig != null &&
                                importTask.ImportTask.ImportOptions.ImportMetaData != null &&
                            importTask.ImportTask.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.None)
                        {
                            // A config newly created by examining the file is registered as a
                            // custom container that is neither default nor reimport, and the task
                            // is switched to it.
                            if (importTask.ImportConfigNewCreatedBasedOnExamination)
                            {
                                var importConfigContainer =
                                    new ImportConfigContainer(
                                        importTask.ImportTask.ImportOptions.ImportConfig,
                                        importTask.ImportTask.ImportOptions.ImportMetaData,
                                        importTask.ImportTask);

                                importConfigContainer.IsReimportContainer = false;
                                importConfigContainer.IsCustom = true;
                                importConfigContainer.IsDefault = false;
                                contID = ConfigRepository.RegisterConfig(importConfigContainer.Config.ConverterName, importConfigContainer);
                                importTask.SetFilterConfigAndMetaData(importConfigContainer.Config, importTask.ImportTask.ImportOptions.ImportMetaData);
                            }
                            else if (importTask.ImportConfigDeterminedBasedOnExamination || importTask.ImportConfigDeterminedByTemplate)
                            {
                                // A config picked by examination or by a template already lives in
                                // the repository, so only its id is looked up by converter name,
                                // metadata Guid and URL; nothing is registered.
                                contID = ConfigRepository.GetConfigContainerId(importTask.ImportTask.ImportOptions.ImportConfig.ConverterName,
                                    importTask.ImportTask.ImportOptions.ImportMetaData.Guid,
                                    importTask.ImportTask.ImportOptions.ImportMetaData.Url);
                            }
                        }

                    }

                    var record = new DocImportOptionsDisplayRecord(importTask, ConfigRepository, contID);
                    displayRecords.Add(record);
                    // The grid subscribes to each record's RecordChanged, so edits made through a
                    // record reach the grid.
                    record.RecordChanged += RecordChanged;
                }

                IconColumnAvailable = true;
                NameColumnAvailable = true;
                ExtensionColumnAvailable = true;
                FilterColumnAvailable = true;
                ConfigColumnAvailable = true;
                ActionColumnAvailable = true;

                // The Languages column is offered only when the records do not all share one
                // language, as computed by IsMultilangProject.
                LanguageColumnAvailable = IsMultilangProject;
                // Index 2 is the language item that OnInitContextMenu inserts, so it is enabled
                // only when the Languages column is visible.
                contextmenu.Items[2].Enabled = LanguageColumnVisible;
                InitDataGrid();
            }
        }


        /// <summary>
        /// Decides whether a stored reimport config may be applied to the current file. For
        /// example, an earlier file "a.DOCX" and a current file "b.docx" pass on the first,
        /// case-insensitive check. With different extensions, the converter's list of supported
        /// extensions decides.
        /// </summary>
        private static bool reimportWithStoredConfigSupported(DocumentConverterConfigurationBase config, string previouslyUsedOriginalPath, string currentFilePath)
        {
            if (Path.GetExtension(previouslyUsedOriginalPath).Equals(Path.GetExtension(currentFilePath), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return DocumentConverterFactory.GetSupportedExtensionsOfFilter(config.ConverterName).Contains(Path.GetExtension(currentFilePath));
        }


        /// <summary>
        /// Adds the change-action and change-language items right after the first base item; their
        /// names are looked up again in OnDisplayContextMenu.
        /// </summary>
        protected override void OnInitContextMenu(ContextMenuStrip context)
        {
            base.OnInitContextMenu(context);

            ToolStripMenuItem selectaction = new ToolStripMenuItem(RentaZo.Common.RentaZoResourceManager.Instance.GetString("ImportOptionsDataGridView.RightClickMenu.ChangeAction"));
            ToolStripMenuItem selectlang = new ToolStripMenuItem(RentaZo.Common.RentaZoResourceManager.Instance.GetString("ImportOptionsDataGridView.RightClickMenu.Languages"));
            selectaction.Name = "changeaction";
            selectlang.Name = "changelanguage";

            selectaction.Click += changeaction_Click;
            selectlang.Click += changelanguage_Click;

            // Insertion order fixes the positions: changeaction at 1, then changelanguage at 2,
            // the index the DocImportTasks setter relies on.
            context.Items.Insert(1, selectaction);
            context.Items.Insert(2, selectlang);
        }


        /// <summary>
        /// Opens the language dialog for one row when its Languages link is clicked.
        /// </summary>
        void ImportOptionsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores single-language projects, clicks in other columns and header clicks, where
            // RowIndex is -1.
            if (!IsMultilangProject || !Columns[e.ColumnIndex].Equals(LanguagesColumn) || LanguagesColumn == null || e.RowIndex < 0)
                return;

            // In virtual mode the row index points straight into displayRecords; otherwise the
            // record is the row's bound item.
            ImportOptionsDisplayRecordWithLanguageSupport currentRecord = (VirtualMode ?
                (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[e.RowIndex]
               :
                (ImportOptionsDisplayRecordWithLanguageSupport)Rows[e.RowIndex].DataBoundItem);

            // Rows set to Update keep their languages, so the dialog does not open for them.
            if (currentRecord.ImportTaskActionAndLanguageProvider.Action == TranslationDocImportOptions.ImportActions.Update)
                return;

            // The dialog is seeded with the row's available languages and its current target
            // languages as the preselection.
            using (LanguageSelectorForm languageselector = new LanguageSelectorForm(
                (VirtualMode ?
                (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[e.RowIndex]
               :
                (ImportOptionsDisplayRecordWithLanguageSupport)Rows[e.RowIndex].DataBoundItem).AvailableLanguages.ToList(),
               (VirtualMode ?
                (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[e.RowIndex]
               :
                (ImportOptionsDisplayRecordWithLanguageSupport)Rows[e.RowIndex].DataBoundItem).TargetLanguages
                ))
            {
                languageselector.ShowDialog();
                // Only OK writes the chosen languages back; Refresh repaints so the link text
                // shows the new selection.
                if (languageselector.DialogResult == DialogResult.OK)
                {
                    (VirtualMode ?
                (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[e.RowIndex]
               :
                (ImportOptionsDisplayRecordWithLanguageSupport)Rows[e.RowIndex].DataBoundItem).TargetLanguages = languageselector.ChosenLanguages;
                    this.Refresh();
                }
            }
           
        }

        /// <summary>
        /// Context-menu handler that runs the same code as the public SelectAction.
        /// </summary>
        private void changeaction_Click(object sender, EventArgs e)
        {
            SelectAction();
        }

        /// <summary>
        /// Context-menu handler that runs the same code as the public SelectLanguage.
        /// </summary>
        private void changelanguage_Click(object sender, EventArgs e)
        {
            SelectLanguage();
        }


        /// <summary>
        /// After the base prepares the menu, the action and language items are disabled when no row
        /// is selected.
        /// </summary>
        protected override void OnDisplayContextMenu(ContextMenuStrip contextmenu)
        {
            base.OnDisplayContextMenu(contextmenu);
            if (SelectedRows.Count <= 0)
            {
                contextmenu.Items["changeaction"].Enabled = false;
                contextmenu.Items["changelanguage"].Enabled = false;
            }
        }

        /// <summary>
        /// True as soon as a record has other than exactly one language, or a record's single
        /// language differs from that of the first record. With no records it returns false.
        /// </summary>
        public override bool IsMultilangProject
        {
            get // There are either multiple important languages or all important languages are not the same
            {
                string oldlang = "";
                if (displayRecords.Count > 0)
                {
                    if (((ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[0]).AllLanguages.Count == 1)
                        oldlang = ((ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[0]).AllLanguages[0];
                    else
                        return true;
                }

                foreach (ImportOptionsDisplayRecordBase disprec in displayRecords)
                {
                    if (((ImportOptionsDisplayRecordWithLanguageSupport)disprec).AllLanguages.Count != 1 || !((ImportOptionsDisplayRecordWithLanguageSupport)disprec).AllLanguages[0].Equals(oldlang))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Set to true by both the constructor and the DocImportTasks setter; the Has* properties
        /// return false while it is false.
        /// </summary>
        public bool ActionColumnAvailable { get; protected set; }
        public bool ActionColumnVisible
        {
            get { return (isactioncolumnvisible_ && ActionColumnAvailable); }
            // The value is ANDed with availability, so asking for visibility of an unavailable
            // column stores false.
            set { isactioncolumnvisible_ = ActionColumnAvailable & value; }
        }

        public bool LanguageColumnAvailable { get; protected set; }
        public bool LanguageColumnVisible
        {
            get { return (islanguagecolumnvisible_ && LanguageColumnAvailable); }
            // Same rule as ActionColumnVisible: an unavailable Languages column cannot be made
            // visible.
            set { islanguagecolumnvisible_ = LanguageColumnAvailable & value; }
        }

        /// <summary>
        /// Sets the same target languages on every selected row through one dialog; nothing happens
        /// while the Languages column is hidden.
        /// </summary>
        public void SelectLanguage()
        {
            if (!LanguageColumnVisible)
                return;

            // Collects the selected records, using the same virtual-mode lookup as the cell-click
            // handler.
            if (SelectedRows.Count > 0)
            {
                List<ImportOptionsDisplayRecordWithLanguageSupport> selectedrecords = new List<ImportOptionsDisplayRecordWithLanguageSupport>();
                for (int i = 0; i < SelectedRows.Count; i++)
                {
                    selectedrecords.Add((VirtualMode ? 
                        (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[SelectedRows[i].Index] 
                        :
                        (ImportOptionsDisplayRecordWithLanguageSupport)SelectedRows[i].DataBoundItem));
                }

                // Every available language of each later record must also be available in the
                // first record. For example, a first record with {de, fr} and a second with {de}
                // passes, while a first with {de} and a second with {de, fr} shows the warning and
                // stops.
                for (int i = 1; i < selectedrecords.Count; i++)
                {
                    for (int j = 0; j < selectedrecords[i].AvailableLanguages.Count; j++)
                    {
                        if (!selectedrecords[0].AvailableLanguages.Contains(selectedrecords[i].AvailableLanguages[j]))
                        {
                            MessageBox.Show(this, RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.InconsistentSelection"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.Warning"), MessageBoxButtons.OK);
                            return; // Return, no language selection!
                        }
                    }
                }

                // Unlike the single-row dialog, this one starts with no languages preselected, and
                // it offers the first record's available languages.
                using (LanguageSelectorForm languageselector = new LanguageSelectorForm(selectedrecords[0].AvailableLanguages.ToList(), new List<string>()))
                {
                    languageselector.ShowDialog(this);
                    if (languageselector.DialogResult == DialogResult.OK)
                    {
                        // LockUpdate is held while the records change, and RecordChanged is called
                        // once after it is cleared. Each record gets its own copy of the list, so
                        // the records do not share one list object.
                        LockUpdate = true;
                        foreach (ImportOptionsDisplayRecordWithLanguageSupport rec in selectedrecords)
                            rec.TargetLanguages = new List<string>(languageselector.ChosenLanguages);
                        LockUpdate = false;
                        RecordChanged();
                    }
                }

            }
        }

        /// <summary>
        /// Applies one action chosen in a dialog to every selected row, after checking the rows'
        /// action options against those of the first row.
        /// </summary>
        public void SelectAction()
        {
            if (SelectedRows.Count > 0)
            {
                List<ImportOptionsDisplayRecordWithLanguageSupport> selectedrecords = new List<ImportOptionsDisplayRecordWithLanguageSupport>();
                for (int i = 0; i < SelectedRows.Count; i++)
                {
                    selectedrecords.Add((VirtualMode ?
                        (ImportOptionsDisplayRecordWithLanguageSupport)displayRecords[SelectedRows[i].Index]
                        :
                        (ImportOptionsDisplayRecordWithLanguageSupport)SelectedRows[i].DataBoundItem));
                }

                for (int i = 0; i < selectedrecords.Count; i++)
                {
                    for (int j = 1; j < selectedrecords[i].Action.Options.Count; j++)
                    {
                        if (!selectedrecords[0].Action.Options.Contains(selectedrecords[i].Action.Options[j]))
                        {
                            MessageBox.Show(this, RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.InconsistentSelection"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocImportOptionsForm.MessageBox.Warning"), MessageBoxButtons.OK);
                            return; // Return, no action selection!
                        }
                    }
                }

                // The dialog lists the first selected record's action options.
                using (ActionSelectorForm actionselector = new ActionSelectorForm())
                {
                    actionselector.Actions = selectedrecords[0].Action.Options;
                    actionselector.ShowDialog(this);
                    if (actionselector.DialogResult == DialogResult.OK)
                    {
                        // The chosen action text is written to each record's
                        // Action.SelectedString, with updates held by LockUpdate and a single
                        // RecordChanged afterwards.
                        LockUpdate = true;
                        foreach (ImportOptionsDisplayRecordWithLanguageSupport rec in selectedrecords)
                            rec.Action.SelectedString = actionselector.SelectedAction;
                        LockUpdate = false;
                        RecordChanged();
                    }
                }

            }
        }

        /// <summary>
        /// Writes format-specific update options into every task whose action is Update; tasks with
        /// any other action are left unchanged. Each parameter feeds only the option object of its
        /// own format.
        /// </summary>
        public void FillBilingUpdateOptions(
            bool sourceMustBeIdenticalBilingRtf,
            bool sourceMustBeIdenticalTwoColRtf,
            bool tagFormattingMustMatch,
            bool useReceivedSegmentationIfPossible,
            bool makeChangedRowsEdited,
            bool useChangeTrackingTwoColRtf)
        {
            LockUpdate = true;
            foreach (var disprec in displayRecords)
            {
                if (((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.Action == TranslationDocImportOptions.ImportActions.Update)
                {
                    switch (((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingualFormat)
                    {
                        // Monolingual files get no update options, so any earlier value is cleared
                        // to null.
                        case ImportOptions.BilingualFormats.None:
                                ((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingDocUpdateOptions = null;
                            break;
                        // The bilingual RTF format uses only the source-identity flag meant for
                        // that format.
                        case ImportOptions.BilingualFormats.RTF:
                            ((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingDocUpdateOptions =
                                new DocUpdateOptionsBilingRTF
                                {
                                    SourceMustBeIdentical = sourceMustBeIdenticalBilingRtf,
                                };
                            break;
                        // The table RTF format takes its own source-identity flag plus the
                        // tag-formatting and change-tracking flags.
                        case ImportOptions.BilingualFormats.TableRTF:
                            ((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingDocUpdateOptions =
                                new DocUpdateOptionsTableRTF
                                {
                                    SourceMustBeIdentical = sourceMustBeIdenticalTwoColRtf,
                                    TagFormattingMustMatch = tagFormattingMustMatch,
                                    ChangeTrackingEnabled = useChangeTrackingTwoColRtf
                                };
                            break;
                        // The MQXLIFF format takes the segmentation and edited-row flags.
                        case ImportOptions.BilingualFormats.MQXLIFF:
                            ((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingDocUpdateOptions =
                                new DocUpdateOptionsMQXLIFF
                            {
                                UseReceivedSegmentationIfPossible = useReceivedSegmentationIfPossible,
                                MakeChangedRowsEdited = makeChangedRowsEdited
                            };
                            break;
                        // A bilingual format with no case above stops the whole loop with an
                        // exception, so a new format needs its own case here.
                        default:
                            throw new InvalidProgramException("Forgotten bilingual file type: " + ((ImportOptionsDisplayRecordWithLanguageSupport)disprec).ImportTaskActionAndLanguageProvider.BilingDocUpdateOptions);
                    }
                }
            }
            // Updates are released and one RecordChanged follows all records, as in
            // SelectLanguage.
            LockUpdate = false;
            RecordChanged();
        }

        /// <summary>
        /// True when any non-skipped task updates a bilingual RTF document; always false while the
        /// Action column is unavailable.
        /// </summary>
        public bool HasBilingRtf
        {
            get
            {
                if (!ActionColumnAvailable)
                {
                    return false;
                }

                return DocImportTasks.Any(t =>
                    (!t.Skip) && (t.BilingualFormat == ImportOptions.BilingualFormats.RTF) && (t.Action == TranslationDocImportOptions.ImportActions.Update));
            }
        }

        /// <summary>
        /// True when any non-skipped task updates an MQXLIFF document, under the same availability
        /// rule.
        /// </summary>
        public bool HasBilingXLIFF
        {
            get
            {
                if (!ActionColumnAvailable)
                {
                    return false;
                }

                return DocImportTasks.Any(t =>
                    (!t.Skip) && (t.BilingualFormat == ImportOptions.BilingualFormats.MQXLIFF) && (t.Action == TranslationDocImportOptions.ImportActions.Update));
            }
        }

        /// <summary>
        /// True when any non-skipped task updates a table RTF document, under the same availability
        /// rule.
        /// </summary>
        public bool HasTwoColRTF
        {
            get
            {
                if (!ActionColumnAvailable)
                {
                    return false;
                }

                return DocImportTasks.Any(t =>
                    (!t.Skip) && (t.BilingualFormat == ImportOptions.BilingualFormats.TableRTF) && (t.Action == TranslationDocImportOptions.ImportActions.Update));
            }
        }

        /// <summary>
        /// True when any non-skipped monolingual task is imported as new or reimported, so a
        /// regular import will take place.
        /// </summary>
        public bool HasRegularImport
        {
            get
            {
                if (!ActionColumnAvailable)
                {
                    return false;
                }

                return DocImportTasks.Any(t =>
                    (!t.Skip) && (t.BilingualFormat == ImportOptions.BilingualFormats.None)
                              && ((t.Action == TranslationDocImportOptions.ImportActions.ImportAsNew) || (t.Action == TranslationDocImportOptions.ImportActions.Reimport)));
            }
        }

        /// <summary>
        /// The base comparer is tried first; an InvalidOperationException from it is taken to mean
        /// an unknown column, and the two columns added here are handled instead.
        /// </summary>
        public override Comparison<ImportOptionsDisplayRecordBase> GetComparer(SortOrder order, DataGridViewColumn col)
        {
            try
            {
                return base.GetComparer(order, col);
            }
            catch (InvalidOperationException)
            {
                // Actions are compared by their ToString text; multiplying by -1 reverses the
                // result for any order other than Ascending.
                if (col == ActionColumn)
                {
                    return delegate(ImportOptionsDisplayRecordBase a, ImportOptionsDisplayRecordBase b)
                    {
                        return String.Compare(((ImportOptionsDisplayRecordWithLanguageSupport)a).Action.ToString(), ((ImportOptionsDisplayRecordWithLanguageSupport)b).Action.ToString()) * (order == SortOrder.Ascending ? 1 : -1);
                    };
                }
                else if (col == LanguagesColumn)
                {
                    // A null Languages value sorts as an empty string. For example, ascending "de"
                    // before "fr" gives a negative result, and descending flips it to positive.
                    return delegate(ImportOptionsDisplayRecordBase a, ImportOptionsDisplayRecordBase b)
                    {
                        return String.Compare(((ImportOptionsDisplayRecordWithLanguageSupport)a).Languages != null ? ((ImportOptionsDisplayRecordWithLanguageSupport)a).Languages : String.Empty,
                            ((ImportOptionsDisplayRecordWithLanguageSupport)b).Languages != null ? ((ImportOptionsDisplayRecordWithLanguageSupport)b).Languages : String.Empty)
                            * (order == SortOrder.Ascending ? 1 : -1);
                    };
                }
                else
                    throw new InvalidOperationException("Could not sort by non-existing colums!");
            }
        }

        /// <summary>
        /// Disposes the components container only on explicit disposal, then lets the base grid
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Container created by InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Called first in the constructor so that components is never null afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
