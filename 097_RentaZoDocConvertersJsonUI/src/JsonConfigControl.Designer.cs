namespace RentaZo.DocConverters.Json.UI
{
    partial class JsonConfigControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labInputEncoding = new System.Windows.Forms.Label();
            this.gbInputEncoding = new System.Windows.Forms.GroupBox();
            this.labInputPreview = new System.Windows.Forms.Label();
            this.tbInputPreview = new System.Windows.Forms.TextBox();
            this.lbInputEncoding = new System.Windows.Forms.ListBox();
            this.cbInputEncoding = new System.Windows.Forms.CheckBox();
            this.tcOptions = new System.Windows.Forms.TabControl();
            this.tpEncoding = new System.Windows.Forms.TabPage();
            this.gbOutputEncoding = new System.Windows.Forms.GroupBox();
            this.cbOutputBom = new System.Windows.Forms.CheckBox();
            this.cobOutputEncoding = new System.Windows.Forms.ComboBox();
            this.cbOutputEncoding = new System.Windows.Forms.CheckBox();
            this.labOutputEncoding = new System.Windows.Forms.Label();
            this.tpContext = new System.Windows.Forms.TabPage();
            this.pKeyContextSettings = new System.Windows.Forms.Panel();
            this.lbContextExplanation = new System.Windows.Forms.Label();
            this.tbTextBeforeContext = new System.Windows.Forms.TextBox();
            this.rbConcatenateKeysToTheRoot = new System.Windows.Forms.RadioButton();
            this.rbDoNotConcatenate = new System.Windows.Forms.RadioButton();
            this.rbContextFromKeysAlso = new System.Windows.Forms.RadioButton();
            this.rbContextFromValuesOnly = new System.Windows.Forms.RadioButton();
            this.tpKeyOptions = new System.Windows.Forms.TabPage();
            this.keyOptionControl = new KeyOptionControl();
            this.gbKeys = new System.Windows.Forms.GroupBox();
            this.lblConsistencyMessage = new System.Windows.Forms.Label();
            this.rbFlatView = new System.Windows.Forms.RadioButton();
            this.rbTreeView = new System.Windows.Forms.RadioButton();
            this.pnlKeyStructureView = new System.Windows.Forms.Panel();
            this.tvKeyStructure = new System.Windows.Forms.TreeView();
            this.lvFlatStructure = new System.Windows.Forms.ListView();
            this.KeyItems = new System.Windows.Forms.ColumnHeader();
            this.btnDeleteNode = new System.Windows.Forms.Button();
            this.btnAddNode = new System.Windows.Forms.Button();
            this.tbNewNodeName = new System.Windows.Forms.TextBox();
            this.btnPopulateBasedOnSample = new System.Windows.Forms.Button();
            this.gbSampleFiles = new System.Windows.Forms.GroupBox();
            this.sampleFileControl = new SampleFileControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gbInputEncoding.SuspendLayout();
            this.tcOptions.SuspendLayout();
            this.tpEncoding.SuspendLayout();
            this.gbOutputEncoding.SuspendLayout();
            this.tpContext.SuspendLayout();
            this.pKeyContextSettings.SuspendLayout();
            this.tpKeyOptions.SuspendLayout();
            this.gbKeys.SuspendLayout();
            this.pnlKeyStructureView.SuspendLayout();
            this.gbSampleFiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // labInputEncoding
            // 
            this.labInputEncoding.Location = new System.Drawing.Point(8, 44);
            this.labInputEncoding.Name = "labInputEncoding";
            this.labInputEncoding.Size = new System.Drawing.Size(160, 16);
            this.labInputEncoding.TabIndex = 1;
            this.labInputEncoding.Text = "Select &input encoding";
            // 
            // gbInputEncoding
            // 
            this.gbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInputEncoding.BackColor = System.Drawing.Color.Transparent;
            this.gbInputEncoding.Controls.Add(this.labInputPreview);
            this.gbInputEncoding.Controls.Add(this.tbInputPreview);
            this.gbInputEncoding.Controls.Add(this.lbInputEncoding);
            this.gbInputEncoding.Controls.Add(this.cbInputEncoding);
            this.gbInputEncoding.Controls.Add(this.labInputEncoding);
            this.gbInputEncoding.Location = new System.Drawing.Point(3, 8);
            this.gbInputEncoding.Name = "gbInputEncoding";
            this.gbInputEncoding.Size = new System.Drawing.Size(483, 429);
            this.gbInputEncoding.TabIndex = 0;
            this.gbInputEncoding.TabStop = false;
            this.gbInputEncoding.Text = "Input encoding";
            // 
            // labInputPreview
            // 
            this.labInputPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labInputPreview.Location = new System.Drawing.Point(176, 44);
            this.labInputPreview.Name = "labInputPreview";
            this.labInputPreview.Size = new System.Drawing.Size(296, 16);
            this.labInputPreview.TabIndex = 3;
            this.labInputPreview.Text = "&Preview";
            // 
            // tbInputPreview
            // 
            this.tbInputPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbInputPreview.BackColor = System.Drawing.SystemColors.Window;
            this.tbInputPreview.Location = new System.Drawing.Point(176, 64);
            this.tbInputPreview.Multiline = true;
            this.tbInputPreview.Name = "tbInputPreview";
            this.tbInputPreview.ReadOnly = true;
            this.tbInputPreview.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbInputPreview.Size = new System.Drawing.Size(301, 354);
            this.tbInputPreview.TabIndex = 4;
            // 
            // lbInputEncoding
            // 
            this.lbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbInputEncoding.FormattingEnabled = true;
            this.lbInputEncoding.Location = new System.Drawing.Point(8, 64);
            this.lbInputEncoding.Name = "lbInputEncoding";
            this.lbInputEncoding.Size = new System.Drawing.Size(162, 355);
            this.lbInputEncoding.TabIndex = 2;
            this.lbInputEncoding.SelectedValueChanged += new System.EventHandler(this.lbInputEncoding_SelectedValueChanged);
            // 
            // cbInputEncoding
            // 
            this.cbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInputEncoding.Checked = true;
            this.cbInputEncoding.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbInputEncoding.Location = new System.Drawing.Point(8, 24);
            this.cbInputEncoding.Name = "cbInputEncoding";
            this.cbInputEncoding.Size = new System.Drawing.Size(469, 17);
            this.cbInputEncoding.TabIndex = 0;
            this.cbInputEncoding.Text = "&Automatically detect input encoding if possible";
            this.cbInputEncoding.UseVisualStyleBackColor = true;
            this.cbInputEncoding.CheckedChanged += new System.EventHandler(this.cbInputEncoding_CheckedChanged);
            // 
            // tcOptions
            // 
            this.tcOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcOptions.Controls.Add(this.tpEncoding);
            this.tcOptions.Controls.Add(this.tpContext);
            this.tcOptions.Controls.Add(this.tpKeyOptions);
            this.tcOptions.Location = new System.Drawing.Point(4, 3);
            this.tcOptions.Name = "tcOptions";
            this.tcOptions.SelectedIndex = 0;
            this.tcOptions.Size = new System.Drawing.Size(500, 574);
            this.tcOptions.TabIndex = 0;
            // 
            // tpEncoding
            // 
            this.tpEncoding.Controls.Add(this.gbOutputEncoding);
            this.tpEncoding.Controls.Add(this.gbInputEncoding);
            this.tpEncoding.Location = new System.Drawing.Point(4, 22);
            this.tpEncoding.Name = "tpEncoding";
            this.tpEncoding.Padding = new System.Windows.Forms.Padding(3);
            this.tpEncoding.Size = new System.Drawing.Size(492, 548);
            this.tpEncoding.TabIndex = 0;
            this.tpEncoding.Text = "Encoding";
            this.tpEncoding.UseVisualStyleBackColor = true;
            // 
            // gbOutputEncoding
            // 
            this.gbOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOutputEncoding.BackColor = System.Drawing.Color.Transparent;
            this.gbOutputEncoding.Controls.Add(this.cbOutputBom);
            this.gbOutputEncoding.Controls.Add(this.cobOutputEncoding);
            this.gbOutputEncoding.Controls.Add(this.cbOutputEncoding);
            this.gbOutputEncoding.Controls.Add(this.labOutputEncoding);
            this.gbOutputEncoding.Location = new System.Drawing.Point(3, 443);
            this.gbOutputEncoding.Name = "gbOutputEncoding";
            this.gbOutputEncoding.Size = new System.Drawing.Size(483, 102);
            this.gbOutputEncoding.TabIndex = 1;
            this.gbOutputEncoding.TabStop = false;
            this.gbOutputEncoding.Text = "Output encoding";
            // 
            // cbOutputBom
            // 
            this.cbOutputBom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOutputBom.Checked = true;
            this.cbOutputBom.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOutputBom.Location = new System.Drawing.Point(8, 76);
            this.cbOutputBom.Name = "cbOutputBom";
            this.cbOutputBom.Size = new System.Drawing.Size(469, 20);
            this.cbOutputBom.TabIndex = 3;
            this.cbOutputBom.Text = "&Write BOM to Unicode-encoded files on export";
            this.cbOutputBom.UseVisualStyleBackColor = true;
            this.cbOutputBom.CheckedChanged += new System.EventHandler(this.cbOutputBom_CheckedChanged);
            // 
            // cobOutputEncoding
            // 
            this.cobOutputEncoding.AllowDrop = true;
            this.cobOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cobOutputEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobOutputEncoding.FormattingEnabled = true;
            this.cobOutputEncoding.Location = new System.Drawing.Point(176, 48);
            this.cobOutputEncoding.Name = "cobOutputEncoding";
            this.cobOutputEncoding.Size = new System.Drawing.Size(301, 21);
            this.cobOutputEncoding.TabIndex = 2;
            this.cobOutputEncoding.SelectedValueChanged += new System.EventHandler(this.cobOutputEncoding_SelectedValueChanged);
            // 
            // cbOutputEncoding
            // 
            this.cbOutputEncoding.Checked = true;
            this.cbOutputEncoding.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOutputEncoding.Location = new System.Drawing.Point(8, 24);
            this.cbOutputEncoding.Name = "cbOutputEncoding";
            this.cbOutputEncoding.Size = new System.Drawing.Size(458, 18);
            this.cbOutputEncoding.TabIndex = 0;
            this.cbOutputEncoding.Text = "&Same as input";
            this.cbOutputEncoding.UseVisualStyleBackColor = true;
            this.cbOutputEncoding.CheckedChanged += new System.EventHandler(this.cbOutputEncoding_CheckedChanged);
            // 
            // labOutputEncoding
            // 
            this.labOutputEncoding.Location = new System.Drawing.Point(8, 50);
            this.labOutputEncoding.Name = "labOutputEncoding";
            this.labOutputEncoding.Size = new System.Drawing.Size(160, 16);
            this.labOutputEncoding.TabIndex = 1;
            this.labOutputEncoding.Text = "Select &output encoding";
            // 
            // tpContext
            // 
            this.tpContext.Controls.Add(this.pKeyContextSettings);
            this.tpContext.Controls.Add(this.rbContextFromKeysAlso);
            this.tpContext.Controls.Add(this.rbContextFromValuesOnly);
            this.tpContext.Location = new System.Drawing.Point(4, 22);
            this.tpContext.Name = "tpContext";
            this.tpContext.Padding = new System.Windows.Forms.Padding(3);
            this.tpContext.Size = new System.Drawing.Size(492, 548);
            this.tpContext.TabIndex = 1;
            this.tpContext.Text = "Context";
            this.tpContext.UseVisualStyleBackColor = true;
            // 
            // pKeyContextSettings
            // 
            this.pKeyContextSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pKeyContextSettings.Controls.Add(this.lbContextExplanation);
            this.pKeyContextSettings.Controls.Add(this.tbTextBeforeContext);
            this.pKeyContextSettings.Controls.Add(this.rbConcatenateKeysToTheRoot);
            this.pKeyContextSettings.Controls.Add(this.rbDoNotConcatenate);
            this.pKeyContextSettings.Location = new System.Drawing.Point(27, 56);
            this.pKeyContextSettings.Name = "pKeyContextSettings";
            this.pKeyContextSettings.Size = new System.Drawing.Size(462, 75);
            this.pKeyContextSettings.TabIndex = 2;
            // 
            // lbContextExplanation
            // 
            this.lbContextExplanation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbContextExplanation.Location = new System.Drawing.Point(17, 52);
            this.lbContextExplanation.Name = "lbContextExplanation";
            this.lbContextExplanation.Size = new System.Drawing.Size(442, 20);
            this.lbContextExplanation.TabIndex = 3;
            this.lbContextExplanation.Text = "e.g. Common.Buttons.CreateNewFile";
            // 
            // tbTextBeforeContext
            // 
            this.tbTextBeforeContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTextBeforeContext.Location = new System.Drawing.Point(324, 29);
            this.tbTextBeforeContext.Name = "tbTextBeforeContext";
            this.tbTextBeforeContext.Size = new System.Drawing.Size(135, 20);
            this.tbTextBeforeContext.TabIndex = 2;
            this.tbTextBeforeContext.TextChanged += new System.EventHandler(this.tbTextBeforeContext_TextChanged);
            // 
            // rbConcatenateKeysToTheRoot
            // 
            this.rbConcatenateKeysToTheRoot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConcatenateKeysToTheRoot.Location = new System.Drawing.Point(3, 29);
            this.rbConcatenateKeysToTheRoot.Name = "rbConcatenateKeysToTheRoot";
            this.rbConcatenateKeysToTheRoot.Size = new System.Drawing.Size(315, 20);
            this.rbConcatenateKeysToTheRoot.TabIndex = 1;
            this.rbConcatenateKeysToTheRoot.TabStop = true;
            this.rbConcatenateKeysToTheRoot.Text = "&all the keys up to the root, concatenated with:";
            this.rbConcatenateKeysToTheRoot.UseVisualStyleBackColor = true;
            this.rbConcatenateKeysToTheRoot.CheckedChanged += new System.EventHandler(this.rbContextConcatenation_CheckedChanged);
            // 
            // rbDoNotConcatenate
            // 
            this.rbDoNotConcatenate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbDoNotConcatenate.Location = new System.Drawing.Point(3, 3);
            this.rbDoNotConcatenate.Name = "rbDoNotConcatenate";
            this.rbDoNotConcatenate.Size = new System.Drawing.Size(456, 20);
            this.rbDoNotConcatenate.TabIndex = 0;
            this.rbDoNotConcatenate.TabStop = true;
            this.rbDoNotConcatenate.Text = "only the translatable value\'s &own key";
            this.rbDoNotConcatenate.UseVisualStyleBackColor = true;
            this.rbDoNotConcatenate.CheckedChanged += new System.EventHandler(this.rbContextConcatenation_CheckedChanged);
            // 
            // rbContextFromKeysAlso
            // 
            this.rbContextFromKeysAlso.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbContextFromKeysAlso.Location = new System.Drawing.Point(5, 30);
            this.rbContextFromKeysAlso.Margin = new System.Windows.Forms.Padding(2);
            this.rbContextFromKeysAlso.Name = "rbContextFromKeysAlso";
            this.rbContextFromKeysAlso.Size = new System.Drawing.Size(482, 21);
            this.rbContextFromKeysAlso.TabIndex = 1;
            this.rbContextFromKeysAlso.TabStop = true;
            this.rbContextFromKeysAlso.Text = "Use &keys as well:";
            this.rbContextFromKeysAlso.UseVisualStyleBackColor = true;
            this.rbContextFromKeysAlso.CheckedChanged += new System.EventHandler(this.rbContextSource_CheckedChanged);
            // 
            // rbContextFromValuesOnly
            // 
            this.rbContextFromValuesOnly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbContextFromValuesOnly.Checked = true;
            this.rbContextFromValuesOnly.Location = new System.Drawing.Point(5, 5);
            this.rbContextFromValuesOnly.Margin = new System.Windows.Forms.Padding(2);
            this.rbContextFromValuesOnly.Name = "rbContextFromValuesOnly";
            this.rbContextFromValuesOnly.Size = new System.Drawing.Size(482, 21);
            this.rbContextFromValuesOnly.TabIndex = 0;
            this.rbContextFromValuesOnly.TabStop = true;
            this.rbContextFromValuesOnly.Text = "Use only &values, as set on the Key options tab";
            this.rbContextFromValuesOnly.UseVisualStyleBackColor = true;
            this.rbContextFromValuesOnly.CheckedChanged += new System.EventHandler(this.rbContextSource_CheckedChanged);
            // 
            // tpKeyOptions
            // 
            this.tpKeyOptions.Controls.Add(this.keyOptionControl);
            this.tpKeyOptions.Controls.Add(this.gbKeys);
            this.tpKeyOptions.Controls.Add(this.gbSampleFiles);
            this.tpKeyOptions.Location = new System.Drawing.Point(4, 22);
            this.tpKeyOptions.Name = "tpKeyOptions";
            this.tpKeyOptions.Size = new System.Drawing.Size(492, 548);
            this.tpKeyOptions.TabIndex = 2;
            this.tpKeyOptions.Text = "Key options";
            this.tpKeyOptions.UseVisualStyleBackColor = true;
            // 
            // keyOptionControl
            // 
            this.keyOptionControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.keyOptionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.keyOptionControl.Location = new System.Drawing.Point(281, 0);
            this.keyOptionControl.Margin = new System.Windows.Forms.Padding(5);
            this.keyOptionControl.Name = "keyOptionControl";
            this.keyOptionControl.Size = new System.Drawing.Size(206, 406);
            this.keyOptionControl.TabIndex = 1;
            // 
            // gbKeys
            // 
            this.gbKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbKeys.Controls.Add(this.lblConsistencyMessage);
            this.gbKeys.Controls.Add(this.rbFlatView);
            this.gbKeys.Controls.Add(this.rbTreeView);
            this.gbKeys.Controls.Add(this.pnlKeyStructureView);
            this.gbKeys.Controls.Add(this.btnDeleteNode);
            this.gbKeys.Controls.Add(this.btnAddNode);
            this.gbKeys.Controls.Add(this.tbNewNodeName);
            this.gbKeys.Controls.Add(this.btnPopulateBasedOnSample);
            this.gbKeys.Location = new System.Drawing.Point(5, 3);
            this.gbKeys.Name = "gbKeys";
            this.gbKeys.Size = new System.Drawing.Size(268, 403);
            this.gbKeys.TabIndex = 0;
            this.gbKeys.TabStop = false;
            this.gbKeys.Text = "Keys";
            // 
            // lblConsistencyMessage
            // 
            this.lblConsistencyMessage.Location = new System.Drawing.Point(6, 43);
            this.lblConsistencyMessage.Name = "lblConsistencyMessage";
            this.lblConsistencyMessage.Size = new System.Drawing.Size(241, 18);
            this.lblConsistencyMessage.TabIndex = 19;
            // 
            // rbFlatView
            // 
            this.rbFlatView.Location = new System.Drawing.Point(6, 18);
            this.rbFlatView.Name = "rbFlatView";
            this.rbFlatView.Size = new System.Drawing.Size(110, 17);
            this.rbFlatView.TabIndex = 0;
            this.rbFlatView.Text = "&Flat view";
            this.rbFlatView.UseVisualStyleBackColor = true;
            this.rbFlatView.CheckedChanged += new System.EventHandler(this.rbFlatView_CheckedChanged);
            // 
            // rbTreeView
            // 
            this.rbTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbTreeView.Checked = true;
            this.rbTreeView.Location = new System.Drawing.Point(148, 18);
            this.rbTreeView.Name = "rbTreeView";
            this.rbTreeView.Size = new System.Drawing.Size(116, 17);
            this.rbTreeView.TabIndex = 1;
            this.rbTreeView.TabStop = true;
            this.rbTreeView.Text = "&Structural view";
            this.rbTreeView.UseVisualStyleBackColor = true;
            this.rbTreeView.CheckedChanged += new System.EventHandler(this.rbTreeView_CheckedChanged);
            // 
            // pnlKeyStructureView
            // 
            this.pnlKeyStructureView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlKeyStructureView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlKeyStructureView.Controls.Add(this.tvKeyStructure);
            this.pnlKeyStructureView.Controls.Add(this.lvFlatStructure);
            this.pnlKeyStructureView.Location = new System.Drawing.Point(6, 64);
            this.pnlKeyStructureView.Name = "pnlKeyStructureView";
            this.pnlKeyStructureView.Size = new System.Drawing.Size(257, 280);
            this.pnlKeyStructureView.TabIndex = 2;
            // 
            // tvKeyStructure
            // 
            this.tvKeyStructure.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tvKeyStructure.HideSelection = false;
            this.tvKeyStructure.Location = new System.Drawing.Point(6, 106);
            this.tvKeyStructure.Name = "tvKeyStructure";
            this.tvKeyStructure.Size = new System.Drawing.Size(121, 97);
            this.tvKeyStructure.TabIndex = 1;
            this.tvKeyStructure.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tvKeyStructure_DrawNode);
            this.tvKeyStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvKeyStructure_AfterSelect);
            // 
            // lvFlatStructure
            // 
            this.lvFlatStructure.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.KeyItems});
            this.lvFlatStructure.HideSelection = false;
            this.lvFlatStructure.Location = new System.Drawing.Point(6, 3);
            this.lvFlatStructure.MultiSelect = false;
            this.lvFlatStructure.Name = "lvFlatStructure";
            this.lvFlatStructure.OwnerDraw = true;
            this.lvFlatStructure.Size = new System.Drawing.Size(121, 97);
            this.lvFlatStructure.TabIndex = 0;
            this.lvFlatStructure.UseCompatibleStateImageBehavior = false;
            this.lvFlatStructure.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lvFlatStructure_DrawItem);
            this.lvFlatStructure.SelectedIndexChanged += new System.EventHandler(this.lvFlatStructure_SelectedIndexChanged);
            this.lvFlatStructure.Leave += new System.EventHandler(this.lvFlatStructure_Leave);
            // 
            // KeyItems
            // 
            this.KeyItems.Width = 320;
            // 
            // btnDeleteNode
            // 
            this.btnDeleteNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteNode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteNode.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDeleteNode.Location = new System.Drawing.Point(243, 349);
            this.btnDeleteNode.Name = "btnDeleteNode";
            this.btnDeleteNode.Size = new System.Drawing.Size(20, 22);
            this.btnDeleteNode.TabIndex = 5;
            this.btnDeleteNode.Text = "-";
            this.toolTip1.SetToolTip(this.btnDeleteNode, "Delete selected node, with all of his descendants");
            this.btnDeleteNode.UseVisualStyleBackColor = true;
            this.btnDeleteNode.Click += new System.EventHandler(this.btnDeleteNode_Click);
            // 
            // btnAddNode
            // 
            this.btnAddNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddNode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddNode.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAddNode.Location = new System.Drawing.Point(218, 349);
            this.btnAddNode.Name = "btnAddNode";
            this.btnAddNode.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.btnAddNode.Size = new System.Drawing.Size(20, 22);
            this.btnAddNode.TabIndex = 4;
            this.btnAddNode.Text = "+";
            this.toolTip1.SetToolTip(this.btnAddNode, "Add new node after selected");
            this.btnAddNode.UseVisualStyleBackColor = true;
            this.btnAddNode.Click += new System.EventHandler(this.btnAddNode_Click);
            // 
            // tbNewNodeName
            // 
            this.tbNewNodeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNewNodeName.Location = new System.Drawing.Point(6, 350);
            this.tbNewNodeName.Name = "tbNewNodeName";
            this.tbNewNodeName.Size = new System.Drawing.Size(205, 20);
            this.tbNewNodeName.TabIndex = 3;
            this.toolTip1.SetToolTip(this.tbNewNodeName, "Type the node\'s name you want to add");
            // 
            // btnPopulateBasedOnSample
            // 
            this.btnPopulateBasedOnSample.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPopulateBasedOnSample.Location = new System.Drawing.Point(6, 374);
            this.btnPopulateBasedOnSample.Name = "btnPopulateBasedOnSample";
            this.btnPopulateBasedOnSample.Size = new System.Drawing.Size(87, 23);
            this.btnPopulateBasedOnSample.TabIndex = 6;
            this.btnPopulateBasedOnSample.Text = "&Populate";
            this.btnPopulateBasedOnSample.UseVisualStyleBackColor = true;
            this.btnPopulateBasedOnSample.Click += new System.EventHandler(this.btnPopulateBasedOnSample_Click_1);
            // 
            // gbSampleFiles
            // 
            this.gbSampleFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSampleFiles.Controls.Add(this.sampleFileControl);
            this.gbSampleFiles.Location = new System.Drawing.Point(5, 412);
            this.gbSampleFiles.Name = "gbSampleFiles";
            this.gbSampleFiles.Size = new System.Drawing.Size(482, 133);
            this.gbSampleFiles.TabIndex = 2;
            this.gbSampleFiles.TabStop = false;
            this.gbSampleFiles.Text = "Sample files";
            // 
            // sampleFileControl
            // 
            this.sampleFileControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sampleFileControl.Location = new System.Drawing.Point(6, 20);
            this.sampleFileControl.Margin = new System.Windows.Forms.Padding(4);
            this.sampleFileControl.Name = "sampleFileControl";
            this.sampleFileControl.Size = new System.Drawing.Size(469, 106);
            this.sampleFileControl.TabIndex = 0;
            // 
            // JsonConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcOptions);
            this.MinimumSize = new System.Drawing.Size(504, 570);
            this.Name = "JsonConfigControl";
            this.Size = new System.Drawing.Size(504, 581);
            this.gbInputEncoding.ResumeLayout(false);
            this.gbInputEncoding.PerformLayout();
            this.tcOptions.ResumeLayout(false);
            this.tpEncoding.ResumeLayout(false);
            this.gbOutputEncoding.ResumeLayout(false);
            this.tpContext.ResumeLayout(false);
            this.pKeyContextSettings.ResumeLayout(false);
            this.pKeyContextSettings.PerformLayout();
            this.tpKeyOptions.ResumeLayout(false);
            this.gbKeys.ResumeLayout(false);
            this.gbKeys.PerformLayout();
            this.pnlKeyStructureView.ResumeLayout(false);
            this.gbSampleFiles.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label labInputEncoding;
        private System.Windows.Forms.GroupBox gbInputEncoding;
        private System.Windows.Forms.GroupBox gbOutputEncoding;
        private System.Windows.Forms.CheckBox cbInputEncoding;
        private System.Windows.Forms.ListBox lbInputEncoding;
        private System.Windows.Forms.TextBox tbInputPreview;
        private System.Windows.Forms.Label labInputPreview;
        private System.Windows.Forms.CheckBox cbOutputEncoding;
        private System.Windows.Forms.Label labOutputEncoding;
        private System.Windows.Forms.ComboBox cobOutputEncoding;
        private System.Windows.Forms.CheckBox cbOutputBom;
        private System.Windows.Forms.TabPage tpEncoding;
        private System.Windows.Forms.TabPage tpContext;
        private System.Windows.Forms.TextBox tbTextBeforeContext;
        private System.Windows.Forms.TabPage tpKeyOptions;
        private SampleFileControl sampleFileControl;
        private KeyOptionControl keyOptionControl;
        private System.Windows.Forms.GroupBox gbSampleFiles;
        private System.Windows.Forms.GroupBox gbKeys;
        private System.Windows.Forms.RadioButton rbFlatView;
        private System.Windows.Forms.RadioButton rbTreeView;
        private System.Windows.Forms.Panel pnlKeyStructureView;
        private System.Windows.Forms.TreeView tvKeyStructure;
        private System.Windows.Forms.ListView lvFlatStructure;
        private System.Windows.Forms.ColumnHeader KeyItems;
        private System.Windows.Forms.Button btnDeleteNode;
        private System.Windows.Forms.Button btnAddNode;
        private System.Windows.Forms.TextBox tbNewNodeName;
        private System.Windows.Forms.Button btnPopulateBasedOnSample;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblConsistencyMessage;
        public System.Windows.Forms.TabControl tcOptions;
        private System.Windows.Forms.RadioButton rbContextFromKeysAlso;
        private System.Windows.Forms.RadioButton rbContextFromValuesOnly;
        private System.Windows.Forms.Panel pKeyContextSettings;
        private System.Windows.Forms.RadioButton rbConcatenateKeysToTheRoot;
        private System.Windows.Forms.RadioButton rbDoNotConcatenate;
        private System.Windows.Forms.Label lbContextExplanation;
    }
}
