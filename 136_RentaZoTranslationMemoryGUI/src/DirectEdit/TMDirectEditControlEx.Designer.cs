namespace RentaZo.TranslationMemory.GUI.DirectEdit {
	using System;
	using System.Windows.Forms;
	using RentaZo.ApplicationFramework;
	using RentaZo.Controls;

	public partial class TMDirectEditControlEx: AddTermEnabledControl,
		ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IUndoable {

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.TMContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_TMJumpToNextFlag = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMFlag = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMClearFlags = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMRemoveTags = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMRemoveAllTags = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMRemoveInlineTags = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMRemoveFormatTags = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_TMRemoveSelectedTags = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_TMCommit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLastSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.m_TMMergeCurrent = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMMergeSelection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMMarkMaster = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMMarkMerge = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMMarkDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TMMarkSkip = new System.Windows.Forms.ToolStripMenuItem();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.panelGrid = new System.Windows.Forms.Panel();
			this.tmEditGrid = new RentaZo.TranslationMemory.GUI.DirectEdit.TMEditGrid();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlDetails = new System.Windows.Forms.Panel();
			this.txtDom = new System.Windows.Forms.TextBox();
			this.txtSub = new System.Windows.Forms.TextBox();
			this.txtPid = new System.Windows.Forms.TextBox();
			this.txtCid = new System.Windows.Forms.TextBox();
			this.lblContextIDV = new System.Windows.Forms.Label();
			this.lblNextSegmV = new System.Windows.Forms.Label();
			this.lblAlignedV = new System.Windows.Forms.Label();
			this.lblCorrectedV = new System.Windows.Forms.Label();
			this.lblDocumentV = new RentaZo.Controls.PathTrimmingLabel();
			this.lblDocumnetVTooltipWithContext = new RentaZo.Controls.PathContextControl(this.components);
			this.lblRoleV = new System.Windows.Forms.Label();
			this.lblModAtV = new System.Windows.Forms.Label();
			this.lblModByV = new System.Windows.Forms.Label();
			this.lblCreatedAtV = new System.Windows.Forms.Label();
			this.lblPrevSegmV = new System.Windows.Forms.Label();
			this.lblCreatedByV = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.grMetaData = new RentaZo.Controls.GradientPanel();
			this.lblMetaData = new System.Windows.Forms.Label();
			this.pnlCustomFields = new System.Windows.Forms.Panel();
			this.lblContextID = new System.Windows.Forms.Label();
			this.lblNextSegm = new System.Windows.Forms.Label();
			this.lblPrevSegm = new System.Windows.Forms.Label();
			this.lblCid = new System.Windows.Forms.Label();
			this.lblPid = new System.Windows.Forms.Label();
			this.lblDom = new System.Windows.Forms.Label();
			this.lblSub = new System.Windows.Forms.Label();
			this.lblRole = new System.Windows.Forms.Label();
			this.lblModAt = new System.Windows.Forms.Label();
			this.lblModBy = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.grCustom = new RentaZo.Controls.GradientPanel();
			this.lblCustom = new System.Windows.Forms.Label();
			this.grContext = new RentaZo.Controls.GradientPanel();
			this.lblContext = new System.Windows.Forms.Label();
			this.grSegmDetails = new RentaZo.Controls.GradientPanel();
			this.lblSegmDetails = new System.Windows.Forms.Label();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.lnkReplaceMeta = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkAddCustomField = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.tmEditorFilterSortingControl1 = new RentaZo.TranslationMemory.GUI.DirectEdit.TMEditorFilterSortingControl();
			this.TMContextMenuStrip.SuspendLayout();
			this.panelGrid.SuspendLayout();
			this.pnlDetails.SuspendLayout();
			this.grMetaData.SuspendLayout();
			this.grCustom.SuspendLayout();
			this.grContext.SuspendLayout();
			this.grSegmDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// TMContextMenuStrip
			// 
			this.TMContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																								m_Cut,
																								m_Copy,
																								m_Paste,
																								toolStripSeparator3,
																								m_TMJumpToNextFlag,
																								m_TMFlag,
																								m_TMClearFlags,
																								m_TMRemoveTags,
																								m_TMDelete,
																								toolStripSeparator1,
																								m_TMCommit,
																								menuLastSeparator,
																								m_TMMergeCurrent,
																								m_TMMergeSelection,
																								m_TMMarkMaster,
																								m_TMMarkMerge,
																								m_TMMarkDelete,
																								m_TMMarkSkip});
			this.TMContextMenuStrip.Name = "contextMenuStrip1";
			this.TMContextMenuStrip.Size = new System.Drawing.Size(193, 352);
			// 
			// m_Cut
			// 
			this.m_Cut.Name = "m_Cut";
			this.m_Cut.Size = new System.Drawing.Size(192, 22);
			this.m_Cut.Text = "Cut";
			// 
			// m_Copy
			// 
			this.m_Copy.Name = "m_Copy";
			this.m_Copy.Size = new System.Drawing.Size(192, 22);
			this.m_Copy.Text = "Copy";
			// 
			// m_Paste
			// 
			this.m_Paste.Name = "m_Paste";
			this.m_Paste.Size = new System.Drawing.Size(192, 22);
			this.m_Paste.Text = "Paste";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(189, 6);
			// 
			// m_TMJumpToNextFlag
			// 
			this.m_TMJumpToNextFlag.Name = "m_TMJumpToNextFlag";
			this.m_TMJumpToNextFlag.Size = new System.Drawing.Size(192, 22);
			this.m_TMJumpToNextFlag.Text = "Jump To Next Flagged";
			// 
			// m_TMFlag
			// 
			this.m_TMFlag.Name = "m_TMFlag";
			this.m_TMFlag.Size = new System.Drawing.Size(192, 22);
			this.m_TMFlag.Text = "Flag";
			// 
			// m_TMClearFlags
			// 
			this.m_TMClearFlags.Name = "m_TMClearFlags";
			this.m_TMClearFlags.Size = new System.Drawing.Size(192, 22);
			this.m_TMClearFlags.Text = "Clear Flags";
			// 
			// m_TMRemoveTags
			// 
			this.m_TMRemoveTags.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																									 this.m_TMRemoveAllTags,
																									 this.m_TMRemoveInlineTags,
																									 this.m_TMRemoveFormatTags,
																									 toolStripSeparator2,
																									 m_TMRemoveSelectedTags});
			this.m_TMRemoveTags.Name = "m_TMRemoveTags";
			this.m_TMRemoveTags.Size = new System.Drawing.Size(192, 22);
			this.m_TMRemoveTags.Text = "Remove Tags";
			// 
			// m_TMRemoveAllTags
			// 
			this.m_TMRemoveAllTags.Name = "m_TMRemoveAllTags";
			this.m_TMRemoveAllTags.Size = new System.Drawing.Size(146, 22);
			this.m_TMRemoveAllTags.Text = "All Tags";
			// 
			// m_TMRemoveInlineTags
			// 
			this.m_TMRemoveInlineTags.Name = "m_TMRemoveInlineTags";
			this.m_TMRemoveInlineTags.Size = new System.Drawing.Size(146, 22);
			this.m_TMRemoveInlineTags.Text = "Inline Tags";
			// 
			// m_TMRemoveFormatTags
			// 
			this.m_TMRemoveFormatTags.Name = "m_TMRemoveFormatTags";
			this.m_TMRemoveFormatTags.Size = new System.Drawing.Size(146, 22);
			this.m_TMRemoveFormatTags.Text = "rentaZo Tags";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(143, 6);
			// 
			// m_TMRemoveSelectedTags
			// 
			this.m_TMRemoveSelectedTags.Name = "m_TMRemoveSelectedTags";
			this.m_TMRemoveSelectedTags.Size = new System.Drawing.Size(146, 22);
			this.m_TMRemoveSelectedTags.Text = "Selected tags";
			// 
			// m_TMDelete
			// 
			this.m_TMDelete.Name = "m_TMDelete";
			this.m_TMDelete.Size = new System.Drawing.Size(192, 22);
			this.m_TMDelete.Text = "Delete";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(189, 6);
			// 
			// m_TMCommit
			// 
			this.m_TMCommit.Name = "m_TMCommit";
			this.m_TMCommit.Size = new System.Drawing.Size(192, 22);
			this.m_TMCommit.Text = "Save Changes";
			// 
			// menuLastSeparator
			// 
			this.menuLastSeparator.Name = "menuLastSeparator";
			this.menuLastSeparator.Size = new System.Drawing.Size(189, 6);
			// 
			// m_TMMergeCurrent
			// 
			this.m_TMMergeCurrent.Name = "m_TMMergeCurrent";
			this.m_TMMergeCurrent.Size = new System.Drawing.Size(192, 22);
			this.m_TMMergeCurrent.Text = "Merge Current";
			// 
			// m_TMMergeSelection
			// 
			this.m_TMMergeSelection.Name = "m_TMMergeSelection";
			this.m_TMMergeSelection.Size = new System.Drawing.Size(192, 22);
			this.m_TMMergeSelection.Text = "Merge Selection";
			// 
			// m_TMMarkMaster
			// 
			this.m_TMMarkMaster.Name = "m_TMMarkMaster";
			this.m_TMMarkMaster.Size = new System.Drawing.Size(192, 22);
			this.m_TMMarkMaster.Text = "Mark As Master";
			// 
			// m_TMMarkMerge
			// 
			this.m_TMMarkMerge.Name = "m_TMMarkMerge";
			this.m_TMMarkMerge.Size = new System.Drawing.Size(192, 22);
			this.m_TMMarkMerge.Text = "Mark For Merge";
			// 
			// m_TMMarkDelete
			// 
			this.m_TMMarkDelete.Name = "m_TMMarkDelete";
			this.m_TMMarkDelete.Size = new System.Drawing.Size(192, 22);
			this.m_TMMarkDelete.Text = "Mark For Deletion";
			// 
			// m_TMMarkSkip
			// 
			this.m_TMMarkSkip.Name = "m_TMMarkSkip";
			this.m_TMMarkSkip.Size = new System.Drawing.Size(192, 22);
			this.m_TMMarkSkip.Text = "Mark To Skip";
			// 
			// horizontalLine2
			// 
			this.horizontalLine2.Location = new System.Drawing.Point(0, 0);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(100, 2);
			this.horizontalLine2.TabIndex = 0;
			// 
			// panelGrid
			// 
			this.panelGrid.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.panelGrid.BackColor = System.Drawing.Color.Transparent;
			this.panelGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelGrid.Controls.Add(this.tmEditGrid);
			this.panelGrid.Location = new System.Drawing.Point(2, 67);
			this.panelGrid.Name = "panelGrid";
			this.panelGrid.Size = new System.Drawing.Size(442, 614);
			this.panelGrid.TabIndex = 10;
			// 
			// tmEditGrid
			// 
			this.tmEditGrid.ActiveColumn = RentaZo.Common.SourceOrTarget.Source;
			this.tmEditGrid.BackColor = System.Drawing.SystemColors.Window;
			this.tmEditGrid.ContextMenuStrip = this.TMContextMenuStrip;
			this.tmEditGrid.DisableAutoScroll = false;
			this.tmEditGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tmEditGrid.Location = new System.Drawing.Point(0, 0);
			this.tmEditGrid.Name = "tmEditGrid";
			this.tmEditGrid.Size = new System.Drawing.Size(438, 610);
			this.tmEditGrid.TabIndex = 14;
			// 
			// pnlDetails
			// 
			this.pnlDetails.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDetails.AutoScroll = true;
			this.pnlDetails.Controls.Add(this.txtDom);
			this.pnlDetails.Controls.Add(this.txtSub);
			this.pnlDetails.Controls.Add(this.txtPid);
			this.pnlDetails.Controls.Add(this.txtCid);
			this.pnlDetails.Controls.Add(this.lblContextIDV);
			this.pnlDetails.Controls.Add(this.lblNextSegmV);
			this.pnlDetails.Controls.Add(this.lblAlignedV);
			this.pnlDetails.Controls.Add(this.lblCorrectedV);
			this.pnlDetails.Controls.Add(this.lblDocumentV);
			this.pnlDetails.Controls.Add(this.lblRoleV);
			this.pnlDetails.Controls.Add(this.lblModAtV);
			this.pnlDetails.Controls.Add(this.lblModByV);
			this.pnlDetails.Controls.Add(this.lblCreatedAtV);
			this.pnlDetails.Controls.Add(this.lblPrevSegmV);
			this.pnlDetails.Controls.Add(this.lblCreatedByV);
			this.pnlDetails.Controls.Add(this.label5);
			this.pnlDetails.Controls.Add(this.label4);
			this.pnlDetails.Controls.Add(this.grMetaData);
			this.pnlDetails.Controls.Add(this.pnlCustomFields);
			this.pnlDetails.Controls.Add(this.lblContextID);
			this.pnlDetails.Controls.Add(this.lblNextSegm);
			this.pnlDetails.Controls.Add(this.lblPrevSegm);
			this.pnlDetails.Controls.Add(this.lblCid);
			this.pnlDetails.Controls.Add(this.lblPid);
			this.pnlDetails.Controls.Add(this.lblDom);
			this.pnlDetails.Controls.Add(this.lblSub);
			this.pnlDetails.Controls.Add(this.lblRole);
			this.pnlDetails.Controls.Add(this.lblModAt);
			this.pnlDetails.Controls.Add(this.lblModBy);
			this.pnlDetails.Controls.Add(this.label3);
			this.pnlDetails.Controls.Add(this.label2);
			this.pnlDetails.Controls.Add(this.label1);
			this.pnlDetails.Controls.Add(this.grCustom);
			this.pnlDetails.Controls.Add(this.grContext);
			this.pnlDetails.Controls.Add(this.grSegmDetails);
			this.pnlDetails.Controls.Add(this.horizontalLine1);
			this.pnlDetails.Location = new System.Drawing.Point(446, 2);
			this.pnlDetails.Name = "pnlDetails";
			this.pnlDetails.Size = new System.Drawing.Size(453, 657);
			this.pnlDetails.TabIndex = 55;
			// 
			// txtDom
			// 
			this.txtDom.Location = new System.Drawing.Point(166, 260);
			this.txtDom.Name = "txtDom";
			this.txtDom.Size = new System.Drawing.Size(286, 20);
			this.txtDom.TabIndex = 70;
			// 
			// txtSub
			// 
			this.txtSub.Location = new System.Drawing.Point(166, 281);
			this.txtSub.Name = "txtSub";
			this.txtSub.Size = new System.Drawing.Size(286, 20);
			this.txtSub.TabIndex = 71;
			// 
			// txtPid
			// 
			this.txtPid.Location = new System.Drawing.Point(166, 218);
			this.txtPid.Name = "txtPid";
			this.txtPid.Size = new System.Drawing.Size(286, 20);
			this.txtPid.TabIndex = 68;
			// 
			// txtCid
			// 
			this.txtCid.Location = new System.Drawing.Point(166, 239);
			this.txtCid.Name = "txtCid";
			this.txtCid.Size = new System.Drawing.Size(286, 20);
			this.txtCid.TabIndex = 69;
			// 
			// lblContextIDV
			// 
			this.lblContextIDV.AutoEllipsis = true;
			this.lblContextIDV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblContextIDV.Location = new System.Drawing.Point(166, 371);
			this.lblContextIDV.Name = "lblContextIDV";
			this.lblContextIDV.Size = new System.Drawing.Size(280, 20);
			this.lblContextIDV.TabIndex = 67;
			this.lblContextIDV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblContextIDV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblNextSegmV
			// 
			this.lblNextSegmV.AutoEllipsis = true;
			this.lblNextSegmV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblNextSegmV.Location = new System.Drawing.Point(166, 350);
			this.lblNextSegmV.Name = "lblNextSegmV";
			this.lblNextSegmV.Size = new System.Drawing.Size(280, 20);
			this.lblNextSegmV.TabIndex = 66;
			this.lblNextSegmV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblNextSegmV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblAlignedV
			// 
			this.lblAlignedV.AutoEllipsis = true;
			this.lblAlignedV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblAlignedV.Location = new System.Drawing.Point(166, 166);
			this.lblAlignedV.Name = "lblAlignedV";
			this.lblAlignedV.Size = new System.Drawing.Size(280, 20);
			this.lblAlignedV.TabIndex = 65;
			this.lblAlignedV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAlignedV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblCorrectedV
			// 
			this.lblCorrectedV.AutoEllipsis = true;
			this.lblCorrectedV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblCorrectedV.Location = new System.Drawing.Point(166, 146);
			this.lblCorrectedV.Name = "lblCorrectedV";
			this.lblCorrectedV.Size = new System.Drawing.Size(280, 20);
			this.lblCorrectedV.TabIndex = 64;
			this.lblCorrectedV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCorrectedV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblDocumentV
			// 
			this.lblDocumentV.AutoEllipsis = true;
			this.lblDocumentV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblDocumentV.Location = new System.Drawing.Point(166, 126);
			this.lblDocumentV.Name = "lblDocumentV";
			this.lblDocumentV.Size = new System.Drawing.Size(280, 20);
			this.lblDocumentV.TabIndex = 63;
			this.lblDocumentV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDocumentV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblRoleV
			// 
			this.lblRoleV.AutoEllipsis = true;
			this.lblRoleV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblRoleV.Location = new System.Drawing.Point(166, 105);
			this.lblRoleV.Name = "lblRoleV";
			this.lblRoleV.Size = new System.Drawing.Size(280, 20);
			this.lblRoleV.TabIndex = 62;
			this.lblRoleV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblRoleV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblModAtV
			// 
			this.lblModAtV.AutoEllipsis = true;
			this.lblModAtV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblModAtV.Location = new System.Drawing.Point(166, 85);
			this.lblModAtV.Name = "lblModAtV";
			this.lblModAtV.Size = new System.Drawing.Size(280, 20);
			this.lblModAtV.TabIndex = 61;
			this.lblModAtV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblModAtV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblModByV
			// 
			this.lblModByV.AutoEllipsis = true;
			this.lblModByV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblModByV.Location = new System.Drawing.Point(166, 65);
			this.lblModByV.Name = "lblModByV";
			this.lblModByV.Size = new System.Drawing.Size(280, 20);
			this.lblModByV.TabIndex = 60;
			this.lblModByV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblModByV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblCreatedAtV
			// 
			this.lblCreatedAtV.AutoEllipsis = true;
			this.lblCreatedAtV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblCreatedAtV.Location = new System.Drawing.Point(166, 45);
			this.lblCreatedAtV.Name = "lblCreatedAtV";
			this.lblCreatedAtV.Size = new System.Drawing.Size(280, 20);
			this.lblCreatedAtV.TabIndex = 59;
			this.lblCreatedAtV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCreatedAtV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblPrevSegmV
			// 
			this.lblPrevSegmV.AutoEllipsis = true;
			this.lblPrevSegmV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblPrevSegmV.Location = new System.Drawing.Point(166, 329);
			this.lblPrevSegmV.Name = "lblPrevSegmV";
			this.lblPrevSegmV.Size = new System.Drawing.Size(280, 20);
			this.lblPrevSegmV.TabIndex = 58;
			this.lblPrevSegmV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblPrevSegmV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// lblCreatedByV
			// 
			this.lblCreatedByV.AutoEllipsis = true;
			this.lblCreatedByV.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (80)), ((System.Byte) (93)), ((System.Byte) (98)));
			this.lblCreatedByV.Location = new System.Drawing.Point(166, 24);
			this.lblCreatedByV.Name = "lblCreatedByV";
			this.lblCreatedByV.Size = new System.Drawing.Size(280, 20);
			this.lblCreatedByV.TabIndex = 57;
			this.lblCreatedByV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCreatedByV.TextChanged += new System.EventHandler(this.lbl_TextChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(1, 166);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(164, 20);
			this.label5.TabIndex = 52;
			this.label5.Text = "Aligned";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(1, 146);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(164, 20);
			this.label4.TabIndex = 51;
			this.label4.Text = "Corrected";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grMetaData
			// 
			this.grMetaData.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.grMetaData.BackEndColor = System.Drawing.Color.FromArgb(((System.Byte) (175)), ((System.Byte) (180)), ((System.Byte) (210)));
			this.grMetaData.BackStartColor = System.Drawing.Color.White;
			this.grMetaData.Controls.Add(this.lblMetaData);
			this.grMetaData.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.BackwardDiagonal;
			this.grMetaData.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.grMetaData.Location = new System.Drawing.Point(2, 194);
			this.grMetaData.Name = "grMetaData";
			this.grMetaData.Size = new System.Drawing.Size(450, 22);
			this.grMetaData.TabIndex = 3;
			// 
			// lblMetaData
			// 
			this.lblMetaData.BackColor = System.Drawing.Color.Transparent;
			this.lblMetaData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMetaData.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (238)));
			this.lblMetaData.Location = new System.Drawing.Point(0, 0);
			this.lblMetaData.Name = "lblMetaData";
			this.lblMetaData.Size = new System.Drawing.Size(450, 22);
			this.lblMetaData.TabIndex = 1;
			this.lblMetaData.Text = "Metadata";
			this.lblMetaData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlCustomFields
			// 
			this.pnlCustomFields.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left)));
			this.pnlCustomFields.AutoScroll = true;
			this.pnlCustomFields.Location = new System.Drawing.Point(0, 419);
			this.pnlCustomFields.MinimumSize = new System.Drawing.Size(0, 120);
			this.pnlCustomFields.Name = "pnlCustomFields";
			this.pnlCustomFields.Size = new System.Drawing.Size(452, 218);
			this.pnlCustomFields.TabIndex = 46;
			// 
			// lblContextID
			// 
			this.lblContextID.Location = new System.Drawing.Point(3, 372);
			this.lblContextID.Name = "lblContextID";
			this.lblContextID.Size = new System.Drawing.Size(160, 18);
			this.lblContextID.TabIndex = 41;
			this.lblContextID.Text = "Context ID";
			// 
			// lblNextSegm
			// 
			this.lblNextSegm.Location = new System.Drawing.Point(3, 351);
			this.lblNextSegm.Name = "lblNextSegm";
			this.lblNextSegm.Size = new System.Drawing.Size(160, 18);
			this.lblNextSegm.TabIndex = 40;
			this.lblNextSegm.Text = "Next segment";
			// 
			// lblPrevSegm
			// 
			this.lblPrevSegm.Location = new System.Drawing.Point(3, 330);
			this.lblPrevSegm.Name = "lblPrevSegm";
			this.lblPrevSegm.Size = new System.Drawing.Size(160, 18);
			this.lblPrevSegm.TabIndex = 39;
			this.lblPrevSegm.Text = "Previous segment";
			// 
			// lblCid
			// 
			this.lblCid.Location = new System.Drawing.Point(1, 239);
			this.lblCid.Name = "lblCid";
			this.lblCid.Size = new System.Drawing.Size(164, 20);
			this.lblCid.TabIndex = 25;
			this.lblCid.Text = "C&lient";
			this.lblCid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPid
			// 
			this.lblPid.Location = new System.Drawing.Point(1, 218);
			this.lblPid.Name = "lblPid";
			this.lblPid.Size = new System.Drawing.Size(164, 20);
			this.lblPid.TabIndex = 23;
			this.lblPid.Text = "P&roject";
			this.lblPid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDom
			// 
			this.lblDom.Location = new System.Drawing.Point(1, 260);
			this.lblDom.Name = "lblDom";
			this.lblDom.Size = new System.Drawing.Size(164, 20);
			this.lblDom.TabIndex = 21;
			this.lblDom.Text = "D&omain";
			this.lblDom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSub
			// 
			this.lblSub.Location = new System.Drawing.Point(1, 281);
			this.lblSub.Name = "lblSub";
			this.lblSub.Size = new System.Drawing.Size(164, 20);
			this.lblSub.TabIndex = 20;
			this.lblSub.Text = "&Subject";
			this.lblSub.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblRole
			// 
			this.lblRole.Location = new System.Drawing.Point(1, 105);
			this.lblRole.Name = "lblRole";
			this.lblRole.Size = new System.Drawing.Size(164, 20);
			this.lblRole.TabIndex = 18;
			this.lblRole.Text = "Last modified role";
			this.lblRole.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblModAt
			// 
			this.lblModAt.Location = new System.Drawing.Point(1, 85);
			this.lblModAt.Name = "lblModAt";
			this.lblModAt.Size = new System.Drawing.Size(164, 20);
			this.lblModAt.TabIndex = 17;
			this.lblModAt.Text = "Modified at";
			this.lblModAt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblModBy
			// 
			this.lblModBy.Location = new System.Drawing.Point(1, 65);
			this.lblModBy.Name = "lblModBy";
			this.lblModBy.Size = new System.Drawing.Size(164, 20);
			this.lblModBy.TabIndex = 16;
			this.lblModBy.Text = "Modified by";
			this.lblModBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(1, 126);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(164, 20);
			this.label3.TabIndex = 15;
			this.label3.Text = "Document";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(1, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(164, 20);
			this.label2.TabIndex = 6;
			this.label2.Text = "Created at";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(1, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(164, 20);
			this.label1.TabIndex = 5;
			this.label1.Text = "Created by";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grCustom
			// 
			this.grCustom.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.grCustom.BackEndColor = System.Drawing.Color.FromArgb(((System.Byte) (175)), ((System.Byte) (180)), ((System.Byte) (210)));
			this.grCustom.BackStartColor = System.Drawing.Color.White;
			this.grCustom.Controls.Add(this.lblCustom);
			this.grCustom.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.BackwardDiagonal;
			this.grCustom.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.grCustom.Location = new System.Drawing.Point(2, 394);
			this.grCustom.Name = "grCustom";
			this.grCustom.Size = new System.Drawing.Size(450, 22);
			this.grCustom.TabIndex = 3;
			// 
			// lblCustom
			// 
			this.lblCustom.BackColor = System.Drawing.Color.Transparent;
			this.lblCustom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (238)));
			this.lblCustom.Location = new System.Drawing.Point(0, 0);
			this.lblCustom.Name = "lblCustom";
			this.lblCustom.Size = new System.Drawing.Size(450, 22);
			this.lblCustom.TabIndex = 1;
			this.lblCustom.Text = "Custom fields";
			this.lblCustom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grContext
			// 
			this.grContext.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.grContext.BackEndColor = System.Drawing.Color.FromArgb(((System.Byte) (175)), ((System.Byte) (180)), ((System.Byte) (210)));
			this.grContext.BackStartColor = System.Drawing.Color.White;
			this.grContext.Controls.Add(this.lblContext);
			this.grContext.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.BackwardDiagonal;
			this.grContext.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.grContext.Location = new System.Drawing.Point(2, 304);
			this.grContext.Name = "grContext";
			this.grContext.Size = new System.Drawing.Size(450, 22);
			this.grContext.TabIndex = 4;
			// 
			// lblContext
			// 
			this.lblContext.BackColor = System.Drawing.Color.Transparent;
			this.lblContext.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblContext.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (238)));
			this.lblContext.Location = new System.Drawing.Point(0, 0);
			this.lblContext.Name = "lblContext";
			this.lblContext.Size = new System.Drawing.Size(450, 22);
			this.lblContext.TabIndex = 1;
			this.lblContext.Text = "Context";
			this.lblContext.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grSegmDetails
			// 
			this.grSegmDetails.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.grSegmDetails.BackEndColor = System.Drawing.Color.FromArgb(((System.Byte) (175)), ((System.Byte) (180)), ((System.Byte) (210)));
			this.grSegmDetails.BackStartColor = System.Drawing.Color.White;
			this.grSegmDetails.Controls.Add(this.lblSegmDetails);
			this.grSegmDetails.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.BackwardDiagonal;
			this.grSegmDetails.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.grSegmDetails.Location = new System.Drawing.Point(2, 0);
			this.grSegmDetails.Name = "grSegmDetails";
			this.grSegmDetails.Size = new System.Drawing.Size(450, 22);
			this.grSegmDetails.TabIndex = 2;
			// 
			// lblSegmDetails
			// 
			this.lblSegmDetails.BackColor = System.Drawing.Color.Transparent;
			this.lblSegmDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSegmDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (238)));
			this.lblSegmDetails.Location = new System.Drawing.Point(0, 0);
			this.lblSegmDetails.Name = "lblSegmDetails";
			this.lblSegmDetails.Size = new System.Drawing.Size(450, 22);
			this.lblSegmDetails.TabIndex = 1;
			this.lblSegmDetails.Text = "Segment details";
			this.lblSegmDetails.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(1, 635);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(451, 8);
			this.horizontalLine1.TabIndex = 56;
			// 
			// lnkReplaceMeta
			// 
			this.lnkReplaceMeta.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkReplaceMeta.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkReplaceMeta.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (0)), ((System.Byte) (0)), ((System.Byte) (192)));
			this.lnkReplaceMeta.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkReplaceMeta.LinkColor = System.Drawing.Color.FromArgb(((System.Byte) (0)), ((System.Byte) (0)), ((System.Byte) (192)));
			this.lnkReplaceMeta.Location = new System.Drawing.Point(447, 666);
			this.lnkReplaceMeta.Name = "lnkReplaceMeta";
			this.lnkReplaceMeta.Size = new System.Drawing.Size(196, 13);
			this.lnkReplaceMeta.TabIndex = 56;
			this.lnkReplaceMeta.TabStop = true;
			this.lnkReplaceMeta.Text = "Replace metadata";
			this.lnkReplaceMeta.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lnkAddCustomField
			// 
			this.lnkAddCustomField.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkAddCustomField.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkAddCustomField.ForeColor = System.Drawing.Color.FromArgb(((System.Byte) (0)), ((System.Byte) (0)), ((System.Byte) (192)));
			this.lnkAddCustomField.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkAddCustomField.LinkColor = System.Drawing.Color.FromArgb(((System.Byte) (0)), ((System.Byte) (0)), ((System.Byte) (192)));
			this.lnkAddCustomField.Location = new System.Drawing.Point(649, 666);
			this.lnkAddCustomField.Name = "lnkAddCustomField";
			this.lnkAddCustomField.Size = new System.Drawing.Size(250, 13);
			this.lnkAddCustomField.TabIndex = 57;
			this.lnkAddCustomField.TabStop = true;
			this.lnkAddCustomField.Text = "Add custom field";
			this.lnkAddCustomField.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lnkAddCustomField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddCustomField_LinkClicked);
			// 
			// tmEditorFilterSortingControl1
			// 
			this.tmEditorFilterSortingControl1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
			this.tmEditorFilterSortingControl1.Location = new System.Drawing.Point(2, 0);
			this.tmEditorFilterSortingControl1.Name = "tmEditorFilterSortingControl1";
			this.tmEditorFilterSortingControl1.Size = new System.Drawing.Size(442, 66);
			this.tmEditorFilterSortingControl1.TabIndex = 54;
			// 
			// TMDirectEditControlEx
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(800, 320);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (223)), ((System.Byte) (228)), ((System.Byte) (240)));
			this.ContextMenuStrip = this.TMContextMenuStrip;
			this.Controls.Add(this.lnkAddCustomField);
			this.Controls.Add(this.lnkReplaceMeta);
			this.Controls.Add(this.pnlDetails);
			this.Controls.Add(this.tmEditorFilterSortingControl1);
			this.Controls.Add(this.panelGrid);
			this.Name = "TMDirectEditControlEx";
			this.Size = new System.Drawing.Size(902, 684);
			this.TMContextMenuStrip.ResumeLayout(false);
			this.panelGrid.ResumeLayout(false);
			this.pnlDetails.ResumeLayout(false);
			this.pnlDetails.PerformLayout();
			this.grMetaData.ResumeLayout(false);
			this.grCustom.ResumeLayout(false);
			this.grContext.ResumeLayout(false);
			this.grSegmDetails.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
