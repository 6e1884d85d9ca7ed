/*
 * Edits an LQA model as a grid of category and subcategory rows, in one of four modes chosen by
 * the penalty-points and severity-levels check boxes. SetModel builds an LQADisplayInfo from the
 * container's BackgroundModel, fills the binding list that matches the mode and binds it to
 * dgvCategories. Later check-box changes convert the rows from the old mode's list into the new
 * one's. Row validation builds a fresh LQAModel from the live list, colors bad rows, raises
 * consistencyProblem and replaces both displayInfo and the container's BackgroundModel. The
 * severity list box edits displayInfo.SeverityLevelNames, and its buttons keep the grid columns
 * and per-row severity data in step. SetModel must run first, since nearly every handler reads
 * containerControl and displayInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using Bridarix.Utils;
using Bridarix.Utils.Data;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.GUI;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Common.Data; // SortableBindingList (105), as LQAModelEditorControl.Current.cs
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;

namespace RentaZo.TranslationEnvironment.LQA.Legacy
{
	[RentaZoLocalized]
    public partial class LQAModelEditorControl : UserControl
	{
        /// <summary>
        /// Current editing mode, assigned only in determineLQAMode; it decides which of the four
        /// row lists is live and how the grid is built.
        /// </summary>
        LQAMode mode;
        /// <summary>
        /// Set in dgvCategories_RowEnter to the grid row being entered.
        /// </summary>
        DataGridViewRow actualRow;
        /// <summary>
        /// Owner control whose BackgroundModel this control reads and repeatedly replaces with
        /// rebuilt models; set by SetModel, and dereferenced by most methods.
        /// </summary>
        LQAResourceEditorControl containerControl;
        /// <summary>
        /// Working view of the model that the UI edits. SetModel creates it, each validateContent
        /// pass recreates it from the newly built model, and the syncDisplayInfo helpers can
        /// replace it as well.
        /// </summary>
        LQADisplayInfo displayInfo;
        /// <summary>
        /// Raised with one flag: false means the edits are currently inconsistent. In validation
        /// the flag is this control's result combined with the two externally supplied validity
        /// flags.
        /// </summary>
        event SimpleDelegateBoolParam consistencyProblem;
        /// <summary>
        /// Raised after the remove link has deleted the selected rows, so listeners can react to
        /// the changed set of entries.
        /// </summary>
        event SimpleDelegate modelEntryDeleted;
        /// <summary>
        /// True only while SetModel runs, so the check-box CheckedChanged handlers do not rebuild
        /// the grid before the row lists are filled.
        /// </summary>
        bool initMode;
        /// <summary>
        /// Validity reported for the pass/fail control from outside through
        /// AreEntriesValidOnPFCtrl; it starts true and is combined into the flag passed to
        /// consistencyProblem.
        /// </summary>
        bool areEntriesValidOnPFCtrl = true;
        /// <summary>
        /// Validity reported for the mapping control from outside through
        /// AreEntriesValidOnMappingCtrl; it starts true and is combined like the flag above.
        /// </summary>
        bool areEntriesValidOnMappingCtrl = true;
        /// <summary>
        /// Result of the most recent validateContent pass for this control's rows, exposed through
        /// AllEntriesAreValidOnCtrl.
        /// </summary>
        bool allValuesAreValidOnThisCtrl = true;
        /// <summary>
        /// Model built by the latest validateContent pass; at its end it becomes both the source of
        /// displayInfo and the container's BackgroundModel.
        /// </summary>
        LQAModel newModel;
        /// <summary>
        /// Rows for the mode without penalty points and without severity levels. Each of the four
        /// lists lives for the whole control, and the createInitialData methods fill a list only
        /// while it is empty.
        /// </summary>
        SortableBindingList<LQAModelCategorysubCategoryDisplayInfo> catSubcatNoPPNoSLData =
            new SortableBindingList<LQAModelCategorysubCategoryDisplayInfo>();
        /// <summary>
        /// Rows for the penalty-points-only mode; each row carries one penalty value, read back as
        /// a string and parsed where needed.
        /// </summary>
        SortableBindingList<LQAModelCategorysubCategoryPenaltyPointsDisplayInfo> catSubcatPPOnlyData =
            new SortableBindingList<LQAModelCategorysubCategoryPenaltyPointsDisplayInfo>();
        /// <summary>
        /// Rows for the severity-levels-only mode; each row holds one bool per severity name, in
        /// the order of displayInfo.SeverityLevelNames.
        /// </summary>
        SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo> catSubcatSLOnlyData =
            new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>();
        /// <summary>
        /// Rows for the mode with both penalty points and severity levels; each row holds one
        /// SeverityWithPenalty per severity, where a penalty of -1 marks an unused severity.
        /// </summary>
        SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo> catSubcSLPPData =
            new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>();
        /// <summary>
        /// Shared data source for every penalty-point combo-box column. SetModel fills it, and the
        /// validation and conversion code add new values and re-sort it, so a value typed in one
        /// column becomes a choice in all columns.
        /// </summary>
        List<PenPointSevLevelDisplayInfo> bindingSourceForSevPens = new List<PenPointSevLevelDisplayInfo>();
        /// <summary>
        /// Localized tooltip text for a row that cannot be accepted; looked up once when the
        /// control is created.
        /// </summary>
        string generalErrorDescriptor = RentaZoResourceManager.Instance.GetString("LQAModelEditor.GeneralError");
        /// <summary>
        /// Localized tooltip text for a category that appears both with and without a subcategory.
        /// </summary>
        string inconsistentUseOfSubcategoriesErrorDescriptor =
            RentaZoResourceManager.Instance.GetString("LQAModelEditor.InconsistencyError");
        /// <summary>
        /// Snapshot of the severity names taken when a mode without severity levels is entered, and
        /// restored when severity levels are switched on again, so unchecking and rechecking keeps
        /// the names.
        /// </summary>
        List<string> previousSeverityLevels = new List<string>();

        /// <summary>
        /// Gets the actual mode in which the control operates.
        /// </summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LQAMode ActualMode
        {
            get { return mode; }
        }

        /// <summary>
        /// Gets the LQA model entries edited by the user.
        /// </summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LQAModel ModifiedModel
        {
            get
            {
                // The result is a new model with a new Guid that takes its flags and severity
                // names from displayInfo, its name from the background model, and one entry for
                // each stored severity/penalty pair.
                LQAModel model = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                    displayInfo.SeverityLevelsUsed,
                    displayInfo.UsePenaltyPoints, displayInfo.SeverityLevelNames, 
                    displayInfo.RequiresReviewerCommenting);
                // Categories with subcategories contribute one key per subcategory; a category
                // without any uses the key made of the category name and the separator character
                // alone.
                foreach (string cat in displayInfo.CategorySubcategories.Keys)
                {
                    if (displayInfo.CategorySubcategories[cat].Count > 0)
                    {
                        foreach (string subcat in displayInfo.CategorySubcategories[cat])
                        {
                            // A subcategory without stored information adds no entry, so the
                            // category/subcategory pair is missing from the result.
                            if (displayInfo.CatSubcatInformation.ContainsKey(cat + "￼" + subcat))
                            {
                                foreach (SeverityWithPenalty sevPen in
                                                displayInfo.CatSubcatInformation[cat + "￼" + subcat].
                                                SeveritiesAndPenalties)
                                {
                                    // Each SeverityWithPenalty becomes its own entry; for example
                                    // a pair with severities 0 and 2 yields two entries sharing
                                    // the same comment.
                                    model.AddModelEnrty(cat, subcat,
                                        displayInfo.CatSubcatInformation[cat + "￼" + subcat].ErrorCategoryComment,
                                                        sevPen.SeverityIdx, sevPen.PenaltyPoint);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The empty subcategory is passed as "" so the entry key matches the one
                        // used when the model is read back.
                        if (displayInfo.CatSubcatInformation.ContainsKey(cat + "￼"))
                        {
                            foreach (SeverityWithPenalty sevPen in
                                displayInfo.CatSubcatInformation[cat + "￼"].
                                    SeveritiesAndPenalties)
                            {
                                model.AddModelEnrty(cat, "",
                                            displayInfo.CatSubcatInformation[cat + "￼"].ErrorCategoryComment,
                                            sevPen.SeverityIdx, sevPen.PenaltyPoint);
                            }

                        }
                    }
                }
                // Mapping and pass/fail criterion are carried over from the current background
                // model because displayInfo does not hold them.
                model.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
                model.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
                return model;
            }
        }

        /// <summary>
        /// Setting this property changes the check box, which raises CheckedChanged and, outside
        /// SetModel, rebuilds the grid for the new mode.
        /// </summary>
        public bool UsePenaltyPoints
        {
            get { return cBoxUsePenaltyPoints.Checked; }
            set { cBoxUsePenaltyPoints.Checked = value; }
        }

        /// <summary>
        /// Same as UsePenaltyPoints but for severity levels; a setter call goes through
        /// cBoxUSeSeverityLevels_CheckedChanged.
        /// </summary>
        public bool UseSeverityLevels
        {
            get { return cBoxUSeSeverityLevels.Checked; }
            set { this.cBoxUSeSeverityLevels.Checked = value; }
        }

        /// <summary>
        /// Public wrapper around the private consistencyProblem event, under the name this property
        /// declares.
        /// </summary>
        public event SimpleDelegateBoolParam ConsistencyPorblem
        {
            add { consistencyProblem += value; }
            remove { consistencyProblem -= value; }
        }

        /// <summary>
        /// Public wrapper around the private modelEntryDeleted event.
        /// </summary>
        public event SimpleDelegate ModelEntryDeleted
        {
            add { modelEntryDeleted += value; }
            remove { modelEntryDeleted -= value; }
        }

        /// <summary>
        /// Write-only input from the pass/fail control; the value is only read during the next
        /// validation pass or cell check.
        /// </summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AreEntriesValidOnPFCtrl
        {
            set { areEntriesValidOnPFCtrl = value; }
        }

         /// <summary>
         /// Write-only input from the mapping control, used the same way as
         /// AreEntriesValidOnPFCtrl.
         /// </summary>
         [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
       public bool AreEntriesValidOnMappingCtrl
        {
            set { areEntriesValidOnMappingCtrl = value; }
        }

        /// <summary>
        /// Reports only this control's own validation result, without the two external flags.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllEntriesAreValidOnCtrl
        {
            get { return allValuesAreValidOnThisCtrl; }
        }
        
	    /// <summary>
	    /// Localization runs after InitializeComponent because it sets texts on the controls the
	    /// designer code creates.
	    /// </summary>
	    public LQAModelEditorControl()
	    {
		    InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);
	    }
        
        /// <summary>
        /// Sets the initial data of the control and refreshes the UI;
        /// </summary>
        /// <param name="container">The container whose model the control operates on</param>
        public void SetModel(LQAResourceEditorControl container) 
        {
            lstBoxSeverities.Enabled = true;//else the control is not properly initialized
            // With initMode set, the Checked assignments below do not call setEnabledControls
            // before the row lists exist.
            this.initMode = true;
            containerControl = container;
            // A fresh display copy of the container's model, so edits are made on displayInfo and
            // written back through rebuilt models.
            displayInfo = new LQADisplayInfo(containerControl.BackgroundModel);
            // Even during init, the penalty handler still copies its flag into displayInfo and,
            // when unchecked, changes the pass/fail criterion type; the commenting handler has no
            // init guard and rebuilds the background model.
            cBoxUsePenaltyPoints.Checked = displayInfo.UsePenaltyPoints;
            cBoxUSeSeverityLevels.Checked = displayInfo.SeverityLevelsUsed;
            cBoxRequireCommentingOnErrors.Checked = displayInfo.RequiresReviewerCommenting;
            // The list box shows the same list object that the add, remove, move and rename
            // handlers change.
            this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
            // Sets mode from the check boxes and rewrites the background model with the current
            // flags and severity names.
            determineLQAMode();
            // Fills only the row list of the current mode, and only if it is still empty.
            createInitialData();
            // The mode is unchanged at this point, so no conversion runs; this enables the
            // severity controls and binds the grid to the mode's list.
            setEnabledControls();
            initMode = false;
            // The penalty choices are rebuilt from scratch on each SetModel call.
            bindingSourceForSevPens.Clear();
            // The choices start as 0, 1, 5 and 10 and are extended with every penalty used by a
            // real severity in the model; for example a model using 3 and 5 gives 0, 1, 5, 10, 3,
            // 5, which Distinct turns into 0, 1, 5, 10, 3.
            List<int> allPoints = new List<int>();
            allPoints.Add(0);
            allPoints.Add(1);
            allPoints.Add(5);
            allPoints.Add(10);
            createPenPointsFromModel(allPoints);
            // One extra entry is built with false and -1 ahead of the numeric ones; the Sort below
            // orders all entries by the element type's own comparison.
            bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(false, -1));
            // Distinct drops duplicates such as a model penalty equal to one of the preset values.
            foreach (int p in allPoints.Distinct().ToList())
            {
                bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(true, p));
            }
            // The combo columns created earlier hold this same list instance, so filling and
            // sorting it here reaches them.
            bindingSourceForSevPens.Sort();
        }

        /// <summary>
        /// Collects the penalty points used by the severity levels of the background model.
        /// </summary>
        private void createPenPointsFromModel(List<int> allPoints)
        {
            // One StringBuilder is reused per category: it holds the category name plus the
            // separator, and each subcategory is appended and then cut off again.
            StringBuilder sb;
            foreach (string actualCat in containerControl.BackgroundModel.CategoryNames)
            {
                sb = new StringBuilder();
                sb.Append(actualCat + "￼");
                // A category without subcategories is looked up under the bare key of its name and
                // the separator.
                if (containerControl.BackgroundModel.CategorySubcategories[actualCat].Count == 0)
                {
                    //subcategory is empty:
                    fillAllPointsList(allPoints, sb.ToString());
                }
                else
                {
                    //subcategory is not empty:
                    foreach (string actualSubcat in containerControl.BackgroundModel.CategorySubcategories[actualCat])
                    {
                        // For example category "A" with subcategories "x" and "yy" produces the
                        // keys A+separator+x and then A+separator+yy.
                        sb.Append(actualSubcat);
                        fillAllPointsList(allPoints, sb.ToString());
                        // Removing exactly the appended subcategory length restores the prefix for
                        // the next subcategory.
                        sb.Remove(sb.Length - actualSubcat.Length, actualSubcat.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the penalty of every pair under key s whose severity index is not -1; the key must
        /// exist in CatSubcatInformation, since it is indexed directly.
        /// </summary>
        private void fillAllPointsList(List<int> allPoints, string s)
        {
            foreach (RentaZo.CoreStructures.SeverityWithPenalty sevPen in
                        containerControl.BackgroundModel.CatSubcatInformation[s].SeveritiesAndPenalties)
            {
                if (sevPen.SeverityIdx != -1)//otherwise the penalty points value is the default value.
                {
                    allPoints.Add(sevPen.PenaltyPoint);
                }
            }
        }

        /// <summary>
        /// Copies the names one by one, so later edits to the live list do not change the snapshot.
        /// </summary>
        private void savePreviousSevLevels()
        {
            this.previousSeverityLevels.Clear();
            foreach (string sev in this.displayInfo.SeverityLevelNames)
            {
                this.previousSeverityLevels.Add(sev);
            }
        }

        /// <summary>
        /// Assigns a new list built from the snapshot, so the snapshot stays unchanged; with no
        /// snapshot taken yet this leaves an empty name list.
        /// </summary>
        private void restorePreviousSevLeves()
        {
            List<string> helper = new List<string>(previousSeverityLevels);
            displayInfo.SeverityLevelNames = helper;
        }

        /// <summary>
        /// Central re-render after a check-box change: the mode is recomputed, rows are converted
        /// when it changed, the severity controls follow the check box and the grid is rebound.
        /// </summary>
        private void setEnabledControls()
        {
            // The old mode must be captured before determineLQAMode overwrites it, because the
            // conversion needs both.
            LQAMode previousMode = mode;
            // Columns are cleared so auto-generation, or createDGVForSevLevPenpoints, builds the
            // columns for the new row type.
            this.dgvCategories.Columns.Clear();
            determineLQAMode();
            // Conversion runs only on a real change; since one check box changes at a time, the
            // pair differs in one flag.
            if (mode != previousMode)
                convertAccordingToTheNewMode(previousMode,mode);
            // The severity name controls are enabled exactly when severity levels are in use.
            if (this.cBoxUSeSeverityLevels.Checked)
            {
                setSeverityLevelControlsAcces(true);
            }
            else
            {
                setSeverityLevelControlsAcces(false);
            }
            // Each mode gets a new BindingSource with AllowNew so the grid keeps showing the
            // new-row line bound to the mode's list.
            if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                dgvCategories.AutoGenerateColumns = true;
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcatNoPPNoSLData;
                this.dgvCategories.DataSource = source;
                }
            else if (mode == LQAMode.OnlyPenaltyPoints)
            {
                dgvCategories.AutoGenerateColumns = true;
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcatPPOnlyData;
                this.dgvCategories.DataSource = source;
            }
            else if (mode == LQAMode.OnlySeverityLevels)
            {
                // The severity-only binding is skipped while displayInfo is still missing.
                if (this.displayInfo != null)
                {
                    dgvCategories.AutoGenerateColumns = true;
                    BindingSource source = new BindingSource();
                    source.AllowNew = true;
                    source.DataSource = this.catSubcatSLOnlyData;
                    this.dgvCategories.DataSource = source;
                }
            }
            else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                // The combined mode builds its columns by hand, so auto-generation is switched off
                // before binding.
                dgvCategories.AutoGenerateColumns = false ;
                createDGVForSevLevPenpoints(this.displayInfo.SeverityLevelNames);
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcSLPPData;
                this.dgvCategories.DataSource = source;
            }
        }

        /// <summary>
        /// Adds each name through updateSeverityNameList, which skips names already present and
        /// shows the duplicate warning for each of them.
        /// </summary>
        private void addPreviousSeverities(List<string> previousSevLevels)
        {
            foreach (string sev in previousSevLevels)
            {
                this.updateSeverityNameList(sev);
            }
        }

        /// <summary>
        /// Moves every row of the previous mode's list into a cleared list of the new mode, keeping
        /// category, subcategory and comment and converting the mode-specific data; a pair of modes
        /// without a branch falls through to the exception at the end.
        /// </summary>
        private void convertAccordingToTheNewMode(LQAMode previousMode, LQAMode currentMode)
        {
            List<bool> usedSev;
            DataGridViewColumn oneCol;
            if (previousMode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                // Switching penalty points on gives every row a penalty of 0.
                if (currentMode == LQAMode.OnlyPenaltyPoints)//add penalty point, pen point enabled
                {
                    //convert the catSubcatNoPPNoSLData into catSubcatPPOnlyData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = true;
                    this.catSubcatPPOnlyData.Clear();
                    foreach (LQAModelCategorysubCategoryDisplayInfo row in this.catSubcatNoPPNoSLData)
                    {
                        this.catSubcatPPOnlyData.Add(new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(
                            row.Category, row.Subcategory, 0, row.Comment));
                    }
                    return;
                }
                else if (currentMode == LQAMode.OnlySeverityLevels)
                {
                    //convert the catSubcatNoPPNoSLData into catSubcatSLOnlyData
                    dgvCategories.AutoGenerateColumns = true;
                    this.catSubcatSLOnlyData.Clear();
                    restorePreviousSevLeves();
                    
                    foreach (LQAModelCategorysubCategoryDisplayInfo row in this.catSubcatNoPPNoSLData)
                    {
                        usedSev = new List<bool>();
                        foreach (string s in displayInfo.SeverityLevelNames)
                            usedSev.Add(true);
                       this.catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(                            
                    row.Category, row.Subcategory, usedSev, row.Comment));
                    }
                    return;
                }
            }
            else if (previousMode == LQAMode.OnlyPenaltyPoints)
            {
                // Switching penalty points off drops each row's penalty value.
                if (currentMode == LQAMode.NoPenaltyPointsNoSeverityLevels)//disable pen pont, disable sev lev
                {
                    //convert the catSubcatPPOnlyData into catSubcatNoPPNoSLData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = true;
                    this.catSubcatNoPPNoSLData.Clear();
                    foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo row in this.catSubcatPPOnlyData)
                    {
                        this.catSubcatNoPPNoSLData.Add(new LQAModelCategorysubCategoryDisplayInfo(
                            row.Category, row.Subcategory, row.Comment));
                    }
                    return;
                }
                else if (currentMode == LQAMode.PenaltyPointsAndSeverityLevels)//the sev levels are visisble
                    //enable sevlev
                {
                    //convert the catSubcatPPOnlyData into the catSubcSLPPData
                    dgvCategories.AutoGenerateColumns = false;
                    catSubcSLPPData.Clear();                    
                    // The saved names are restored before the columns are built, because the
                    // column count follows the name count.
                    restorePreviousSevLeves();

                    //force to generate the columns
                    createDGVForSevLevPenpoints(this.displayInfo.SeverityLevelNames);

                    //fill in the pen points for the rows
                    for (int i = 0; i < this.catSubcatPPOnlyData.Count; i++)
                    {
                        List<SeverityWithPenalty> current = new List<SeverityWithPenalty>();
                        for (int j = 0; j < this.displayInfo.SeverityLevelNames.Count; j++)
                        {
                            int penPoint = 1;
                            bool isOk = int.TryParse(this.catSubcatPPOnlyData[i].PenaltyPoints, out penPoint);
                            if (isOk)
                            {
                                // The row's value is added to the shared choices when missing, so
                                // each combo cell can show it.
                                if (this.bindingSourceForSevPens.Find(
                                                                        delegate(PenPointSevLevelDisplayInfo u)
                                                                        { return u.Point == penPoint.ToString(); }) == null)
                                {
                                    bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(true, penPoint));
                                }
                                bindingSourceForSevPens.Sort();
                                // Columns 0 and 1 are category and subcategory, so severity j is
                                // shown in column 2 + j.
                                oneCol = this.dgvCategories.Columns[2 + j];
                                if (oneCol is DataGridViewComboBoxColumn)
                                {
                                    (oneCol as DataGridViewComboBoxColumn).DataSource = bindingSourceForSevPens;
                                    //force select, else null values are bound to the sev pens
                                }
                            }
                            if (isOk)
                            {
                                SeverityWithPenalty seave = null;
                                seave = new SeverityWithPenalty(j, penPoint);
                                current.Add(seave);
                            }
                            else
                            {
                                current.Add(new SeverityWithPenalty(j, -1));
                            }
                        }
                        this.catSubcSLPPData.Add(
                               new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                                        this.catSubcatPPOnlyData[i].Category, this.catSubcatPPOnlyData[i].Subcategory, current,
                                            this.displayInfo.SeverityLevelNames, this.catSubcatPPOnlyData[i].Comment));
                    }
                    return;
                }
            }
            else if (previousMode == LQAMode.OnlySeverityLevels)
            {
                // Switching severity levels off saves the names before the per-row flags are
                // dropped, for a later restore.
                if (currentMode == LQAMode.NoPenaltyPointsNoSeverityLevels)//disable pen points, disable sev levels
                {
                    //convert the catSubcatSLOnlyData into catSubcatNoPPNoSLData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = true;
                    catSubcatNoPPNoSLData.Clear();
                    savePreviousSevLevels();
                    foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo row in this.catSubcatSLOnlyData)
                    {
                        this.catSubcatNoPPNoSLData.Add(
                            new LQAModelCategorysubCategoryDisplayInfo(row.Category, row.Subcategory, row.Comment));
                    }
                    return;
                }
                else if (currentMode == LQAMode.PenaltyPointsAndSeverityLevels)//the sev levels are visisble
                    //enable pen points
                {
                    //convert the catSubcatSLOnlyData into the catSubcSLPPData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = false;
                    this.catSubcSLPPData.Clear();
                    createDGVForSevLevPenpoints(this.displayInfo.SeverityLevelNames);

                    //fill in the pen points for the rows
                    for (int i = 0; i < this.catSubcatSLOnlyData.Count; i++)
                    {
                        List<SeverityWithPenalty> current = new List<SeverityWithPenalty>();
                        for (int j = 0; j < this.displayInfo.SeverityLevelNames.Count; j++)
                        {
                            if (this.catSubcatSLOnlyData[i].UsedSeverityLevels[j])
                            {
                                if (this.bindingSourceForSevPens.Find(
                                                                        delegate(PenPointSevLevelDisplayInfo u)
                                                                        { return u.Point == "0"; }) == null)
                                {
                                    bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(true, 1));
                                    bindingSourceForSevPens.Sort();
                                }
                                oneCol = this.dgvCategories.Columns[2 + j];
                                if (oneCol is DataGridViewComboBoxColumn)
                                {
                                    (oneCol as DataGridViewComboBoxColumn).DataSource = bindingSourceForSevPens;
                                    //force select, else null values are bound to the sev pens
                                }
                                SeverityWithPenalty seave = null;
                                seave = new SeverityWithPenalty(j, 0);
                                current.Add(seave);
                            }
                            else
                            {
                                current.Add(new SeverityWithPenalty(j, -1));
                            }
                        }
                        this.catSubcSLPPData.Add(
                               new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                                        this.catSubcatSLOnlyData[i].Category, this.catSubcatSLOnlyData[i].Subcategory, current,
                                            this.displayInfo.SeverityLevelNames, this.catSubcatSLOnlyData[i].Comment));
                    }
                    return;
                }
            }
            else if (previousMode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                // Switching severity levels off keeps only the first severity's penalty; a
                // negative value becomes -1, and a row without any severities gets 0. For example
                // (0,4), (1,7) becomes 4.
                if (currentMode == LQAMode.OnlyPenaltyPoints)//disable sev levels, enable pen points
                {
                    //convert the catSubcSLPPData into catSubcatPPOnlyData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = true;
                    this.catSubcatPPOnlyData.Clear();
                    savePreviousSevLevels();
                    foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo row in this.catSubcSLPPData)
                    {
                        int penPoint = 0;
                        if (row.SeveritiesAndPenalites.Count > 0)
                        {
                            penPoint = row.SeveritiesAndPenalites[0].PenaltyPoint < 0 ? -1 : row.SeveritiesAndPenalites[0].PenaltyPoint;
                        }
                        this.catSubcatPPOnlyData.Add(new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(
                            row.Category, row.Subcategory, penPoint, row.Comment));
                    }
                    return;
                }
                else if (currentMode == LQAMode.OnlySeverityLevels)//the sev levels are visisble
                    //enable sevlev
                {
                    //convert the catSubcSLPPData into catSubcatSLOnlyData
                    //force to generate the columns
                    dgvCategories.AutoGenerateColumns = true;
                    catSubcatSLOnlyData.Clear();
                    foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo row in
                                                                                            this.catSubcSLPPData)
                    {
                        List<bool> usedSevs = new List<bool>();
                        foreach (SeverityWithPenalty sev in row.SeveritiesAndPenalites)
                        {
                            usedSevs.Add( (sev.PenaltyPoint == -1) ? false : true );   
                        }
                        this.catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(                            
                                    row.Category, row.Subcategory, usedSevs, row.Comment));
                    }
                    return;
                }
            }
            // Reached only by a pair of modes without a branch, such as a change of both flags at
            // once.
            throw new ApplicationException("Impossible combinations");
        }

        private void createInitialData()
        {
            if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                dgvCategories.AutoGenerateColumns = true;
                createInitialDataNoPenPointsNoSevLevels();
            }
            else if (mode == LQAMode.OnlyPenaltyPoints)
            {
                dgvCategories.AutoGenerateColumns = true;
                createInitialDataPenaltyPointsOnly();
            }
                else if (mode == LQAMode.OnlySeverityLevels)
            {
                dgvCategories.AutoGenerateColumns = true;
                createInitialDataSeverityLevelsOnly();
            }
            else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                dgvCategories.AutoGenerateColumns = false;
                createInitialDataPenPointsSevLevels();
            }

        }
        /// <summary>
        /// Fill the catSubcatNoPPNoSLData structures with values from the model 
        /// and binds the structure to the DGV.
        /// If the catSubcatNoPPNoSLData is not empty, the row data has been 
        /// already filled and only a model without entries is created.
        /// </summary>
        private void createInitialDataNoPenPointsNoSevLevels() 
        {
            //the catSubcatNoPPNoSL is empty when a new model is created, but not empty if there was a mode switch
            if (this.catSubcatNoPPNoSLData.Count == 0)
            {
                // Every category yields rows under the key of category, separator and subcategory,
                // or under the category and separator alone when it has no subcategories.
                this.catSubcatNoPPNoSLData.Clear();
                foreach (string cat in displayInfo.CategorySubcategories.Keys)
                {
                    if (displayInfo.CategorySubcategories[cat] != null &&
                        displayInfo.CategorySubcategories[cat].Count != 0)
                    {
                        foreach (string sub in displayInfo.CategorySubcategories[cat])
                        {
                            this.catSubcatNoPPNoSLData.Add(
                                new LQAModelCategorysubCategoryDisplayInfo(cat, sub,
                                displayInfo.CatSubcatInformation[cat + "￼" + sub].ErrorCategoryComment));
                        }
                    }
                    else
                    {
                        // A category without subcategories becomes one row with an empty
                        // subcategory.
                        this.catSubcatNoPPNoSLData.Add(
                            new LQAModelCategorysubCategoryDisplayInfo(cat, "",
                                    displayInfo.CatSubcatInformation[cat + "￼"].ErrorCategoryComment));
                    }
                }
                // Only the columns present at this moment get programmatic sorting; columns
                // generated by the binding below are not touched here.
                setColumnsToAutoSortMode();
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcatNoPPNoSLData;
                this.dgvCategories.DataSource = source;
            }
            else 
            {
                // The list already holds rows from an earlier mode, so only the background model
                // is emptied of entries; the rows themselves are kept.
                createModelWithoutModelEntries();
            }
        }

        /// <summary>
        /// Fill the catSubcatPPOnlyData structures with values from the model 
        /// and binds the structure to the DGV.
        /// If the catSubcatPPOnlyData is not empty, the row data has been 
        /// already filled and only a model without entries is created.
        /// </summary>
        private void createInitialDataPenaltyPointsOnly()
        {
            //the catSubcatPPOnlyData is empty when a new model is created, but not empty if there was a mode switch
            if (this.catSubcatPPOnlyData.Count == 0)
            {
                // Each SeverityWithPenalty pair becomes its own row, so a key stored with several
                // pairs shows as several rows with the same category and subcategory.
                this.catSubcatPPOnlyData.Clear();
                foreach (string cat in displayInfo.CategorySubcategories.Keys)
                {
                    if (displayInfo.CategorySubcategories[cat] != null &&
                        displayInfo.CategorySubcategories[cat].Count != 0)
                    {
                        foreach (string sub in displayInfo.CategorySubcategories[cat])
                        {
                            foreach (SeverityWithPenalty sevPen in displayInfo.CatSubcatInformation[cat + "￼" + sub].
                            SeveritiesAndPenalties)
                            {
                                this.catSubcatPPOnlyData.Add(
                                    new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(cat, sub,
                                    sevPen.PenaltyPoint,
                                    displayInfo.CatSubcatInformation[cat + "￼" + sub].ErrorCategoryComment));
                            }
                        }
                    }
                    else
                    {
                        foreach (SeverityWithPenalty sevPen in displayInfo.CatSubcatInformation[cat + "￼"].SeveritiesAndPenalties)
                        {
                            this.catSubcatPPOnlyData.Add(
                                new LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(cat, "",
                                    sevPen.PenaltyPoint,
                                    displayInfo.CatSubcatInformation[cat + "￼"].ErrorCategoryComment));
                        }
                    }
                }
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcatPPOnlyData;
                this.dgvCategories.DataSource = source;
            }
            else
            {
                // As in the other initializers, existing rows are kept and only an entry-less
                // background model is installed.
                createModelWithoutModelEntries();
            }
        }

        /// <summary>
        /// Builds one row per category/subcategory key with one flag per severity name: a flag is
        /// true when a stored pair uses that severity index. For example three names and pairs with
        /// indices 0 and 2 give true, false, true.
        /// </summary>
        private void createInitialDataSeverityLevelsOnly()
        {
            //the catSubcatSLOnlyData is empty when a new model is created, but not empty if there was a mode switch
            if (this.catSubcatSLOnlyData.Count == 0)
            {
                this.catSubcatSLOnlyData.Clear();
                List<bool> usedSev;
                List<int> severities;
                foreach (string cat in displayInfo.CategorySubcategories.Keys)
                {
                    if (displayInfo.CategorySubcategories[cat] != null &&
                        displayInfo.CategorySubcategories[cat].Count != 0)
                    {
                        foreach (string sub in displayInfo.CategorySubcategories[cat])
                        {
                            usedSev = new List<bool>();
                            severities = new List<int>();

                            // Pairs with index -1 carry no severity and are ignored.
                            foreach (SeverityWithPenalty sevPen in displayInfo.CatSubcatInformation[cat + "￼" + sub].SeveritiesAndPenalties)
                            {
                                if (sevPen.SeverityIdx != -1)
                                {
                                    severities.Add(sevPen.SeverityIdx);
                                }
                            }
                            for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
                            {
                                usedSev.Add(severities.Contains(i));
                            }
                            this.catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(
                                cat, sub, usedSev, displayInfo.CatSubcatInformation[cat + "￼" + sub].ErrorCategoryComment));

                        }
                    }
                    else
                    {
                        usedSev = new List<bool>();
                        for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
                        {
                            usedSev.Add(false);
                        }
                        foreach (SeverityWithPenalty sevPen in displayInfo.CatSubcatInformation[cat + "￼"].SeveritiesAndPenalties)
                        {
                            if (sevPen.SeverityIdx != -1)
                            {
                                // This branch indexes the flag list directly, so every stored
                                // index must be below the number of severity names.
                                usedSev[sevPen.SeverityIdx] = true;
                            }

                        }
                        this.catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(
                                            cat, "", usedSev, displayInfo.CatSubcatInformation[cat + "￼"].ErrorCategoryComment));
                    }
                }
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcatSLOnlyData;
                this.dgvCategories.DataSource = source;
            }
            else
            {
                // Rows carried over from an earlier mode are kept; only the background model loses
                // its entries.
                createModelWithoutModelEntries();
            }
        }
 
        /// <summary>
        /// Fills the combined-mode list with one row per key, each padded to one pair per severity;
        /// a model without categories gets a single blank row whose severities are all -1, so the
        /// grid starts with an editable line.
        /// </summary>
        private void createInitialDataPenPointsSevLevels()
        {
            if (this.catSubcSLPPData.Count == 0)//no switch of mode
            {
                this.catSubcSLPPData.Clear();
                if (displayInfo.CategorySubcategories.Count > 0)
                {
                    foreach (string cat in displayInfo.CategorySubcategories.Keys)
                    {
                        if (displayInfo.CategorySubcategories[cat] != null &&
                            displayInfo.CategorySubcategories[cat].Count != 0)
                        {
                            foreach (string sub in displayInfo.CategorySubcategories[cat])
                            {
                                // The pairs are copied into a new list so padding and sorting do
                                // not change the lists held by displayInfo.
                                List<SeverityWithPenalty> sevPen = new List<SeverityWithPenalty>(
                                                    displayInfo.CatSubcatInformation[cat + "￼" + sub].SeveritiesAndPenalties);
                                complimentSevPenList(sevPen);
                                this.catSubcSLPPData.Add(new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                                    cat, sub, sevPen, this.displayInfo.SeverityLevelNames,
                                            displayInfo.CatSubcatInformation[cat + "￼" + sub].ErrorCategoryComment));
                            }
                        }
                        else
                        {
                            List<SeverityWithPenalty> sevPen = new List<SeverityWithPenalty>(
                                displayInfo.CatSubcatInformation[cat + "￼"].SeveritiesAndPenalties);
                            complimentSevPenList(sevPen);
                            this.catSubcSLPPData.Add(new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                                cat, "", sevPen, this.displayInfo.SeverityLevelNames,
                                displayInfo.CatSubcatInformation[cat + "￼"].ErrorCategoryComment));
                        }
                    }
                }
                else
                {
                    List<SeverityWithPenalty> sevPen = new List<SeverityWithPenalty>();
                    for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
                    {
                        SeverityWithPenalty helper = new SeverityWithPenalty(i, -1);
                        sevPen.Add(helper);
                    }
                    this.catSubcSLPPData.Add(new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                           "", "", sevPen, displayInfo.SeverityLevelNames, ""));
                }
                dgvCategories.AutoGenerateColumns = false;
                // The columns follow the background model's severity names here, not
                // displayInfo's.
                createDGVForSevLevPenpoints(containerControl.BackgroundModel.SeverityLevelNames);
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcSLPPData;
                this.dgvCategories.DataSource = source;
            }
            else //switch between combinations
            {
                createModelWithoutModelEntries();
            }
        }

        /// <summary>
        /// Replaces the container's model with an empty one of the same name, flags, severity
        /// names, commenting setting, pass/fail criterion and mapping, under a new Guid.
        /// </summary>
        private void createModelWithoutModelEntries()
        {
            LQAModel model = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                          containerControl.BackgroundModel.UseSeverityLevels,
                    containerControl.BackgroundModel.UsePenaltyPoints,
                            containerControl.BackgroundModel.SeverityLevelNames,
                            containerControl.BackgroundModel.RequiresReviewerCommenting);
            model.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            model.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
            containerControl.BackgroundModel = model;
        }

        /// <summary>
        /// Pads the list with (index, -1) for each missing severity index and sorts by index. For
        /// example three names and [(2,4)] become (0,-1), (1,-1), (2,4). Padding happens only when
        /// the list is shorter than the name list.
        /// </summary>
        private void complimentSevPenList(List<SeverityWithPenalty> sevPen)
        {
            if (sevPen.Count < displayInfo.SeverityLevelNames.Count)
            {
                for (int i = 0; i < displayInfo.SeverityLevelNames.Count; i++)
                {
                    if (sevPen.Find(delegate(SeverityWithPenalty u) { return u.SeverityIdx == i; }) == null)
                    {
                        sevPen.Add(new SeverityWithPenalty(i,-1));
                    }
                }
            }
            // The sorted copy is written back into the same list object so the caller's reference
            // sees the new order.
            List<SeverityWithPenalty> sorted = sevPen.OrderBy(s => s.SeverityIdx).ToList<SeverityWithPenalty>();
            sevPen.Clear();
            sevPen.AddRange(sorted);
        }

        /// <summary>
        /// Sets programmatic sorting on every current column, so a header click does not start the
        /// grid's automatic sort.
        /// </summary>
        private void setColumnsToAutoSortMode()
        {
            foreach (DataGridViewColumn col in this.dgvCategories.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
        }

        /// <summary>
        /// determines what kind of LQA model the control have to  edit
        /// </summary>
        private void determineLQAMode()
        {
            // The check boxes are copied into displayInfo first, because the rebuilt model below
            // takes its flags from there.
            displayInfo.UsePenaltyPoints = this.cBoxUsePenaltyPoints.Checked;
            displayInfo.SeverityLevelsUsed = this.cBoxUSeSeverityLevels.Checked;
            displayInfo.RequiresReviewerCommenting = this.cBoxRequireCommentingOnErrors.Checked;
            // Both flags give the combined mode; a severity mode with no severity names makes the
            // grid read-only until a name exists.
            if (this.cBoxUsePenaltyPoints.Checked && this.cBoxUSeSeverityLevels.Checked)
            {
                this.mode = LQAMode.PenaltyPointsAndSeverityLevels;
                this.dgvCategories.ReadOnly = displayInfo.SeverityLevelNames.Count == 0 ? true : false;
            }
            else if (!cBoxUsePenaltyPoints.Checked && cBoxUSeSeverityLevels.Checked)
            {
                this.mode = LQAMode.OnlySeverityLevels;
                this.dgvCategories.ReadOnly = displayInfo.SeverityLevelNames.Count == 0 ? true : false;
            }
            else if (this.cBoxUsePenaltyPoints.Checked && !cBoxUSeSeverityLevels.Checked)
            {
                // Modes without severity levels keep the grid editable.
                this.mode = LQAMode.OnlyPenaltyPoints;
                this.dgvCategories.ReadOnly = false;
            }
            else
            {
                this.mode = LQAMode.NoPenaltyPointsNoSeverityLevels;
                this.dgvCategories.ReadOnly = false;
            }
            //Update the Background Model to recieve the same value for severity levels and penalty points checkbox as the user desired
            LQAModel newmodel = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                                        this.displayInfo.SeverityLevelsUsed,
                                        this.displayInfo.UsePenaltyPoints,
                                        this.displayInfo.SeverityLevelNames,
                                            displayInfo.RequiresReviewerCommenting);
            //Update the Background Model with the Model Entries that exist at this point
            foreach (ModelEntry mE in containerControl.BackgroundModel.GetModelEntries())
            {
                // Every stored pair of every entry is copied, so the rebuild changes only the
                // flags, names and commenting setting.
                foreach (SeverityWithPenalty sevPen in mE.CatSubcatDescriptor.SeveritiesAndPenalties)
                {
                    newmodel.AddModelEnrty(mE.CategoryName, mE.SubcategoryName,
                                mE.CatSubcatDescriptor.ErrorCategoryComment, sevPen.SeverityIdx, sevPen.PenaltyPoint);
                }
            }
            newmodel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
            newmodel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            containerControl.BackgroundModel = newmodel;
        }

        /// <summary>
        /// Set the access for all the severity level related controls.
        /// </summary>
        private void setSeverityLevelControlsAcces(bool enable)
        {
            // Every severity-name control gets the same enabled state; the per-button rules are
            // applied later by the list-box handlers.
            this.txtBNewSeverity.Enabled = enable ? true : false;
            this.btnAddSeverity.Enabled = enable ? true : false;
            this.btnUpdateSeverity.Enabled = enable ? true : false;
            this.lstBoxSeverities.Enabled = enable ? true : false;
            this.btnMoveDown.Enabled = this.btnMoveUp.Enabled = this.btnRemove.Enabled = enable ? true : false;
        }

        /// <summary>
        /// Appends one column named after the severity: a Yes/No combo column in the severity-only
        /// mode, a text column in the combined mode, and nothing in the other modes.
        /// </summary>
        private void addNewSeverityColumn(string newSeverity)
        {
            if (mode == LQAMode.OnlySeverityLevels)
            {
                DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
                col.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                col.Name = newSeverity + "Column";
                col.HeaderText = newSeverity;
                col.Items.Add("Yes");
                col.Items.Add("No");
                this.dgvCategories.Columns.Add(col);
            }
            else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.Name = newSeverity + "Column";
                col.HeaderText = newSeverity;
                this.dgvCategories.Columns.Add(col);
            }
        }

        /// <summary>
        /// Removes columns whose header text equals p, which in the combined mode is the severity
        /// name shown on that column.
        /// </summary>
        private void removeDGVColumn(string p)
        {
            for (int i = 0; i < this.dgvCategories.Columns.Count; i++)
            {
                if (this.dgvCategories.Columns[i].HeaderText == p)
                {
                    this.dgvCategories.Columns.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Rebuilds the combined-mode columns: category and subcategory text columns, then one
        /// combo column per severity bound to the shared penalty choices.
        /// </summary>
        private void createDGVForSevLevPenpoints(List<string> severities)
        {
            this.dgvCategories.Columns.Clear();
            DataGridViewTextBoxColumn colCat = new DataGridViewTextBoxColumn();
            colCat.Name = "categoryColumn";
            colCat.DataPropertyName = "Category";
            colCat.Visible = true;
            colCat.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colCat.HeaderText = "Category";
            colCat.Resizable = DataGridViewTriState.True;
            colCat.SortMode = DataGridViewColumnSortMode.Automatic;

            DataGridViewTextBoxColumn colSubcat = new DataGridViewTextBoxColumn();
            colSubcat.Name = "subcategoryColumn";
            colSubcat.DataPropertyName = "Subcategory";
            colSubcat.Visible = true;
            colSubcat.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colSubcat.HeaderText = "Subcategory";
            colSubcat.Resizable = DataGridViewTriState.True;
            colSubcat.SortMode = DataGridViewColumnSortMode.Automatic;

            this.dgvCategories.Columns.Add(colCat);
            this.dgvCategories.Columns.Add(colSubcat);

            for (int i = 0; i < severities.Count; i++)
            {
                DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
                string str = "";
                // The property name is zero-padded to two digits: index 3 binds to PenaltyPoint03
                // and index 12 to PenaltyPoint12; these names must match properties of the
                // combined-mode row type.
                if (i < 10)
                {
                    str = "PenaltyPoint0" + i.ToString();
                }
                else
                {
                    str = "PenaltyPoint" + i.ToString();
                }
                if (i < 10)
                {
                    col.Name = "PenaltyPointsForSeverityColumn0" + i.ToString();
                }
                else
                {
                    col.Name = "PenaltyPointsForSeverityColumn" + i.ToString();
                }
                // Display and value both use Point, so the cell value is the penalty text of the
                // chosen entry.
                col.DataSource = bindingSourceForSevPens;
                col.DisplayMember = "Point";
                col.ValueMember = "Point";
                col.DataPropertyName = str;
                col.Visible = true;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                col.HeaderText = severities[i];
                col.Resizable = DataGridViewTriState.True;
                col.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.dgvCategories.Columns.Add(col);
            }
        }

        /// <summary>
        /// Colors one cell and sets its tooltip; passing "" and White clears an earlier error mark.
        /// </summary>
        private void setErrorOnDGVCell(string p, Color color, int rowIndex, int columnIndex)
        {
            dgvCategories[columnIndex, rowIndex].Style.BackColor = color;
            dgvCategories[columnIndex, rowIndex].ToolTipText = p;
        }

        /// <summary>
        /// Marks a whole row: the row default back color and every visible cell get the color and
        /// the tooltip.
        /// </summary>
        private void setErrorOnDGVRow(string p, Color color, int rowIndex)
        {
            this.dgvCategories.Rows[rowIndex].DefaultCellStyle.BackColor = color;
            foreach (DataGridViewColumn col in this.dgvCategories.Columns)
            {
                if (col.Visible == true)
                    setErrorOnDGVCell(p, color, rowIndex, col.Index);
            }
        }

        /// <summary>
        /// Enables or disables the four buttons that act on existing severity names; the Add button
        /// is not affected.
        /// </summary>
        private void SetEnableForSeverityNames(bool enabled)
        {
            btnMoveDown.Enabled = enabled;
            btnMoveUp.Enabled = enabled;
            btnRemove.Enabled = enabled;
            btnUpdateSeverity.Enabled = enabled;
        }

        /// <summary>
        /// Removes the combined-mode rows at the given indices, which the caller passes sorted
        /// ascending. Walking from the end keeps the remaining indices valid; for example [1, 3]
        /// removes 3 and then 1. Out-of-range indices are skipped.
        /// </summary>
        private void removeRowsPPSL(List<int> selectedRowIndices)
        {
            if (selectedRowIndices.Count > 0)
            {
                for (int i = selectedRowIndices.Count - 1; i >= 0; i--)
                {
                    if (selectedRowIndices[i] >= 0 && selectedRowIndices[i] < this.catSubcSLPPData.Count)
                        this.catSubcSLPPData.RemoveAt(selectedRowIndices[i]);
                }
                // The grid is unbound first and then bound to a new source so it drops rows that
                // no longer exist.
                this.dgvCategories.DataSource = null;
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcSLPPData;
                this.dgvCategories.DataSource = source;
                // With no rows left, category data is cleared in both the background model and
                // displayInfo, and an entry-less model is installed below.
                if (this.catSubcSLPPData.Count == 0)
                {
                    clearCategorySubcategoryEntries();
                }
                if (this.catSubcSLPPData.Count > 0)
                {
                    // Otherwise the row now at the smallest removed index is selected.
                    selectPreviousRow(selectedRowIndices);
                }
                else
                {
                    createModelWithoutModelEntries();
                }
            }
        }

        /// <summary>
        /// Same removal and rebinding as for the combined mode, applied to the severity-only list.
        /// </summary>
        private void removeRowsSLOnly(List<int> selectedRowIndices)
        {
            if (selectedRowIndices.Count > 0)
            {
                for (int i = selectedRowIndices.Count - 1; i >= 0; i--)
                {
                    if (selectedRowIndices[i] >= 0 && selectedRowIndices[i] < this.catSubcatSLOnlyData.Count)
                        this.catSubcatSLOnlyData.RemoveAt(selectedRowIndices[i]);
                }
                this.dgvCategories.DataSource = null;
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcatSLOnlyData;
                this.dgvCategories.DataSource = source;
                if (this.catSubcatSLOnlyData.Count == 0)
                {
                    clearCategorySubcategoryEntries();
                }
                if (this.catSubcatSLOnlyData.Count > 0)
                {
                    selectPreviousRow(selectedRowIndices);
                }
                else
                {
                    createModelWithoutModelEntries();
                }
            }
        }

        /// <summary>
        /// Same removal as the other modes for the penalty-only list, except that the grid is
        /// rebound without being unbound first.
        /// </summary>
        private void removeRowsPPOnly(List<int> selectedRowIndices)
        {
            if (selectedRowIndices.Count > 0)
            {
                for (int i = selectedRowIndices.Count - 1; i >= 0; i--)
                {
                    if (selectedRowIndices[i] >= 0 && selectedRowIndices[i] < this.catSubcatPPOnlyData.Count)
                        this.catSubcatPPOnlyData.RemoveAt(selectedRowIndices[i]);
                }
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = this.catSubcatPPOnlyData;
                this.dgvCategories.DataSource = source;
                if (this.catSubcatPPOnlyData.Count == 0)
                {
                    clearCategorySubcategoryEntries();
                }
                if (this.catSubcatPPOnlyData.Count > 0)
                {
                    selectPreviousRow(selectedRowIndices);
                }
                else
                {
                    createModelWithoutModelEntries();
                }
            }
        }

        /// <summary>
        /// Same removal and rebinding applied to the list for the mode without points or
        /// severities.
        /// </summary>
        private void removeRowsNoPPNoSL(List<int> selectedRowIndices)
        {
            if (selectedRowIndices.Count > 0)
            {
                for (int i = selectedRowIndices.Count - 1; i >= 0; i--)
                {
                    if (selectedRowIndices[i] >= 0 && selectedRowIndices[i] < this.catSubcatNoPPNoSLData.Count)
                        this.catSubcatNoPPNoSLData.RemoveAt(selectedRowIndices[i]);
                }
                this.dgvCategories.DataSource = null;
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcatNoPPNoSLData;
                this.dgvCategories.DataSource = source;
                if (this.catSubcatNoPPNoSLData.Count == 0)
                {
                    clearCategorySubcategoryEntries();
                }
                if (this.catSubcatNoPPNoSLData.Count > 0)
                {
                    selectPreviousRow(selectedRowIndices);
                }
                else
                {
                    createModelWithoutModelEntries();
                }
            }
        }

        /// <summary>
        /// Empties the category names, category-to-subcategory map and per-key information of both
        /// the background model and displayInfo.
        /// </summary>
        private void clearCategorySubcategoryEntries()
        {
            this.containerControl.BackgroundModel.CategoryNames.Clear();
            this.displayInfo.CategoryNames.Clear();
            this.containerControl.BackgroundModel.CategorySubcategories.Clear();
            this.displayInfo.CategorySubcategories.Clear();
            this.containerControl.BackgroundModel.CatSubcatInformation.Clear();
            this.displayInfo.CatSubcatInformation.Clear();
        }

        /// <summary>
        /// For each category in the removed map that no combined-mode row uses any more, records
        /// its index in the background model and the indices of its removed subcategories, then
        /// lets commonOtherDelete adjust the mapping. Indices are looked up in the background
        /// model, so its category lists must still hold the removed names.
        /// </summary>
        private void prepareDeleteEffectSLPP(Dictionary<string, List<string>> removedCategorySubcategoryIndeces,
                                             Dictionary<int, List<int>> vanishingCategorySubcategory)
        {
            List<int> helper;
            int hh;
            foreach (KeyValuePair<string, List<string>> pair in removedCategorySubcategoryIndeces)
            {
                if (catSubcSLPPData.ToList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>().
                                FindAll(delegate(LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo u) { return u.Category == pair.Key; }).
                    Count == 0)
                {
                    helper = new List<int>();
                    hh = containerControl.BackgroundModel.CategoryNames.FindIndex(
                                                            delegate(string u) { return u == pair.Key; });

                    foreach (string subcatName in containerControl.BackgroundModel.CategorySubcategories[pair.Key])
                    {
                        // Empty subcategory names are skipped, so a category without subcategories
                        // records an empty index list.
                        if (subcatName != "")
                        {
                            if (pair.Value.Contains(subcatName))
                            {
                                helper.Add(
                                    containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(
                                        delegate(string u) { return u == subcatName; }));
                            }
                        }
                    }
                    vanishingCategorySubcategory.Add(hh, helper);
                }
            }
            commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
        }

        /// <summary>
        /// Same as prepareDeleteEffectSLPP, checking the rows of the mode without points or
        /// severities.
        /// </summary>
        private void prepareDeleteEffectNoSLNoPP(Dictionary<string, List<string>> removedCategorySubcategoryIndeces,
                                             Dictionary<int, List<int>> vanishingCategorySubcategory)
        {
            List<int> helper;
            int hh;
            foreach (KeyValuePair<string, List<string>> pair in removedCategorySubcategoryIndeces)
            {
                if (catSubcatNoPPNoSLData.ToList<LQAModelCategorysubCategoryDisplayInfo>().
                                FindAll(delegate(LQAModelCategorysubCategoryDisplayInfo u) { return u.Category == pair.Key; }).
                    Count == 0)
                {
                    helper = new List<int>();
                    hh = containerControl.BackgroundModel.CategoryNames.FindIndex(
                                                            delegate(string u) { return u == pair.Key; });

                    foreach (string subcatName in containerControl.BackgroundModel.CategorySubcategories[pair.Key])
                    {
                        if (subcatName != "")
                        {
                            if (pair.Value.Contains(subcatName))
                            {
                                helper.Add(
                                    containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(
                                        delegate(string u) { return u == subcatName; }));
                            }
                        }
                    }
                    vanishingCategorySubcategory.Add(hh, helper);
                }
            }
            commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
        }

        /// <summary>
        /// Adjusts the background model's QA-to-LQA mapping after deletions. Mapping items of
        /// vanished categories are removed, items of later categories move down one index per
        /// vanished category, and for surviving categories items after a removed subcategory move
        /// down one subcategory index. For example with categories A, B, C and B gone, items for B
        /// are dropped and items for C change from index 2 to 1.
        /// </summary>
        private void commonOtherDelete(Dictionary<string, List<string>> removedCategorySubcategoryIndeces,
                                                                          Dictionary<int, List<int>> vanishingCategorySubcategory)
        {
            // The vanished category indices are collected and sorted for the lookups below.
            List<int> allIndeces = new List<int>(vanishingCategorySubcategory.Keys.ToList<int>());
            allIndeces.Sort();
            //cat without subcat
            for (int i = containerControl.BackgroundModel.QAtoLQAMapping.Count - 1; i >= 0; i--)
            {
                if (allIndeces.Contains(containerControl.BackgroundModel.QAtoLQAMapping[i].CategoryIdx))
                {
                    containerControl.BackgroundModel.QAtoLQAMapping.RemoveAt(i);
                }
            }
            // Each vanished category shifts every mapping item with a higher category index down
            // by one.
            foreach (KeyValuePair<int, List<int>> pair in vanishingCategorySubcategory)
            {
                for (int i = 0; i < containerControl.BackgroundModel.QAtoLQAMapping.Count; i++)
                {
                    if (containerControl.BackgroundModel.QAtoLQAMapping[i].CategoryIdx > pair.Key)
                    {
                        containerControl.BackgroundModel.QAtoLQAMapping[i].CategoryIdx =
                                containerControl.BackgroundModel.QAtoLQAMapping[i].CategoryIdx - 1;
                    }
                }
            }

            int h, pp;
            // Subcategory shifts are applied only to categories that still exist.
            foreach (KeyValuePair<string, List<string>> pair in removedCategorySubcategoryIndeces)
            {
                int catPos = containerControl.BackgroundModel.CategoryNames.FindIndex(
                                                                    delegate(string u) { return u == pair.Key; });
                if (allIndeces.Contains(catPos))
                    continue;
                // The category's index after the removals is its old index minus the vanished
                // indices below it; for example old index 3 with index 1 vanished gives 2.
                int shiftedCatIdx = catPos - allIndeces.Count(k => k < catPos);
                foreach (string subCatName in pair.Value)
                {
                    for (h = 0; h < containerControl.BackgroundModel.QAtoLQAMapping.Count; h++)
                    {
                        // The position of the removed subcategory is looked up in the background
                        // model, so that list must still contain the name.
                        pp = containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(
                                                                            delegate(string u) { return u == subCatName; });
                        if (containerControl.BackgroundModel.QAtoLQAMapping[h].CategoryIdx == shiftedCatIdx &&
                            containerControl.BackgroundModel.QAtoLQAMapping[h].SubcategoryIdx > pp)
                        {
                            containerControl.BackgroundModel.QAtoLQAMapping[h].SubcategoryIdx =
                                    containerControl.BackgroundModel.QAtoLQAMapping[h].SubcategoryIdx - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as prepareDeleteEffectSLPP, checking the penalty-only rows.
        /// </summary>
        private void prepareDeleteEffectPPOnly(Dictionary<string, List<string>> removedCategorySubcategoryIndeces,
                                             Dictionary<int, List<int>> vanishingCategorySubcategory)
        {
            List<int> helper;
            int hh;
            foreach (KeyValuePair<string, List<string>> pair in removedCategorySubcategoryIndeces)
            {
                if (catSubcatPPOnlyData.ToList<LQAModelCategorysubCategoryPenaltyPointsDisplayInfo>().
                                FindAll(delegate(LQAModelCategorysubCategoryPenaltyPointsDisplayInfo u) { return u.Category == pair.Key; }).
                    Count == 0)
                {
                    helper = new List<int>();
                    hh = containerControl.BackgroundModel.CategoryNames.FindIndex(
                                                            delegate(string u) { return u == pair.Key; });

                    foreach (string subcatName in containerControl.BackgroundModel.CategorySubcategories[pair.Key])
                    {
                        if (subcatName != "")
                        {
                            if (pair.Value.Contains(subcatName))
                            {
                                helper.Add(
                                    containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(
                                        delegate(string u) { return u == subcatName; }));
                            }
                        }
                    }
                    vanishingCategorySubcategory.Add(hh, helper);
                }
            }
            commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
        }

        /// <summary>
        /// Same as prepareDeleteEffectSLPP, checking the severity-only rows.
        /// </summary>
        private void prepareDeleteEffectSLOnly(Dictionary<string, List<string>> removedCategorySubcategoryIndeces,
                                             Dictionary<int, List<int>> vanishingCategorySubcategory)
        {
            List<int> helper;
            int hh;
            foreach (KeyValuePair<string, List<string>> pair in removedCategorySubcategoryIndeces)
            {
                if (catSubcatSLOnlyData.ToList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>().
                                FindAll(delegate(LQAModelCategorySubCategorySeverityLevelsDisplayInfo u)
                                { return u.Category == pair.Key; }).
                    Count == 0)
                {
                    helper = new List<int>();
                    hh = containerControl.BackgroundModel.CategoryNames.FindIndex(
                                                            delegate(string u) { return u == pair.Key; });

                    foreach (string subcatName in containerControl.BackgroundModel.CategorySubcategories[pair.Key])
                    {
                        if (subcatName != "")
                        {
                            if (pair.Value.Contains(subcatName))
                            {
                                helper.Add(
                                    containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(
                                        delegate(string u) { return u == subcatName; }));
                            }
                        }
                    }
                    vanishingCategorySubcategory.Add(hh, helper);
                }
            }
            commonOtherDelete(removedCategorySubcategoryIndeces, vanishingCategorySubcategory);
        }

        /// <summary>
        /// Builds a copy of the background model's mapping without the items whose category and
        /// subcategory indices match a removed pair, then installs that copy. A category name not
        /// found is skipped; a subcategory not found gives index -1.
        /// </summary>
        private void syncDisplayInfoAfterRemoveNoPPNoSL(Dictionary<string, List<string>> removedCatSubCats)
        {
            List<QALQAMappingItem> remainings = new List<QALQAMappingItem>(containerControl.BackgroundModel.QAtoLQAMapping);
            foreach (KeyValuePair<string, List<string>> pair in removedCatSubCats)
            {
                foreach (string subcat in pair.Value)
                {
                    int catIdx = containerControl.BackgroundModel.CategoryNames.FindIndex(delegate(string i) { return i == pair.Key; });
                    if (catIdx != -1)
                    {
                        int subCatIdx = containerControl.BackgroundModel.CategorySubcategories[pair.Key].FindIndex(delegate(string i) { return i == subcat; });
                        List<QALQAMappingItem> vanishing = remainings.Where(i => i.CategoryIdx == catIdx).
                                                                                        Where(j => j.SubcategoryIdx == subCatIdx).ToList();
                        foreach (QALQAMappingItem item in vanishing)
                        {
                            remainings.Remove(item);
                        }
                    }
                }
            }
            containerControl.BackgroundModel.QAtoLQAMapping = remainings;
        }

        /// <summary>
        /// Rebuilds displayInfo from the penalty-only rows, one entry per row with severity -1 and
        /// the parsed penalty; the background model is not replaced, and int.Parse throws for a
        /// penalty that is not a number.
        /// </summary>
        private void syncDisplayInfoAfterRemovePPNoSL()
        {
            LQAModel model = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                            containerControl.BackgroundModel.UseSeverityLevels,
                            containerControl.BackgroundModel.UsePenaltyPoints,
                            containerControl.BackgroundModel.SeverityLevelNames,
                            containerControl.BackgroundModel.RequiresReviewerCommenting);
            foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo penPOneRow in this.catSubcatPPOnlyData)
            {
                model.AddModelEnrty(penPOneRow.Category, penPOneRow.Subcategory, penPOneRow.Comment, -1,
                                                                            int.Parse(penPOneRow.PenaltyPoints));
            }
            model.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            displayInfo = new LQADisplayInfo(model);
        }

        /// <summary>
        /// Rebuilds displayInfo from the severity-only rows with one entry per severity flag: the
        /// flag's index when it is used, otherwise -1, and penalty -1 in both cases.
        /// </summary>
        private void syncDisplayInfoAfterRemoveNOPPSL()
        {
            LQAModel model = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                            containerControl.BackgroundModel.UseSeverityLevels,
                            containerControl.BackgroundModel.UsePenaltyPoints,
                            containerControl.BackgroundModel.SeverityLevelNames,
                            containerControl.BackgroundModel.RequiresReviewerCommenting);
            foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo sevLevOneRow in this.catSubcatSLOnlyData)
            {
                for (int i = 0; i < sevLevOneRow.UsedSeverityLevels.Count; i++)
                {
                    model.AddModelEnrty(sevLevOneRow.Category,
                                        sevLevOneRow.Subcategory,
                                        sevLevOneRow.Comment,
                                        sevLevOneRow.UsedSeverityLevels[i] ? i : -1,
                                        -1);
                }
            }
            model.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            displayInfo = new LQADisplayInfo(model);
        }

        /// <summary>
        /// Rebuilds displayInfo from the combined-mode rows with one entry per stored
        /// severity/penalty pair.
        /// </summary>
        private void syncDisplayInfoAfterRemovePPSL()
        {
            LQAModel model = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                            containerControl.BackgroundModel.UseSeverityLevels,
                            containerControl.BackgroundModel.UsePenaltyPoints,
                            containerControl.BackgroundModel.SeverityLevelNames,
                            containerControl.BackgroundModel.RequiresReviewerCommenting);
            foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo penPSevLevOneRow in this.catSubcSLPPData)
            {
                for (int i = 0; i < penPSevLevOneRow.SeveritiesAndPenalites.Count; i++)
                {
                    model.AddModelEnrty(penPSevLevOneRow.Category,
                                        penPSevLevOneRow.Subcategory,
                                        penPSevLevOneRow.Comment,
                                        penPSevLevOneRow.SeveritiesAndPenalites[i].SeverityIdx,
                                        penPSevLevOneRow.SeveritiesAndPenalites[i].PenaltyPoint);
                }
            }
            model.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            displayInfo = new LQADisplayInfo(model);
        }

        /// <summary>
        /// Sorts the indices and selects the row at the smallest removed index, which after removal
        /// holds the row that followed the first deleted one; for example after removing rows 2 and
        /// 4, row 2 now holds the old row 3.
        /// </summary>
        private void selectPreviousRow(List<int> selectedRowIndices)
        {   
            int helper = 0;
            selectedRowIndices.Sort();
            if (selectedRowIndices.Count > 0)
            {
                helper = selectedRowIndices[0];
                this.dgvCategories.ClearSelection();
                if (helper > 0)
                {
                    this.dgvCategories.Rows[helper].Selected = true;
                }
                else
                {
                    this.dgvCategories.Rows[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// Sets the item at the last row of the grid to an selected state by resetting the current cell,
        /// then by clearing the selected rows from the grid and then by programmatically selecting the last (penultimate) row.
        /// </summary>
        public void SetLastRowAsSelected()
        {

            // Moving the current cell away and back forces the grid to leave and re-enter the cell
            // before the selection is rebuilt.
            DataGridViewCell oldCell = this.dgvCategories.CurrentCell;
            this.dgvCategories.CurrentCell = null;
            this.dgvCategories.CurrentCell = oldCell;
            //RULES OUT ANY DOUBLT:
            this.dgvCategories.ClearSelection();
            // The row just above the new-row line is selected; for example with NewRowIndex 5 row
            // 4 is selected, and when only the new row exists row 0 is used.
            int theLastRowToBeSelected = 0;
            if (this.dgvCategories.NewRowIndex > 0)
            {
                theLastRowToBeSelected = this.dgvCategories.NewRowIndex -1;
            }
            this.dgvCategories.Rows[theLastRowToBeSelected].Selected = true;
        }

        /// <summary>
        /// Both model check boxes have AutoCheck off, so only this method changes them on a click:
        /// unchecking asks for confirmation and happens only after OK, checking happens at once.
        /// The assignment raises CheckedChanged, which performs the mode switch.
        /// </summary>
        private void warnBeforeChangeChecked(CheckBox chkBox)
        {
            if (chkBox.Checked)
            {
                string warningContentMesage = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.ChangeLQAModelWarningText");
                string warningContentTitle = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.ChangeLQAModelWarningCaption");
                if (MessageBox.Show(this, warningContentMesage, warningContentTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)
                            == DialogResult.OK)
                {
                    chkBox.Checked = false;
                }
            }
            else
            {
                chkBox.Checked = true;
            }
        }

        /// <summary>
        /// Enables and disables the controls concerning severity levels. Called whenever the CBxChanges its state.
        /// If its enabled, the severities list is disabled unless there are severities in it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cBoxUSeSeverityLevels_CheckedChanged(object sender, EventArgs e)
        {
            // During SetModel nothing is rebuilt here; the mode is set by SetModel itself.
            if (!initMode)
            {
                setEnabledControls();
                // Severity levels on without any names: the name buttons stay disabled and
                // listeners get false until a name is added; unchecking raises nothing here.
                if (this.cBoxUSeSeverityLevels.Checked)
                {
                    if (this.displayInfo.SeverityLevelNames.Count == 0)
                    {
                        SetEnableForSeverityNames(false);
                        if (this.consistencyProblem != null)
                            consistencyProblem(false);
                    }
                    else
                    {
                        SetEnableForSeverityNames(true);
                        if (this.consistencyProblem != null)
                            consistencyProblem(true);
                    }
                }
            }
        }
        /// <summary>
        /// Enables and disables the controls concerning the penalty points. Called whenever the CBxChanges its state.
        /// </summary>
        private void cBoxUsePenaltyPoints_CheckedChanged(object sender, EventArgs e)
        {
            // The rebuild is skipped during init, but the lines after it run every time.
            if (!initMode)
            {
                setEnabledControls();
            }
            displayInfo.UsePenaltyPoints = this.cBoxUsePenaltyPoints.Checked;
            // Without penalty points, the pass/fail criterion definition type is switched to
            // MaximumNumberOfErrors.
            if (cBoxUsePenaltyPoints.Checked == false)
            {
                containerControl.BackgroundModel.PassFailCriterion.CritDefType =
                    CriteriaDefinitionType.MaximumNumberOfErrors;
            }
        }

        /// <summary>
        /// If the user did not give any severity level name it does nothing, else it makes the changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddSeverity_Click(object sender, EventArgs e)
        {
            // Blank input is ignored; the selection still moves to the last data row.
            if (!this.txtBNewSeverity.Text.Trim().Equals(""))
            {
                this.updateSeverityNameList(this.txtBNewSeverity.Text.Trim());
            }
            SetLastRowAsSelected();
        }

        /// <summary>
        /// Add the new input severity to the chain if it not exists.
        /// </summary>
        /// <param name="newSevLevel"></param>
        private void updateSeverityNameList(string newSevLevel)
        {
            // The duplicate check compares exact strings, so names differing only in case are both
            // accepted.
            if (!this.displayInfo.SeverityLevelNames.Contains(newSevLevel))
            {
                this.displayInfo.SeverityLevelNames.Add(newSevLevel);
                // Setting DataSource to null and back makes the list box show the list's new
                // contents.
                lstBoxSeverities.DataSource = null;
                lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;

                // In the severity-only mode every row gets a new flag, set to true, for the new
                // severity, and the list is replaced by a new one built from these rows before the
                // grid is rebound.
                if (mode == LQAMode.OnlySeverityLevels)
                {
                    //grow the every item (catSub) on catSubcatSLOnlyData by adds one element to its used severity levels
                    List<LQAModelCategorySubCategorySeverityLevelsDisplayInfo> helper =
                                    new List<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>();
                    foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo oneRow in this.catSubcatSLOnlyData)
                    {
                        string cat = oneRow.Category;
                        string sub = oneRow.Subcategory;
                        if (oneRow.UsedSeverityLevels==null)
                            oneRow.UsedSeverityLevels=new List<bool>();
                        oneRow.UsedSeverityLevels.Add(true);
                        List<bool> usedSev = oneRow.UsedSeverityLevels;
                        string subcategory = "";
                        if (sub != null)
                        {
                            subcategory = sub;
                        }
                        helper.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo(cat, subcategory, usedSev, oneRow.Comment));
                    }
                    this.catSubcatSLOnlyData.Clear();
                    this.catSubcatSLOnlyData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsDisplayInfo>(helper);

                    //create a binding source and change the dgv data source
                    BindingSource source = new BindingSource();
                    source.AllowNew = true;
                    source.DataSource = catSubcatSLOnlyData;
                    this.dgvCategories.DataSource = source;
                }
                else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
                {
                    //create a new severity DGV column
                    //grow the every item (catSub) on catSubcSLPPData by adds one element to its sev lev and pen points list
                    //add the newSevLevel as it is enabled.
                    //set its pen point to the default value 0.
                    this.createDGVForSevLevPenpoints(this.displayInfo.SeverityLevelNames);

                    List<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo> helper =
                                     new List<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>();
                    foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo tRow in this.catSubcSLPPData)
                    {
                        string cat = tRow.Category;
                        string sub = tRow.Subcategory;
                        // The comment is taken from displayInfo when it holds the row's
                        // category/subcategory key; a row without one gets an empty comment.
                        string comment = (displayInfo.CatSubcatInformation.ContainsKey(cat + "￼" + sub))?
                                            displayInfo.CatSubcatInformation[cat + "￼" + sub].ErrorCategoryComment:"";
                        List<SeverityWithPenalty> sevLevPen = new List<SeverityWithPenalty>();
                        Predicate<SeverityWithPenalty> pred = null;
                        for (int index = 0; index < this.displayInfo.SeverityLevelNames.Count; index++)
                        {
                            int point = 0;
                            SeverityWithPenalty tmp = tRow.SeveritiesAndPenalites.Find(pred =
                                      delegate(SeverityWithPenalty u) { return u.SeverityIdx == index; });
                            if (tmp != null)
                            {
                                point = tmp.PenaltyPoint;
                            }
                            SeverityWithPenalty sevPen = new SeverityWithPenalty(index, point);
                            sevLevPen.Add(sevPen);
                        }
                        tRow.SeveritiesAndPenalites = sevLevPen;
                        helper.Add(new LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(
                            cat, sub, sevLevPen, this.displayInfo.SeverityLevelNames, comment));
                    }
                    this.catSubcSLPPData.Clear();
                    this.catSubcSLPPData = new SortableBindingList<LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo>(helper);
                    //create a binding source and change the dgv data source
                    BindingSource source = new BindingSource();
                    source.AllowNew = true;
                    source.DataSource = catSubcSLPPData;
                    this.dgvCategories.DataSource = source;
                }
                // The text box is cleared only after a successful add; in the other two modes only
                // the name list changes.
                this.txtBNewSeverity.Text="";
            }
            else
            {
                // A duplicate keeps the typed text, colors the box until the next edit and shows a
                // warning.
                this.txtBNewSeverity.BackColor = Color.PaleVioletRed;
                string severityExistsContent = RentaZoResourceManager.Instance.GetString(
                                                        "LQAModelEditorControl.SeverityAlreadyExists.Text");
                string severityExistsCaption = RentaZoResourceManager.Instance.GetString(
                                                        "LQAModelEditorControl.SeverityAlreadyExists.Caption");
                MessageBox.Show(this, severityExistsContent, severityExistsCaption,  MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Removes the selected severity name from the list. Parallaly it removes the ccoresponding column in the penalty points 
        /// and severity level related grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Selected indices are handled from last to first so removing a name does not shift
            // the indices still to be handled.
            for (int i = this.lstBoxSeverities.SelectedIndices.Count - 1; i >= 0; i--)
            {
                if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
                {
                    // In the combined mode the column whose header shows the name is removed.
                    this.removeDGVColumn(this.displayInfo.SeverityLevelNames[this.lstBoxSeverities.SelectedIndices[i]]);
                }
                if (mode == LQAMode.OnlySeverityLevels)
                {
                    // In the severity-only mode each row loses the flag at the removed index,
                    // keeping flags aligned with the names.
                    for (int j = 0; j < this.catSubcatSLOnlyData.Count; j++)
                    {
                        (this.catSubcatSLOnlyData)[j].UsedSeverityLevels.RemoveAt(this.lstBoxSeverities.SelectedIndices[i]);
                    }
                }
                this.displayInfo.SeverityLevelNames.RemoveAt(this.lstBoxSeverities.SelectedIndices[i]);
            }
            // Rebinding refreshes the list box; the manual DataBindingComplete call then realigns
            // headers and visible columns in the severity-only mode.
            this.lstBoxSeverities.DataSource = null;
            this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
            this.dgvCategories_DataBindingComplete(sender, null);
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            // Runs only for a single selection that is not already first.
            if (this.lstBoxSeverities.SelectedIndices.Count == 1 && this.lstBoxSeverities.SelectedIndex > 0)
            {
                // For example names Minor, Major with Major selected become Major, Minor, and the
                // selection moves to index 0.
                int idx = this.lstBoxSeverities.SelectedIndex;
                string helper = this.displayInfo.SeverityLevelNames[idx];
                this.displayInfo.SeverityLevelNames[idx] = this.displayInfo.SeverityLevelNames[idx - 1];
                this.displayInfo.SeverityLevelNames[idx - 1] = helper;
                this.lstBoxSeverities.DataSource = null;
                this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
                this.lstBoxSeverities.SelectedIndices.Clear();
                this.lstBoxSeverities.SelectedIndex = idx - 1;


                // Headers are refreshed first; the per-row flags or severity/penalty pairs are
                // then swapped to follow the names.
                this.dgvCategories_DataBindingComplete(sender, null);
                changeTheSelectedSeverities(idx, idx - 1);
            }
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            // Runs only for a single selection that is not already last; otherwise it mirrors
            // btnMoveUp_Click.
            if (this.lstBoxSeverities.SelectedIndices.Count == 1 &&
                this.lstBoxSeverities.SelectedIndex < this.lstBoxSeverities.Items.Count - 1)
            {
                int idx = this.lstBoxSeverities.SelectedIndex;
                string helper = this.displayInfo.SeverityLevelNames[idx];
                this.displayInfo.SeverityLevelNames[idx] = this.displayInfo.SeverityLevelNames[idx + 1];
                this.displayInfo.SeverityLevelNames[idx + 1] = helper;
                this.lstBoxSeverities.DataSource = null;
                this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
                this.lstBoxSeverities.SelectedIndices.Clear();
                this.lstBoxSeverities.SelectedIndex = idx + 1;
                this.dgvCategories_DataBindingComplete(sender, null);
                changeTheSelectedSeverities(idx, idx + 1);
            }
        }

        /// <summary>
        /// Swaps the per-row entries at positions idx and p so each row's data stays under the
        /// moved severity, then rebinds the grid to the mode's list.
        /// </summary>
        private void changeTheSelectedSeverities(int idx, int p)
        {
            if (mode == LQAMode.OnlySeverityLevels)
            {
                for (int i = 0; i < this.catSubcatSLOnlyData.Count; i++)
                {
                    bool help = catSubcatSLOnlyData[i].UsedSeverityLevels[idx];
                    catSubcatSLOnlyData[i].UsedSeverityLevels[idx] =
                                                catSubcatSLOnlyData[i].UsedSeverityLevels[p];
                    catSubcatSLOnlyData[i].UsedSeverityLevels[p] = help;
                }
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcatSLOnlyData;
                this.dgvCategories.DataSource = source;
            }
            else if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                for (int i = 0; i < this.catSubcSLPPData.Count; i++)
                {
                    SeverityWithPenalty help = catSubcSLPPData[i].SeveritiesAndPenalites[idx];
                    catSubcSLPPData[i].SeveritiesAndPenalites[idx] =
                                                catSubcSLPPData[i].SeveritiesAndPenalites[p];
                    catSubcSLPPData[i].SeveritiesAndPenalites[p] = help;
                }
                BindingSource source = new BindingSource();
                source.AllowNew = true;
                source.DataSource = catSubcSLPPData;
                dgvCategories.DataSource = source;
            }
        }

        /// <summary>
        /// Changes the hearder text of the selected column, by updating the lstBoxSeverities and in consequence the displayInfo.SeverityLevelNames.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateSeverity_Click(object sender, EventArgs e)
        {
            // Runs only for a single selection; the name at that index becomes the trimmed text of
            // the input box.
            if (this.lstBoxSeverities.SelectedIndices.Count == 1)
            {
                int idx = this.lstBoxSeverities.SelectedIndex;
                string helper = this.displayInfo.SeverityLevelNames[idx];
                this.displayInfo.SeverityLevelNames[idx] = this.txtBNewSeverity.Text.Trim();
                this.lstBoxSeverities.DataSource = null;
                this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
                // Column 2 + idx is the severity's column because columns 0 and 1 are category and
                // subcategory.
                this.dgvCategories.Columns[2 + idx].HeaderText = this.displayInfo.SeverityLevelNames[idx];
                this.dgvCategories_DataBindingComplete(sender, null);
                // Reselecting the index raises SelectedIndexChanged again, which refills the input
                // box and button states.
                this.lstBoxSeverities.ClearSelected();
                this.lstBoxSeverities.SelectedIndex = idx;
            }
        }
        /// <summary>
        /// Highlights the new row at the end of the DataGridView and scrolls to it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkLblAddNewCat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // RowCount - 1 is the new-row line, so the grid scrolls to it.
            this.dgvCategories.Rows[this.dgvCategories.NewRowIndex].DefaultCellStyle.BackColor = Color.Yellow;
            this.dgvCategories.FirstDisplayedScrollingRowIndex = this.dgvCategories.RowCount - 1;
        }

        /// <summary>
        /// removes the selected row/category from the data grid view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkLblRemoveCat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            // Collects each row touched by a selected cell once, skipping the new-row line, and
            // sorts ascending because the removal helpers delete from the end of that order.
            List<int> selectedCellIndices = new List<int>();
            foreach (DataGridViewCell cell in this.dgvCategories.SelectedCells)
            {
                if (cell.RowIndex != this.dgvCategories.NewRowIndex && !selectedCellIndices.Contains(cell.RowIndex))
                {
                    selectedCellIndices.Add(cell.RowIndex);
                }
            }
            selectedCellIndices.Sort();
            // Removal goes to the helper of the current mode; the listeners are notified
            // afterwards in every mode.
            if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                removeRowsNoPPNoSL(selectedCellIndices);
            }
            else if (mode == LQAMode.OnlyPenaltyPoints)
            {
                removeRowsPPOnly(selectedCellIndices);
            }
            else if (mode == LQAMode.OnlySeverityLevels)
            {
                removeRowsSLOnly(selectedCellIndices);
            }
            else
            {
                removeRowsPPSL(selectedCellIndices);
            }
            if (this.modelEntryDeleted != null)
            {
                modelEntryDeleted();
            }
        }

        /// <summary>
        /// This event captures every row selection in the severity level list and allows the selected rows to be removed,
        /// renamed and moved accornding to other rules.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBoxSeverities_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With one selection, Move up is enabled unless it is first and Move down unless it is
            // last, and the name is copied into the input box for Update.
            if (this.lstBoxSeverities.SelectedIndices.Count == 1)
            {
                if (this.lstBoxSeverities.SelectedIndex > 0)
                {
                    this.btnMoveUp.Enabled = true;
                }
                else
                {
                    this.btnMoveUp.Enabled = false;
                }
                if (this.lstBoxSeverities.SelectedIndex < this.lstBoxSeverities.Items.Count - 1)
                {
                    this.btnMoveDown.Enabled = true;
                }
                else
                {
                    this.btnMoveDown.Enabled = false;
                }
                this.btnRemove.Enabled = true;
                this.btnUpdateSeverity.Enabled = true;
                this.txtBNewSeverity.Text = (string)this.lstBoxSeverities.SelectedValue;

            }
            else
            {
                // With none or several selected only Remove can apply, and only when something is
                // selected; the input box is cleared.
                this.btnMoveDown.Enabled = this.btnMoveUp.Enabled = false;
                this.btnUpdateSeverity.Enabled = false;

                if (this.lstBoxSeverities.SelectedIndices.Count == 0)
                {
                    this.btnRemove.Enabled = false;
                }
                else
                {
                    this.btnRemove.Enabled = true;
                }
                this.txtBNewSeverity.Text = "";
            }
        }

        /// <summary>
        /// Disabling the list box unbinds it so it shows nothing; enabling rebinds it to the live
        /// name list, once displayInfo exists.
        /// </summary>
        private void lstBoxSeverities_EnabledChanged(object sender, EventArgs e)
        {
            if (lstBoxSeverities.Enabled && displayInfo != null)
            {
                this.lstBoxSeverities.DataSource = this.displayInfo.SeverityLevelNames;
            }
            else
            {
                lstBoxSeverities.DataSource = null;
            }
        }

        /// <summary>
        /// Runs on every DataSource change: in the severity modes the grid is read-only while no
        /// names exist, and the name buttons follow whether any names exist.
        /// </summary>
        private void lstBoxSeverities_DataSourceChanged(object sender, EventArgs e)
        {
            if (mode == LQAMode.OnlySeverityLevels || mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                this.dgvCategories.ReadOnly = (displayInfo.SeverityLevelNames.Count == 0) ? true : false;
            }

            if (displayInfo.SeverityLevelNames.Count > 0)
            {
                SetEnableForSeverityNames(true);
            }
            else {
                SetEnableForSeverityNames(false);
            }

        }

        /// <summary>
        /// Only the displayed text changes, not the cell value: an empty value cell of an existing
        /// row shows "---" in the combined mode and "0" in the penalty-only mode.
        /// </summary>
        private void dgvCategories_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                if (e.ColumnIndex >= 2 && e.RowIndex < this.dgvCategories.NewRowIndex && e.Value == null)
                {
                    e.Value = "---";
                }
            }
            else if (mode == LQAMode.OnlyPenaltyPoints)
            {
                if (e.ColumnIndex >= 2 && e.RowIndex < this.dgvCategories.NewRowIndex && e.Value == null)
                {
                    e.Value = "0";
                }
            }
        }
        /// <summary>
        /// Makes the severity level columns visible, sets the corresponding header text and 
        /// makes the unused severity columns invisible.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvCategories_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (mode == LQAMode.OnlySeverityLevels)
            {
                for (int i = 2; i < 2 + this.displayInfo.SeverityLevelNames.Count; i++)
                {
                    this.dgvCategories.Columns[i].Visible = true;
                    this.dgvCategories.Columns[i].HeaderText = this.displayInfo.SeverityLevelNames[i - 2];
                }
                for (int i = 2 + this.displayInfo.SeverityLevelNames.Count;
                         i < 2 + LQAModelCategorySubCategorySeverityLevelsDisplayInfo.MaximalNrOfSeverities; i++)
                {
                    this.dgvCategories.Columns[i].Visible = false;
                }
            }
        }

        #region data validating events\
        /// <summary>
        /// With a handler attached, the grid does not show its default data-error dialog; errors
        /// are ignored here.
        /// </summary>
        private void dgvCategories_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void dgvCategories_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The grid row is stored before any mode check, so it is set in every mode.
            this.actualRow = this.dgvCategories.Rows[e.RowIndex];
            if (this.mode == LQAMode.OnlySeverityLevels)
            {
                // In the severity-only mode a row being entered gets a flag list if it has none,
                // and the new-row line gets one true flag per name.
                if (this.catSubcatSLOnlyData.Count > 0)
                {
                    if (e.RowIndex >= 0 && e.RowIndex < this.catSubcatSLOnlyData.Count)
                    {
                        if (this.catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels == null)
                            this.catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels = new List<bool>();
                        if (e.RowIndex == this.dgvCategories.NewRowIndex)
                        {
                            foreach (string s in this.displayInfo.SeverityLevelNames)
                            {
                                this.catSubcatSLOnlyData[e.RowIndex].UsedSeverityLevels.Add(true);
                            }
                        }
                    }
                }
                else
                {
                    // With no rows yet, a blank row with all severities marked used is added to
                    // the list, so the first typed row has backing data.
                    List<bool> helper = new List<bool>();
                    foreach (string s in this.displayInfo.SeverityLevelNames)
                    {
                        helper.Add(true);
                    }
                    this.catSubcatSLOnlyData.Add(new LQAModelCategorySubCategorySeverityLevelsDisplayInfo("", "", helper, ""));
                }
            }
        }

        /// <summary>
        /// Validation runs after the grid has accepted the row, so the row's values are already in
        /// the bound list.
        /// </summary>
        private void dgvCategories_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            validateContent(e);
        }
        
        /// <summary>
        /// Revalidates every row of the live list whenever a row with a non-empty first cell is
        /// left. Each valid row is added to a new model, each invalid row is colored with a
        /// tooltip, and consistencyProblem receives the result. The new model then replaces
        /// displayInfo and the background model.
        /// </summary>
        private void validateContent(DataGridViewCellEventArgs e)
        {
            if (dgvCategories[0, e.RowIndex].Value != null && !dgvCategories[0, e.RowIndex].Value.ToString().Equals(""))
            {
            //do nothing on empty new row
                newModel = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                                            displayInfo.SeverityLevelsUsed, displayInfo.UsePenaltyPoints,
                                            displayInfo.SeverityLevelNames,
                                            displayInfo.RequiresReviewerCommenting);
                // The comment box text is saved into the row just validated, then every row before
                // the new-row line is checked.
                if (mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
                {
                    if (e.RowIndex < this.catSubcatNoPPNoSLData.Count)
                    {
                        this.catSubcatNoPPNoSLData[e.RowIndex].Comment = this.txtBComment.Text;
                    }
                    // In this branch the local flag turns true once any row is in error, and the
                    // field receives its negation.
                    bool allValsValid = false;
                    List<string> problematicCategories = new List<string>();
                    problematicCategories = problematicCategoriesNoPPNoSL();
                    for (int i = 0; i < this.catSubcatNoPPNoSLData.Count; i++)
                    {
                        if (i < this.dgvCategories.NewRowIndex && this.catSubcatNoPPNoSLData[i].Category != null)
                        {
                            // A category listed as problematic is used both with and without
                            // subcategory; its rows without subcategory are flagged, for example
                            // (A, "") beside (A, "x"), while (A, "x") is still added.
                            if (problematicCategories.Contains(this.catSubcatNoPPNoSLData[i].Category))
                            {
                                if (this.catSubcatNoPPNoSLData[i].Subcategory == null ||
                                     this.catSubcatNoPPNoSLData[i].Subcategory == "")
                                {
                                    setErrorOnDGVRow(this.inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, i);
                                    allValsValid = true;
                                }
                                else
                                {
                                    // AddModelEnrty returning false means the model refused the
                                    // entry, reported here as an existing identical entry.
                                    if (!newModel.AddModelEnrty(this.catSubcatNoPPNoSLData[i].Category, this.catSubcatNoPPNoSLData[i].Subcategory,
                                  this.catSubcatNoPPNoSLData[i].Comment, -1, -1))
                                    {
                                        string cellError= RentaZoResourceManager.Instance.GetString(
                                                                    "LQAModelEditor.SameEntryExists");
                                        setErrorOnDGVRow(cellError , Color.PaleVioletRed, i);
                                        allValsValid = true;
                                    }
                                    else
                                    {
                                        setErrorOnDGVRow("", Color.White, i);
                                    }
                                }
                            }
                            else
                            {
                                if (!newModel.AddModelEnrty(this.catSubcatNoPPNoSLData[i].Category, this.catSubcatNoPPNoSLData[i].Subcategory,
                                        this.catSubcatNoPPNoSLData[i].Comment, -1, -1))
                                {
                                    string cellError = RentaZoResourceManager.Instance.GetString(
                                                            "LQAModelEditor.SameEntryExists");
                                    setErrorOnDGVRow(cellError, Color.PaleVioletRed, i);
                                    allValsValid = true;
                                }
                                else
                                {
                                    setErrorOnDGVRow("", Color.White, i);
                                }
                            }
                        }
                    }
                    allValuesAreValidOnThisCtrl = !allValsValid;
                    if (consistencyProblem != null)
                        consistencyProblem(allValuesAreValidOnThisCtrl &&
                                                areEntriesValidOnMappingCtrl &&
                                                    areEntriesValidOnPFCtrl);
                }
                else if (this.mode == LQAMode.OnlyPenaltyPoints)
                {
                    // As above, the flag is true once an error is found; rows with an empty
                    // category are flagged at once.
                    if (e.RowIndex < this.catSubcatPPOnlyData.Count)
                    {
                        this.catSubcatPPOnlyData[e.RowIndex].Comment = this.txtBComment.Text;
                    }
                    bool allValsValid = false;
                    List<string> problematicCategories = new List<string>();
                    problematicCategories = problematicCategoriesPPOnly();

                    for (int i = 0; i < this.catSubcatPPOnlyData.Count; i++)
                    {
                        if (this.catSubcatPPOnlyData[i].Category == null ||
                                                        this.catSubcatPPOnlyData[i].Category == "")
                        {
                            setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, i);
                            allValsValid = true;
                        }
                        else
                        {
                            if (problematicCategories.Contains(this.catSubcatPPOnlyData[i].Category))
                            {
                                if (this.catSubcatPPOnlyData[i].Subcategory == null ||
                                                                   this.catSubcatPPOnlyData[i].Subcategory == "")
                                {
                                    //the category is used with and without subcategory
                                    setErrorOnDGVRow(this.inconsistentUseOfSubcategoriesErrorDescriptor, Color.PaleVioletRed, i);
                                    allValsValid = true;
                                    continue;
                                }
                            }
                            // Rows passing the checks are added with severity -1 and the parsed
                            // penalty; int.Parse throws if the text is not a number.
                            if (!newModel.AddModelEnrty(this.catSubcatPPOnlyData[i].Category, this.catSubcatPPOnlyData[i].Subcategory,
                                                          this.catSubcatPPOnlyData[i].Comment, -1,
                                                                int.Parse(this.catSubcatPPOnlyData[i].PenaltyPoints)))
                            {
                                string errMessage = RentaZoResourceManager.Instance.GetString("LQAModelEditor.CannotSaveErrorText");
                                setErrorOnDGVRow(errMessage, Color.PaleVioletRed, i);
                                allValsValid = true;
                            }
                            else
                            {
                                setErrorOnDGVRow("", Color.White, i);
                            }
                        }
                    }
                    allValuesAreValidOnThisCtrl = !allValsValid;
                    if (consistencyProblem != null)
                        consistencyProblem(!allValsValid &&
                                                areEntriesValidOnMappingCtrl &&
                                                    areEntriesValidOnPFCtrl);
                }
                else if (this.mode == LQAMode.OnlySeverityLevels)
                {
                    // In this branch the local flag means the opposite: it starts true and turns
                    // false at the first invalid row. The check runs only when the validated row
                    // has a category.
                    bool allValsValid = true;
                    bool validContent;
                    if (e.RowIndex < this.catSubcatSLOnlyData.Count)
                    {
                        if (this.catSubcatSLOnlyData[e.RowIndex].Category != null)
                        {
                            this.catSubcatSLOnlyData[e.RowIndex].Comment = this.txtBComment.Text;
                            validContent = true;
                            List<string> problematicCategories = new List<string>();
                            problematicCategories = problematicCategoriesSLOnly();
                            for (int i = 0; i < this.catSubcatSLOnlyData.Count; i++)
                            {
                                if (problematicCategories.Contains(this.catSubcatSLOnlyData[i].Category) &&
                                    (this.catSubcatSLOnlyData[i].Subcategory == null ||
                                        this.catSubcatSLOnlyData[i].Subcategory.Equals("")))
                                {
                                    setErrorOnDGVRow(this.inconsistentUseOfSubcategoriesErrorDescriptor,
                                                Color.PaleVioletRed, i);
                                    validContent = false;
                                }
                                else
                                {
                                    // A row is valid only when it uses at least one severity and
                                    // every one of its entries is accepted; for example flags
                                    // false, false give a count of 0 and the row is flagged.
                                    validContent = true;
                                    int penPointCnt = 0;
                                    for (int j = 0; j < this.catSubcatSLOnlyData[i].UsedSeverityLevels.Count; j++)
                                    {
                                        if (this.catSubcatSLOnlyData[i].UsedSeverityLevels[j])
                                        {
                                            penPointCnt++;
                                            validContent = validContent && newModel.AddModelEnrty(this.catSubcatSLOnlyData[i].Category,
                                                this.catSubcatSLOnlyData[i].Subcategory,
                                                this.catSubcatSLOnlyData[i].Comment, j, -1);
                                        }
                                    }
                                    if (penPointCnt == 0)
                                        validContent = false;
                                }
                                // Once false, the flag stays false for the remaining rows.
                                allValsValid = allValsValid ? validContent : false;
                                if (!validContent)
                                {
                                    setErrorOnDGVRow(this.generalErrorDescriptor, Color.PaleVioletRed, i);
                                }
                                else
                                {
                                    setErrorOnDGVRow("", Color.White, i);
                                }
                            }
                            allValuesAreValidOnThisCtrl = allValsValid;
                            if (this.consistencyProblem != null)
                                consistencyProblem(allValsValid && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
                        }
                    }
                }
                else if (this.mode == LQAMode.PenaltyPointsAndSeverityLevels)
                {
                    // As in the first two modes, the flag turns true once any row is in error.
                    if (e.RowIndex < this.catSubcSLPPData.Count)
                    {
                        this.catSubcSLPPData[e.RowIndex].Comment = this.txtBComment.Text;
                    }
                    bool allValsValid = false;
                    List<string> problematicCategories = new List<string>();
                    problematicCategories = problematicCategoriesPPSL();
                    for (int i = 0; i < this.catSubcSLPPData.Count; i++)
                    {
                        // A row counts when any of category, subcategory or severity list is set;
                        // an empty category is an error.
                        if (this.catSubcSLPPData[i].Category != null || this.catSubcSLPPData[i].Subcategory != null ||
                            this.catSubcSLPPData[i].SeveritiesAndPenalites != null)
                        {
                            if (this.catSubcSLPPData[i].Category == null || this.catSubcSLPPData[i].Category == "")
                            {
                                setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, i);
                                allValsValid = true;
                            }
                            else
                            {
                                if (problematicCategories.Contains(this.catSubcSLPPData[i].Category))
                                {
                                    if (this.catSubcSLPPData[i].Subcategory == null ||
                                                        this.catSubcSLPPData[i].Subcategory == "")
                                    {
                                        //the category is used with and without subcategory
                                        setErrorOnDGVRow(this.inconsistentUseOfSubcategoriesErrorDescriptor, 
                                                        Color.PaleVioletRed, i);
                                        allValsValid = true;
                                        continue;
                                    }
                                }
                                // Each pair with a real severity and a penalty other than -1 is an
                                // active severity and is added to the model; a pair whose severity
                                // index is -1 flags the row.
                                int activeSeverityFound = 0;
                                for (int j = 0; j < this.catSubcSLPPData[i].SeveritiesAndPenalites.Count; j++)
                                {
                                    int severityIdx = -1;
                                    int penPoint = -1;
                                    if (this.catSubcSLPPData[i].SeveritiesAndPenalites[j].SeverityIdx != -1)
                                    {
                                        severityIdx = this.catSubcSLPPData[i].SeveritiesAndPenalites[j].SeverityIdx;
                                        penPoint = this.catSubcSLPPData[i].SeveritiesAndPenalites[j].PenaltyPoint;
                                    }

                                    if (severityIdx != -1 && this.catSubcSLPPData[i].Category != null)
                                    {
                                        if (penPoint != -1)
                                        {
                                            activeSeverityFound++;
                                            if (!newModel.AddModelEnrty(this.catSubcSLPPData[i].Category,
                                                                        this.catSubcSLPPData[i].Subcategory,
                                                                        this.catSubcSLPPData[i].Comment,
                                                                        severityIdx, penPoint))
                                            {
                                                setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, i);
                                                allValsValid = true;
                                            }
                                            else
                                            {
                                                setErrorOnDGVRow("", Color.White, i);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, i);
                                        allValsValid = true;
                                    }
                                }
                                // A row where every severity is -1 has no active severity and is
                                // flagged; for example (0,5), (1,-1) has one active severity.
                                if (activeSeverityFound == 0)
                                {
                                    setErrorOnDGVRow(generalErrorDescriptor, Color.PaleVioletRed, i);
                                    allValsValid = true;
                                }
                            }
                        }
                    }
                    allValuesAreValidOnThisCtrl = !allValsValid;
                    if (consistencyProblem != null)
                        consistencyProblem(!allValsValid && areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);
                }
                // This runs after every mode branch, so rows that failed are simply missing from
                // the model that becomes the background model.
                newModel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
                newModel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
                displayInfo = new LQADisplayInfo(newModel);
                containerControl.BackgroundModel = newModel;
            }
        }

        /// <summary>
        /// Returns the categories used both with and without a subcategory: the first pass collects
        /// categories having a row without subcategory, the second keeps those also having a row
        /// with one. For example rows (A,""), (A,"x"), (A,"y"), (B,"") return A twice; callers only
        /// use Contains, so repeats do not matter.
        /// </summary>
        private List<string> problematicCategoriesNoPPNoSL()
        {
            List<string> potentialProblematicCategories = new List<string>();
            List<string> problematicCategories = new List<string>();
            foreach (LQAModelCategorysubCategoryDisplayInfo row in this.catSubcatNoPPNoSLData)
            {
                if (row.Category != null && row.Category != "")
                {
                    if (row.Subcategory == null || row.Subcategory == "")
                    {
                        potentialProblematicCategories.Add(row.Category);
                    }
                }
            }
            potentialProblematicCategories = potentialProblematicCategories.Distinct().ToList();
            foreach (LQAModelCategorysubCategoryDisplayInfo row in this.catSubcatNoPPNoSLData)
            {
                if (potentialProblematicCategories.Contains(row.Category) && row.Subcategory != null &&
                                                                row.Subcategory != "")
                {
                    problematicCategories.Add(row.Category);
                }
            }
            return problematicCategories;
        }

        /// <summary>
        /// Same two-pass check as problematicCategoriesNoPPNoSL over the penalty-only rows.
        /// </summary>
        private List<string> problematicCategoriesPPOnly()
        {
            List<string> potentialProblematicCategories = new List<string>();
            List<string> problematicCategories = new List<string>();
            foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo row in this.catSubcatPPOnlyData)
            {
                if (row.Category != null && row.Category != "")
                {
                    if (row.Subcategory == null || row.Subcategory == "")
                    {
                        potentialProblematicCategories.Add(row.Category);
                    }
                }
            }
            potentialProblematicCategories = potentialProblematicCategories.Distinct().ToList();
            foreach (LQAModelCategorysubCategoryPenaltyPointsDisplayInfo row in this.catSubcatPPOnlyData)
            {
                if (potentialProblematicCategories.Contains(row.Category) && row.Subcategory != null &&
                                                                row.Subcategory != "")
                {
                    problematicCategories.Add(row.Category);
                }
            }
            return problematicCategories;
        }

        /// <summary>
        /// This handler has no init guard: it copies the flag into displayInfo and rebuilds the
        /// background model with every existing entry, mapping and criterion.
        /// </summary>
        private void cBoxRequireCommentingOnErrors_CheckedChanged(object sender, EventArgs e)
        {
            displayInfo.RequiresReviewerCommenting = cBoxRequireCommentingOnErrors.Checked;
            //Update the Background Model to recieve the same value for severity levels and penalty points checkbox as the user desired
            LQAModel newmodel = new LQAModel(containerControl.BackgroundModel.Name, Guid.NewGuid(),
                                        this.displayInfo.SeverityLevelsUsed,
                                        this.displayInfo.UsePenaltyPoints,
                                        this.displayInfo.SeverityLevelNames,
                                            displayInfo.RequiresReviewerCommenting);
            //Update the Background Model with the Model Entries that exist at this point
            foreach (ModelEntry mE in containerControl.BackgroundModel.GetModelEntries())
            {
                foreach (SeverityWithPenalty sevPen in mE.CatSubcatDescriptor.SeveritiesAndPenalties)
                {
                    newmodel.AddModelEnrty(mE.CategoryName, mE.SubcategoryName,
                                mE.CatSubcatDescriptor.ErrorCategoryComment, sevPen.SeverityIdx, sevPen.PenaltyPoint);
                }
            }
            newmodel.QAtoLQAMapping = containerControl.BackgroundModel.QAtoLQAMapping;
            newmodel.PassFailCriterion = containerControl.BackgroundModel.PassFailCriterion;
            containerControl.BackgroundModel = newmodel;
        }

        /// <summary>
        /// Same two-pass check over the severity-only rows.
        /// </summary>
        private List<string> problematicCategoriesSLOnly()
        {
            List<string> potentialProblematicCategories = new List<string>();
            List<string> problematicCategories = new List<string>();
            foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo row in this.catSubcatSLOnlyData)
            {
                if (row.Category != null && row.Category != "")
                {
                    if (row.Subcategory == null || row.Subcategory == "")
                    {
                        potentialProblematicCategories.Add(row.Category);
                    }
                }
            }
            potentialProblematicCategories = potentialProblematicCategories.Distinct().ToList();
            foreach (LQAModelCategorySubCategorySeverityLevelsDisplayInfo row in this.catSubcatSLOnlyData)
            {
                if (potentialProblematicCategories.Contains(row.Category) && row.Subcategory != null &&
                                                                row.Subcategory != "")
                {
                    problematicCategories.Add(row.Category);
                }
            }
            return problematicCategories;
        }

        /// <summary>
        /// Same two-pass check over the combined-mode rows.
        /// </summary>
        private List<string> problematicCategoriesPPSL()
        {
            List<string> potentialProblematicCategories = new List<string>();
            List<string> problematicCategories = new List<string>();
            foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo row in this.catSubcSLPPData)
            {
                if (row.Category != null && row.Category != "")
                {
                    if (row.Subcategory == null || row.Subcategory == "")
                    {
                        potentialProblematicCategories.Add(row.Category);
                    }
                }
            }
            potentialProblematicCategories = potentialProblematicCategories.Distinct().ToList();
            foreach (LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo row in this.catSubcSLPPData)
            {
                if (potentialProblematicCategories.Contains(row.Category) && row.Subcategory != null &&
                                                                row.Subcategory != "")
                {
                    problematicCategories.Add(row.Category);
                }
            }
            return problematicCategories;
        }

        /// <summary>
        /// In the severity-only mode a click on a flag cell toggles it with one click instead of
        /// needing a separate edit step.
        /// </summary>
        private void dgvCategories_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (this.mode == LQAMode.OnlySeverityLevels)
            {
                if (e.ColumnIndex >= 2)
                {
                    if (e.RowIndex >=0)
                    {
                        oneClickOnly(e.ColumnIndex, e.RowIndex);
                        // If this row's category is still empty, the category of the row above is
                        // copied into it; for example row 3 with no category takes row 2's
                        // category.
                        if (e.RowIndex > 0)
                        {
                            if (dgvCategories[0, e.RowIndex].EditedFormattedValue == null ||
                                        dgvCategories[0, e.RowIndex].EditedFormattedValue.ToString() == "")
                            {
                                    //if the currenet cell is still an empty string
                                if (e.RowIndex > 0)
                                {
                                    dgvCategories[0, e.RowIndex].Value = dgvCategories[0, e.RowIndex - 1].Value;
                                }
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Only a single selected cell loads a comment, taken from the mode's list for that row;
        /// with several selected cells the comment box is left alone.
        /// </summary>
        private void dgvCategories_SelectionChanged(object sender, EventArgs e)
        {
            int index = -1;
            if (this.dgvCategories.SelectedCells.Count == 1)
            {
                index = this.dgvCategories.SelectedCells[0].RowIndex;
                    if (this.mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
                    {
                        if (index >= 0 && index < this.catSubcatNoPPNoSLData.Count)
                            this.txtBComment.Text = this.catSubcatNoPPNoSLData[index].Comment;
                    }
                    else if(this.mode == LQAMode.OnlyPenaltyPoints)
                    {
                        if (index >= 0 && index < this.catSubcatPPOnlyData.Count)
                            this.txtBComment.Text = this.catSubcatPPOnlyData[index].Comment;
                    }
                    else if (this.mode == LQAMode.OnlySeverityLevels)
                    {
                        if (index >= 0 && index < this.catSubcatSLOnlyData.Count)
                            this.txtBComment.Text = this.catSubcatSLOnlyData[index].Comment;
                    }
                    else //mode == LQAMode.PenaltyPointsAndSeverityLevels
                    {
                        if (index >= 0 && index < this.catSubcSLPPData.Count)
                            this.txtBComment.Text = this.catSubcSLPPData[index].Comment;
                    }
            }
        }

        /// <summary>
        /// The comment box is cleared and then filled from the added row when that row exists in
        /// the mode's list.
        /// </summary>
        private void dgvCategories_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.txtBComment.Clear();
            if (this.mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                if (e.RowIndex >= 0 && e.RowIndex < this.catSubcatNoPPNoSLData.Count)
                    this.txtBComment.Text = this.catSubcatNoPPNoSLData[e.RowIndex].Comment;
            }
            else if (this.mode == LQAMode.OnlyPenaltyPoints)
            {
                if (e.RowIndex >= 0 && e.RowIndex < this.catSubcatPPOnlyData.Count)
                    this.txtBComment.Text = this.catSubcatPPOnlyData[e.RowIndex].Comment;
            }
            else if (this.mode == LQAMode.OnlySeverityLevels)
            {
                if (e.RowIndex >= 0 && e.RowIndex < this.catSubcatSLOnlyData.Count)
                    this.txtBComment.Text = this.catSubcatSLOnlyData[e.RowIndex].Comment;
            }
            else //mode == LQAMode.PenaltyPointsAndSeverityLevels
            {
                if (e.RowIndex >= 0 && e.RowIndex < this.catSubcSLPPData.Count)
                    this.txtBComment.Text = this.catSubcSLPPData[e.RowIndex].Comment;
            }
        }

        /// <summary>
        /// For the subcategory column the editing text box gets focus and text handlers; each is
        /// removed before being added, so repeated editing does not attach them twice.
        /// </summary>
        private void dgvCategories_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (this.dgvCategories.CurrentCell.ColumnIndex == 1)
            {
                e.CellStyle.BackColor = Color.White;
                TextBox tb = e.Control as TextBox;
                tb.GotFocus -= new EventHandler(tb_FocusColor);
                tb.LostFocus -= new EventHandler(tb_FocusColor);
                tb.TextChanged -= new EventHandler(LQAModelEditorControl_TextChanged);
                tb.GotFocus += new EventHandler(tb_FocusColor);
                tb.LostFocus += new EventHandler(tb_FocusColor);
                tb.TextChanged += new EventHandler(LQAModelEditorControl_TextChanged);
            }
            if (this.mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                // In the combined mode a row without a severity list gets one pair per name with
                // penalty 0 before editing starts; the current row must exist in catSubcSLPPData.
                if (this.catSubcSLPPData[this.dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites == null)
                {
                    this.catSubcSLPPData[this.dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites = new List<SeverityWithPenalty>(); 
                    int severIdx = 0;
                    foreach (string s in displayInfo.SeverityLevelNames)
                    {
                        this.catSubcSLPPData[this.dgvCategories.CurrentCell.RowIndex].SeveritiesAndPenalites.
                                                        Add( new SeverityWithPenalty(severIdx++, 0));
                    }
                }
                if (this.dgvCategories.CurrentCell.ColumnIndex >= 2)
                {
                    ComboBox cb = e.Control as ComboBox;
                    if (cb != null)
                    {
                        // DropDown style lets the user type a penalty that is not yet among the
                        // choices; CellValidating then adds it.
                        cb.DropDownStyle = ComboBoxStyle.DropDown;
                    }
                }
            }
        }

        private void dgvCategories_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Category and subcategory text is trimmed at both ends before it is accepted.
            if (e.ColumnIndex == 0 || e.ColumnIndex == 1)
            {
                if (this.dgvCategories.EditingControl != null)
                {
                    this.dgvCategories.EditingControl.Text = e.FormattedValue.ToString().Trim();//removes all whitespaces
                }
            }
            if (this.mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
                // In the combined mode a value typed into a severity column of an existing row
                // must parse as a non-negative integer, except the "---" placeholder.
                if (e.RowIndex < this.dgvCategories.NewRowIndex && this.displayInfo.SeverityLevelNames.Count > 0 &&
                    this.dgvCategories.CurrentCell.ColumnIndex >= 2 && e.FormattedValue.ToString() != "---")
                {
                    int res = -1;
                    bool checkParse = int.TryParse(e.FormattedValue.ToString(), out res);
                    if (!checkParse || res < 0)
                    {
                        string errmessage = RentaZoResourceManager.Instance.GetString(
                                                                "LQAModelEditorControl.InvalidNumber.Text");
                        string errCaption = RentaZoResourceManager.Instance.GetString(
                                                        "LQAModelEditorControl.InvalidNumber.Caption");
                        MessageBox.Show(this, errmessage, errCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        setErrorOnDGVRow(errmessage, Color.PaleVioletRed, e.RowIndex);
                        // Cancelling keeps the user in the cell until the value is fixed, and the
                        // row is reported as inconsistent.
                        e.Cancel = true;
                        if (consistencyProblem != null)
                            consistencyProblem(false);
                        return;
                    }
                    else
                    {
                        this.dgvCategories[e.ColumnIndex, e.RowIndex].Style.BackColor = Color.White;
                        DataGridViewColumn col = this.dgvCategories.Columns[e.ColumnIndex];
                        DataGridViewComboBoxColumn cb = col as DataGridViewComboBoxColumn;
                        // A new valid number is added to the shared choices, re-sorted, and the
                        // edit is committed and reassigned so the combo cell accepts a value it
                        // did not list.
                        if (this.bindingSourceForSevPens.FindAll(
                                                delegate(PenPointSevLevelDisplayInfo element) 
                                                { return element.Point == res.ToString(); }).Count == 0)
                        {
                            this.bindingSourceForSevPens.Add(new PenPointSevLevelDisplayInfo(true, res));
                            this.bindingSourceForSevPens.Sort();
                            cb.DataSource = bindingSourceForSevPens;
                            this.dgvCategories.CommitEdit(DataGridViewDataErrorContexts.Commit);
                            this.dgvCategories[e.ColumnIndex, e.RowIndex].Value = e.FormattedValue;
                            //force select, else null values are bound to the sev pens
                        }
                    }
                    // Column index minus 2 gives the severity index; for example column 3 stores
                    // the penalty for severity 1 in the row's list.
                    SeverityWithPenalty severityAndPenalty =
                        new SeverityWithPenalty(e.ColumnIndex - 2, int.Parse(e.FormattedValue.ToString()));
                    this.catSubcSLPPData[e.RowIndex].SeveritiesAndPenalites[e.ColumnIndex - 2] = severityAndPenalty;
                    if (this.consistencyProblem != null)
                        consistencyProblem(areEntriesValidOnMappingCtrl && areEntriesValidOnPFCtrl);

                }

            }
            if (this.mode == LQAMode.OnlyPenaltyPoints)
            {
                // In the penalty-only mode column 2 holds the penalty; a value that is not a
                // non-negative integer cancels the edit and flags the row.
                if (e.ColumnIndex == 2 && e.RowIndex != this.dgvCategories.NewRowIndex)//if the penalty values is inserted...
                {
                    int penPoint=-1;
                    bool checkParse = int.TryParse(this.dgvCategories[e.ColumnIndex, e.RowIndex].
                                                                EditedFormattedValue.ToString(), out penPoint);
                    if (!checkParse || penPoint<0)
                    {
                        e.Cancel = true;
                        string penPointErrorMessage =
                                RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.InvalidNumericValueForPenaltyPoint");
                        setErrorOnDGVRow(penPointErrorMessage, Color.PaleVioletRed, e.RowIndex);                      
                    }
                    else
                    {
                        setErrorOnDGVRow("", Color.White, e.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Never cancels the row change; it only flags an existing row with an empty category, or
        /// in the penalty-only mode a missing penalty, and reports inconsistency. The severity
        /// modes check nothing here.
        /// </summary>
        private void dgvCategories_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            //check weather the category description and subcategory description has been altered
            if (this.mode == LQAMode.NoPenaltyPointsNoSeverityLevels)
            {
                if (e.RowIndex != this.dgvCategories.NewRowIndex && e.RowIndex < this.catSubcatNoPPNoSLData.Count &&
                    (this.catSubcatNoPPNoSLData[e.RowIndex].Category == null ||
                                                        this.catSubcatNoPPNoSLData[e.RowIndex].Category == ""))
                {
                    string emptyCategErrorMessage = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.MissingCategory");
                    setErrorOnDGVRow(emptyCategErrorMessage, Color.PaleVioletRed, e.RowIndex);
                    if (this.consistencyProblem != null)
                        consistencyProblem(false);
                }
            }
            else if (this.mode == LQAMode.OnlyPenaltyPoints)
            {
                if (e.RowIndex != this.dgvCategories.NewRowIndex && e.RowIndex < this.catSubcatPPOnlyData.Count && 
                   (this.catSubcatPPOnlyData[e.RowIndex].Category == null ||
                            this.catSubcatPPOnlyData[e.RowIndex].Category == "" ||
                                this.catSubcatPPOnlyData[e.RowIndex].PenaltyPoints==null))
                {
                    string penPointErrorMessage = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.CatPPMissing");
                    setErrorOnDGVRow(penPointErrorMessage, Color.PaleVioletRed, e.RowIndex);
                    if (this.consistencyProblem != null)
                        consistencyProblem(false);
                }
            }
            else if (this.mode == LQAMode.OnlySeverityLevels)
            {
            }
            else if (this.mode == LQAMode.PenaltyPointsAndSeverityLevels)
            {
            }
        }

        private void dgvCategories_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Leaving an empty category cell on an existing row flags the row and reports
            // inconsistency.
            if (e.ColumnIndex == 0 && e.RowIndex < this.dgvCategories.NewRowIndex)
            {
                if (dgvCategories[e.ColumnIndex, e.RowIndex].EditedFormattedValue == null ||
                    dgvCategories[e.ColumnIndex, e.RowIndex].EditedFormattedValue.ToString() == "")
                {
                    string categoryIssue = RentaZoResourceManager.Instance.GetString("LQAModelEditorControl.CellLeaveEmptyCategory");
                    setErrorOnDGVRow(categoryIssue,
                        Color.PaleVioletRed, e.RowIndex);
                    if (this.consistencyProblem != null)
                    consistencyProblem(false);
                                            
                }
            }
        }

        /// <summary>
        /// Forwards content clicks to the cell click handler in the severity-only mode.
        /// </summary>
        private void dgvCategories_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (mode == LQAMode.OnlySeverityLevels)
            {
                dgvCategories_CellClick(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// Typing clears the red color set by the duplicate-name warning.
        /// </summary>
        private void txtBNewSeverity_TextChanged(object sender, EventArgs e)
        {
            this.txtBNewSeverity.BackColor = Color.White;
        }

        /// <summary>
        /// Sets the Background color of the cell that is currenrly in edit mode to WHITE.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_FocusColor(object sender, EventArgs e)
        {
            // Used both on focus gained and on focus lost, so the editor stays white either way.
            TextBox tb = sender as TextBox;
            tb.BackColor = Color.White;
        }

        /// <summary>
        /// While the subcategory is typed on a row without a category, the category of the row
        /// above is copied in, when that row has one; for example typing under a row with category
        /// "Style" fills "Style".
        /// </summary>
        private void LQAModelEditorControl_TextChanged(object sender, EventArgs e)
        {
            this.dgvCategories.CurrentCell.Style.BackColor = Color.White;
            int rowIdx = this.dgvCategories.CurrentCell.RowIndex;
            int colIdx = this.dgvCategories.CurrentCell.ColumnIndex;
            if (rowIdx <= this.dgvCategories.NewRowIndex && colIdx == 1 && 
                                        !this.dgvCategories[colIdx, rowIdx].EditedFormattedValue.ToString().Equals(""))
            {
                if (dgvCategories[0, rowIdx].Value == null || dgvCategories[0, rowIdx].Value.ToString() == "")
                {
                    if (rowIdx > 0 && dgvCategories[0, rowIdx - 1].Value != null && dgvCategories[0, rowIdx - 1].Value.ToString() != "")
                    {
                        dgvCategories[0, rowIdx].Value = dgvCategories[0, rowIdx - 1].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the cell's pending edit value, which must be a bool in a check-box cell, and
        /// stores its negation.
        /// </summary>
        private void oneClickOnly(int columnIdx, int rowIdx)
        {
            if (this.mode == LQAMode.OnlySeverityLevels && columnIdx >= 2)
            {
                bool helper = (bool)(this.dgvCategories[columnIdx, rowIdx] as DataGridViewCheckBoxCell)
                                .EditingCellFormattedValue;
                this.dgvCategories[columnIdx, rowIdx].Value = !helper;
            }
        }

        /// <summary>
        /// A click on a read-only grid in a severity mode without names explains why and moves
        /// focus to the severity input box.
        /// </summary>
        private void dgvCategories_Click(object sender, EventArgs e)
        {
            if (this.dgvCategories.ReadOnly && displayInfo.SeverityLevelNames.Count == 0 )
            {
                if (this.mode == LQAMode.OnlySeverityLevels ||
                    this.mode == LQAMode.PenaltyPointsAndSeverityLevels)
                {
                    if (displayInfo.SeverityLevelNames.Count == 0)
                    {
                        string noSevLevelsContent = RentaZoResourceManager.Instance.GetString(
                                                                        "LQAModelEditorControl.MissingSeverities.Text");
                        string noSevLevelsCaption = RentaZoResourceManager.Instance.GetString(
                                                                        "LQAModelEditorControl.MissingSeverities.Caption");
                        MessageBox.Show(this, noSevLevelsContent, noSevLevelsCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        this.txtBNewSeverity.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// With AutoCheck off, this click handler is the only way a click changes the check box.
        /// </summary>
        private void cBoxUsePenaltyPoints_Click(object sender, EventArgs e)
        {
            warnBeforeChangeChecked(cBoxUsePenaltyPoints);
        }

        /// <summary>
        /// Same as cBoxUsePenaltyPoints_Click for the severity check box.
        /// </summary>
        private void cBoxUSeSeverityLevels_Click(object sender, EventArgs e)
        {
            warnBeforeChangeChecked(this.cBoxUSeSeverityLevels);
        }

        #region layout managment

        /// <summary>
        /// Recomputes the layout from the actual client size, bottom up. For example with a 610x427
        /// client area the Add link sits at 410, the comment box at 368, and the grid starts 4
        /// below the settings box, at 205, with height 368 - 205 - 8 = 155.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The severity box starts 8 to the right of the settings box, at 270, and fills the
            // remaining width, 340 here.
            this.grBoxErrorSeverity.Location = new System.Drawing.Point(this.grBoxSettings.Right + 8, this.grBoxSettings.Top);
            this.grBoxErrorSeverity.Size = new System.Drawing.Size(this.ClientRectangle.Width - this.grBoxErrorSeverity.Left, this.grBoxSettings.Height);
            this.grBoxErrorSeverity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.linkLblAddNewCat.Location = new System.Drawing.Point(4, this.ClientRectangle.Height - this.linkLblAddNewCat.Height - 4);
            this.linkLblAddNewCat.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

            this.linkLblRemoveCat.Location = new System.Drawing.Point(this.ClientRectangle.Width - this.linkLblRemoveCat.Width - 4, this.ClientRectangle.Height - this.linkLblRemoveCat.Height - 4);
            this.linkLblRemoveCat.Anchor=AnchorStyles.Bottom |AnchorStyles.Right;

            // The comment box must be placed after the links, since its top is computed from the
            // Add link's top.
            this.txtBComment.Location = new System.Drawing.Point(0, this.linkLblAddNewCat.Top - this.txtBComment.Height - 4);
            this.txtBComment.Size = new System.Drawing.Size(this.ClientRectangle.Width, this.txtBComment.Height);
            this.txtBComment.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            // The grid is placed last because its height depends on the comment box position.
            this.dgvCategories.Location = new System.Drawing.Point(0, this.grBoxSettings.Bottom + 4);
            this.dgvCategories.Size = new System.Drawing.Size(this.ClientRectangle.Width, this.txtBComment.Top - this.dgvCategories.Top - 8);
            this.dgvCategories.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
        }

        #endregion
    }
}
