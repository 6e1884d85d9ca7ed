/*
 * Runs a modal dialog that creates a new corpus or edits an existing one: the constructor picks
 * create or modify mode from whether a CorpusInfo is passed, fills the controls, and keeps only
 * the tab pages that fit the mode and location. Control events funnel through updateView,
 * ValidateEnteredData and CheckDirectory, which together compose the local folder path and enable
 * OK only while the entered name and path are usable. The LocalMode setter drives which controls
 * show and whether a 2-second timer keeps refreshing the local index table. On OK the caller's
 * commit and update callbacks run in turn, and the CorpusInfo property hands back the control
 * values copied into the edited or newly made CorpusInfo.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.FancyControls;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using DesignHelper = RentaZo.Common.DesignHelper;
using Language = RentaZo.Languages.Language;
#endregion //Namespaces

namespace RentaZo.ReferenceDocuments.GUI
{
    /// <summary>
    /// this dialog is used to create a new corpus or modify an existing one
    /// </summary>
    public class CreateNewCorpusForm : Form
    {
        #region Delegates
        /// <summary>
        /// Callback run from btnOK_Click before the dialog closes; returning false keeps the dialog
        /// open so the user can correct input.
        /// </summary>
        public delegate bool CommitDelegate(
        CreateNewCorpusForm dlg
        );

        /// <summary>
        /// Second callback run after HandleCommit succeeds; returning false also keeps the dialog
        /// open.
        /// </summary>
        public delegate bool CommitDelegateForUpdate(
            CreateNewCorpusForm dlg
        );

        #endregion //Delegates

        #region Members
        /// <summary>
        /// Folder picker whose SelectedPath is the parent folder of a new local corpus; updateView
        /// appends the trimmed name to it to form textPath.
        /// </summary>
        private OpenFolderDialog selectPathDialog = null;

        /// <summary>
        /// True when editing an existing corpus or when shown through ShowDialogReadonly; it
        /// relaxes the duplicate check in ValidateEnteredData, picks the window title and picks the
        /// help topic.
        /// </summary>
        private bool isModifyOnly = false;
        /// <summary>
        /// Set once an existing corpus supplies a full path; from then on updateView no longer
        /// rewrites textPath and CheckDirectory checks the sibling folder named after the new name.
        /// </summary>
        private bool isPathSet = false;
        /// <summary>
        /// Raised while the location control itself reports a change, so the LocalMode setter does
        /// not change that control's UserCanChangeSelection in the middle of its own event.
        /// </summary>
        private bool blockChangeLocationControlState = false;
        /// <summary>
        /// Makes updateCorpusDocumentCounts fill the text box only on the first visit to the counts
        /// tab, so later visits do not append the lines a second time.
        /// </summary>
        private bool corpusDocumentCountsInitialized = false;

        /// <summary>
        /// This var holds the information regarding the indexing of the corpus
        /// </summary>
        private bool enableIndexing = false;

        /// <summary>
        /// Working copy edited by the dialog: a clone of the passed corpus in modify mode,
        /// otherwise null until the CorpusInfo getter first creates it.
        /// </summary>
        CorpusInfo myInfo = null;

        // needed to change appearance of the playpause toggle button according to the current state.
        private Image imgPlayBase;
        /// <summary>
        /// Which image set is shown follows enableIndexing, see setEnableIndexing; the form loads
        /// these images itself and disposes them in Dispose.
        /// </summary>
        private Image imgPlayHover;
        private Image imgPlayPress;
        private Image imgPauseBase;
        private Image imgPauseHover;
        private Image imgPausePress;
        /// <summary>
        /// Localized tooltips shown on both play/pause buttons for the suspended and the enabled
        /// indexing states.
        /// </summary>
        private string tooltipSuspended;
        private string tooltipEnabled;

        #endregion //Members

        #region Public properties
        /// <summary>
        /// Public fields so the caller can attach the commit logic; both are optional and skipped
        /// when null.
        /// </summary>
        public CommitDelegate HandleCommit;
        public CommitDelegateForUpdate HandleUpdate;
        public bool AddToProject = false;

        #endregion //Public properties

        #region For internal use
        /// <summary>
        /// Backing field of LocalMode; true means the corpus lives on disk rather than on a server.
        /// </summary>
        private bool localMode = false;

        /// <summary>
        /// Lets OnActivated move focus to the name box only on the first activation, not each time
        /// the dialog regains focus.
        /// </summary>
        private bool showBefore = false;
        #endregion //For internal use

        #region Constructors, destructors
        /// <summary>
        /// Create mode: a null corpus removes the indexing and counts tabs and leaves myInfo to be
        /// built by the CorpusInfo getter.
        /// </summary>
        public CreateNewCorpusForm()
            : this(null)
        { }

        /// <summary>
        /// Name at load time; CheckDirectory treats an unchanged name as valid, and
        /// ValidateEnteredData compares later edits against it.
        /// </summary>
        private string originalCorpusName = string.Empty;

        public CreateNewCorpusForm(CorpusInfo corpusInfo)
        {
            // Controls must exist before the localizer sets their texts and before anything below
            // touches them.
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            #region Design mode test
            // In the designer the method stops here, so no resources are loaded and no handlers
            // are attached.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            #endregion //Design mode test

            //Load cached icons
            string imageResourceBase = "RentaZo.ReferenceDocuments.GUI.Resources";
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Each image is read from an embedded resource under the base name above;
            // setEnableIndexing later assigns these to both buttons.
            imgPauseBase = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONplay.png"));
            imgPauseHover = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONplay_hover.png"));
            imgPausePress = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONplay_press.png"));
            imgPlayBase = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONpause.png"));
            imgPlayHover = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONpause_hover.png"));
            imgPlayPress = Image.FromStream(assembly.GetManifestResourceStream(imageResourceBase + ".BUTTONpause_press.png"));
            tooltipSuspended = RentaZoResourceManager.Instance.GetString("CorpusIndexing.PlayPauseTooltip.Suspended");
            tooltipEnabled = RentaZoResourceManager.Instance.GetString("CorpusIndexing.PlayPauseTooltip.Enabled");




            // Items are added in the order Enum.GetValues returns them, and the combo's index is
            // cast straight to and from UpdateFrequency elsewhere, so that cast only holds while
            // the enum values run 0, 1, 2 in that order.
            foreach (UpdateFrequency res in Enum.GetValues(typeof(UpdateFrequency)))
                cbFrequency.Items.Add(RentaZoResourceManager.Instance.GetString("CorpusUpdateFrequency." + res.ToString()));
            cbFrequency.SelectedIndex = 0;

            // Two-second refresh of the index table; the LocalMode setter decides whether the
            // timer actually runs.
            updateIndexInfosTimer.Interval = 2000;
            this.updateIndexInfosTimer.Tick += new System.EventHandler(this.updateIndexInfosTimer_Tick);

            // Lets the form follow a switch between local and server location made in the location
            // control.
            resourceLocationControl.OnLocationChanged += resourceLocationControl_OnLocationChanged;

            selectPathDialog = new OpenFolderDialog();

            //Let's fill the data if the corpus details are not empty

            if (corpusInfo != null)
            {
                // Modify mode: the clone keeps the caller's object untouched until the CorpusInfo
                // getter copies the control values into myInfo.
                isModifyOnly = true;

                originalCorpusName = corpusInfo.Name;
                myInfo = corpusInfo.Clone();

                // SetDialogControlValues also sets LocalMode, which starts the timer and calls
                // updateControlStates, so modify mode is configured before the form loads.
                SetDialogControlValues(corpusInfo);
                updateCorpusIndexInfos(corpusInfo);

                // Only the indexing page that matches the corpus location stays; the two pages
                // hold different options.
                if (corpusInfo.IsLocal())
                {
                    tabControl.TabPages.Remove(tpIndexingRemote);
                }
                else
                {
                    tabControl.TabPages.Remove(tpIndexingLocal);
                }
            }
            else
            {
                // A corpus that does not exist yet has no indexes or documents to show, and the
                // read-only flag cannot be set at creation.
                tabControl.TabPages.Remove(tpIndexingRemote);
                tabControl.TabPages.Remove(tpIndexingLocal);
                tabControl.TabPages.Remove(tpDocumentCounts);
                chk_readonly.Enabled = false;
            }

            // These two handlers are attached here, not in InitializeComponent, and both toggle
            // the same enableIndexing flag.
            btnPlayPause.Click += btnPlayPause_Click;
            btnPlayPauseRemote.Click += btnPlayPauseRemote_Click;
        }

        #endregion //Constructors, destructors

        #region Disposing
        /// <summary>
        /// Releases the designer components, the six images, and the folder dialog, and stops the
        /// refresh timer before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The images came from Image.FromStream in the constructor and belong to this
                // form, so it must dispose them; the fields are cleared afterwards.
                this.imgPlayBase.Dispose();
                this.imgPlayBase = null;

                this.imgPlayHover.Dispose();
                this.imgPlayHover = null;

                this.imgPlayPress.Dispose();
                this.imgPlayPress = null;

                this.imgPauseBase.Dispose();
                this.imgPauseBase = null;

                this.imgPauseHover.Dispose();
                this.imgPauseHover = null;

                this.imgPausePress.Dispose();
                this.imgPausePress = null;

                selectPathDialog.Dispose();
                selectPathDialog = null;

                // Stopping the timer keeps a pending tick from refreshing controls that are being
                // disposed.
                updateIndexInfosTimer.Stop();
            }
            base.Dispose(disposing);
        }
        #endregion //Disposing

        #region Control methods
        /// <summary>
        /// Sets the Controls on the dialog based on the membership variables values
        /// </summary>
        public void SetDialogControlValues( CorpusInfo corpusInfo)
        {
            // Copies a CorpusInfo into the controls; the setters below write straight to the
            // matching controls.
            CorpusName = corpusInfo.Name;
            ReadOnly = corpusInfo.ReadOnly;
            // An empty FullPath leaves isPathSet false, so updateView keeps building the path from
            // the folder picker and the name.
            if( !string.IsNullOrEmpty( corpusInfo.FullPath ) )
            {
                CorpusPath = corpusInfo.FullPath;
                isPathSet = true;
            }
            ProjectID = corpusInfo.Project;
            ClientID = corpusInfo.Client;
            DefaultDomain = corpusInfo.Domain;
            DefaultSubject = corpusInfo.Subject;
            Description = corpusInfo.Description;
            // Setting LocalMode here also toggles the timer, the location control and the path
            // controls through updateControlStates.
            LocalMode = corpusInfo.IsLocal();
            ServerUrl = corpusInfo.ServerURL;
            setEnableIndexing(corpusInfo.EnableIndexing);
            // Both only-index checkboxes show the same stored flag; their CheckedChanged handlers
            // also keep them equal afterwards.
            chk_EnablePublishedOnly.Checked = corpusInfo.IndexOnlyIfProjectOrPublished;
            chk_EnableProjectOnly.Checked = corpusInfo.IndexOnlyIfProjectOrPublished;
            chk_IndexUpdateForSmallEdits.Checked = corpusInfo.EnablePriorityIndexing;
            rbScheduleIndexUpdate.Checked = corpusInfo.ScheduledIndexUpdate;
            rbUpdateIndexWhenContentChanges.Checked = !corpusInfo.ScheduledIndexUpdate;
            // The schedule time is stored in UTC and shown in local time; GetDialogControlValues
            // converts it back with ToUniversalTime.
            dtpStartDate.Value = corpusInfo.IndexingNextScheduleTime.ToLocalTime();
            // Relies on combo items matching enum values one to one, as filled in the constructor.
            cbFrequency.SelectedIndex = (int) corpusInfo.IndexUpdateFrequency;//hack
        }

        /// <summary>
        /// reads teh value from the dialog and fills them in myInfo which later on is used in CorpusManager
        /// </summary>
        public void GetDialogControlValues(ref CorpusInfo myInfo)
        {
            // Reverse of SetDialogControlValues; it writes the controls into the given object but
            // does not set ServerURL or FullPath, which the CorpusInfo getter fills for new
            // corpora.
            myInfo.Name = CorpusName;
            myInfo.ReadOnly = this.ReadOnly;
            myInfo.Project = ProjectID;
            myInfo.Client = ClientID;
            myInfo.Domain = DefaultDomain;
            myInfo.Subject = DefaultSubject;
            myInfo.Description = Description;
            myInfo.EnableIndexing = EnableIndexing;
            myInfo.IndexOnlyIfProjectOrPublished = IndexingWhenCorpusIsOpen;

            myInfo.EnableIndexing = enableIndexing;
            // chk_EnableProjectOnly is kept equal to chk_EnablePublishedOnly, so reading one box
            // stores the state of both.
            myInfo.IndexOnlyIfProjectOrPublished = chk_EnableProjectOnly.Checked;
            myInfo.EnablePriorityIndexing = chk_IndexUpdateForSmallEdits.Checked;

            myInfo.ScheduledIndexUpdate = rbScheduleIndexUpdate.Checked;
            // Converts the locally shown time back to UTC; for example 14:00 local at UTC+2 is
            // stored as 12:00 UTC.
            myInfo.IndexingNextScheduleTime = dtpStartDate.Value.ToUniversalTime();
            myInfo.IndexUpdateFrequency = (UpdateFrequency)cbFrequency.SelectedIndex; //hack
        }

        /// <summary>
        /// An empty server URL in the location control means local mode; the flag keeps the setter
        /// from changing the control that raised the event.
        /// </summary>
        private void resourceLocationControl_OnLocationChanged(object sender, EventArgs e)
        {
            blockChangeLocationControlState = true;
            LocalMode = string.IsNullOrEmpty(resourceLocationControl.ServerUrl);
            blockChangeLocationControlState = false;
        }

        /// <summary>
        /// Switching mode hides the name column and starts the refresh timer for local corpora,
        /// stops it for remote ones, locks or unlocks the location choice, then relayouts the path
        /// controls.
        /// </summary>
        public bool LocalMode
        {

            get { return localMode; }
            set
            {
                localMode = value;
                if (localMode)
                {
                    corpusIndexesControl.HideNameColumn();

                    updateIndexInfosTimer.Enabled = true;
                }
                else
                {
                    // No sense in refreshing a remote index, since the query would fetch the values from the same cache as the GetIndexingInfoBlock call.
                    updateIndexInfosTimer.Enabled = false;
                }

                // Only when the change did not come from the location control: a local corpus
                // locks the location choice, a server corpus leaves it changeable.
                if (!blockChangeLocationControlState)
                {
                    if (localMode)
                    {
                        this.resourceLocationControl.UserCanChangeSelection = false;
                    }
                    else
                    {
                        this.resourceLocationControl.UserCanChangeSelection = true;
                    }
                }

                updateControlStates();
            }
        }

        public string ServerUrl
        {
            get { return resourceLocationControl.ServerUrl; }
            set { resourceLocationControl.ServerUrl = value; }
        }

        /// <summary>
        /// Write-only pass-through that lets the caller lock the local/server choice before showing
        /// the dialog.
        /// </summary>
        public bool UserCanChangeSelection
        {
            set
            {
                resourceLocationControl.UserCanChangeSelection = value;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (!showBefore)
            {
                textName.Focus();
                showBefore = true;
            }
        }

        /// <summary>
        /// Sets the window title and shows or hides the path row for the current mode; in local
        /// create mode it also makes the default name unique by adding a number.
        /// </summary>
        private void updateControlStates()
        {
            if (this.LocalMode)
            {
                // Starts the folder picker in the configured corpus folder from the global
                // preferences.
                selectPathDialog.InitialFolder = RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.CorpusPath;
                try
                {
                    // Creates the folder named by the picker's SelectedPath if it is missing; a
                    // failure is reported with a localized message through the application
                    // exception handler and the method carries on.
                    if (!Directory.Exists(selectPathDialog.SelectedPath))
                    {
                        Directory.CreateDirectory(selectPathDialog.SelectedPath);
                    }
                }
                catch (Exception ex)
                {
                    string text = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToCreateDirectory.Text");
                    RentazoAppException exception = new RentazoAppException(text, ex);
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(exception, true);
                }

                this.updateView();
                this.labelPath.Visible = this.textPath.Visible = btnSelectPath.Visible = true;
                if (!isModifyOnly)
                {
                    string title = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CorpusCreateForm.Load.Text");
                    this.Text = title;
                    // If the composed path exists, the smallest suffix 1, 2, ... whose folder is
                    // free is added to the name; for example with "D:\Corpora\My corpus" and
                    // "...\My corpus1" present, the name becomes "My corpus2".
                    if (Directory.Exists(this.textPath.Text))
                    {
                        int i = 1;
                        while (Directory.Exists(this.textPath.Text + i.ToString()))
                        {
                            i++;
                        }
                        this.textName.Text = this.textName.Text + i.ToString();
                    }
                    // Selecting the whole name lets the user type over the suggested default
                    // straight away.
                    this.textName.SelectAll();
                    // Recomposes textPath from the possibly renumbered name; the name change has
                    // already run updateView and ValidateEnteredData through TextChanged.
                    this.updateView();
                }
                else
                {
                    string title = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CorpusCreateForm.Load.Text2");
                    this.Text = title;
                }
            }
            else
            {
                if (!isModifyOnly)
                {
                    string title = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CorpusCreateForm.Load.Text");
                    this.Text = title;
                    this.textName.SelectAll();
                }
                else
                {
                    string title = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.CorpusCreateForm.Load.Text2");
                    this.Text = title;
                }

                this.updateView();
                // Server corpora have no local folder, so the path label, box and button are
                // hidden.
                this.labelPath.Visible = this.textPath.Visible = btnSelectPath.Visible = false;
            }
        }

        /// <summary>
        /// Builds one display record per index of the corpus and hands the list to the indexes
        /// control; the timer calls this again every tick while in local mode.
        /// </summary>
        private void updateCorpusIndexInfos(CorpusInfo corpusInfo)
        {
            CorpusProxy corpus = CorpusFunctions.GetCorpus(corpusInfo);

            List<CorpusIndexDisplayedRecord> dataRecords = new List<CorpusIndexDisplayedRecord>();

            bool isPartOfCurrentProject = ProjectCorpusManager.Instance.IsPartOfCurrentProject( corpusInfo );
            CorpusManagerIndexingInfo indexingInfoBlock = CorpusFunctions.GetIndexingInfoBlock();
            IndexInfo[] indexInfos = corpus.GetAllIndexInfos();
            for (int i = 0; i < indexInfos.Length; i++)
            {
                IndexInfo indexInfo = indexInfos[i];

                // Display name is "source - target [entries]", with the target part left out when
                // the index has no target language; for example an index with 1200 entries shows
                // as "<source long name> - <target long name> [1200]".
                string indexDisplayName = Language.GetLongName(indexInfo.SrcLangMain);
                if (indexInfo.TrgLangMain != null && indexInfo.TrgLangMain != String.Empty)
                {
                    indexDisplayName += " - " + Language.GetLongName(indexInfo.TrgLangMain);
                }
                indexDisplayName += " [" + indexInfo.IndexedEntryCount + "]";

                // The " <--" mark is added only to the index at position i that the indexing info
                // block names as last worked on for this corpus's Guid.
                if (corpusInfo.Guid == indexingInfoBlock.LastCorpusWorkedOn && i == indexingInfoBlock.LastCorpusIndexNoWorkedOn)
                {
                    indexDisplayName += " <--";
                }

                // State is worked out from the corpus, the index position, the shared indexing
                // info and whether the corpus belongs to the open project.
                CorpusIndexState oneCorpusIndexState = indexInfo.GetCorpusIndexState(corpusInfo, i, indexingInfoBlock, isPartOfCurrentProject);

                CorpusIndexDisplayedRecord record = new CorpusIndexDisplayedRecord(
                    corpusInfo.Guid, corpusInfo.Name, indexDisplayName, indexInfo.IndexedEntryCount,
                    indexInfo.OutOfDateEntriesEstimate, indexInfo.ExpressQueueSize, oneCorpusIndexState);

                dataRecords.Add(record);
            }

            this.corpusIndexesControl.SetData(dataRecords);
        }

        /// <summary>
        /// Fills the counts tab on its first selection only; the tab exists only in modify mode,
        /// where myInfo is already set.
        /// </summary>
        private void updateCorpusDocumentCounts()
        {
            if (corpusDocumentCountsInitialized)
            {
                return;
            }

            CorpusProxy corpus = CorpusFunctions.GetCorpus(myInfo);

            var refDocs = corpus.ListDocuments();
            if (refDocs.Count > 0)
            {
                // The bilingual and alignment keys are in "{srcLangCode} - {trgLangCode}" format
                var bilingualCounts = new Dictionary<string, int>();
                var alignmentCounts = new Dictionary<string, int>();
                // The monolingual and reference file keys are in "{srcLangCode}" format
                var monolingualCounts = new Dictionary<string, int>();
                var referenceFileCounts = new Dictionary<string, int>();

                // Documents are visited sorted by source then target language, and each key is
                // first added to its dictionary in that order.
                foreach (var rd in refDocs.OrderBy(d => d.SourceLangCode).ThenBy(d => d.TargetLangCode))
                {
                    // Each document adds one to the counter of its type under its language key;
                    // document types not listed here are not counted.
                    switch (rd.DocType)
                    {
                        case RefDocType.Bilingual:
                            // Bilingual key example: source "en", target "de" gives "en - de"; a
                            // second such document raises that count to 2.
                            string key = string.Format("{0} - {1}", rd.SourceLangCode, rd.TargetLangCode);
                            if (bilingualCounts.ContainsKey(key))
                            {
                                bilingualCounts[key] = bilingualCounts[key] + 1;
                            }
                            else
                            {
                                bilingualCounts[key] = 1;
                            }
                            break;

                        case RefDocType.Alignment:
                            string akey = string.Format("{0} - {1}", rd.SourceLangCode, rd.TargetLangCode);
                            if (alignmentCounts.ContainsKey(akey))
                            {
                                alignmentCounts[akey] = alignmentCounts[akey] + 1;
                            }
                            else
                            {
                                alignmentCounts[akey] = 1;
                            }
                            break;

                        case RefDocType.Monolingual:
                            if (monolingualCounts.ContainsKey(rd.SourceLangCode))
                            {
                                monolingualCounts[rd.SourceLangCode] = monolingualCounts[rd.SourceLangCode] + 1;
                            }
                            else
                            {
                                monolingualCounts[rd.SourceLangCode] = 1;
                            }
                            break;

                        case RefDocType.Binary:
                            if (referenceFileCounts.ContainsKey(rd.SourceLangCode))
                            {
                                referenceFileCounts[rd.SourceLangCode] = referenceFileCounts[rd.SourceLangCode] + 1;
                            }
                            else
                            {
                                referenceFileCounts[rd.SourceLangCode] = 1;
                            }
                            break;
                    }
                }

                // Each line reads type, tab, key in brackets, tab, count, for example
                // "Bilingual\t(en - de)\t2" with the localized type label.
                string displayFormat = "{0}\t({1})\t{2}";
                if (bilingualCounts.Count > 0)
                {
                    string typeString = RentaZoResourceManager.Instance.GetString("CorpusDocumentCounts.Bilingual");
                    foreach (var kvp in bilingualCounts)
                    {
                        rtbDocumentCounts.AppendText(string.Format(displayFormat, typeString, kvp.Key, kvp.Value) + Environment.NewLine);
                    }
                }
                if (alignmentCounts.Count > 0)
                {
                    string typeString = RentaZoResourceManager.Instance.GetString("CorpusDocumentCounts.Alignment");
                    foreach (var kvp in alignmentCounts)
                    {
                        rtbDocumentCounts.AppendText(string.Format(displayFormat, typeString, kvp.Key, kvp.Value) + Environment.NewLine);
                    }
                }
                if (monolingualCounts.Count > 0)
                {
                    string typeString = RentaZoResourceManager.Instance.GetString("CorpusDocumentCounts.Monolingual");
                    foreach (var kvp in monolingualCounts)
                    {
                        rtbDocumentCounts.AppendText(string.Format(displayFormat, typeString, kvp.Key, kvp.Value) + Environment.NewLine);
                    }
                }
                if (referenceFileCounts.Count > 0)
                {
                    string typeString = RentaZoResourceManager.Instance.GetString("CorpusDocumentCounts.ReferenceFile");
                    foreach (var kvp in referenceFileCounts)
                    {
                        rtbDocumentCounts.AppendText(string.Format(displayFormat, typeString, kvp.Key, kvp.Value) + Environment.NewLine);
                    }
                }
            }
            else
            {
                // Only the localized no-documents message is shown when the corpus lists no
                // documents.
                rtbDocumentCounts.AppendText(RentaZoResourceManager.Instance.GetString("CorpusDocumentCounts.NoDocuments"));
            }

            // Set after either branch, so a corpus with no documents is not listed again either.
            corpusDocumentCountsInitialized = true;
        }

        /// <summary>
        /// Shows the dialog modally for an existing corpus with the location and path locked; the
        /// name stays editable for local corpora, or when the server passes
        /// checkIfRenameIsAllowedOnServer.
        /// </summary>
        public DialogResult ShowDialogReadonly()
        {
            isModifyOnly = true;
            if (LocalMode || checkIfRenameIsAllowedOnServer(ServerUrl))
            {
                textName.Enabled = true;
            }
            else
            {
                textName.Enabled = false;
            }

            textPath.Enabled = false;
            btnSelectPath.Enabled = false;
            this.resourceLocationControl.Enabled = false;
            return this.ShowDialog();
        }

        /// <summary>
        /// Stores the indexing flag and swaps the images and tooltip of both play/pause buttons
        /// together, so local and remote pages always show the same state.
        /// </summary>
        private void setEnableIndexing( bool value )
        {
            enableIndexing = value;
            if (!enableIndexing)
            {
                this.btnPlayPause.ImageActiveBase = imgPlayBase;
                this.btnPlayPause.ImageActiveHover = imgPlayHover;
                this.btnPlayPause.ImagePressed = imgPlayPress;
                this.btnPlayPauseRemote.ImageActiveBase = imgPlayBase;
                this.btnPlayPauseRemote.ImageActiveHover = imgPlayHover;
                this.btnPlayPauseRemote.ImagePressed = imgPlayPress;

                btnPlayPause.TooltipText = tooltipSuspended;
                btnPlayPauseRemote.TooltipText = tooltipSuspended;
            }
            else
            {
                this.btnPlayPause.ImageActiveBase = imgPauseBase;
                this.btnPlayPause.ImageActiveHover = imgPauseHover;
                this.btnPlayPause.ImagePressed = imgPausePress;
                this.btnPlayPauseRemote.ImageActiveBase = imgPauseBase;
                this.btnPlayPauseRemote.ImageActiveHover = imgPauseHover;
                this.btnPlayPauseRemote.ImagePressed = imgPausePress;

                btnPlayPause.TooltipText = tooltipEnabled;
                btnPlayPauseRemote.TooltipText = tooltipEnabled;
            }
        }
        #endregion //Control methods
        
        #region Properties
        public string CorpusName
        {
            // Trimmed on read, so leading or trailing spaces typed in the box never reach the
            // CorpusInfo.
            get { return textName.Text.Trim(); }
            set { textName.Text = value; }
        }

        public string CorpusPath
        {
            get
            {
                return textPath.Text;
            }
            set
            {
                textPath.Text = value;
            }
        }

        /// <summary>
        /// Property for determining if the corpus should be created readonly or not
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return chk_readonly.Checked;
            }
            set
            {
                chk_readonly.Checked = value;
            }
        }

        public string ProjectID
        {
            get { return textProjectID.Text; }
            set { textProjectID.Text = value; }
        }

        public string ClientID
        {
            get { return textClientID.Text; }
            set { textClientID.Text = value; }
        }

        public string DefaultDomain
        {
            get { return textDefaultDomain.Text; }
            set { textDefaultDomain.Text = value; }
        }

        public string DefaultSubject
        {
            get { return textDefaultSubject.Text; }
            set { textDefaultSubject.Text = value; }
        }

        public string Description
        {
            get { return textDescription.Text; }
            set { textDescription.Text = value; }
        }

        /// <summary>
        /// Property for determining if indexing is enabled for the corpus
        /// </summary>
        public bool EnableIndexing
        {
            get
            {
                return enableIndexing;
            }
        }

        /// <summary>
        /// Property for determining if the corpus is indexed only when it is open in a project
        /// </summary>
        public bool IndexingWhenCorpusIsOpen
        {
            get
            {
                return chk_EnableProjectOnly.Checked;
            }
        }


        #endregion //Properties

        #region Handlers
        /// <summary>
        /// Runs updateControlStates again at load time, after the constructor has set mode and
        /// values.
        /// </summary>
        private void CreateNewCorpusForm_Load(object sender, EventArgs e)
        {
            updateControlStates();
        }

        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            selectPathDialog.ShowDialog(this);
            updateView();
            ValidateEnteredData();
            CheckDirectory(true);
        }

        /// <summary>
        /// In local mode, with no fixed path, the path is the picker's folder plus the trimmed
        /// name; for example "D:\Corpora" and " Legal " give "D:\Corpora\Legal".
        /// </summary>
        private void updateView()
        {
            if (this.LocalMode && !isPathSet)
            {
                textPath.Text = selectPathDialog.SelectedPath + "\\" + textName.Text.Trim();
            }
        }

        /// <summary>
        /// Enables OK only when every condition below holds; called after each name change and
        /// after a folder pick.
        /// </summary>
        private void ValidateEnteredData()
        {
            bool existingTm = false;
            if (this.LocalMode)
            {
                // In local mode a corpus counts as existing when its name matches
                // case-insensitively, or when the folder holding its FullPath equals the current
                // path; entries with an empty FullPath are skipped.
                foreach (CorpusInfo c in RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.GetLocalList(null))
                {
                    if (c.FullPath != String.Empty)
                    {
                        if (string.Compare(c.Name, textName.Text, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(System.IO.Path.GetDirectoryName(c.FullPath), textPath.Text, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            existingTm = true;
                            break;
                        }
                    }
                }
            }

            // OK requires a non-empty name with no invalid characters or reserved names, a path in
            // local mode, a usable directory, no duplicate when creating, and, when modifying,
            // TextsDifferOnlyAtInvalidCharsAtEnd returning false for the original and the new
            // name.
            this.btnOK.Enabled = (textName.Text.Length > 0
                && !TextTools.HasInvalidCharsOrReservedNames(textName.Text.Trim())
                && (textPath.Text.Length > 0 || !this.LocalMode)
                && this.CheckDirectory(false)
                && (this.isModifyOnly || !existingTm)
                //If we modify the name then changes must be external or at the end of the existing name, you can not prepend name with invalid characters
                && (this.isModifyOnly ? !TextTools.TextsDifferOnlyAtInvalidCharsAtEnd(this.originalCorpusName, this.textName.Text) : true));
        }

        /// <summary>
        /// Returns whether the target folder for the current name is usable; with throwMsgBox true
        /// it also warns the user, with false it is a silent check for ValidateEnteredData.
        /// </summary>
        private bool CheckDirectory(bool throwMsgBox)
        {
            if (!this.LocalMode)
            {
                // Chech is irrelevant on server
                return true;
            }

            // User didn't change the name of the corpus
            if (this.isPathSet && String.Equals(this.textName.Text, this.originalCorpusName))
            {
                return true;
            }

            // New path is going to be /path/to/corpus/Name so only check that part of the path
            string pathToCheck = string.Empty;
            if (this.isPathSet)
            {
                // When renaming a corpus that has a path, the new folder sits beside the old one;
                // for example "D:\C\Old" renamed to "New" is checked as "D:\C\New".
                pathToCheck = Path.Combine(Path.GetDirectoryName(this.textPath.Text), this.textName.Text);
            }
            else
            {
                // Should only happen when we're creating a new corpus
                pathToCheck = this.textPath.Text;
            }

            // Any character from Path.GetInvalidPathChars makes the path unusable.
            int someIndex = pathToCheck.IndexOfAny(System.IO.Path.GetInvalidPathChars());
            if (someIndex >= 0)
            {
                if (throwMsgBox)
                {
                    string text = RentaZoResourceManager.Instance.GetString("Corpus.InvalidDirectoryName.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("Corpus.InvalidDirectoryName.Caption");
                    System.Windows.Forms.MessageBox.Show(this, String.Format(text, this.textName.Text), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            // An existing folder is rejected so a new or renamed corpus does not land in another
            // corpus's folder.
            if (Directory.Exists(pathToCheck))
            {
                if (throwMsgBox)
                {
                    string text = RentaZoResourceManager.Instance.GetString("Corpus.CorpusAlreadyExists.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("Corpus.CorpusAlreadyExists.Caption");
                    System.Windows.Forms.MessageBox.Show(this, String.Format(text, this.textName.Text), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the session manager for the server's version and allows a rename only if it is not
        /// below the version built from 7, 0, 0 by IsPointVersionLessThan.
        /// </summary>
        private bool checkIfRenameIsAllowedOnServer(string url)
        {
            RentaZoVersion version = ClientSessionManager.Instance.GetServerVersion(url);
            if (version.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0)))
            {
                return false;
            }
            return true;
        }

        private void textName_Leave(object sender, EventArgs e)
        {
            textName.Text = textName.Text.Trim();
            CheckDirectory(true);
        }

        private void DataChanged(object sender, EventArgs e)
        {
            updateView();
            ValidateEnteredData();
        }

        /// <summary>
        /// Returns the working CorpusInfo with the current control values; a new corpus gets a
        /// fresh object whose location comes from the mode at the time of the first call.
        /// </summary>
        public CorpusInfo CorpusInfo
        {
            get
            {
                if (myInfo == null)
                {
                    myInfo = new CorpusInfo();
                    if (this.LocalMode)
                    {
                        myInfo.ServerURL = String.Empty;
                        myInfo.FullPath = this.CorpusPath;
                    }
                    else
                    {
                        myInfo.ServerURL = resourceLocationControl.ServerUrl;
                        myInfo.FullPath = String.Empty;
                    }

                    // Resets the indexing toggle to the value held by the fresh CorpusInfo before
                    // the control values are copied in.
                    setEnableIndexing(myInfo.EnableIndexing);
                }
                // Runs on every read, so each access picks up the latest control values.
                this.GetDialogControlValues(ref this.myInfo);
                return myInfo;
            }
        }

        /// <summary>
        /// Refreshes the index table of the edited corpus; any exception from the refresh is caught
        /// here.
        /// </summary>
        private void updateIndexInfosTimer_Tick(object sender, EventArgs e)
        {
            // Try because this timer might be up just before the corpus is disposed
            if (this.myInfo != null)
            {
                try
                {
                    this.updateCorpusIndexInfos(this.myInfo);
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// Start time and frequency apply only to scheduled updates, so they are enabled only while
        /// that option is checked.
        /// </summary>
        private void rbScheduleIndexUpdate_CheckedChanged(object sender, EventArgs e)
        {
            dtpStartDate.Enabled = cbFrequency.Enabled = rbScheduleIndexUpdate.Checked;
        }

        /// <summary>
        /// Mirrors the remote checkbox into the local one; CheckBox raises CheckedChanged only when
        /// the value actually changes, so the two mirror handlers do not loop.
        /// </summary>
        private void chk_EnablePublishedOnly_CheckedChanged(object sender, EventArgs e)
        {
            chk_EnableProjectOnly.Checked = chk_EnablePublishedOnly.Checked;

        }

        /// <summary>
        /// Detaches and stops the refresh timer so no tick runs while the form is closing.
        /// </summary>
        private void CreateNewCorpusForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            updateIndexInfosTimer.Tick -= updateIndexInfosTimer_Tick;
            updateIndexInfosTimer.Enabled = false;
        }        
        #endregion //Handlers

        #region Code generated by WinForms

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button btnOK;
        private Button btnCancel;
        private TabControl tabControl;
        private TabPage tpProperties;
        private TabPage tpIndexingLocal;
        private GroupBox groupMeta;
        private Label label8;
        private TextBox textProjectID;
        private TextBox textClientID;
        private Label label7;
        private Label label3;
        private Label label4;
        private TextBox textDefaultSubject;
        private TextBox textDefaultDomain;
        private TextBox textDescription;
        private Label label5;
        private GroupBox groupLocation;
        private RentaZo.Controls.ResFx.ResourceLocationControl resourceLocationControl;
        private GroupBox groupBasic;
        private CheckBox chk_readonly;
        private Label label1;
        private TextBox textName;
        private Label labelPath;
        private TextBox textPath;
        private Button btnSelectPath;
        private CorpusIndexesControl corpusIndexesControl;
        private TabPage tpIndexingRemote;
        private RadioButton rbScheduleIndexUpdate;
        private RadioButton rbUpdateIndexWhenContentChanges;
        private System.Windows.Forms.Timer updateIndexInfosTimer;
        private ComboBox cbFrequency;
        private Label label6;
        private Label label2;
        private DateTimePicker dtpStartDate;
        private CheckBox chk_IndexUpdateForSmallEdits;
        private CheckBox chk_EnableProjectOnly;
        private GroupBox groupBox2;
        private CheckBox chk_EnablePublishedOnly;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private Panel panel1;
        private Label label10;
        private Label label9;
        private Button btnHelp;
        private Panel panel2;
        private Label label12;
        private Label label11;
        private CheckBox checkBox1;
        private Button button1;
        private ImageButton btnPlayPause;
        private ImageButton btnPlayPauseRemote;
        private TabPage tpDocumentCounts;
        private RichTextBox rtbDocumentCounts;

        /// <summary>
        /// Designer layout; it adds all four tab pages, which the constructor then prunes, and
        /// wires the OK, help, tab, name-box and form events, while the play/pause clicks and timer
        /// tick are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpProperties = new System.Windows.Forms.TabPage();
            this.groupMeta = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textProjectID = new System.Windows.Forms.TextBox();
            this.textClientID = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textDefaultSubject = new System.Windows.Forms.TextBox();
            this.textDefaultDomain = new System.Windows.Forms.TextBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupLocation = new System.Windows.Forms.GroupBox();
            this.resourceLocationControl = new RentaZo.Controls.ResFx.ResourceLocationControl();
            this.groupBasic = new System.Windows.Forms.GroupBox();
            this.chk_readonly = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.labelPath = new System.Windows.Forms.Label();
            this.textPath = new System.Windows.Forms.TextBox();
            this.btnSelectPath = new System.Windows.Forms.Button();
            this.tpIndexingLocal = new System.Windows.Forms.TabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPlayPause = new RentaZo.Controls.FancyControls.ImageButton();
            this.label9 = new System.Windows.Forms.Label();
            this.chk_EnableProjectOnly = new System.Windows.Forms.CheckBox();
            this.corpusIndexesControl = new RentaZo.ReferenceDocuments.GUI.CorpusIndexesControl();
            this.tpIndexingRemote = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnPlayPauseRemote = new RentaZo.Controls.FancyControls.ImageButton();
            this.chk_EnablePublishedOnly = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbUpdateIndexWhenContentChanges = new System.Windows.Forms.RadioButton();
            this.rbScheduleIndexUpdate = new System.Windows.Forms.RadioButton();
            this.chk_IndexUpdateForSmallEdits = new System.Windows.Forms.CheckBox();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.cbFrequency = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tpDocumentCounts = new System.Windows.Forms.TabPage();
            this.rtbDocumentCounts = new System.Windows.Forms.RichTextBox();
            this.updateIndexInfosTimer = new System.Windows.Forms.Timer(this.components);
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tpProperties.SuspendLayout();
            this.groupMeta.SuspendLayout();
            this.groupLocation.SuspendLayout();
            this.groupBasic.SuspendLayout();
            this.tpIndexingLocal.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpIndexingRemote.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tpDocumentCounts.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(328, 328);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(420, 328);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpProperties);
            this.tabControl.Controls.Add(this.tpIndexingLocal);
            this.tabControl.Controls.Add(this.tpIndexingRemote);
            this.tabControl.Controls.Add(this.tpDocumentCounts);
            this.tabControl.Location = new System.Drawing.Point(8, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(592, 317);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tpProperties
            // 
            this.tpProperties.BackColor = System.Drawing.SystemColors.Control;
            this.tpProperties.Controls.Add(this.groupMeta);
            this.tpProperties.Controls.Add(this.groupLocation);
            this.tpProperties.Controls.Add(this.groupBasic);
            this.tpProperties.Location = new System.Drawing.Point(4, 22);
            this.tpProperties.Name = "tpProperties";
            this.tpProperties.Padding = new System.Windows.Forms.Padding(3);
            this.tpProperties.Size = new System.Drawing.Size(584, 291);
            this.tpProperties.TabIndex = 0;
            this.tpProperties.Text = "Properties";
            // 
            // groupMeta
            // 
            this.groupMeta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupMeta.Controls.Add(this.label8);
            this.groupMeta.Controls.Add(this.textProjectID);
            this.groupMeta.Controls.Add(this.textClientID);
            this.groupMeta.Controls.Add(this.label7);
            this.groupMeta.Controls.Add(this.label3);
            this.groupMeta.Controls.Add(this.label4);
            this.groupMeta.Controls.Add(this.textDefaultSubject);
            this.groupMeta.Controls.Add(this.textDefaultDomain);
            this.groupMeta.Controls.Add(this.textDescription);
            this.groupMeta.Controls.Add(this.label5);
            this.groupMeta.Location = new System.Drawing.Point(6, 176);
            this.groupMeta.Name = "groupMeta";
            this.groupMeta.Size = new System.Drawing.Size(572, 106);
            this.groupMeta.TabIndex = 2;
            this.groupMeta.TabStop = false;
            this.groupMeta.Text = "Meta-information";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(124, 20);
            this.label8.TabIndex = 0;
            this.label8.Text = "P&roject";
            // 
            // textProjectID
            // 
            this.textProjectID.Location = new System.Drawing.Point(132, 20);
            this.textProjectID.Name = "textProjectID";
            this.textProjectID.Size = new System.Drawing.Size(148, 20);
            this.textProjectID.TabIndex = 1;
            // 
            // textClientID
            // 
            this.textClientID.Location = new System.Drawing.Point(416, 20);
            this.textClientID.Name = "textClientID";
            this.textClientID.Size = new System.Drawing.Size(148, 20);
            this.textClientID.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(296, 20);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(120, 20);
            this.label7.TabIndex = 2;
            this.label7.Text = "C&lient";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(124, 23);
            this.label3.TabIndex = 4;
            this.label3.Text = "&Domain";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(296, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "Su&bject";
            // 
            // textDefaultSubject
            // 
            this.textDefaultSubject.Location = new System.Drawing.Point(416, 48);
            this.textDefaultSubject.Name = "textDefaultSubject";
            this.textDefaultSubject.Size = new System.Drawing.Size(148, 20);
            this.textDefaultSubject.TabIndex = 7;
            // 
            // textDefaultDomain
            // 
            this.textDefaultDomain.Location = new System.Drawing.Point(132, 48);
            this.textDefaultDomain.Name = "textDefaultDomain";
            this.textDefaultDomain.Size = new System.Drawing.Size(148, 20);
            this.textDefaultDomain.TabIndex = 5;
            // 
            // textDescription
            // 
            this.textDescription.Location = new System.Drawing.Point(132, 76);
            this.textDescription.Name = "textDescription";
            this.textDescription.Size = new System.Drawing.Size(432, 20);
            this.textDescription.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(124, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Descr&iption";
            // 
            // groupLocation
            // 
            this.groupLocation.Controls.Add(this.resourceLocationControl);
            this.groupLocation.Location = new System.Drawing.Point(6, 8);
            this.groupLocation.Name = "groupLocation";
            this.groupLocation.Size = new System.Drawing.Size(572, 56);
            this.groupLocation.TabIndex = 0;
            this.groupLocation.TabStop = false;
            this.groupLocation.Text = "Location";
            // 
            // resourceLocationControl
            // 
            this.resourceLocationControl.Location = new System.Drawing.Point(8, 19);
            this.resourceLocationControl.Name = "resourceLocationControl";
            this.resourceLocationControl.Size = new System.Drawing.Size(560, 31);
            this.resourceLocationControl.TabIndex = 0;
            this.resourceLocationControl.UserCanChangeSelection = true;
            // 
            // groupBasic
            // 
            this.groupBasic.Controls.Add(this.chk_readonly);
            this.groupBasic.Controls.Add(this.label1);
            this.groupBasic.Controls.Add(this.textName);
            this.groupBasic.Controls.Add(this.labelPath);
            this.groupBasic.Controls.Add(this.textPath);
            this.groupBasic.Controls.Add(this.btnSelectPath);
            this.groupBasic.Location = new System.Drawing.Point(6, 72);
            this.groupBasic.Name = "groupBasic";
            this.groupBasic.Size = new System.Drawing.Size(572, 100);
            this.groupBasic.TabIndex = 1;
            this.groupBasic.TabStop = false;
            this.groupBasic.Text = "Corpus properties";
            // 
            // chk_readonly
            // 
            this.chk_readonly.Location = new System.Drawing.Point(132, 72);
            this.chk_readonly.Name = "chk_readonly";
            this.chk_readonly.Size = new System.Drawing.Size(352, 20);
            this.chk_readonly.TabIndex = 5;
            this.chk_readonly.Text = "Read-only";
            this.chk_readonly.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Name";
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(132, 20);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(432, 20);
            this.textName.TabIndex = 1;
            this.textName.Text = "My corpus";
            this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
            this.textName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textName_KeyDown);
            this.textName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textName_KeyPress);
            // 
            // labelPath
            // 
            this.labelPath.Location = new System.Drawing.Point(8, 50);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(124, 20);
            this.labelPath.TabIndex = 2;
            this.labelPath.Text = "&Path";
            // 
            // textPath
            // 
            this.textPath.Location = new System.Drawing.Point(132, 48);
            this.textPath.Name = "textPath";
            this.textPath.ReadOnly = true;
            this.textPath.Size = new System.Drawing.Size(404, 20);
            this.textPath.TabIndex = 3;
            this.textPath.TabStop = false;
            // 
            // btnSelectPath
            // 
            this.btnSelectPath.Location = new System.Drawing.Point(536, 48);
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.Size = new System.Drawing.Size(28, 20);
            this.btnSelectPath.TabIndex = 4;
            this.btnSelectPath.Text = "...";
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click_1);
            // 
            // tpIndexingLocal
            // 
            this.tpIndexingLocal.BackColor = System.Drawing.SystemColors.Control;
            this.tpIndexingLocal.Controls.Add(this.label10);
            this.tpIndexingLocal.Controls.Add(this.panel1);
            this.tpIndexingLocal.Controls.Add(this.corpusIndexesControl);
            this.tpIndexingLocal.Location = new System.Drawing.Point(4, 22);
            this.tpIndexingLocal.Name = "tpIndexingLocal";
            this.tpIndexingLocal.Padding = new System.Windows.Forms.Padding(3);
            this.tpIndexingLocal.Size = new System.Drawing.Size(584, 291);
            this.tpIndexingLocal.TabIndex = 1;
            this.tpIndexingLocal.Text = "Indexing";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(6, 76);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(564, 20);
            this.label10.TabIndex = 11;
            this.label10.Text = "Index overview:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.btnPlayPause);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.chk_EnableProjectOnly);
            this.panel1.Location = new System.Drawing.Point(6, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(572, 64);
            this.panel1.TabIndex = 10;
            // 
            // btnPlayPause
            // 
            this.btnPlayPause.BackColor = System.Drawing.Color.Transparent;
            this.btnPlayPause.DisabledTooltipText = "";
            this.btnPlayPause.ImageActiveBase = null;
            this.btnPlayPause.ImageActiveHover = null;
            this.btnPlayPause.ImageInactive = null;
            this.btnPlayPause.ImagePressed = null;
            this.btnPlayPause.Location = new System.Drawing.Point(4, 4);
            this.btnPlayPause.Name = "btnPlayPause";
            this.btnPlayPause.ShowDifferentDisabledTooltip = false;
            this.btnPlayPause.ShowLinkCursor = true;
            this.btnPlayPause.Size = new System.Drawing.Size(52, 52);
            this.btnPlayPause.SmoothEnabled = true;
            this.btnPlayPause.TabIndex = 5;
            this.btnPlayPause.TooltipText = "";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            this.label9.Location = new System.Drawing.Point(64, 24);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(500, 36);
            this.label9.TabIndex = 4;
            this.label9.Text = "Use the button on the left to suspend or enable the indexing of this corpus. If y" +
    "ou check the option above, rentaZo will only update the corpus\'s indexes if it is " +
    "open in a project.";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chk_EnableProjectOnly
            // 
            this.chk_EnableProjectOnly.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk_EnableProjectOnly.Location = new System.Drawing.Point(64, 4);
            this.chk_EnableProjectOnly.Name = "chk_EnableProjectOnly";
            this.chk_EnableProjectOnly.Size = new System.Drawing.Size(500, 20);
            this.chk_EnableProjectOnly.TabIndex = 3;
            this.chk_EnableProjectOnly.Text = "Only index when corpus is open in a project";
            this.chk_EnableProjectOnly.UseVisualStyleBackColor = true;
            this.chk_EnableProjectOnly.CheckedChanged += new System.EventHandler(this.chk_EnableProjectOnly_CheckedChanged);
            // 
            // corpusIndexesControl
            // 
            this.corpusIndexesControl.Location = new System.Drawing.Point(6, 96);
            this.corpusIndexesControl.Name = "corpusIndexesControl";
            this.corpusIndexesControl.Size = new System.Drawing.Size(572, 188);
            this.corpusIndexesControl.TabIndex = 2;
            // 
            // tpIndexingRemote
            // 
            this.tpIndexingRemote.BackColor = System.Drawing.SystemColors.Control;
            this.tpIndexingRemote.Controls.Add(this.panel2);
            this.tpIndexingRemote.Controls.Add(this.groupBox2);
            this.tpIndexingRemote.Location = new System.Drawing.Point(4, 22);
            this.tpIndexingRemote.Name = "tpIndexingRemote";
            this.tpIndexingRemote.Padding = new System.Windows.Forms.Padding(3);
            this.tpIndexingRemote.Size = new System.Drawing.Size(584, 291);
            this.tpIndexingRemote.TabIndex = 2;
            this.tpIndexingRemote.Text = "Indexing";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.btnPlayPauseRemote);
            this.panel2.Controls.Add(this.chk_EnablePublishedOnly);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Location = new System.Drawing.Point(6, 8);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(572, 64);
            this.panel2.TabIndex = 11;
            // 
            // btnPlayPauseRemote
            // 
            this.btnPlayPauseRemote.BackColor = System.Drawing.Color.Transparent;
            this.btnPlayPauseRemote.DisabledTooltipText = "";
            this.btnPlayPauseRemote.ImageActiveBase = null;
            this.btnPlayPauseRemote.ImageActiveHover = null;
            this.btnPlayPauseRemote.ImageInactive = null;
            this.btnPlayPauseRemote.ImagePressed = null;
            this.btnPlayPauseRemote.Location = new System.Drawing.Point(4, 4);
            this.btnPlayPauseRemote.Name = "btnPlayPauseRemote";
            this.btnPlayPauseRemote.ShowDifferentDisabledTooltip = false;
            this.btnPlayPauseRemote.ShowLinkCursor = true;
            this.btnPlayPauseRemote.Size = new System.Drawing.Size(52, 52);
            this.btnPlayPauseRemote.SmoothEnabled = true;
            this.btnPlayPauseRemote.TabIndex = 5;
            this.btnPlayPauseRemote.TooltipText = "";
            // 
            // chk_EnablePublishedOnly
            // 
            this.chk_EnablePublishedOnly.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk_EnablePublishedOnly.Location = new System.Drawing.Point(64, 4);
            this.chk_EnablePublishedOnly.Name = "chk_EnablePublishedOnly";
            this.chk_EnablePublishedOnly.Size = new System.Drawing.Size(504, 20);
            this.chk_EnablePublishedOnly.TabIndex = 3;
            this.chk_EnablePublishedOnly.Text = "Only index when corpus is published";
            this.chk_EnablePublishedOnly.UseVisualStyleBackColor = true;
            this.chk_EnablePublishedOnly.CheckedChanged += new System.EventHandler(this.chk_EnablePublishedOnly_CheckedChanged);
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
            this.label12.Location = new System.Drawing.Point(64, 24);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(500, 36);
            this.label12.TabIndex = 4;
            this.label12.Text = "Use the button on the left to suspend or enable the indexing of this corpus. If y" +
    "ou check the option above, rentaZo will only update the corpus\'s indexes if it is " +
    "published.";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.rbUpdateIndexWhenContentChanges);
            this.groupBox2.Controls.Add(this.rbScheduleIndexUpdate);
            this.groupBox2.Controls.Add(this.chk_IndexUpdateForSmallEdits);
            this.groupBox2.Controls.Add(this.dtpStartDate);
            this.groupBox2.Controls.Add(this.cbFrequency);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Location = new System.Drawing.Point(6, 80);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(572, 148);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Options";
            // 
            // rbUpdateIndexWhenContentChanges
            // 
            this.rbUpdateIndexWhenContentChanges.Checked = true;
            this.rbUpdateIndexWhenContentChanges.Location = new System.Drawing.Point(8, 20);
            this.rbUpdateIndexWhenContentChanges.Name = "rbUpdateIndexWhenContentChanges";
            this.rbUpdateIndexWhenContentChanges.Size = new System.Drawing.Size(556, 20);
            this.rbUpdateIndexWhenContentChanges.TabIndex = 1;
            this.rbUpdateIndexWhenContentChanges.TabStop = true;
            this.rbUpdateIndexWhenContentChanges.Text = "Update index when content changes";
            this.rbUpdateIndexWhenContentChanges.UseVisualStyleBackColor = true;
            // 
            // rbScheduleIndexUpdate
            // 
            this.rbScheduleIndexUpdate.Location = new System.Drawing.Point(8, 44);
            this.rbScheduleIndexUpdate.Name = "rbScheduleIndexUpdate";
            this.rbScheduleIndexUpdate.Size = new System.Drawing.Size(556, 20);
            this.rbScheduleIndexUpdate.TabIndex = 2;
            this.rbScheduleIndexUpdate.Text = "Schedule index update";
            this.rbScheduleIndexUpdate.UseVisualStyleBackColor = true;
            this.rbScheduleIndexUpdate.CheckedChanged += new System.EventHandler(this.rbScheduleIndexUpdate_CheckedChanged);
            // 
            // chk_IndexUpdateForSmallEdits
            // 
            this.chk_IndexUpdateForSmallEdits.Checked = true;
            this.chk_IndexUpdateForSmallEdits.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_IndexUpdateForSmallEdits.Location = new System.Drawing.Point(8, 120);
            this.chk_IndexUpdateForSmallEdits.Name = "chk_IndexUpdateForSmallEdits";
            this.chk_IndexUpdateForSmallEdits.Size = new System.Drawing.Size(560, 20);
            this.chk_IndexUpdateForSmallEdits.TabIndex = 7;
            this.chk_IndexUpdateForSmallEdits.Text = "Enable express index update for small edits";
            this.chk_IndexUpdateForSmallEdits.UseVisualStyleBackColor = true;
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.CustomFormat = "yyyy.MM.dd HH:mm";
            this.dtpStartDate.Enabled = false;
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartDate.Location = new System.Drawing.Point(256, 68);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.ShowUpDown = true;
            this.dtpStartDate.Size = new System.Drawing.Size(164, 20);
            this.dtpStartDate.TabIndex = 3;
            // 
            // cbFrequency
            // 
            this.cbFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrequency.Enabled = false;
            this.cbFrequency.FormattingEnabled = true;
            this.cbFrequency.Location = new System.Drawing.Point(256, 92);
            this.cbFrequency.Name = "cbFrequency";
            this.cbFrequency.Size = new System.Drawing.Size(164, 21);
            this.cbFrequency.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(232, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Next index update starts at";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(24, 92);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(232, 20);
            this.label6.TabIndex = 5;
            this.label6.Text = "Frequency of updates";
            // 
            // tpDocumentCounts
            // 
            this.tpDocumentCounts.Controls.Add(this.rtbDocumentCounts);
            this.tpDocumentCounts.Location = new System.Drawing.Point(4, 22);
            this.tpDocumentCounts.Name = "tpDocumentCounts";
            this.tpDocumentCounts.Padding = new System.Windows.Forms.Padding(3);
            this.tpDocumentCounts.Size = new System.Drawing.Size(584, 291);
            this.tpDocumentCounts.TabIndex = 3;
            this.tpDocumentCounts.Text = "Document counts";
            this.tpDocumentCounts.UseVisualStyleBackColor = true;
            // 
            // rtbDocumentCounts
            // 
            this.rtbDocumentCounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbDocumentCounts.Location = new System.Drawing.Point(3, 3);
            this.rtbDocumentCounts.Name = "rtbDocumentCounts";
            this.rtbDocumentCounts.ReadOnly = true;
            this.rtbDocumentCounts.Size = new System.Drawing.Size(578, 285);
            this.rtbDocumentCounts.TabIndex = 0;
            this.rtbDocumentCounts.Text = "";
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(6, 42);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(231, 17);
            this.checkBox3.TabIndex = 3;
            this.checkBox3.Text = "Only index when corpus is open in a project";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Checked = true;
            this.checkBox4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox4.Location = new System.Drawing.Point(6, 19);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(136, 17);
            this.checkBox4.TabIndex = 2;
            this.checkBox4.Text = "Enable/Pause indexing";
            this.checkBox4.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(512, 328);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(64, 24);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(500, 36);
            this.label11.TabIndex = 4;
            this.label11.Text = "Use the button on the left to suspend or enable the indexing of this corpus. If y" +
    "ou check the option above, rentaZo will only work on updating the corpus\'s indexes" +
    " if it is open in a project.";
            // 
            // checkBox1
            // 
            this.checkBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox1.Location = new System.Drawing.Point(64, 4);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(500, 20);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.Text = "Only index when corpus is open in a project";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.Location = new System.Drawing.Point(4, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(52, 52);
            this.button1.TabIndex = 0;
            this.button1.UseVisualStyleBackColor = false;
            // 
            // CreateNewCorpusForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(608, 359);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateNewCorpusForm";
            this.ShowInTaskbar = false;
            this.Text = "New corpus";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateNewCorpusForm_FormClosing);
            this.Load += new System.EventHandler(this.CreateNewCorpusForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CreateNewCorpusForm_KeyDown);
            this.tabControl.ResumeLayout(false);
            this.tpProperties.ResumeLayout(false);
            this.groupMeta.ResumeLayout(false);
            this.groupMeta.PerformLayout();
            this.groupLocation.ResumeLayout(false);
            this.groupBasic.ResumeLayout(false);
            this.groupBasic.PerformLayout();
            this.tpIndexingLocal.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpIndexingRemote.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tpDocumentCounts.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Utility code
        /// <summary>
        /// Each keystroke in the name recomposes the local path and re-runs validation, so OK
        /// follows the name as it is typed.
        /// </summary>
        private void textName_TextChanged(object sender, EventArgs e)
        {
            updateView();
            ValidateEnteredData();
        }

        /// <summary>
        /// Result of the key-down filter, handed on to the KeyPress that follows for the same key.
        /// </summary>
        private bool allowKey = false;
        private void textName_KeyDown(object sender, KeyEventArgs e)
        {
            // FilenameFilter decides from the key-down whether the following character may go into
            // the name.
            this.allowKey = FilenameFilter.OnKeyDown(e);
        }

        private void textName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The decision from KeyDown is passed in, since KeyPress fires after KeyDown for the
            // same key.
            this.allowKey = FilenameFilter.OnKeyPress(this.allowKey, e);
        }

        private void btnPlayPause_Click(object sender, EventArgs e)
        {
            // Both buttons flip the single shared flag, and setEnableIndexing updates both buttons
            // at once.
            this.setEnableIndexing(!enableIndexing);
        }

        private void btnPlayPauseRemote_Click(object sender, EventArgs e)
        {
            this.setEnableIndexing(!enableIndexing);
        }

        /// <summary>
        /// Mirrors the local checkbox into the remote one, the counterpart of
        /// chk_EnablePublishedOnly_CheckedChanged.
        /// </summary>
        private void chk_EnableProjectOnly_CheckedChanged(object sender, EventArgs e)
        {
            chk_EnablePublishedOnly.Checked = chk_EnableProjectOnly.Checked;
        }

        /// <summary>
        /// The form sees F1 before the focused control because the designer sets KeyPreview.
        /// </summary>
        private void CreateNewCorpusForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                this.btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Opens the properties help topic when modifying an existing corpus and the new-corpus
        /// topic otherwise.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (isModifyOnly)
            {
                HelpHelper.ShowHelp("Corpus-properties.html");
            }
            else
            {
                HelpHelper.ShowHelp("New-corpus.html");
            }
        }
        #endregion

        /// <summary>
        /// Handler wired to the "..." button: after the pick it recomposes the path, re-validates,
        /// and warns at once if the target folder is unusable.
        /// </summary>
        private void btnSelectPath_Click_1(object sender, EventArgs e)
        {
            selectPathDialog.ShowDialog(this);
            updateView();
            ValidateEnteredData();
            CheckDirectory(true);
        }

        /// <summary>
        /// The document counts are loaded only when their tab is first opened, since listing
        /// documents needs a corpus lookup.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControl.SelectedTab == this.tpDocumentCounts)
            {
                this.updateCorpusDocumentCounts();
            }
        }

        /// <summary>
        /// Runs HandleCommit, then HandleUpdate; either one returning false stops here and the
        /// dialog stays open, otherwise setting DialogResult closes the modal dialog with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.HandleCommit != null)
            {
                if (!this.HandleCommit(this))
                {
                    return;
                }
            }

            if (this.HandleUpdate != null)
            {
                if (!this.HandleUpdate(this))
                    return;
            }

            this.DialogResult = DialogResult.OK;
        }
    }
}
