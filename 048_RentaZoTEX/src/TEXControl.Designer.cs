using System.Windows.Forms;

namespace RentaZo.TEX
{
    public partial class TEXControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TEXControl));
            this.gradientPanel = new RentaZo.Controls.GradientPanel();
            this.panelTopCommand = new System.Windows.Forms.Panel();
            this.imgButtonExportToTaas = new RentaZo.Controls.FancyControls.ImageButton();
            this.imgButtonExportToTB = new RentaZo.Controls.FancyControls.ImageButton();
            this.imgButtonLookupTermsNow = new RentaZo.Controls.FancyControls.ImageButton();
            this.imgButtonRestartSession = new RentaZo.Controls.FancyControls.ImageButton();
            this.lblShortcutPrefixMergeHide = new System.Windows.Forms.Label();
            this.lnkPrefixMergeHide = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.filterHost = new System.Windows.Forms.Integration.ElementHost();
            this.filterPanelControl = new RentaZo.TEX.CustomControls.TEXFilterPanelControl();
            this.lblShortcutToggleOccurrenceTB = new System.Windows.Forms.Label();
            this.lnkToggleOccurrenceTBResults = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.targetLangList = new RentaZo.Controls.LanguageControl();
            this.label1 = new System.Windows.Forms.Label();
            this.chkAcceptedItemsLookup = new System.Windows.Forms.CheckBox();
            this.lblShortcutAddAsStopword = new System.Windows.Forms.Label();
            this.lnkAddAsStopword = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutUnmerge = new System.Windows.Forms.Label();
            this.lnkUnmerge = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutMergeCandidates = new System.Windows.Forms.Label();
            this.lnkMergeCandidates = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutHideUnhideShorter = new System.Windows.Forms.Label();
            this.lnkHideUnhideShorter = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutDrop = new System.Windows.Forms.Label();
            this.lnkDrop = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutAcceptAsTerm = new System.Windows.Forms.Label();
            this.lnkAcceptAsTerm = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutSelectAllRows = new System.Windows.Forms.Label();
            this.lnkSelectAllRows = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.splitterWholePage = new System.Windows.Forms.SplitContainer();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.header = new System.Windows.Forms.Panel();
            this.lblWidthTest = new System.Windows.Forms.Label();
            this.headerTarget = new System.Windows.Forms.CustomButton(true);
            this.headerTargetExample = new System.Windows.Forms.CustomButton(true);
            this.imgSortUpDn = new System.Windows.Forms.ImageList();
            this.headerSource = new System.Windows.Forms.CustomButton(true);
            this.headerHides = new System.Windows.Forms.CustomButton(true);
            this.headerStatus = new System.Windows.Forms.CustomButton(false);
            this.headerSourceExample = new System.Windows.Forms.CustomButton(true);
            this.headerScore = new System.Windows.Forms.CustomButton(true);
            this.headerCount = new System.Windows.Forms.CustomButton(true);
            this.headerLength = new System.Windows.Forms.CustomButton(true);
            this.tooltipForHeaders = new System.Windows.Forms.ToolTip();
            this.panelMiddleCommands = new System.Windows.Forms.Panel();
            this.leftMiddleCommands = new System.Windows.Forms.TableLayoutPanel();
            this.rightMiddleCommands = new System.Windows.Forms.TableLayoutPanel();
            this.leftCommands1 = new System.Windows.Forms.FlowLayoutPanel();
            this.leftCommands2 = new System.Windows.Forms.FlowLayoutPanel();
            this.leftCommands4 = new System.Windows.Forms.FlowLayoutPanel();
            this.leftCommands3 = new System.Windows.Forms.FlowLayoutPanel();
            this.rightCommands1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTBNavigation = new System.Windows.Forms.Label();
            this.lblOccurrencesNavigation = new System.Windows.Forms.Label();
            this.lblTBResults = new System.Windows.Forms.Label();
            this.lblOccurrences = new System.Windows.Forms.Label();
            this.lblShortcutGoTo = new System.Windows.Forms.Label();
            this.lnkGoTo = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkAddSourceAsExample = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutAddSourceAsExample = new System.Windows.Forms.Label();
            this.lnkAddTargetAsExample = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutAddTargetAsExample = new System.Windows.Forms.Label();
            this.splitterBottom = new System.Windows.Forms.SplitContainer();
            this.pnlOccurrenceSource = new System.Windows.Forms.Panel();
            this.lblSourceVal = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.pnlOccurrences = new System.Windows.Forms.Panel();
            this.tbResultsControl = new RentaZo.TEX.TBResultsControl();
            this.contextMenuStripTEXCandidateGrid = new RentaZo.Controls.ContextMenuStripEx();
            this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectAllRows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_CopySourceToTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CopySelectionToTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_ToggleCase = new System.Windows.Forms.ToolStripMenuItem();
            this.m_InsertSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RevertSource = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_HideUnhideShorter = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MergeCandidates = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Unmerge = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PrefixMergeHide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_AcceptAsTerm = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Drop = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddAsStopword = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_Resort = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToggleOccurrenceTBResults = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_Concordance = new System.Windows.Forms.ToolStripMenuItem();
            this.leftMiddleCommands.SuspendLayout();
            this.rightMiddleCommands.SuspendLayout();
            this.leftCommands1.SuspendLayout();
            this.leftCommands2.SuspendLayout();
            this.leftCommands4.SuspendLayout();
            this.leftCommands3.SuspendLayout();
            this.rightCommands1.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitterWholePage)).BeginInit();
            this.splitterWholePage.Panel1.SuspendLayout();
            this.splitterWholePage.Panel2.SuspendLayout();
            this.splitterWholePage.SuspendLayout();
            this.pnlGrid.SuspendLayout();
            this.header.SuspendLayout();
            this.panelTopCommand.SuspendLayout();
            this.panelMiddleCommands.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitterBottom)).BeginInit();
            this.splitterBottom.Panel1.SuspendLayout();
            this.splitterBottom.Panel2.SuspendLayout();
            this.splitterBottom.SuspendLayout();
            this.pnlOccurrenceSource.SuspendLayout();
            this.contextMenuStripTEXCandidateGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel
            // 
            this.gradientPanel.BackEndColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gradientPanel.BackStartColor = System.Drawing.Color.FromArgb(223, 228, 240);
            this.gradientPanel.Controls.Add(this.splitterWholePage);
            this.gradientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.RightToLeft;
            this.gradientPanel.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
            this.gradientPanel.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel.Name = "gradientPanel";
            this.gradientPanel.Size = new System.Drawing.Size(722, 563);
            this.gradientPanel.TabIndex = 1;
            // 
            // panelTopCommand
            // 
            this.panelTopCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTopCommand.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
            this.panelTopCommand.Controls.Add(this.imgButtonExportToTaas);
            this.panelTopCommand.Controls.Add(this.imgButtonExportToTB);
            this.panelTopCommand.Controls.Add(this.imgButtonLookupTermsNow);
            this.panelTopCommand.Controls.Add(this.imgButtonRestartSession);
            this.panelTopCommand.Controls.Add(this.lblShortcutPrefixMergeHide);
            this.panelTopCommand.Controls.Add(this.lnkPrefixMergeHide);
            this.panelTopCommand.Controls.Add(this.filterHost);
            this.panelTopCommand.Controls.Add(this.lblShortcutToggleOccurrenceTB);
            this.panelTopCommand.Controls.Add(this.lnkToggleOccurrenceTBResults);
            this.panelTopCommand.Controls.Add(this.targetLangList);
            this.panelTopCommand.Controls.Add(this.label1);
            this.panelTopCommand.Controls.Add(this.chkAcceptedItemsLookup);
            this.panelTopCommand.Controls.Add(this.lblShortcutAddAsStopword);
            this.panelTopCommand.Controls.Add(this.lnkAddAsStopword);
            this.panelTopCommand.Controls.Add(this.lblShortcutUnmerge);
            this.panelTopCommand.Controls.Add(this.lnkUnmerge);
            this.panelTopCommand.Controls.Add(this.lblShortcutMergeCandidates);
            this.panelTopCommand.Controls.Add(this.lnkMergeCandidates);
            this.panelTopCommand.Controls.Add(this.lblShortcutHideUnhideShorter);
            this.panelTopCommand.Controls.Add(this.lnkHideUnhideShorter);
            this.panelTopCommand.Controls.Add(this.lblShortcutDrop);
            this.panelTopCommand.Controls.Add(this.lnkDrop);
            this.panelTopCommand.Controls.Add(this.lblShortcutAcceptAsTerm);
            this.panelTopCommand.Controls.Add(this.lnkAcceptAsTerm);
            this.panelTopCommand.Controls.Add(this.lblShortcutSelectAllRows);
            this.panelTopCommand.Controls.Add(this.lnkSelectAllRows);
            this.panelTopCommand.Location = new System.Drawing.Point(0, 0);
            this.panelTopCommand.Name = "panelTopCommand";
            this.panelTopCommand.Size = new System.Drawing.Size(722, 121);
            this.panelTopCommand.TabIndex = 54;
            // 
            // imgButtonExportToTaas
            // 
            this.imgButtonExportToTaas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgButtonExportToTaas.BackColor = System.Drawing.Color.Transparent;
            this.imgButtonExportToTaas.DisabledTooltipText = "";
            this.imgButtonExportToTaas.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("imgButtonExportToTaas.ImageActiveBase")));
            this.imgButtonExportToTaas.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("imgButtonExportToTaas.ImageActiveHover")));
            this.imgButtonExportToTaas.ImageInactive = null;
            this.imgButtonExportToTaas.ImagePressed = null;
            this.imgButtonExportToTaas.Location = new System.Drawing.Point(546, 77);
            this.imgButtonExportToTaas.Name = "imgButtonExportToTaas";
            this.imgButtonExportToTaas.ShowDifferentDisabledTooltip = false;
            this.imgButtonExportToTaas.ShowLinkCursor = true;
            this.imgButtonExportToTaas.Size = new System.Drawing.Size(36, 36);
            this.imgButtonExportToTaas.SmoothEnabled = true;
            this.imgButtonExportToTaas.TabIndex = 89;
            this.imgButtonExportToTaas.TooltipText = "Export to TaaS";
            // 
            // imgButtonExportToTB
            // 
            this.imgButtonExportToTB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgButtonExportToTB.BackColor = System.Drawing.Color.Transparent;
            this.imgButtonExportToTB.DisabledTooltipText = "";
            this.imgButtonExportToTB.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("imgButtonExportToTB.ImageActiveBase")));
            this.imgButtonExportToTB.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("imgButtonExportToTB.ImageActiveHover")));
            this.imgButtonExportToTB.ImageInactive = null;
            this.imgButtonExportToTB.ImagePressed = null;
            this.imgButtonExportToTB.Location = new System.Drawing.Point(676, 76);
            this.imgButtonExportToTB.Name = "imgButtonExportToTB";
            this.imgButtonExportToTB.ShowDifferentDisabledTooltip = false;
            this.imgButtonExportToTB.ShowLinkCursor = true;
            this.imgButtonExportToTB.Size = new System.Drawing.Size(36, 36);
            this.imgButtonExportToTB.SmoothEnabled = true;
            this.imgButtonExportToTB.TabIndex = 88;
            this.imgButtonExportToTB.TooltipText = "Export to term base";
            // 
            // imgButtonLookupTermsNow
            // 
            this.imgButtonLookupTermsNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgButtonLookupTermsNow.BackColor = System.Drawing.Color.Transparent;
            this.imgButtonLookupTermsNow.DisabledTooltipText = "";
            this.imgButtonLookupTermsNow.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("imgButtonLookupTermsNow.ImageActiveBase")));
            this.imgButtonLookupTermsNow.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("imgButtonLookupTermsNow.ImageActiveHover")));
            this.imgButtonLookupTermsNow.ImageInactive = null;
            this.imgButtonLookupTermsNow.ImagePressed = null;
            this.imgButtonLookupTermsNow.Location = new System.Drawing.Point(632, 76);
            this.imgButtonLookupTermsNow.Name = "imgButtonLookupTermsNow";
            this.imgButtonLookupTermsNow.ShowDifferentDisabledTooltip = false;
            this.imgButtonLookupTermsNow.ShowLinkCursor = true;
            this.imgButtonLookupTermsNow.Size = new System.Drawing.Size(36, 36);
            this.imgButtonLookupTermsNow.SmoothEnabled = true;
            this.imgButtonLookupTermsNow.TabIndex = 87;
            this.imgButtonLookupTermsNow.TooltipText = "Look up terms now";
            // 
            // imgButtonRestartSession
            // 
            this.imgButtonRestartSession.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgButtonRestartSession.BackColor = System.Drawing.Color.Transparent;
            this.imgButtonRestartSession.DisabledTooltipText = "";
            this.imgButtonRestartSession.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("imgButtonRestartSession.ImageActiveBase")));
            this.imgButtonRestartSession.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("imgButtonRestartSession.ImageActiveHover")));
            this.imgButtonRestartSession.ImageInactive = null;
            this.imgButtonRestartSession.ImagePressed = null;
            this.imgButtonRestartSession.Location = new System.Drawing.Point(588, 76);
            this.imgButtonRestartSession.Name = "imgButtonRestartSession";
            this.imgButtonRestartSession.ShowDifferentDisabledTooltip = false;
            this.imgButtonRestartSession.ShowLinkCursor = true;
            this.imgButtonRestartSession.Size = new System.Drawing.Size(36, 36);
            this.imgButtonRestartSession.SmoothEnabled = true;
            this.imgButtonRestartSession.TabIndex = 86;
            this.imgButtonRestartSession.TooltipText = "Restart session";
            // 
            // lblShortcutPrefixMergeHide
            // 
            this.lblShortcutPrefixMergeHide.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutPrefixMergeHide.Location = new System.Drawing.Point(456, 0);
            this.lblShortcutPrefixMergeHide.Name = "lblShortcutPrefixMergeHide";
            this.lblShortcutPrefixMergeHide.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutPrefixMergeHide.TabIndex = 85;
            this.lblShortcutPrefixMergeHide.Text = "[no shortcut]";
            // 
            // lnkPrefixMergeHide
            // 
            this.lnkPrefixMergeHide.BackColor = System.Drawing.Color.Transparent;
            this.lnkPrefixMergeHide.Location = new System.Drawing.Point(334, 2);
            this.lnkPrefixMergeHide.Name = "lnkPrefixMergeHide";
            this.lnkPrefixMergeHide.Size = new System.Drawing.Size(128, 18);
            this.lnkPrefixMergeHide.TabIndex = 84;
            this.lnkPrefixMergeHide.TabStop = true;
            this.lnkPrefixMergeHide.Text = "Prefix merge && hide";
            this.lnkPrefixMergeHide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPrefixMergeHide_LinkClicked);
            // 
            // filterHost
            // 
            // Width and height
            this.filterHost.Size = new System.Drawing.Size(600, 55);

            // Location (top-left corner).
            this.filterHost.Location = new System.Drawing.Point(3, 98);
          
            this.filterHost.Name = "filterHost";
            this.filterHost.TabIndex = 79;
            this.filterHost.Child = this.filterPanelControl;
            // 
            // lblShortcutToggleOccurrenceTB
            // 
            this.lblShortcutToggleOccurrenceTB.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutToggleOccurrenceTB.Location = new System.Drawing.Point(307, 74);
            this.lblShortcutToggleOccurrenceTB.Name = "lblShortcutToggleOccurrenceTB";
            this.lblShortcutToggleOccurrenceTB.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutToggleOccurrenceTB.TabIndex = 77;
            this.lblShortcutToggleOccurrenceTB.Text = "[no shortcut]";
            // 
            // lnkToggleOccurrenceTBResults
            // 
            this.lnkToggleOccurrenceTBResults.BackColor = System.Drawing.Color.Transparent;
            this.lnkToggleOccurrenceTBResults.Location = new System.Drawing.Point(3, 76);
            this.lnkToggleOccurrenceTBResults.Name = "lnkToggleOccurrenceTBResults";
            this.lnkToggleOccurrenceTBResults.Size = new System.Drawing.Size(298, 18);
            this.lnkToggleOccurrenceTBResults.TabIndex = 76;
            this.lnkToggleOccurrenceTBResults.TabStop = true;
            this.lnkToggleOccurrenceTBResults.Text = "Toggle between occurrences and term base results";
            this.lnkToggleOccurrenceTBResults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkToggleOccurrenceTBResults_LinkClicked);
            // 
            // targetLangList
            // 
            this.targetLangList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.targetLangList.Location = new System.Drawing.Point(572, 3);
            this.targetLangList.Name = "targetLangList";
            this.targetLangList.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
            this.targetLangList.Size = new System.Drawing.Size(147, 24);
            this.targetLangList.SupportPreferredLanguages = true;
            this.targetLangList.TabIndex = 72;
            this.targetLangList.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.targetLangList_SelectedLanguageChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(468, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 18);
            this.label1.TabIndex = 71;
            this.label1.Text = "Target language";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkAcceptedItemsLookup
            // 
            this.chkAcceptedItemsLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAcceptedItemsLookup.AutoSize = true;
            this.chkAcceptedItemsLookup.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAcceptedItemsLookup.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAcceptedItemsLookup.Location = new System.Drawing.Point(491, 26);
            this.chkAcceptedItemsLookup.Name = "chkAcceptedItemsLookup";
            this.chkAcceptedItemsLookup.Size = new System.Drawing.Size(228, 19);
            this.chkAcceptedItemsLookup.TabIndex = 70;
            this.chkAcceptedItemsLookup.Text = "Accepted items provide lookup results";
            this.chkAcceptedItemsLookup.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAcceptedItemsLookup.UseVisualStyleBackColor = true;
            this.chkAcceptedItemsLookup.CheckedChanged += new System.EventHandler(this.chkAcceptedItemsLookup_CheckedChanged);
            // 
            // lblShortcutAddAsStopword
            // 
            this.lblShortcutAddAsStopword.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutAddAsStopword.Location = new System.Drawing.Point(456, 20);
            this.lblShortcutAddAsStopword.Name = "lblShortcutAddAsStopword";
            this.lblShortcutAddAsStopword.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutAddAsStopword.TabIndex = 69;
            this.lblShortcutAddAsStopword.Text = "[no shortcut]";
            // 
            // lnkAddAsStopword
            // 
            this.lnkAddAsStopword.BackColor = System.Drawing.Color.Transparent;
            this.lnkAddAsStopword.Location = new System.Drawing.Point(334, 22);
            this.lnkAddAsStopword.Name = "lnkAddAsStopword";
            this.lnkAddAsStopword.Size = new System.Drawing.Size(107, 18);
            this.lnkAddAsStopword.TabIndex = 68;
            this.lnkAddAsStopword.TabStop = true;
            this.lnkAddAsStopword.Text = "Add as stopword";
            this.lnkAddAsStopword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddAsStopword_LinkClicked);
            // 
            // lblShortcutUnmerge
            // 
            this.lblShortcutUnmerge.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutUnmerge.Location = new System.Drawing.Point(237, 40);
            this.lblShortcutUnmerge.Name = "lblShortcutUnmerge";
            this.lblShortcutUnmerge.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutUnmerge.TabIndex = 67;
            this.lblShortcutUnmerge.Text = "[no shortcut]";
            // 
            // lnkUnmerge
            // 
            this.lnkUnmerge.BackColor = System.Drawing.Color.Transparent;
            this.lnkUnmerge.Location = new System.Drawing.Point(166, 42);
            this.lnkUnmerge.Name = "lnkUnmerge";
            this.lnkUnmerge.Size = new System.Drawing.Size(65, 18);
            this.lnkUnmerge.TabIndex = 66;
            this.lnkUnmerge.TabStop = true;
            this.lnkUnmerge.Text = "Unmerge";
            this.lnkUnmerge.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUnmerge_LinkClicked);
            // 
            // lblShortcutMergeCandidates
            // 
            this.lblShortcutMergeCandidates.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutMergeCandidates.Location = new System.Drawing.Point(294, 20);
            this.lblShortcutMergeCandidates.Name = "lblShortcutMergeCandidates";
            this.lblShortcutMergeCandidates.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutMergeCandidates.TabIndex = 65;
            this.lblShortcutMergeCandidates.Text = "[no shortcut]";
            // 
            // lnkMergeCandidates
            // 
            this.lnkMergeCandidates.BackColor = System.Drawing.Color.Transparent;
            this.lnkMergeCandidates.Location = new System.Drawing.Point(166, 22);
            this.lnkMergeCandidates.Name = "lnkMergeCandidates";
            this.lnkMergeCandidates.Size = new System.Drawing.Size(122, 18);
            this.lnkMergeCandidates.TabIndex = 64;
            this.lnkMergeCandidates.TabStop = true;
            this.lnkMergeCandidates.Text = "Merge candidates";
            this.lnkMergeCandidates.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMergeCandidates_LinkClicked);
            // 
            // lblShortcutHideUnhideShorter
            // 
            this.lblShortcutHideUnhideShorter.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutHideUnhideShorter.Location = new System.Drawing.Point(294, 0);
            this.lblShortcutHideUnhideShorter.Name = "lblShortcutHideUnhideShorter";
            this.lblShortcutHideUnhideShorter.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutHideUnhideShorter.TabIndex = 63;
            this.lblShortcutHideUnhideShorter.Text = "[no shortcut]";
            // 
            // lnkHideUnhideShorter
            // 
            this.lnkHideUnhideShorter.BackColor = System.Drawing.Color.Transparent;
            this.lnkHideUnhideShorter.Location = new System.Drawing.Point(166, 2);
            this.lnkHideUnhideShorter.Name = "lnkHideUnhideShorter";
            this.lnkHideUnhideShorter.Size = new System.Drawing.Size(122, 18);
            this.lnkHideUnhideShorter.TabIndex = 62;
            this.lnkHideUnhideShorter.TabStop = true;
            this.lnkHideUnhideShorter.Text = "Hide/unhide shorter";
            this.lnkHideUnhideShorter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHideUnhideShorter_LinkClicked);
            // 
            // lblShortcutDrop
            // 
            this.lblShortcutDrop.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutDrop.Location = new System.Drawing.Point(50, 40);
            this.lblShortcutDrop.Name = "lblShortcutDrop";
            this.lblShortcutDrop.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutDrop.TabIndex = 61;
            this.lblShortcutDrop.Text = "[no shortcut]";
            // 
            // lnkDrop
            // 
            this.lnkDrop.BackColor = System.Drawing.Color.Transparent;
            this.lnkDrop.Location = new System.Drawing.Point(3, 42);
            this.lnkDrop.Name = "lnkDrop";
            this.lnkDrop.Size = new System.Drawing.Size(41, 18);
            this.lnkDrop.TabIndex = 60;
            this.lnkDrop.TabStop = true;
            this.lnkDrop.Text = "Drop";
            this.lnkDrop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDrop_LinkClicked);
            // 
            // lblShortcutAcceptAsTerm
            // 
            this.lblShortcutAcceptAsTerm.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutAcceptAsTerm.Location = new System.Drawing.Point(114, 20);
            this.lblShortcutAcceptAsTerm.Name = "lblShortcutAcceptAsTerm";
            this.lblShortcutAcceptAsTerm.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutAcceptAsTerm.TabIndex = 59;
            this.lblShortcutAcceptAsTerm.Text = "[no shortcut]";
            // 
            // lnkAcceptAsTerm
            // 
            this.lnkAcceptAsTerm.BackColor = System.Drawing.Color.Transparent;
            this.lnkAcceptAsTerm.Location = new System.Drawing.Point(3, 22);
            this.lnkAcceptAsTerm.Name = "lnkAcceptAsTerm";
            this.lnkAcceptAsTerm.Size = new System.Drawing.Size(105, 18);
            this.lnkAcceptAsTerm.TabIndex = 58;
            this.lnkAcceptAsTerm.TabStop = true;
            this.lnkAcceptAsTerm.Text = "Accept as term";
            this.lnkAcceptAsTerm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAcceptAsTerm_LinkClicked);
            // 
            // lblShortcutSelectAllRows
            // 
            this.lblShortcutSelectAllRows.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutSelectAllRows.Location = new System.Drawing.Point(74, 0);
            this.lblShortcutSelectAllRows.Name = "lblShortcutSelectAllRows";
            this.lblShortcutSelectAllRows.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutSelectAllRows.TabIndex = 57;
            this.lblShortcutSelectAllRows.Text = "[no shortcut]";
            // 
            // lnkSelectAllRows
            // 
            this.lnkSelectAllRows.BackColor = System.Drawing.Color.Transparent;
            this.lnkSelectAllRows.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkSelectAllRows.Location = new System.Drawing.Point(3, 2);
            this.lnkSelectAllRows.Name = "lnkSelectAllRows";
            this.lnkSelectAllRows.Size = new System.Drawing.Size(65, 18);
            this.lnkSelectAllRows.TabIndex = 52;
            this.lnkSelectAllRows.TabStop = true;
            this.lnkSelectAllRows.Text = "Select all";
            this.lnkSelectAllRows.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectAllRows_LinkClicked);
            // 
            // splitterWholePage
            // 
            this.splitterWholePage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitterWholePage.Location = new System.Drawing.Point(0, 0);
            this.splitterWholePage.Name = "splitterWholePage";
            this.splitterWholePage.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitterWholePage.Panel1
            // 
            this.splitterWholePage.Panel1.Controls.Add(this.pnlGrid);
            this.splitterWholePage.Panel1.Controls.Add(this.panelTopCommand);
            this.splitterWholePage.Panel1MinSize = 150;
            // 
            // splitterWholePage.Panel2
            // 
            this.splitterWholePage.Panel2.Controls.Add(this.panelMiddleCommands);
            this.splitterWholePage.Panel2.Controls.Add(this.splitterBottom);
            this.splitterWholePage.Panel2MinSize = 100;
            this.splitterWholePage.Size = new System.Drawing.Size(722, 563);
            this.splitterWholePage.SplitterDistance = 336;
            this.splitterWholePage.TabIndex = 54;
            this.splitterWholePage.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterWholePage_SplitterMoved);
            // 
            // pnlGrid
            // 
            this.pnlGrid.BackColor = System.Drawing.SystemColors.Window;
            this.pnlGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlGrid.Controls.Add(this.header);
            this.pnlGrid.Location = new System.Drawing.Point(16, 132);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Size = new System.Drawing.Size(688, 188);
            this.pnlGrid.TabIndex = 57;
            // 
            // header
            // 
            this.header.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.header.BackColor = System.Drawing.SystemColors.Control;
            this.header.Controls.Add(this.lblWidthTest);
            this.header.Controls.Add(this.headerTarget);
            this.header.Controls.Add(this.headerTargetExample);
            this.header.Controls.Add(this.headerSource);
            this.header.Controls.Add(this.headerSourceExample);
            this.header.Controls.Add(this.headerHides);
            this.header.Controls.Add(this.headerStatus);
            this.header.Controls.Add(this.headerScore);
            this.header.Controls.Add(this.headerCount);
            this.header.Controls.Add(this.headerLength);
            this.header.Location = new System.Drawing.Point(36, 12);
            this.header.Name = "header";
            this.header.Size = new System.Drawing.Size(616, 24);
            this.header.TabIndex = 56;
            // 
            // lblWidthTest
            // 
            this.lblWidthTest.Location = new System.Drawing.Point(709, 1);
            this.lblWidthTest.Name = "lblWidthTest";
            this.lblWidthTest.Size = new System.Drawing.Size(10, 24);
            this.lblWidthTest.TabIndex = 7;
            this.lblWidthTest.Visible = false;
            // 
            // imgSortUpDn
            // 
            this.imgSortUpDn.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgSortUpDn.ImageStream")));
            this.imgSortUpDn.TransparentColor = System.Drawing.Color.Transparent;
            this.imgSortUpDn.Images.SetKeyName(0, "sort_desc.png");
            this.imgSortUpDn.Images.SetKeyName(1, "sort_asc.png");
            // 
            // headerTargetExample
            // 
            this.headerTargetExample.AutoEllipsis = true;
            this.headerTargetExample.BackColor = System.Drawing.SystemColors.Control;
            this.headerTargetExample.ImageList = this.imgSortUpDn;
            this.headerTargetExample.Location = new System.Drawing.Point(0, 0);
            this.headerTargetExample.Name = "headerTargetExample";
            this.headerTargetExample.Size = new System.Drawing.Size(0, 24);
            this.headerTargetExample.TabIndex = 9;
            this.headerTargetExample.TabStop = false;
            this.headerTargetExample.Text = "Target example";
            this.headerTargetExample.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerTargetExample.UseMnemonic = false;
            this.headerTargetExample.UseVisualStyleBackColor = false;
            this.headerTargetExample.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerTarget
            // 
            this.headerTarget.AutoEllipsis = true;
            this.headerTarget.BackColor = System.Drawing.SystemColors.Control;
            this.headerTarget.ImageList = this.imgSortUpDn;
            this.headerTarget.Location = new System.Drawing.Point(438, 0);
            this.headerTarget.Name = "headerTarget";
            this.headerTarget.Size = new System.Drawing.Size(48, 24);
            this.headerTarget.TabIndex = 8;
            this.headerTarget.TabStop = false;
            this.headerTarget.Text = "Target";
            this.headerTarget.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerTarget.UseMnemonic = false;
            this.headerTarget.UseVisualStyleBackColor = false;
            this.headerTarget.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerSourceExample
            // 
            this.headerSourceExample.AutoEllipsis = true;
            this.headerSourceExample.BackColor = System.Drawing.SystemColors.Control;
            this.headerSourceExample.ImageList = this.imgSortUpDn;
            this.headerSourceExample.Location = new System.Drawing.Point(0, 0);
            this.headerSourceExample.Name = "headerSourceExample";
            this.headerSourceExample.Size = new System.Drawing.Size(0, 24);
            this.headerSourceExample.TabIndex = 7;
            this.headerSourceExample.TabStop = false;
            this.headerSourceExample.Text = "Source example";
            this.headerSourceExample.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerSourceExample.UseMnemonic = false;
            this.headerSourceExample.UseVisualStyleBackColor = false;
            this.headerSourceExample.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerSource
            // 
            this.headerSource.AutoEllipsis = true;
            this.headerSource.BackColor = System.Drawing.SystemColors.Control;
            this.headerSource.ImageList = this.imgSortUpDn;
            this.headerSource.Location = new System.Drawing.Point(319, 0);
            this.headerSource.Name = "headerSource";
            this.headerSource.Size = new System.Drawing.Size(48, 24);
            this.headerSource.TabIndex = 6;
            this.headerSource.TabStop = false;
            this.headerSource.Text = "Source";
            this.headerSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerSource.UseMnemonic = false;
            this.headerSource.UseVisualStyleBackColor = false;
            this.headerSource.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerStatus
            // 
            this.headerStatus.AutoEllipsis = true;
            this.headerStatus.BackColor = System.Drawing.SystemColors.Control;
            this.headerStatus.Location = new System.Drawing.Point(256, 0);
            this.headerStatus.Name = "headerStatus";
            this.headerStatus.Size = new System.Drawing.Size(58, 24);
            this.headerStatus.TabIndex = 5;
            this.headerStatus.TabStop = false;
            this.headerStatus.Text = "Status";
            this.headerStatus.UseMnemonic = false;
            this.headerStatus.UseVisualStyleBackColor = false;
            // 
            // headerHides
            // 
            this.headerHides.AutoEllipsis = true;
            this.headerHides.BackColor = System.Drawing.SystemColors.Control;
            this.headerHides.ImageList = this.imgSortUpDn;
            this.headerHides.Location = new System.Drawing.Point(192, 0);
            this.headerHides.Name = "headerHides";
            this.headerHides.Size = new System.Drawing.Size(58, 24);
            this.headerHides.TabIndex = 4;
            this.headerHides.TabStop = false;
            this.headerHides.Text = "Hides";
            this.headerHides.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerHides.UseMnemonic = false;
            this.headerHides.UseVisualStyleBackColor = false;
            this.headerHides.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerLength
            // 
            this.headerLength.AutoEllipsis = true;
            this.headerLength.BackColor = System.Drawing.SystemColors.Control;
            this.headerLength.ImageList = this.imgSortUpDn;
            this.headerLength.Location = new System.Drawing.Point(423, 0);
            this.headerLength.Name = "headerLength";
            this.headerLength.Size = new System.Drawing.Size(58, 24);
            this.headerLength.TabIndex = 3;
            this.headerLength.TabStop = false;
            this.headerLength.Text = "Length";
            this.headerLength.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerLength.UseMnemonic = false;
            this.headerLength.UseVisualStyleBackColor = false;
            this.headerLength.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerScore
            // 
            this.headerScore.AutoEllipsis = true;
            this.headerScore.BackColor = System.Drawing.SystemColors.Control;
            this.headerScore.ImageList = this.imgSortUpDn;
            this.headerScore.Location = new System.Drawing.Point(64, 0);
            this.headerScore.Name = "headerScore";
            this.headerScore.Size = new System.Drawing.Size(58, 24);
            this.headerScore.TabIndex = 2;
            this.headerScore.TabStop = false;
            this.headerScore.Text = "$";
            this.headerScore.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerScore.UseMnemonic = false;
            this.headerScore.UseVisualStyleBackColor = false;
            this.headerScore.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // headerCount
            // 
            this.headerCount.AutoEllipsis = true;
            this.headerCount.BackColor = System.Drawing.SystemColors.Control;
            this.headerCount.ImageList = this.imgSortUpDn;
            this.headerCount.Location = new System.Drawing.Point(128, 0);
            this.headerCount.Name = "headerCount";
            this.headerCount.Size = new System.Drawing.Size(58, 24);
            this.headerCount.TabIndex = 1;
            this.headerCount.TabStop = false;
            this.headerCount.Text = "#";
            this.headerCount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.headerCount.UseMnemonic = false;
            this.headerCount.UseVisualStyleBackColor = false;
            this.headerCount.Click += new System.EventHandler(this.headerButton_Click);
            // 
            // panelMiddleCommands
            // 
            this.panelMiddleCommands.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMiddleCommands.BackColor = System.Drawing.Color.FromArgb(219, 224, 235);
            this.panelMiddleCommands.Controls.Add(this.leftMiddleCommands);
            this.panelMiddleCommands.Controls.Add(this.rightMiddleCommands);
            this.panelMiddleCommands.Location = new System.Drawing.Point(0, 0);
            this.panelMiddleCommands.Name = "panelMiddleCommands";
            this.panelMiddleCommands.Size = new System.Drawing.Size(722, 50);
            this.panelMiddleCommands.TabIndex = 49;
            this.panelMiddleCommands.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            // 
            // leftMiddleCommands
            // 
            this.leftMiddleCommands.ColumnCount = 2;
            this.leftMiddleCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftMiddleCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftMiddleCommands.Controls.Add(this.leftCommands3, 0, 1);
            this.leftMiddleCommands.Controls.Add(this.leftCommands4, 1, 1);
            this.leftMiddleCommands.Controls.Add(this.leftCommands2, 1, 0);
            this.leftMiddleCommands.Controls.Add(this.leftCommands1, 0, 0);
            this.leftMiddleCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftMiddleCommands.Location = new System.Drawing.Point(0, 0);
            this.leftMiddleCommands.Name = "leftMiddleCommands";
            this.leftMiddleCommands.RowCount = 2;
            this.leftMiddleCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftMiddleCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.leftMiddleCommands.Size = new System.Drawing.Size(528, 54);
            this.leftMiddleCommands.TabIndex = 3;
            // 
            // rightMiddleCommands
            // 
            this.rightMiddleCommands.ColumnCount = 1;
            this.rightMiddleCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rightMiddleCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightMiddleCommands.Controls.Add(this.rightCommands1, 0, 1);
            this.rightMiddleCommands.Controls.Add(this.lblTBResults, 0, 0);
            this.rightMiddleCommands.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightMiddleCommands.Location = new System.Drawing.Point(528, 0);
            this.rightMiddleCommands.Name = "rightMiddleCommands";
            this.rightMiddleCommands.RowCount = 2;
            this.rightMiddleCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.rightMiddleCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.rightMiddleCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightMiddleCommands.Size = new System.Drawing.Size(291, 54);
            this.rightMiddleCommands.TabIndex = 4;
            // 
            // leftCommands1
            // 
            this.leftCommands1.Controls.Add(this.lblOccurrences);
            this.leftCommands1.Controls.Add(this.lnkGoTo);
            this.leftCommands1.Controls.Add(this.lblShortcutGoTo);
            this.leftCommands1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCommands1.Location = new System.Drawing.Point(3, 3);
            this.leftCommands1.Name = "leftCommands1";
            this.leftCommands1.Size = new System.Drawing.Size(258, 21);
            this.leftCommands1.TabIndex = 4;
            // 
            // leftCommands2
            // 
            this.leftCommands2.Controls.Add(this.lblShortcutAddSourceAsExample);
            this.leftCommands2.Controls.Add(this.lnkAddSourceAsExample);
            this.leftCommands2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCommands2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.leftCommands2.Location = new System.Drawing.Point(267, 3);
            this.leftCommands2.Name = "leftCommands2";
            this.leftCommands2.Size = new System.Drawing.Size(258, 21);
            this.leftCommands2.TabIndex = 5;
            // 
            // leftCommands4
            // 
            this.leftCommands4.Controls.Add(this.lblShortcutAddTargetAsExample);
            this.leftCommands4.Controls.Add(this.lnkAddTargetAsExample);
            this.leftCommands4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCommands4.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.leftCommands4.Location = new System.Drawing.Point(267, 30);
            this.leftCommands4.Name = "leftCommands4";
            this.leftCommands4.Size = new System.Drawing.Size(258, 21);
            this.leftCommands4.TabIndex = 6;
            // 
            // leftCommands3
            // 
            this.leftCommands3.Controls.Add(this.lblOccurrencesNavigation);
            this.leftCommands3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCommands3.Location = new System.Drawing.Point(3, 30);
            this.leftCommands3.Name = "leftCommands3";
            this.leftCommands3.Size = new System.Drawing.Size(258, 21);
            this.leftCommands3.TabIndex = 7;
            // 
            // rightCommands1
            // 
            this.rightCommands1.Controls.Add(this.lblTBNavigation);
            this.rightCommands1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightCommands1.Location = new System.Drawing.Point(3, 30);
            this.rightCommands1.Name = "rightCommands1";
            this.rightCommands1.Size = new System.Drawing.Size(285, 21);
            this.rightCommands1.TabIndex = 8;
            // 
            // lblTBNavigation
            // 
            this.lblTBNavigation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTBNavigation.Location = new System.Drawing.Point(500, 4);
            this.lblTBNavigation.Name = "lblTBNavigation";
            this.lblTBNavigation.Size = new System.Drawing.Size(180, 20);
            this.lblTBNavigation.TabIndex = 82;
            this.lblTBNavigation.Text = "Navigation: Ctrl+Up/Ctrl+Down";
            this.lblTBNavigation.Margin = new System.Windows.Forms.Padding(0);
            // 
            // lblOccurrencesNavigation
            // 
            this.lblOccurrencesNavigation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOccurrencesNavigation.Location = new System.Drawing.Point(96, 4);
            this.lblOccurrencesNavigation.Name = "lblOccurrencesNavigation";
            this.lblOccurrencesNavigation.Size = new System.Drawing.Size(176, 20);
            this.lblOccurrencesNavigation.TabIndex = 81;
            this.lblOccurrencesNavigation.Text = "Navigation: Ctrl+Up/Ctrl+Down";
            // 
            // lblTBResults
            // 
            this.lblTBResults.AutoSize = true;
            this.lblTBResults.BackColor = System.Drawing.Color.Transparent;
            this.lblTBResults.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTBResults.Location = new System.Drawing.Point(3, 0);
            this.lblTBResults.Name = "lblTBResults";
            this.lblTBResults.TabIndex = 80;
            this.lblTBResults.Text = "Term base results";
            this.lblTBResults.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            // 
            // lblOccurrences
            // 
            this.lblOccurrences.AutoSize = true;
            this.lblOccurrences.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOccurrences.Location = new System.Drawing.Point(3, 0);
            this.lblOccurrences.Name = "lblOccurrences";
            this.lblOccurrences.TabIndex = 79;
            this.lblOccurrences.Text = "Occurrences";
            this.lblOccurrences.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // lblShortcutGoTo
            // 
            this.lblShortcutGoTo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutGoTo.Location = new System.Drawing.Point(328, 4);
            this.lblShortcutGoTo.Name = "lblShortcutGoTo";
            this.lblShortcutGoTo.TabIndex = 62;
            this.lblShortcutGoTo.Text = "[no shortcut]";
            this.lblShortcutGoTo.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            // 
            // lnkGoTo
            // 
            this.lnkGoTo.BackColor = System.Drawing.Color.Transparent;
            this.lnkGoTo.Name = "lnkGoTo";
            this.lnkGoTo.TabIndex = 61;
            this.lnkGoTo.TabStop = true;
            this.lnkGoTo.Text = "Go to";
            this.lnkGoTo.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.lnkGoTo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkGoTo_LinkClicked);
            // 
            // lnkAddSourceAsExample
            // 
            this.lnkAddSourceAsExample.BackColor = System.Drawing.Color.Transparent;
            this.lnkAddSourceAsExample.Location = new System.Drawing.Point(276, 6);
            this.lnkAddSourceAsExample.Name = "lnkAddSourceAsExample";
            this.lnkAddSourceAsExample.TabIndex = 63;
            this.lnkAddSourceAsExample.TabStop = true;
            this.lnkAddSourceAsExample.Text = "Add source as example";
            this.lnkAddSourceAsExample.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.lnkAddSourceAsExample.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddSourceAsExample_LinkClicked);
            // 
            // lblShortcutAddSourceAsExample
            // 
            this.lblShortcutAddSourceAsExample.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutAddSourceAsExample.Location = new System.Drawing.Point(328, 4);
            this.lblShortcutAddSourceAsExample.Name = "lblShortcutAddSourceAsExample";
            this.lblShortcutAddSourceAsExample.TabIndex = 64;
            this.lblShortcutAddSourceAsExample.Text = "[no shortcut]";
            this.lblShortcutAddSourceAsExample.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            // 
            // lnkAddTargetAsExample
            // 
            this.lnkAddTargetAsExample.BackColor = System.Drawing.Color.Transparent;
            this.lnkAddTargetAsExample.Location = new System.Drawing.Point(276, 6);
            this.lnkAddTargetAsExample.Name = "lnkAddTargetAsExample";
            this.lnkAddTargetAsExample.TabIndex = 65;
            this.lnkAddTargetAsExample.TabStop = true;
            this.lnkAddTargetAsExample.Text = "Add target as example";
            this.lnkAddTargetAsExample.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.lnkAddTargetAsExample.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddTargetAsExample_LinkClicked);
            // 
            // lblShortcutAddTargetAsExample
            // 
            this.lblShortcutAddTargetAsExample.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutAddTargetAsExample.Location = new System.Drawing.Point(204, 0);
            this.lblShortcutAddTargetAsExample.Name = "lblShortcutAddTargetAsExample";
            this.lblShortcutAddTargetAsExample.TabIndex = 66;
            this.lblShortcutAddTargetAsExample.Text = "[no shortcut]";
            this.lblShortcutAddTargetAsExample.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            // 
            // splitterBottom
            // 
            this.splitterBottom.BackColor = System.Drawing.Color.FromArgb(219, 224, 235);
            this.splitterBottom.Location = new System.Drawing.Point(12, 36);
            this.splitterBottom.Name = "splitterBottom";
            // 
            // splitterBottom.Panel1
            // 
            this.splitterBottom.Panel1.BackColor = System.Drawing.Color.FromArgb(219, 224, 235);
            this.splitterBottom.Panel1.Controls.Add(this.pnlOccurrenceSource);
            this.splitterBottom.Panel1.Controls.Add(this.pnlOccurrences);
            this.splitterBottom.Panel1MinSize = 100;
            // 
            // splitterBottom.Panel2
            // 
            this.splitterBottom.Panel2.BackColor = System.Drawing.Color.FromArgb(219, 224, 235);
            this.splitterBottom.Panel2.Controls.Add(this.tbResultsControl);
            this.splitterBottom.Panel2MinSize = 100;
            this.splitterBottom.Size = new System.Drawing.Size(692, 168);
            this.splitterBottom.SplitterDistance = 344;
            this.splitterBottom.TabIndex = 53;
            this.splitterBottom.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterBottom_SplitterMoved);
            // 
            // pnlOccurrenceSource
            // 
            this.pnlOccurrenceSource.BackColor = System.Drawing.Color.Transparent;
            this.pnlOccurrenceSource.Controls.Add(this.lblSourceVal);
            this.pnlOccurrenceSource.Controls.Add(this.lblSource);
            this.pnlOccurrenceSource.Location = new System.Drawing.Point(12, 140);
            this.pnlOccurrenceSource.Name = "pnlOccurrenceSource";
            this.pnlOccurrenceSource.Size = new System.Drawing.Size(324, 20);
            this.pnlOccurrenceSource.TabIndex = 2;
            // 
            // lblSourceVal
            // 
            this.lblSourceVal.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSourceVal.Location = new System.Drawing.Point(80, 0);
            this.lblSourceVal.Name = "lblSourceVal";
            this.lblSourceVal.Size = new System.Drawing.Size(232, 20);
            this.lblSourceVal.TabIndex = 1;
            // 
            // lblSource
            // 
            this.lblSource.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSource.Location = new System.Drawing.Point(0, 0);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(72, 20);
            this.lblSource.TabIndex = 0;
            this.lblSource.Text = "Source";
            // 
            // pnlOccurrences
            // 
            this.pnlOccurrences.BackColor = System.Drawing.Color.Azure;
            this.pnlOccurrences.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlOccurrences.Location = new System.Drawing.Point(12, 12);
            this.pnlOccurrences.Name = "pnlOccurrences";
            this.pnlOccurrences.Size = new System.Drawing.Size(324, 120);
            this.pnlOccurrences.TabIndex = 1;
            // 
            // tbResultsControl
            // 
            this.tbResultsControl.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
            this.tbResultsControl.Location = new System.Drawing.Point(8, 12);
            this.tbResultsControl.Margin = new System.Windows.Forms.Padding(4);
            this.tbResultsControl.Name = "tbResultsControl";
            this.tbResultsControl.Size = new System.Drawing.Size(324, 144);
            this.tbResultsControl.TabIndex = 0;
            // 
            // contextMenuStripTEXCandidateGrid
            // 
            this.contextMenuStripTEXCandidateGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Copy,
            this.m_Cut,
            this.m_Paste,
            this.m_SelectAll,
            this.m_SelectAllRows,
            this.toolStripSeparator2,
            this.m_CopySourceToTarget,
            this.m_CopySelectionToTarget,
            this.toolStripSeparator3,
            this.m_ToggleCase,
            this.m_InsertSymbol,
            this.m_RevertSource,
            this.toolStripSeparator1,
            this.m_HideUnhideShorter,
            this.m_MergeCandidates,
            this.m_Unmerge,
            this.m_PrefixMergeHide,
            this.toolStripMenuItem1,
            this.m_AcceptAsTerm,
            this.m_Drop,
            this.toolStripSeparator4,
            this.m_AddAsStopword,
            this.toolStripMenuItem2,
            this.m_Resort,
            this.m_ToggleOccurrenceTBResults,
            this.toolStripMenuItem3,
            this.m_Concordance});
            this.contextMenuStripTEXCandidateGrid.Name = "contextMenuStripTEXCandidateGrid";
            this.contextMenuStripTEXCandidateGrid.Size = new System.Drawing.Size(263, 480);
            // 
            // m_Copy
            // 
            this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
            this.m_Copy.Name = "m_Copy";
            this.m_Copy.Size = new System.Drawing.Size(262, 22);
            this.m_Copy.Text = "Copy";
            // 
            // m_Cut
            // 
            this.m_Cut.Image = ((System.Drawing.Image)(resources.GetObject("m_Cut.Image")));
            this.m_Cut.Name = "m_Cut";
            this.m_Cut.Size = new System.Drawing.Size(262, 22);
            this.m_Cut.Text = "Cut";
            // 
            // m_Paste
            // 
            this.m_Paste.Image = ((System.Drawing.Image)(resources.GetObject("m_Paste.Image")));
            this.m_Paste.Name = "m_Paste";
            this.m_Paste.Size = new System.Drawing.Size(262, 22);
            this.m_Paste.Text = "Paste";
            // 
            // m_SelectAll
            // 
            this.m_SelectAll.Name = "m_SelectAll";
            this.m_SelectAll.Size = new System.Drawing.Size(262, 22);
            this.m_SelectAll.Text = "Select All Text";
            // 
            // m_SelectAllRows
            // 
            this.m_SelectAllRows.Name = "m_SelectAllRows";
            this.m_SelectAllRows.Size = new System.Drawing.Size(262, 22);
            this.m_SelectAllRows.Text = "Select All Rows";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(259, 6);
            // 
            // m_CopySourceToTarget
            // 
            this.m_CopySourceToTarget.Name = "m_CopySourceToTarget";
            this.m_CopySourceToTarget.Size = new System.Drawing.Size(262, 22);
            this.m_CopySourceToTarget.Text = "Copy Source To Target";
            // 
            // m_CopySelectionToTarget
            // 
            this.m_CopySelectionToTarget.Name = "m_CopySelectionToTarget";
            this.m_CopySelectionToTarget.Size = new System.Drawing.Size(262, 22);
            this.m_CopySelectionToTarget.Text = "Copy Selection To Target ";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(259, 6);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(259, 6);
            // 
            // m_ToggleCase
            // 
            this.m_ToggleCase.Name = "m_ToggleCase";
            this.m_ToggleCase.Size = new System.Drawing.Size(262, 22);
            this.m_ToggleCase.Text = "Toggle Case";
            // 
            // m_InsertSymbol
            // 
            this.m_InsertSymbol.Name = "m_InsertSymbol";
            this.m_InsertSymbol.Size = new System.Drawing.Size(262, 22);
            this.m_InsertSymbol.Text = "Insert Symbol";
            // 
            // m_RevertSource
            // 
            this.m_RevertSource.Name = "m_RevertSource";
            this.m_RevertSource.Size = new System.Drawing.Size(262, 22);
            this.m_RevertSource.Text = "Revert Source To Original";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(259, 6);
            // 
            // m_HideUnhideShorter
            // 
            this.m_HideUnhideShorter.Name = "m_HideUnhideShorter";
            this.m_HideUnhideShorter.Size = new System.Drawing.Size(262, 22);
            this.m_HideUnhideShorter.Text = "Hide/Unhide Shorter";
            // 
            // m_MergeCandidates
            // 
            this.m_MergeCandidates.Name = "m_MergeCandidates";
            this.m_MergeCandidates.Size = new System.Drawing.Size(262, 22);
            this.m_MergeCandidates.Text = "Merge Candidates";
            // 
            // m_Unmerge
            // 
            this.m_Unmerge.Name = "m_Unmerge";
            this.m_Unmerge.Size = new System.Drawing.Size(262, 22);
            this.m_Unmerge.Text = "Unmerge Candidate";
            // 
            // m_PrefixMergeHide
            // 
            this.m_PrefixMergeHide.Name = "m_PrefixMergeHide";
            this.m_PrefixMergeHide.Size = new System.Drawing.Size(262, 22);
            this.m_PrefixMergeHide.Text = "Prefix Merge && Hide";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(259, 6);
            // 
            // m_AcceptAsTerm
            // 
            this.m_AcceptAsTerm.Name = "m_AcceptAsTerm";
            this.m_AcceptAsTerm.ShortcutKeyDisplayString = "";
            this.m_AcceptAsTerm.Size = new System.Drawing.Size(262, 22);
            this.m_AcceptAsTerm.Text = "Accept As Term";
            // 
            // m_Drop
            // 
            this.m_Drop.Name = "m_Drop";
            this.m_Drop.Size = new System.Drawing.Size(262, 22);
            this.m_Drop.Text = "Drop Term";
            // 
            // m_AddAsStopword
            // 
            this.m_AddAsStopword.Name = "m_AddAsStopword";
            this.m_AddAsStopword.Size = new System.Drawing.Size(262, 22);
            this.m_AddAsStopword.Text = "Add As Stop Word";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(259, 6);
            // 
            // m_Resort
            // 
            this.m_Resort.Name = "m_Resort";
            this.m_Resort.Size = new System.Drawing.Size(262, 22);
            this.m_Resort.Text = "Re-sort Now";
            // 
            // m_ToggleOccurrenceTBResults
            // 
            this.m_ToggleOccurrenceTBResults.Name = "m_ToggleOccurrenceTBResults";
            this.m_ToggleOccurrenceTBResults.Size = new System.Drawing.Size(262, 22);
            this.m_ToggleOccurrenceTBResults.Text = "Toggle Occurrences And TB Results";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(259, 6);
            // 
            // m_Concordance
            // 
            this.m_Concordance.Name = "m_Concordance";
            this.m_Concordance.Size = new System.Drawing.Size(262, 22);
            this.m_Concordance.Text = "Concordance";
            // 
            // TEXControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel);
            this.Name = "TEXControl";
            this.Size = new System.Drawing.Size(722, 563);
            this.panelMiddleCommands.ResumeLayout(false);
            this.leftMiddleCommands.ResumeLayout(false);
            this.leftCommands3.ResumeLayout(false);
            this.leftCommands3.PerformLayout();
            this.leftCommands4.ResumeLayout(false);
            this.leftCommands4.PerformLayout();
            this.leftCommands2.ResumeLayout(false);
            this.leftCommands2.PerformLayout();
            this.leftCommands1.ResumeLayout(false);
            this.leftCommands1.PerformLayout();
            this.rightMiddleCommands.ResumeLayout(false);
            this.rightMiddleCommands.PerformLayout();
            this.rightCommands1.ResumeLayout(false);
            this.rightCommands1.PerformLayout();
            this.gradientPanel.ResumeLayout(false);
            this.splitterWholePage.Panel1.ResumeLayout(false);
            this.splitterWholePage.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitterWholePage)).EndInit();
            this.splitterWholePage.ResumeLayout(false);
            this.pnlGrid.ResumeLayout(false);
            this.header.ResumeLayout(false);
            this.panelTopCommand.ResumeLayout(false);
            this.panelTopCommand.PerformLayout();
            this.panelMiddleCommands.ResumeLayout(false);
            this.panelMiddleCommands.PerformLayout();
            this.splitterBottom.Panel1.ResumeLayout(false);
            this.splitterBottom.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitterBottom)).EndInit();
            this.splitterBottom.ResumeLayout(false);
            this.pnlOccurrenceSource.ResumeLayout(false);
            this.contextMenuStripTEXCandidateGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
