/*
 * A dialog that lets the user settle language code pairs claimed both by the configuration being
 * imported or saved and by an existing configuration. At startup it groups the conflicting pairs
 * by the existing config that owns each one, using the config manager's pair-to-name map, and
 * shows one summary line per owner. Below that, three lists hold the pairs: unresolved in the
 * middle, kept by existing configs on the left, and assigned to this config on the right. The move
 * buttons shift pairs between the lists, keeping each backing list index-aligned with its list
 * box. OK is enabled once a move empties the unresolved list and disabled whenever a pair goes
 * back to it. On OK, kept pairs are removed from the modified config, assigned pairs are moved to
 * it through the config manager, and its remaining pairs that no config yet owns are registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// this form is used to resolve language conflicts when a conflicting pseudoMT config file is imported, or when saving configs
    /// </summary>
    public class PseudoMTLanguageConflictResolverForm : Form
    {
        /// <summary>
        /// The config being imported or saved. solveConflicts edits this object in place, and
        /// callers read it back through ModifiedConfig.
        /// </summary>
        private PseudoMTConfiguration modifiedConfig;
        /// <summary>
        /// The language codes from the configuration to be imported/saved that aren't already assigned to an existing config
        /// </summary>
        private List<LangCodePair> unresolvedConflicts;
        /// <summary>
        /// Pairs the user leaves with their current owner. Entry i is always the pair shown at
        /// index i in lbExisting.
        /// </summary>
        private List<LangCodePair> assignedExisting;
        /// <summary>
        /// Pairs the user assigns to modifiedConfig. Entry i is always the pair shown at index i in
        /// lbImported.
        /// </summary>
        private List<LangCodePair> assignedImported;
        /// <summary>
        /// Maps each owning config name to its conflicting pairs. It is built once and never
        /// changed by the move buttons, so tooltips can find a pair's owner whichever list the pair
        /// is in.
        /// </summary>
        private Dictionary<string, List<LangCodePair>> conflictsByConfig;
        /// <summary>
        /// Index of the item under the pointer at the last mouse move, or -1 for none.
        /// getDisplayText indexes the hovered list with it.
        /// </summary>
        private int hoveredIndex;
        /// <summary>
        /// One tooltip shared by all three pair list boxes.
        /// </summary>
        private ToolTip toolTip;
        private readonly PseudoMTSettings settings;
        /// <summary>
        /// Created in initializeVariables rather than InitializeComponent, so it stays null in
        /// designer mode; Dispose checks for that.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// InitializeComponent must run first so the controls exist before texts are set.
        /// codeConflicts is kept by reference and the move buttons edit it, so the caller's list
        /// changes too.
        /// </summary>
        public PseudoMTLanguageConflictResolverForm(PseudoMTSettings settings, PseudoMTConfiguration config,
            List<LangCodePair> codeConflicts, bool isForImport)
        {
            this.settings = settings;
            this.InitializeComponent();

            // set texts from resource managers
            ControlLocalizer.SetAllTexts((typeof(PseudoMTLanguageConflictResolverForm)).Assembly, this);

            // In the designer the form returns before any data setup, so the backing lists and
            // components stay null.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            // Must run before initializeListBoxesAndConflictLists, which fills conflictsByConfig
            // and reads unresolvedConflicts.
            initializeVariables(config, codeConflicts);
            // Runs after SetAllTexts so the import or save wording replaces the localized defaults
            // of these two labels.
            initializeLabels(isForImport);
            initializeListBoxesAndConflictLists();
        }

        /// <summary>
        /// Chooses import or save wording for the header label and for the right-hand column label.
        /// </summary>
        private void initializeLabels(bool isForImport)
        {
            if (isForImport)
            {
                lblInclude.Text = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageResolver.ImportInlcude");
                lblImported.Text = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageResolver.AssignImport");
            }
            else
            {
                lblInclude.Text = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageResolver.SaveInlcude");
                lblImported.Text = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageResolver.AssignSave");
            }
        }

        /// <summary>
        /// Creates lists of existing configs - unresolved conflicts map. Fills the unresolved listbox with configuration names.
        /// </summary>
        private void initializeListBoxesAndConflictLists()
        {
            foreach (LangCodePair lcp in unresolvedConflicts)
            {
                string existingConfigName;
                // Every conflicting pair is expected to have an owner in this map. If it has none,
                // the name stays null and the ContainsKey call below throws.
                settings.ConfigManager.languageCodePairConfigName.TryGetValue(lcp, out existingConfigName);
                if (!conflictsByConfig.ContainsKey(existingConfigName))
                { // there is no list of unresolved conflicts corresponding to this config name
                    List<LangCodePair> conflicts = new List<LangCodePair>();
                    conflicts.Add(lcp);
                    conflictsByConfig.Add(existingConfigName, conflicts);
                }
                else
                {  // the list of unresolved conflicts corresponding to this config name already exists, add the conflict code pair.
                    conflictsByConfig[existingConfigName].Add(lcp);
                }
            }

            // add names of configs with unresolved conflicts to listbox
            foreach (string configName in conflictsByConfig.Keys)
            {
                // Joins the owner's pairs with ", ", putting no separator before the first. For
                // pairs P1 and P2 this gives "P1, P2", where each part is the pair's
                // ToStringExtension text.
                StringBuilder langCodePairsString = new StringBuilder();
                string separator = "";
                foreach (LangCodePair lcp in conflictsByConfig[configName])
                {
                    langCodePairsString.Append(separator);
                    langCodePairsString.Append(lcp.ToStringExtension());
                    separator = ", ";
                }

                string entryInListbox = langCodePairsString.ToString();
                // The resource format string receives the owner name and the joined pair text as
                // its two arguments.
                entryInListbox = string.Format(
                    RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageConflictsWith"),
                    configName,
                    entryInListbox
                );
                // This list box is display-only; its SelectionMode is None.
                lbConflictFileNames.Items.Add(entryInListbox);
            }

            // add unresolved conflicts to listbox
            foreach (LangCodePair lcp in this.unresolvedConflicts)
            {
                // Filled in the same order as unresolvedConflicts, so index i refers to the same
                // pair in both. Every move handler relies on this.
                lbUnresolved.Items.Add(lcp.ToStringExtension());
            }
        }

        /// <summary>
        /// Initializes variables in constructor
        /// </summary>
        /// <param name="config">the config being imported or saved</param>
        /// <param name="codeConflicts">the list of language code pair conflicts</param>
        private void initializeVariables(PseudoMTConfiguration config, List<LangCodePair> codeConflicts)
        {
            modifiedConfig = config;
            conflictsByConfig = new Dictionary<string, List<LangCodePair>>();
            assignedExisting = new List<LangCodePair>();
            assignedImported = new List<LangCodePair>();
            // The caller's list is not copied.
            unresolvedConflicts = codeConflicts;
            hoveredIndex = -1;
            // The container owns the tooltip, so Dispose frees it.
            components = new Container();
            toolTip = new ToolTip(components);
        }

        /// <summary>
        /// Moves a line from Unresolved to Existing
        /// </summary>
        private void btnToExisting_Click(object sender, EventArgs e)
        {
            // Worked example with 4 unresolved items. If index 1 is moved, 3 remain and index 1
            // (the old item 2) is selected. If index 3 is moved, 3 remain, 3 is not below 3, so
            // index 2 is selected. If the only item is moved, nothing remains and OK is enabled.
            int index = lbUnresolved.SelectedIndex;

            if (index != -1)
            {
                // The backing list and the list box are appended and trimmed at the same
                // positions, which keeps them index-aligned.
                assignedExisting.Add(this.unresolvedConflicts[index]);
                lbExisting.Items.Add(this.lbUnresolved.SelectedItem);
                unresolvedConflicts.RemoveAt(index);
                lbUnresolved.Items.RemoveAt(index);

                if (index < lbUnresolved.Items.Count)
                {
                    // highlights next unresolved item (if exists) to the one moved to existing
                    // <this.lbUnresolved.Items.Count>: number of elements not moved yet
                    // index: the place of the element to be selected
                    lbUnresolved.SelectedIndex = index;
                }
                else if (this.lbUnresolved.Items.Count > 0)
                {
                    // <this.lbUnresolved.Items.Count> - 1 would be the place of the lastly moved (and not - yet - deleted) item
                    // so <this.lbUnresolved.Items.Count> is the place to select after deleting the lastly moved item
                    lbUnresolved.SelectedIndex = this.lbUnresolved.Items.Count - 1;
                }
                else
                { // deleting all unresolved conflicts terminates the resolution process, so the user can proceed
                    btnOK.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Moves all lines from Unresolved to Existing
        /// </summary>
        private void btnToExistingAll_Click(object sender, EventArgs e)
        {
            // With nothing unresolved the click does nothing, so the OK state is left as it is.
            if (this.lbUnresolved.Items.Count > 0)
            {
                // AddRange keeps the order, so the existing list and lbExisting stay aligned after
                // the bulk move.
                assignedExisting.AddRange(unresolvedConflicts);
                lbExisting.Items.AddRange(this.lbUnresolved.Items);
                unresolvedConflicts.Clear();
                lbUnresolved.Items.Clear();
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// Moves a line from Existing to Unresolved
        /// </summary>
        private void btnFromExistingToUnresolved_Click(object sender, EventArgs e)
        {
            // The pair is appended to the end of the unresolved list. OK is then disabled
            // unconditionally, because at least one pair is unresolved again.
            int index = lbExisting.SelectedIndex;
            if (index != -1)
            {
                // The pair is read from the backing list at the list box's selected index; this
                // depends on the two staying aligned.
                unresolvedConflicts.Add(assignedExisting[index]);
                lbUnresolved.Items.Add(lbExisting.SelectedItem);
                assignedExisting.RemoveAt(index);
                lbExisting.Items.RemoveAt(index);

                if (index < lbExisting.Items.Count)
                {
                    // highlights next unresolved item (if exists) to the one moved to unresolved
                    // <this.lbExisting.Items.Count>: number of elements not moved yet
                    // index: the place of the element to be selected
                    lbExisting.SelectedIndex = index;
                }
                else if (lbExisting.Items.Count > 0)
                {
                    // <this.lbExisting.Items.Count> - 1 would be the place of the lastly moved (and not - yet - deleted) item
                    // so <this.lbExisting.Items.Count> is the place to select after deleting the lastly moved item
                    lbExisting.SelectedIndex = lbExisting.Items.Count - 1;
                }

                // unresolving already (possibly) resolved conflicts own the user an option to proceed
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Moves all lines from Existing to Unresolved
        /// </summary>
        private void btnFromExistingToUnresolvedAll_Click(object sender, EventArgs e)
        {
            // Moves every kept pair back to the end of the unresolved list in one step.
            if (lbExisting.Items.Count > 0)
            {
                unresolvedConflicts.AddRange(assignedExisting);
                lbUnresolved.Items.AddRange(this.lbExisting.Items);
                assignedExisting.Clear();
                lbExisting.Items.Clear();
                // unresolving already (possibly) resolved conflicts own the user an option to proceed
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Moves a line from Unresolved to Imported
        /// </summary>
        private void btnToImported_Click(object sender, EventArgs e)
        {
            // Mirrors btnToExisting_Click with the imported list as the target, including how the
            // next selection is chosen and when OK is enabled.
            int index = lbUnresolved.SelectedIndex;

            if (index != -1)
            {
                assignedImported.Add(this.unresolvedConflicts[index]);
                lbImported.Items.Add(this.lbUnresolved.SelectedItem);
                unresolvedConflicts.RemoveAt(index);
                lbUnresolved.Items.RemoveAt(index);

                if (index < lbUnresolved.Items.Count)
                {
                    // highlights next unresolved item (if exists) to the one moved to imported
                    // <this.lbUnresolved.Items.Count>: number of elements not moved yet
                    // index: the place of the element to be selected
                    lbUnresolved.SelectedIndex = index;
                }
                else if (this.lbUnresolved.Items.Count > 0)
                {
                    // <this.lbUnresolved.Items.Count> - 1 would be the place of the lastly moved (and not - yet - deleted) item
                    // so <this.lbUnresolved.Items.Count> is the place to select after deleting the lastly moved item
                    lbUnresolved.SelectedIndex = this.lbUnresolved.Items.Count - 1;
                }
                else
                { // deleting all unresolved conflicts terminates the resolution process, so the user can proceed
                    btnOK.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Moves all lines from Unresolved to Imported
        /// </summary>
        private void btnToImportedAll_Click(object sender, EventArgs e)
        {
            // Bulk counterpart of btnToImported_Click; OK is enabled because the unresolved list
            // ends up empty.
            if (lbUnresolved.Items.Count > 0)
            {
                assignedImported.AddRange(unresolvedConflicts);
                lbImported.Items.AddRange(this.lbUnresolved.Items);
                unresolvedConflicts.Clear();
                lbUnresolved.Items.Clear();
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// Moves a line from Imported to Unresolved
        /// </summary>
        private void btnFromImportedToUnresolved_Click(object sender, EventArgs e)
        {
            // Mirrors btnFromExistingToUnresolved_Click for the imported list.
            int index = lbImported.SelectedIndex;
            if (index != -1)
            {
                unresolvedConflicts.Add(assignedImported[index]);
                lbUnresolved.Items.Add(lbImported.SelectedItem);
                assignedImported.RemoveAt(index);
                lbImported.Items.RemoveAt(index);

                if (index < lbImported.Items.Count)
                {
                    // highlights next unresolved item (if exists) to the one moved to unresolved
                    // <this.lbImported.Items.Count>: number of elements not moved yet
                    // index: the place of the element to be selected
                    lbImported.SelectedIndex = index;
                }
                else if (lbImported.Items.Count > 0)
                {
                    // <this.lbImported.Items.Count> - 1 would be the place of the lastly moved (and not - yet - deleted) item
                    // so <this.lbImported.Items.Count> is the place to select after deleting the lastly moved item
                    lbImported.SelectedIndex = lbImported.Items.Count - 1;
                }

                // unresolving already (possibly) resolved conflicts own the user an option to proceed
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Moves all lines from Imported to Unresolved
        /// </summary>
        private void btnFromImportedToUnresolvedAll_Click(object sender, EventArgs e)
        {
            // Mirrors btnFromExistingToUnresolvedAll_Click for the imported list.
            if (lbImported.Items.Count > 0)
            {
                unresolvedConflicts.AddRange(assignedImported);
                lbUnresolved.Items.AddRange(this.lbImported.Items);
                assignedImported.Clear();
                lbImported.Items.Clear();
                // unresolving already (possibly) resolved conflicts own the user an option to proceed
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Display a ToolTip about the configuration name of the selected conflict list box item 
        /// </summary>
        private void listBoxDisplayToolTip_MouseMove(object sender, MouseEventArgs e)
        {
            // This handler is attached to lbExisting, lbUnresolved and lbImported, so the sender
            // tells which list is being hovered.
            ListBox listBox = sender as ListBox;
            int itemLoc = listBox.IndexFromPoint(e.Location);
            // The tooltip is reset only when its text changes or it is inactive, not on every mouse move.
            // IndexFromPoint returns -1 when the pointer is over no item.
            if (itemLoc > -1)
            {
                // Must be set before getDisplayText, which reads the hovered pair through this
                // field.
                hoveredIndex = itemLoc;
                string displayText = getDisplayText(listBox);

                if (!toolTip.Active || displayText != toolTip.GetToolTip(listBox))
                {
                    // The tooltip is switched off before its text is replaced and switched back on
                    // afterwards.
                    toolTip.Active = false;
                    toolTip.SetToolTip(listBox, displayText);
                    toolTip.Active = true;
                }
            }
            else if (hoveredIndex != itemLoc)
            {
                // Storing -1 means further moves over empty space skip this branch, so the tooltip
                // is switched off only once.
                hoveredIndex = itemLoc;
                toolTip.Active = false;
            }
        }

        /// <summary>
        /// Picks the hovered list box's backing list by control name. It then scans
        /// conflictsByConfig for the pair at hoveredIndex and formats the owning config name into
        /// the tooltip text. Example: hovering item 2 of lbImported looks up assignedImported[2].
        /// </summary>
        private string getDisplayText(ListBox lb)
        {
            string toolTipText = string.Empty;
            bool configNameFound = false;

            List<LangCodePair> list = new List<LangCodePair>();
            // These names must match the Name values set in InitializeComponent. Renaming a list
            // box there requires the same change here.
            switch (lb.Name)
            {
                case "lbExisting":
                    {
                        list = assignedExisting;
                    }
                    break;
                case "lbUnresolved":
                    {
                        list = unresolvedConflicts;
                    }
                    break;
                case "lbImported":
                    {
                        list = assignedImported;
                    }
                    break;
            }

            foreach (string configName in conflictsByConfig.Keys)
            {
                List<LangCodePair> conflicts = new List<LangCodePair>();
                // The key comes from Keys, so this lookup always finds a list.
                conflictsByConfig.TryGetValue(configName, out conflicts);

                foreach (LangCodePair lcp in conflicts)
                {
                    if (lcp.Equals(list[hoveredIndex])) // list[hoveredIndex] is the element to appear in a ToolTip in listBox
                    {
                        toolTipText = configName;
                        configNameFound = true;
                        break;
                    }
                }
                // Each pair was grouped under a single owner, so the search stops at the first
                // match.
                if (configNameFound)
                {
                    break;
                }
            }

            // If no owner matched, toolTipText is still string.Empty when it is formatted.
            return string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguageConflictsAssignedTo"),
                toolTipText);
        }

        /// <summary>
        /// Commits changes to existing configs. Config is only saved when modified from outside this dialog - in the main dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The conflicts are applied first. The button's DialogResult is OK, so the dialog
            // closes after this handler.
            solveConflicts();

            // add language pairs to config that have been assigned to the config manually
            foreach (LangCodePair lcp in modifiedConfig.LanguageCodePairs)
            {
                // Skips pairs handled by solveConflicts and any pair the manager's map already
                // links to a config. Only pairs new to the manager are registered under the
                // modified config's name.
                if (!assignedImported.Contains(lcp) && !assignedExisting.Contains(lcp) &&
                    !settings.ConfigManager.languageCodePairConfigName.ContainsKey(lcp))
                {
                    settings.ConfigManager.AddLanguagePairToList(modifiedConfig.Name, lcp);
                }
            }
        }

        /// <summary>
        /// Applies the user's choices to the config manager and modifiedConfig. It runs only from
        /// btnOK_Click, so Cancel leaves everything unchanged.
        /// </summary>
        private void solveConflicts()
        {
            // disarm conflicts for existing configurations
            foreach (LangCodePair codePair in assignedExisting)
            {
                // RemoveAll drops every entry equal to the kept pair, including duplicates.
                modifiedConfig.LanguageCodePairs.RemoveAll(x => x.EqualsExtension(codePair));
            }

            // move conflicts to be assigned to the imported configuration from their original place
            foreach (LangCodePair lcp in assignedImported)
            {
                // Each pair assigned here is passed to the config manager together with the target
                // config.
                settings.ConfigManager.MoveExistingLanguagePair(lcp, modifiedConfig);
            }
        }

        /// <summary>
        /// The same object given to the constructor. It includes this dialog's edits only after OK
        /// was clicked.
        /// </summary>
        public PseudoMTConfiguration ModifiedConfig
        {
            get
            {
                return modifiedConfig;
            }
        }

        /// <summary>
        /// components is null when the form was built in designer mode, hence the null check.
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
        /// Layout of the dialog. tlpConflicts has five columns: the three pair lists in equal
        /// percent columns and two 58-pixel button panels between them. btnOK starts disabled and
        /// closes the dialog with DialogResult.OK, and btnCancel returns DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInclude = new System.Windows.Forms.Label();
            this.lbConflictFileNames = new System.Windows.Forms.ListBox();
            this.lblExplanation = new System.Windows.Forms.Label();
            this.lbExisting = new System.Windows.Forms.ListBox();
            this.lbUnresolved = new System.Windows.Forms.ListBox();
            this.lbImported = new System.Windows.Forms.ListBox();
            this.lblExisting = new System.Windows.Forms.Label();
            this.lblUnresolved = new System.Windows.Forms.Label();
            this.lblImported = new System.Windows.Forms.Label();
            this.btnToExisting = new System.Windows.Forms.Button();
            this.btnToExistingAll = new System.Windows.Forms.Button();
            this.btnFromExistingToUnresolvedAll = new System.Windows.Forms.Button();
            this.btnFromExistingToUnresolved = new System.Windows.Forms.Button();
            this.btnFromImportedToUnresolvedAll = new System.Windows.Forms.Button();
            this.btnFromImportedToUnresolved = new System.Windows.Forms.Button();
            this.btnToImportedAll = new System.Windows.Forms.Button();
            this.btnToImported = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tlpConflicts = new System.Windows.Forms.TableLayoutPanel();
            this.pnlExistingUnresolved = new System.Windows.Forms.Panel();
            this.pnlUnresolvedImported = new System.Windows.Forms.Panel();
            this.tlpConflicts.SuspendLayout();
            this.pnlExistingUnresolved.SuspendLayout();
            this.pnlUnresolvedImported.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInclude
            // 
            this.lblInclude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInclude.Location = new System.Drawing.Point(6, 5);
            this.lblInclude.Margin = new System.Windows.Forms.Padding(2, 3, 2, 2);
            this.lblInclude.Name = "lblInclude";
            this.lblInclude.Size = new System.Drawing.Size(1071, 19);
            this.lblInclude.TabIndex = 0;
            this.lblInclude.Text = "The configuration you are about to import includes language pairs assigned to the" +
    " following existing configuration(s):";
            // 
            // lbConflictFileNames
            // 
            this.lbConflictFileNames.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbConflictFileNames.FormattingEnabled = true;
            this.lbConflictFileNames.HorizontalScrollbar = true;
            this.lbConflictFileNames.Location = new System.Drawing.Point(6, 26);
            this.lbConflictFileNames.Margin = new System.Windows.Forms.Padding(2);
            this.lbConflictFileNames.Name = "lbConflictFileNames";
            this.lbConflictFileNames.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbConflictFileNames.Size = new System.Drawing.Size(1073, 69);
            this.lbConflictFileNames.TabIndex = 1;
            // 
            // lblExplanation
            // 
            this.lblExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExplanation.Location = new System.Drawing.Point(4, 100);
            this.lblExplanation.Margin = new System.Windows.Forms.Padding(2, 13, 2, 0);
            this.lblExplanation.Name = "lblExplanation";
            this.lblExplanation.Size = new System.Drawing.Size(1071, 20);
            this.lblExplanation.TabIndex = 2;
            this.lblExplanation.Text = "Please tell us what you would like to do for each configuration. Hover the mouse " +
    "over a language pair to see which configuration it belongs to.";
            // 
            // lbExisting
            // 
            this.lbExisting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbExisting.FormattingEnabled = true;
            this.lbExisting.Location = new System.Drawing.Point(2, 18);
            this.lbExisting.Margin = new System.Windows.Forms.Padding(2);
            this.lbExisting.Name = "lbExisting";
            this.lbExisting.Size = new System.Drawing.Size(316, 253);
            this.lbExisting.TabIndex = 3;
            this.lbExisting.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxDisplayToolTip_MouseMove);
            // 
            // lbUnresolved
            // 
            this.lbUnresolved.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbUnresolved.FormattingEnabled = true;
            this.lbUnresolved.Location = new System.Drawing.Point(380, 18);
            this.lbUnresolved.Margin = new System.Windows.Forms.Padding(2);
            this.lbUnresolved.Name = "lbUnresolved";
            this.lbUnresolved.Size = new System.Drawing.Size(316, 253);
            this.lbUnresolved.TabIndex = 4;
            this.lbUnresolved.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxDisplayToolTip_MouseMove);
            // 
            // lbImported
            // 
            this.lbImported.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbImported.FormattingEnabled = true;
            this.lbImported.Location = new System.Drawing.Point(758, 18);
            this.lbImported.Margin = new System.Windows.Forms.Padding(2);
            this.lbImported.Name = "lbImported";
            this.lbImported.Size = new System.Drawing.Size(317, 253);
            this.lbImported.TabIndex = 5;
            this.lbImported.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxDisplayToolTip_MouseMove);
            // 
            // lblExisting
            // 
            this.lblExisting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExisting.Location = new System.Drawing.Point(2, 0);
            this.lblExisting.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblExisting.Name = "lblExisting";
            this.lblExisting.Size = new System.Drawing.Size(316, 16);
            this.lblExisting.TabIndex = 6;
            this.lblExisting.Text = "Leave assigned to the existing configuration";
            // 
            // lblUnresolved
            // 
            this.lblUnresolved.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUnresolved.Location = new System.Drawing.Point(380, 0);
            this.lblUnresolved.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUnresolved.Name = "lblUnresolved";
            this.lblUnresolved.Size = new System.Drawing.Size(316, 16);
            this.lblUnresolved.TabIndex = 7;
            this.lblUnresolved.Text = "Unresolved conflicts, please assign";
            // 
            // lblImported
            // 
            this.lblImported.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblImported.Location = new System.Drawing.Point(758, 0);
            this.lblImported.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblImported.Name = "lblImported";
            this.lblImported.Size = new System.Drawing.Size(317, 16);
            this.lblImported.TabIndex = 8;
            this.lblImported.Text = "Assign to the configuration being imported";
            // 
            // btnToExisting
            // 
            this.btnToExisting.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnToExisting.Location = new System.Drawing.Point(9, 8);
            this.btnToExisting.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnToExisting.Name = "btnToExisting";
            this.btnToExisting.Size = new System.Drawing.Size(40, 42);
            this.btnToExisting.TabIndex = 9;
            this.btnToExisting.Text = "‹";
            this.btnToExisting.UseVisualStyleBackColor = true;
            this.btnToExisting.Click += new System.EventHandler(this.btnToExisting_Click);
            // 
            // btnToExistingAll
            // 
            this.btnToExistingAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnToExistingAll.Location = new System.Drawing.Point(9, 52);
            this.btnToExistingAll.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnToExistingAll.Name = "btnToExistingAll";
            this.btnToExistingAll.Size = new System.Drawing.Size(40, 42);
            this.btnToExistingAll.TabIndex = 10;
            this.btnToExistingAll.Text = "«";
            this.btnToExistingAll.UseVisualStyleBackColor = true;
            this.btnToExistingAll.Click += new System.EventHandler(this.btnToExistingAll_Click);
            // 
            // btnFromExistingToUnresolvedAll
            // 
            this.btnFromExistingToUnresolvedAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnFromExistingToUnresolvedAll.Location = new System.Drawing.Point(9, 163);
            this.btnFromExistingToUnresolvedAll.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnFromExistingToUnresolvedAll.Name = "btnFromExistingToUnresolvedAll";
            this.btnFromExistingToUnresolvedAll.Size = new System.Drawing.Size(40, 42);
            this.btnFromExistingToUnresolvedAll.TabIndex = 12;
            this.btnFromExistingToUnresolvedAll.Text = "»";
            this.btnFromExistingToUnresolvedAll.UseVisualStyleBackColor = true;
            this.btnFromExistingToUnresolvedAll.Click += new System.EventHandler(this.btnFromExistingToUnresolvedAll_Click);
            // 
            // btnFromExistingToUnresolved
            // 
            this.btnFromExistingToUnresolved.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnFromExistingToUnresolved.Location = new System.Drawing.Point(9, 118);
            this.btnFromExistingToUnresolved.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnFromExistingToUnresolved.Name = "btnFromExistingToUnresolved";
            this.btnFromExistingToUnresolved.Size = new System.Drawing.Size(40, 42);
            this.btnFromExistingToUnresolved.TabIndex = 11;
            this.btnFromExistingToUnresolved.Text = "›";
            this.btnFromExistingToUnresolved.UseVisualStyleBackColor = true;
            this.btnFromExistingToUnresolved.Click += new System.EventHandler(this.btnFromExistingToUnresolved_Click);
            // 
            // btnFromImportedToUnresolvedAll
            // 
            this.btnFromImportedToUnresolvedAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnFromImportedToUnresolvedAll.Location = new System.Drawing.Point(10, 163);
            this.btnFromImportedToUnresolvedAll.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnFromImportedToUnresolvedAll.Name = "btnFromImportedToUnresolvedAll";
            this.btnFromImportedToUnresolvedAll.Size = new System.Drawing.Size(40, 42);
            this.btnFromImportedToUnresolvedAll.TabIndex = 16;
            this.btnFromImportedToUnresolvedAll.Text = "«";
            this.btnFromImportedToUnresolvedAll.UseVisualStyleBackColor = true;
            this.btnFromImportedToUnresolvedAll.Click += new System.EventHandler(this.btnFromImportedToUnresolvedAll_Click);
            // 
            // btnFromImportedToUnresolved
            // 
            this.btnFromImportedToUnresolved.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnFromImportedToUnresolved.Location = new System.Drawing.Point(10, 118);
            this.btnFromImportedToUnresolved.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnFromImportedToUnresolved.Name = "btnFromImportedToUnresolved";
            this.btnFromImportedToUnresolved.Size = new System.Drawing.Size(40, 42);
            this.btnFromImportedToUnresolved.TabIndex = 15;
            this.btnFromImportedToUnresolved.Text = "‹";
            this.btnFromImportedToUnresolved.UseVisualStyleBackColor = true;
            this.btnFromImportedToUnresolved.Click += new System.EventHandler(this.btnFromImportedToUnresolved_Click);
            // 
            // btnToImportedAll
            // 
            this.btnToImportedAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnToImportedAll.Location = new System.Drawing.Point(10, 52);
            this.btnToImportedAll.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnToImportedAll.Name = "btnToImportedAll";
            this.btnToImportedAll.Size = new System.Drawing.Size(40, 42);
            this.btnToImportedAll.TabIndex = 14;
            this.btnToImportedAll.Text = "»";
            this.btnToImportedAll.UseVisualStyleBackColor = true;
            this.btnToImportedAll.Click += new System.EventHandler(this.btnToImportedAll_Click);
            // 
            // btnToImported
            // 
            this.btnToImported.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnToImported.Location = new System.Drawing.Point(10, 8);
            this.btnToImported.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.btnToImported.Name = "btnToImported";
            this.btnToImported.Size = new System.Drawing.Size(40, 42);
            this.btnToImported.TabIndex = 13;
            this.btnToImported.Text = "›";
            this.btnToImported.UseVisualStyleBackColor = true;
            this.btnToImported.Click += new System.EventHandler(this.btnToImported_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(699, 402);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(125, 26);
            this.btnOK.TabIndex = 17;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(827, 402);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 26);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(955, 402);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(125, 26);
            this.btnHelp.TabIndex = 19;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // tlpConflicts
            // 
            this.tlpConflicts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpConflicts.ColumnCount = 5;
            this.tlpConflicts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tlpConflicts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 58F));
            this.tlpConflicts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlpConflicts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 58F));
            this.tlpConflicts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlpConflicts.Controls.Add(this.pnlExistingUnresolved, 1, 1);
            this.tlpConflicts.Controls.Add(this.pnlUnresolvedImported, 3, 1);
            this.tlpConflicts.Controls.Add(this.lblExisting, 0, 0);
            this.tlpConflicts.Controls.Add(this.lblUnresolved, 2, 0);
            this.tlpConflicts.Controls.Add(this.lblImported, 4, 0);
            this.tlpConflicts.Controls.Add(this.lbExisting, 0, 1);
            this.tlpConflicts.Controls.Add(this.lbUnresolved, 2, 1);
            this.tlpConflicts.Controls.Add(this.lbImported, 4, 1);
            this.tlpConflicts.Location = new System.Drawing.Point(4, 122);
            this.tlpConflicts.Name = "tlpConflicts";
            this.tlpConflicts.RowCount = 2;
            this.tlpConflicts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlpConflicts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConflicts.Size = new System.Drawing.Size(1077, 273);
            this.tlpConflicts.TabIndex = 20;
            // 
            // pnlExistingUnresolved
            // 
            this.pnlExistingUnresolved.Controls.Add(this.btnToExisting);
            this.pnlExistingUnresolved.Controls.Add(this.btnToExistingAll);
            this.pnlExistingUnresolved.Controls.Add(this.btnFromExistingToUnresolved);
            this.pnlExistingUnresolved.Controls.Add(this.btnFromExistingToUnresolvedAll);
            this.pnlExistingUnresolved.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExistingUnresolved.Location = new System.Drawing.Point(320, 16);
            this.pnlExistingUnresolved.Margin = new System.Windows.Forms.Padding(0);
            this.pnlExistingUnresolved.Name = "pnlExistingUnresolved";
            this.pnlExistingUnresolved.Size = new System.Drawing.Size(58, 257);
            this.pnlExistingUnresolved.TabIndex = 0;
            // 
            // pnlUnresolvedImported
            // 
            this.pnlUnresolvedImported.Controls.Add(this.btnToImported);
            this.pnlUnresolvedImported.Controls.Add(this.btnToImportedAll);
            this.pnlUnresolvedImported.Controls.Add(this.btnFromImportedToUnresolved);
            this.pnlUnresolvedImported.Controls.Add(this.btnFromImportedToUnresolvedAll);
            this.pnlUnresolvedImported.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlUnresolvedImported.Location = new System.Drawing.Point(698, 16);
            this.pnlUnresolvedImported.Margin = new System.Windows.Forms.Padding(0);
            this.pnlUnresolvedImported.Name = "pnlUnresolvedImported";
            this.pnlUnresolvedImported.Size = new System.Drawing.Size(58, 257);
            this.pnlUnresolvedImported.TabIndex = 1;
            // 
            // PseudoMTLanguageConflictResolverForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1084, 433);
            this.Controls.Add(this.tlpConflicts);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblExplanation);
            this.Controls.Add(this.lbConflictFileNames);
            this.Controls.Add(this.lblInclude);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PseudoMTLanguageConflictResolverForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Resolve language conflicts";
            this.tlpConflicts.ResumeLayout(false);
            this.pnlExistingUnresolved.ResumeLayout(false);
            this.pnlUnresolvedImported.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Label lblInclude;
        private ListBox lbConflictFileNames;
        private Label lblExplanation;
        /// <summary>
        /// The Name values of lbExisting, lbUnresolved and lbImported are matched as strings in
        /// getDisplayText.
        /// </summary>
        private ListBox lbExisting;
        private ListBox lbUnresolved;
        private ListBox lbImported;
        private Label lblExisting;
        private Label lblUnresolved;
        private Label lblImported;
        /// <summary>
        /// The eight arrow buttons move one selected pair or all pairs between the unresolved list
        /// and the list on either side of it.
        /// </summary>
        private Button btnToExisting;
        private Button btnToExistingAll;
        private Button btnFromExistingToUnresolvedAll;
        private Button btnFromExistingToUnresolved;
        private Button btnFromImportedToUnresolvedAll;
        private Button btnFromImportedToUnresolved;
        private Button btnToImportedAll;
        private Button btnToImported;
        /// <summary>
        /// Disabled until a move empties the unresolved list.
        /// </summary>
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private TableLayoutPanel tlpConflicts;
        private Panel pnlExistingUnresolved;
        private Panel pnlUnresolvedImported;
    }
}
