/*
 * Implements the JSON converter's settings panel as a WinForms user control built around one
 * JsonConverterConfig held in internalViewState. Each control handler writes its value straight
 * into that object and raises the base OnChanged. The ViewState setter copies an incoming config
 * in, then UpdateUIState pushes it to the controls and resets the changed flag, because setting
 * control values fires those same handlers. The encoding list and combo are indexed in step with
 * two parallel code-page lists, and a read-only box previews the first primary sample in the
 * chosen encoding. Keys appear either as a tree or as a flat list with one entry per name; both
 * are reconciled against the config's KeyStructure after every add, delete, populate or load.
 */
using RentaZo.Common.Job;
using Bridarix.Utils.GUI;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace RentaZo.DocConverters.Json.UI
{
    [RentaZo.DocConverterFramework.Sdk.UI.Control(typeof(JsonConverterConfig))]
    public partial class JsonConfigControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Path of the sample shown in the preview; it is set once, from the first existing primary
        /// sample, and stays empty until then, which keeps InitializePreview from doing anything.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Node last picked in either view; keyOptionControl edits and the delete and add buttons
        /// act on it.
        /// </summary>
        private KeyStructureNode selectedNode;
        /// <summary>
        /// Parallel to codePageNames: index i of one list belongs with index i of the other, and
        /// both encoding controls list their items in that order.
        /// </summary>
        private List<string> codePageKeys = new List<string>();
        private List<string> codePageNames = new List<string>();
        /// <summary>
        /// The live configuration that every handler edits; outside code only sees copies of it
        /// through ViewState.
        /// </summary>
        private JsonConverterConfig internalViewState = new JsonConverterConfig();
        /// <summary>
        /// Index of the flat-view item that had focus when the list lost focus, or -1 when none is
        /// remembered; lvFlatStructure_DrawItem reads it and resets it.
        /// </summary>
        private int lvSelectedItemIndex = -1;

        public override void AddSampleFiles(string primarySample,
           string[] additionalSamples,
           bool configModificationAllowedIfNeeded)
        {
            // A null or missing primary sample is ignored, so the preview keeps its earlier
            // content.
            if (primarySample == null || !File.Exists(primarySample))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.filePath))
            {
                this.filePath = primarySample;
            }

            // Runs on every valid call, so a later sample still refreshes the preview of the first
            // remembered path.
            InitializePreview();
        }

        /// <summary>
        /// Shared by the tree and list selection handlers and by the key option handler, which
        /// passes it on for flat-view propagation.
        /// </summary>
        public KeyStructureNode SelectedNode
        {
            get { return this.selectedNode; }
            set { this.selectedNode = value; }
        }

        public JsonConfigControl()
        {
            // The designer controls must exist before the steps below read or fill them.
            InitializeComponent();
            this.InitializeConsistecyMessage();
            this.InitializeEncodingList();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Setting these radio buttons can fire their CheckedChanged handlers, which flip
            // IsStructuredConfiguration only when it differs and then raise OnChanged.
            this.rbFlatView.Checked = !this.internalViewState.KeyStructure.IsStructuredConfiguration;
            this.rbTreeView.Checked = this.internalViewState.KeyStructure.IsStructuredConfiguration;
            // Called directly as well, because when neither radio button changes no handler runs
            // and the panel would keep both views.
            panelInitializing();
            this.sampleFileControl.Configuration = this.internalViewState;
            this.keyOptionControl.OnChanged += this.KeyOptionControl_OnChanged;
            // Clears the changed flag raised by the handlers that fired during setup, so a freshly
            // built control is not reported as modified.
            base.ResetChanged();
        }

        private void KeyOptionControl_OnChanged(object sender, EventArgs e)
        {
            // The flat list holds one entry per name (UpdateList skips names already present), so
            // an option edit made there is handed to every top-level subtree together with the
            // selected node.
            if (this.rbFlatView.Checked)
            {
                // need to touch all the nodes
                foreach (var item in this.internalViewState.KeyStructure.TopLevelKeys)
                {
                    this.internalViewState.updateOptionsOfNodesWithSameName(item, this.selectedNode);
                }
            }
            // Options can change the consistency result, so the label and tooltip are rebuilt
            // after every edit.
            this.InitializeConsistecyMessage();
            base.OnChanged(sender, e);
        }

        private void panelInitializing()
        {
            // Only one view stays in the panel at a time; if neither radio button is checked the
            // panel is left empty.
            this.pnlKeyStructureView.Controls.Clear();
            if (this.rbFlatView.Checked)
            {
                this.pnlKeyStructureView.Controls.Add(this.lvFlatStructure);
                this.lvFlatStructure.Dock = DockStyle.Fill;
            }
            if (this.rbTreeView.Checked)
            {
                this.pnlKeyStructureView.Controls.Add(this.tvKeyStructure);
                this.tvKeyStructure.Dock = DockStyle.Fill;
            }
        }

        private void InitializeConsistecyMessage()
        {
             // The first entry's value becomes the label and the last entry's value the tooltip;
             // with a single entry both show the same text, and an empty result makes First throw.
             var messageOnUi = this.internalViewState.GetConsistencyMessage();
            string header = messageOnUi.First().Value;
            string details = messageOnUi.Last().Value;
            this.lblConsistencyMessage.Text = header;
            this.toolTip1.SetToolTip(this.lblConsistencyMessage, details);
        }

        private void updateKeyStructureControls()
        {
            // UpdateTree runs first because it refills or clears FlatViewList and
            // FlatViewListNames, which UpdateList then mirrors.
            UpdateTree();
            UpdateList(this.internalViewState.KeyStructure.FlatViewList);
            // Checking a radio button fires its handler, which swaps the visible view through
            // panelInitializing.
            if (this.internalViewState.KeyStructure.IsStructuredConfiguration)
            {
                this.rbTreeView.Checked = true;
            }
            else
            {
                this.rbFlatView.Checked = true;
            }
            this.InitializeConsistecyMessage();
        }

        private void DeleteSelectedNode(object sender, System.EventArgs e)
        {
            if (this.SelectedNode != null)
            {
                // The model is changed first and the views are reconciled afterwards; with no
                // selection nothing happens.
                this.internalViewState.KeyStructure.DeleteSelectedNode(this.SelectedNode, null);
                this.updateKeyStructureControls();
            }
        }

        private void AddNewNodeAfterSelected(object sender, System.EventArgs e)
        {
            // An empty name box adds nothing.
            if (string.IsNullOrEmpty(this.tbNewNodeName.Text))
            {
                return;
            }

            // In tree view with a selection the new key is placed by the model next to the
            // selected node, and the views refresh only when that call returns true.
            if (this.SelectedNode != null && this.rbTreeView.Checked)
            { 

                if (this.internalViewState.KeyStructure.AddNodeAfterSelected(this.SelectedNode, this.tbNewNodeName.Text))
                {
                    this.updateKeyStructureControls();
                }
            }
            else
            {
                // Otherwise (flat view, or nothing selected) the name becomes a new top-level key
                // with no parent and no children.
                var newNode = new KeyStructureNode(null, new List<KeyStructureNode>(), this.tbNewNodeName.Text);
                // The name is refused when an equal node is already a top-level key or the flat
                // name list already holds it, so the flat view cannot get two entries with one
                // name.
                if (!this.internalViewState.KeyStructure.TopLevelKeys.Contains(newNode) 
                    && !this.internalViewState.KeyStructure.FlatViewListNames.Contains(this.tbNewNodeName.Text))
                {
                    this.internalViewState.KeyStructure.TopLevelKeys.Add(newNode);
                    this.updateKeyStructureControls();
                }
            }
        }

        public void UpdateViewOnLoadData(object sender, EventArgs e)
        {
            this.updateKeyStructureControls();
            // After loading, no key is selected yet, so the option editors start disabled.
            this.keyOptionControl.EnableDisableOptionControls(false);
        }

        /// <summary>
        /// Processes all files with JSON parse API, to find out which top
        /// level keys exist in the document.
        /// </summary>
        private void PopulateViews()
        {
            // The model fills its own key structure from the samples first; the views are
            // reconciled only when that call reports a change.
            if (this.internalViewState.PopulateTreeViewBasedOnSampleFiles())
            {
                this.updateKeyStructureControls();
            }

            var handler = new JsonWarningHandler(null);
            var parsedTopLevelMemberNames = new List<string>();

            // Each sample is parsed on its own, with the input encoding resolved per file from the
            // auto-detect flag and the chosen code page.
            foreach (var sampleFile in this.internalViewState.SampleFiles)
            {
                try
                {
                    var rootValues = JsonFileValue.ReadFromFile(
                        sampleFile,
                        JsonConverter.GetInputEncoding(
                            this.internalViewState.AutoDetectImportEncoding,
                            sampleFile,
                            this.internalViewState.InputEncoding,
                            this.internalViewState.AutoEncoding),
                        handler);

                    foreach (var rootValue in rootValues)
                    {
                        collectTopMemberNames(parsedTopLevelMemberNames, rootValue);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Top-level tree nodes whose text matches a parsed member name are fully expanded. For
            // example, samples {"Common":{"Buttons":{}}} and [{"A":1}] give Common and A, and only
            // those subtrees open.
            foreach (TreeNode node in this.tvKeyStructure.Nodes)
            {
                if (parsedTopLevelMemberNames.Contains(node.Text))
                {
                    this.expandTreeview(node);
                }
            }
        }

        private static void collectTopMemberNames(
            List<string> parsedTopLevelMemberNames,
            JsonFileValue rootValue)
        {
            // Objects contribute their member names, in first-seen order and without duplicates;
            // nested objects are not entered.
            if (rootValue is JsonFileObject)
            {
                foreach (var pair in (rootValue as JsonFileObject).Members)
                {
                    if (!parsedTopLevelMemberNames.Contains(pair.Key.Value))
                    {
                        parsedTopLevelMemberNames.Add(pair.Key.Value);
                    }
                }
            }
            else if (rootValue is JsonFileArray)
            {
                foreach (var element in (rootValue as JsonFileArray).Elements)
                {
                    collectTopMemberNames(parsedTopLevelMemberNames, element);
                }
            }
        }

        private void expandTreeview(TreeNode parent)
        {
            // Expands the node and then each descendant, depth first.
            parent.Expand();
            foreach (TreeNode child in parent.Nodes)
            {
                this.expandTreeview(child);
            }
        }

        private void UpdateTree()
        {
            // Reconciles rather than rebuilds: an existing top-level TreeNode with the same text
            // is reused, so its expansion and selection survive a refresh.
            foreach (var root in this.internalViewState.KeyStructure.TopLevelKeys)
            {
                var existingNode = tvKeyStructure.Nodes.Cast<TreeNode>().Where(item => item.Text == root.Name).ToArray();
                TreeNode newNode;
                if (existingNode.Count() > 0)
                {
                    newNode = existingNode[0];
                }
                else
                {
                    newNode = new TreeNode(root.Name);
                    this.tvKeyStructure.Nodes.Add(newNode);
                    newNode.Name = root.Name;
                }
                // Tag is always reassigned, so the selection handlers read the current model node
                // even when the TreeNode was reused.
                newNode.Tag = root;
                this.addNode(newNode, root);
            }

            if (this.tvKeyStructure.Nodes.Count > 0)
            {
                // Iterates over an array copy because removing from the Nodes collection while
                // enumerating it directly would throw.
                foreach (TreeNode node in this.tvKeyStructure.Nodes.Cast<TreeNode>().ToArray())
                {
                    if (node != null &&
                        this.internalViewState.KeyStructure.TopLevelKeys.Find(item => item.Name == node.Text) == null)
                    {
                        this.tvKeyStructure.Nodes.Remove(node);
                    }
                }
            }

            // The flat list is refilled from each top-level key, or both flat collections are
            // emptied when no keys remain.
            if (this.internalViewState.KeyStructure.TopLevelKeys.Count != 0)
            {
                foreach (var item in this.internalViewState.KeyStructure.TopLevelKeys)
                {
                    this.internalViewState.KeyStructure.FillListForFlatView(item);
                }
            }
            else
            {
                this.internalViewState.KeyStructure.FlatViewList.Clear();
                this.internalViewState.KeyStructure.FlatViewListNames.Clear();
            }
        }

        private void addNode(TreeNode parentNode, KeyStructureNode parentKey)
        {
            foreach (var item in parentKey.Children)
            {
                TreeNode newNode;
                // Same matching as UpdateTree, one level down: the first child whose text equals
                // the key name is reused, and the call recurses into it.
                var existingItems = parentNode.Nodes.Cast<TreeNode>().Where(treeNode => treeNode.Text == item.Name).ToArray();
                if (existingItems.Count() > 0)
                {
                    newNode = existingItems[0];
                }
                else
                {
                    newNode = new TreeNode(item.Name);
                    parentNode.Nodes.Add(newNode);
                    newNode.Name = item.Name;
                }
                newNode.Tag = item;
                this.addNode(newNode, item);
            }

            if (parentNode.Nodes.Count > 0)
            {
                foreach (TreeNode node in parentNode.Nodes.Cast<TreeNode>().ToArray())
                {
                    // Child nodes whose names no longer occur among the key's children are
                    // removed, again over a copied array.
                    if (node != null && parentKey.Children.Find(item => item.Name == node.Text) == null)
                    {
                        parentNode.Nodes.Remove(node);
                    }
                }
            }
        }

        private void UpdateList(List<KeyStructureNode> listOfKeys)
        {
            ListView lv = this.lvFlatStructure;
            // Details view with a hidden header makes the single column look like a plain list.
            lv.View = View.Details;
            lv.HeaderStyle = ColumnHeaderStyle.None;

            for (int i = 0; i < this.internalViewState.KeyStructure.FlatViewList.Count; i++)
            {
                var item = (this.internalViewState.KeyStructure.FlatViewList).ElementAt(i);
                // Items are keyed by name, so a name that appears in several places of the
                // structure yields only the first node met in FlatViewList.
                if (lv.Items.ContainsKey(item.Name) == false)
                {
                    var newItem = new ListViewItem(item.Name);
                    newItem.Name = item.Name;
                    newItem.Tag = item;
                    lv.Items.Add(newItem);
                }
            }

            for (int j = 0; j < this.lvFlatStructure.Items.Count; j++)
            {
                var item = this.lvFlatStructure.Items[j];
                // Items whose names left FlatViewListNames are removed; j is stepped back because
                // removal shifts later items down. With items a, b, c and b removed at j = 1, c
                // moves to index 1 and is checked on the next pass.
                if (this.internalViewState.KeyStructure.FlatViewListNames.Contains(item.Name) == false)
                {
                    this.lvFlatStructure.Items.Remove(item);
                    j--;
                }
            }
        }

        private void InitializeEncodingList()
        {
            List<string> names;
            List<string> keys;

            // Returns display names and keys as parallel lists; they are copied into the fields so
            // both encoding controls and the handlers share one index order.
            EncodingHelper.GenerateCodePages(out names, out keys);

            this.codePageNames.Clear();
            this.codePageNames.AddRange(names);

            this.codePageKeys.Clear();
            this.codePageKeys.AddRange(keys);

            for (int i = 0; i < this.codePageNames.Count; i++)
            {
                this.lbInputEncoding.Items.Add(this.codePageNames[i]);
                this.cobOutputEncoding.Items.Add(this.codePageNames[i]);
            }
        }

        public override ParagraphBasedConverterConfigBase  ViewState
        {
            get
            {
                // Callers receive a new JsonConverterConfig filled through CopyData, never the
                // internal instance that the handlers keep editing.
                var state = new JsonConverterConfig();
                state.CopyData(this.internalViewState);
                return state;
            }
            set
            {
                if (value == null)
                {
                    // A null config is rejected before anything is touched.
                    throw new ArgumentException();
                }
                this.internalViewState.CopyData(value as JsonConverterConfig);
                // The sample control is pointed at the internal instance again after the copy.
                this.sampleFileControl.Configuration = this.internalViewState;
                UpdateUIState();
                // UpdateUIState already resets the flag; this second reset covers anything raised
                // after it.
                base.ResetChanged();
            }
        }

        private void UpdateUIState()
        {
            this.cbInputEncoding.Checked = this.internalViewState.AutoDetectImportEncoding;
            // Requires InputEncoding to be one of the generated keys: an unknown key makes IndexOf
            // return -1, and indexing codePageNames with -1 throws.
            this.lbInputEncoding.SelectedItem = this.codePageNames[this.codePageKeys.IndexOf(this.internalViewState.InputEncoding)];

            this.cbOutputEncoding.Checked = this.internalViewState.OutputEncodingSameAsInput;
            // Only disables the combo here; re-enabling is left to cbOutputEncoding_CheckedChanged
            // when the checkbox value actually changes.
            if (this.cbOutputEncoding.Checked == true)
            {
                this.cobOutputEncoding.Enabled = false;
            }
            this.cobOutputEncoding.SelectedItem = this.codePageNames[this.codePageKeys.IndexOf(this.internalViewState.OutputEncoding)];

            this.cbOutputBom.Checked = this.internalViewState.WriteBom;

            // ContextFromKey is read as the values-only choice, matching how
            // rbContextSource_CheckedChanged stores it, so a save and a reload give back the same
            // buttons.
            var contextFromValuesOnly = this.internalViewState.ContextFromKey;
            this.rbContextFromValuesOnly.Checked = contextFromValuesOnly;
            this.rbContextFromKeysAlso.Checked = !contextFromValuesOnly;

            var cocnatenateContext = this.internalViewState.ConcatenateContext;
            this.rbDoNotConcatenate.Checked = !cocnatenateContext;
            this.rbConcatenateKeysToTheRoot.Checked = cocnatenateContext;
            this.tbTextBeforeContext.Text = this.internalViewState.TextBeforeContext;
            // The separator box is editable only while concatenation to the root is chosen, and
            // the whole key-context panel only while keys are used as well.
            this.tbTextBeforeContext.Enabled = this.rbConcatenateKeysToTheRoot.Checked;
            this.pKeyContextSettings.Enabled = !contextFromValuesOnly;

            this.updateKeyStructureControls();

            // Every assignment above can fire a handler that calls OnChanged, so the flag is
            // cleared once the controls match the config.
            base.ResetChanged();
        }

        private void cbInputEncoding_CheckedChanged(object sender, EventArgs e)
        {
            this.internalViewState.AutoDetectImportEncoding = this.cbInputEncoding.Checked;
            InitializePreview();
            base.OnChanged(sender, e);
        }

        private void lbInputEncoding_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedIndex maps straight into codePageKeys because the list was filled in the
            // same order.
            this.internalViewState.InputEncoding = this.codePageKeys[this.lbInputEncoding.SelectedIndex];
            InitializePreview();
            base.OnChanged(sender, e);
        }

        private void cbOutputEncoding_CheckedChanged(object sender, EventArgs e)
        {
            this.internalViewState.OutputEncodingSameAsInput = this.cbOutputEncoding.Checked;
            // When the output is the same as the input, the output combo is locked.
            if (this.cbOutputEncoding.Checked == true)
            {
                this.cobOutputEncoding.Enabled = false;
            }
            else
            {
                this.cobOutputEncoding.Enabled = true;
            }
            InitializePreview();
            base.OnChanged(sender, e);
        }

        private void cobOutputEncoding_SelectedValueChanged(object sender, EventArgs e)
        {
            this.internalViewState.OutputEncoding = this.codePageKeys[this.cobOutputEncoding.SelectedIndex];
            InitializePreview();
            base.OnChanged(sender, e);
        }

        private void cbOutputBom_CheckedChanged(object sender, EventArgs e)
        {
            // Changes only the export setting, so the preview is left as it is.
            this.internalViewState.WriteBom = this.cbOutputBom.Checked;
            base.OnChanged(sender, e);
        }

        private void InitializePreview()
        {
            if (!string.IsNullOrEmpty(this.filePath))
            {
                // No preview is attempted until a sample path is known; the stored key is
                // converted to an int and used as the code page, so a non-numeric key throws
                // FormatException.
                RefreshPreview(this.internalViewState.AutoDetectImportEncoding, Convert.ToInt32(this.internalViewState.InputEncoding));
            }
        }

        private void RefreshPreview(bool auto, int encoding)
        {
            this.tbInputPreview.Text = this.readFileWithEncoding(auto, encoding);
        }

        private string readFileWithEncoding(bool auto, int encoding)
        {
            string text = string.Empty;
            // The file is reopened and read whole on every refresh; the using blocks close it even
            // when decoding fails.
            using (var fileStream = File.OpenRead(this.filePath))
            {
                if (auto)
                {
                    // this is the automagic Microsoft way, relies on .Net StreamReader
                    using (var reader = new StreamReader(fileStream, auto))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                else
                {
                    // this is the preselected way, relies on .Net Encoding
                    using (var reader = new StreamReader(fileStream, Encoding.GetEncoding(encoding), false))
                    {
                        text = reader.ReadToEnd();
                    }
                }
            }
            return text;
        }

        private void rbContextConcatenation_CheckedChanged(object sender, EventArgs e)
        {
            // Both concatenation buttons share this handler, so whichever one fires, the stored
            // flag matches the root-concatenation button.
            this.tbTextBeforeContext.Enabled = this.rbConcatenateKeysToTheRoot.Checked;
            this.internalViewState.ConcatenateContext = this.rbConcatenateKeysToTheRoot.Checked;
            base.OnChanged(sender, e);
        }

        private void rbContextSource_CheckedChanged(object sender, EventArgs e)
        {
            this.pKeyContextSettings.Enabled = !this.rbContextFromValuesOnly.Checked;
            // The stored flag takes the values-only button's state; UpdateUIState maps it back
            // onto the same button.
            this.internalViewState.ContextFromKey = this.rbContextFromValuesOnly.Checked;
            base.OnChanged(sender, e);
        }

        private void tbTextBeforeContext_TextChanged(object sender, EventArgs e)
        {
            this.internalViewState.TextBeforeContext = this.tbTextBeforeContext.Text;
            base.OnChanged(sender, e);
        }

        private void ConfigurationChanged(object sender, EventArgs e)
        {
            base.OnChanged(sender, e);
        }

        private void rbFlatView_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons fire on a switch; the guard makes only the one being checked flip
            // the flag and raise OnChanged, while panelInitializing runs each time so the panel
            // ends in the final state.
            if (this.rbFlatView.Checked && this.internalViewState.KeyStructure.IsStructuredConfiguration)
            {
                this.internalViewState.KeyStructure.IsStructuredConfiguration = false;
                base.OnChanged(sender, e);
            }
            this.panelInitializing();
        }

        private void rbTreeView_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbTreeView.Checked && !this.internalViewState.KeyStructure.IsStructuredConfiguration)
            {
                this.internalViewState.KeyStructure.IsStructuredConfiguration = true;
                base.OnChanged(sender, e);
            }
            this.panelInitializing();
        }

        private void lvFlatStructure_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is single-select, so at most one item sets the node; when the selection is
            // cleared the loop does nothing and the previous node's options stay shown.
            foreach (ListViewItem item in this.lvFlatStructure.SelectedItems)
            {
                this.selectedNode = (KeyStructureNode)item.Tag;
            }
            this.keyOptionControl.ShowKeyOptions(this.SelectedNode.Options);
            this.InitializeConsistecyMessage();
            // Clearing the tree selection keeps only one view showing a selected key.
            this.tvKeyStructure.SelectedNode = null;
            base.OnChanged(sender, e);
        }

        private void tvKeyStructure_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.SelectedNode = (KeyStructureNode)e.Node.Tag;
            this.keyOptionControl.ShowKeyOptions(this.SelectedNode.Options);
            this.InitializeConsistecyMessage();
            // Clears the list selection for the same reason, so only the tree shows a selected
            // key.
            this.lvFlatStructure.SelectedItems.Clear();
            base.OnChanged(sender, e);
        }

        private void btnAddNode_Click(object sender, EventArgs e)
        {
            this.AddNewNodeAfterSelected(sender, e);
            // OnChanged is raised even when the add was refused or made no change.
            base.OnChanged(sender, e);
        }
        private void btnDeleteNode_Click(object sender, EventArgs e)
        {
            this.DeleteSelectedNode(sender, e);
            base.OnChanged(sender, e);
        }

        private void btnPopulateBasedOnSample_Click_1(object sender, EventArgs e)
        {
            PopulateViews();
            base.OnChanged(sender, e);
        }

        /// <summary>
        /// Processing events of draw node to mark selected node.
        /// Event handler helps view node properly when tree not has focus.
        /// </summary>
        private void tvKeyStructure_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            bool isNodeSelected = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected;
            bool isTreeViewFocused = e.Node.TreeView.Focused;
            // Because == binds tighter than &, this reads as selected and not focused; that case
            // is painted with the highlight brush by hand, since OwnerDrawText mode leaves it to
            // this handler.
            if (isNodeSelected & isTreeViewFocused == false)
            {
                var nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Bounds, SystemColors.HighlightText);
            }
            else
            {
                // Every other node, including the selected node of a focused tree, is left to the
                // default drawing.
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Remember focused item on leave flat view.
        /// </summary>
        private void lvFlatStructure_Leave(object sender, EventArgs e)
        {
            // The index is stored only when an item had focus, for the next draw to highlight.
            if (this.lvFlatStructure.FocusedItem != null)
            {
                this.lvSelectedItemIndex = this.lvFlatStructure.FocusedItem.Index;
            }
        }

        /// <summary>
        /// Draw list view item: selected item must show selected only one time.
        /// Show selected item with focus.
        /// </summary>
        private void lvFlatStructure_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (e.Item.Selected == true)
            {
                // The item remembered on Leave is highlighted once and the index is reset to -1; a
                // selected item in an unfocused list otherwise keeps the colors set on its last
                // draw, so it stays highlighted.
                if (this.lvSelectedItemIndex == e.Item.Index)
                {
                    e.Item.ForeColor = SystemColors.HighlightText;
                    e.Item.BackColor = SystemColors.Highlight;
                    this.lvSelectedItemIndex = -1;
                }
                else if (this.lvFlatStructure.Focused)
                {
                    e.Item.ForeColor = SystemColors.HighlightText;
                    e.Item.BackColor = SystemColors.Highlight;
                }

            }
            else
            {
                // Unselected items return to the list's own colors, which undoes an earlier
                // highlight.
                e.Item.ForeColor = this.lvFlatStructure.ForeColor;
                e.Item.BackColor = this.lvFlatStructure.BackColor;
            }
            e.DrawBackground();
            e.DrawText();
        }
    }
}
