using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.Utils.Gui;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// The control's fields, which no partial declares: the designer's written from InitializeComponent (which creates each one), the rest from the partials that use them.
	/// </summary>
	public partial class TMDirectEditControlEx
	{
		private System.Windows.Forms.ContextMenuStrip TMContextMenuStrip;
		private System.ComponentModel.IContainer components;
		private RentaZo.Controls.GradientPanel grContext;
		private RentaZo.Controls.GradientPanel grCustom;
		private RentaZo.Controls.GradientPanel grMetaData;
		private RentaZo.Controls.GradientPanel grSegmDetails;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblAlignedV;
		private System.Windows.Forms.Label lblCid;
		private System.Windows.Forms.Label lblContext;
		private System.Windows.Forms.Label lblContextID;
		private System.Windows.Forms.Label lblContextIDV;
		private System.Windows.Forms.Label lblCorrectedV;
		private System.Windows.Forms.Label lblCreatedAtV;
		private System.Windows.Forms.Label lblCreatedByV;
		private System.Windows.Forms.Label lblCustom;
		private RentaZo.Controls.PathTrimmingLabel lblDocumentV;
		private RentaZo.Controls.PathContextControl lblDocumnetVTooltipWithContext;
		private System.Windows.Forms.Label lblDom;
		private System.Windows.Forms.Label lblMetaData;
		private System.Windows.Forms.Label lblModAt;
		private System.Windows.Forms.Label lblModAtV;
		private System.Windows.Forms.Label lblModBy;
		private System.Windows.Forms.Label lblModByV;
		private System.Windows.Forms.Label lblNextSegm;
		private System.Windows.Forms.Label lblNextSegmV;
		private System.Windows.Forms.Label lblPid;
		private System.Windows.Forms.Label lblPrevSegm;
		private System.Windows.Forms.Label lblPrevSegmV;
		private System.Windows.Forms.Label lblRole;
		private System.Windows.Forms.Label lblRoleV;
		private System.Windows.Forms.Label lblSegmDetails;
		private System.Windows.Forms.Label lblSub;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAddCustomField;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkReplaceMeta;
		private System.Windows.Forms.ToolStripMenuItem m_Copy;
		private System.Windows.Forms.ToolStripMenuItem m_Cut;
		private System.Windows.Forms.ToolStripMenuItem m_Paste;
		private System.Windows.Forms.ToolStripMenuItem m_TMClearFlags;
		private System.Windows.Forms.ToolStripMenuItem m_TMCommit;
		private System.Windows.Forms.ToolStripMenuItem m_TMDelete;
		private System.Windows.Forms.ToolStripMenuItem m_TMFlag;
		private System.Windows.Forms.ToolStripMenuItem m_TMJumpToNextFlag;
		private System.Windows.Forms.ToolStripMenuItem m_TMMarkDelete;
		private System.Windows.Forms.ToolStripMenuItem m_TMMarkMaster;
		private System.Windows.Forms.ToolStripMenuItem m_TMMarkMerge;
		private System.Windows.Forms.ToolStripMenuItem m_TMMarkSkip;
		private System.Windows.Forms.ToolStripMenuItem m_TMMergeCurrent;
		private System.Windows.Forms.ToolStripMenuItem m_TMMergeSelection;
		private System.Windows.Forms.ToolStripMenuItem m_TMRemoveAllTags;
		private System.Windows.Forms.ToolStripMenuItem m_TMRemoveFormatTags;
		private System.Windows.Forms.ToolStripMenuItem m_TMRemoveInlineTags;
		private System.Windows.Forms.ToolStripMenuItem m_TMRemoveSelectedTags;
		private System.Windows.Forms.ToolStripMenuItem m_TMRemoveTags;
		private System.Windows.Forms.ToolStripSeparator menuLastSeparator;
		private System.Windows.Forms.Panel panelGrid;
		private System.Windows.Forms.Panel pnlCustomFields;
		private System.Windows.Forms.Panel pnlDetails;
		private RentaZo.TranslationMemory.GUI.DirectEdit.TMEditGrid tmEditGrid;
		private RentaZo.TranslationMemory.GUI.DirectEdit.TMEditorFilterSortingControl tmEditorFilterSortingControl1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TextBox txtCid;
		private System.Windows.Forms.TextBox txtDom;
		private System.Windows.Forms.TextBox txtPid;
		private System.Windows.Forms.TextBox txtSub;

		// The control's own state, read and set by its partials (no partial declares it).
		private ITMDirectEditHandler tmDirectEditHandler;
		private TMEditGridDataBinder dataBinder;
		private ISegmentSearcher segmentSearcher;
		private TMCustomPropertyValuesControlNew tmCustomPropertyValuesControl;
		private ToolStripStatusLabel statusBarLabelTMData;
		private ToolStripStatusLabel statusBarLabelForDuplicates;
		/// <summary>The overlay offering to jump to the row last edited (createOverLay).</summary>
		private Panel pnlJumpToLastEdited;
		private Label lblContinue;
		private Label lblClickHere;
		private Timer hideOverlayTimer;
		private Timer globalTimer;
		private bool overlayExists;
		private int lastActiveRow = -1;
		/// <summary>Rows of entries added with New and not yet written to the memory.</summary>
		private readonly List<int> brandNewEntries = new List<int>();
		private readonly List<IUndoRedoItem> undoList = new List<IUndoRedoItem>();
		private readonly List<IUndoRedoItem> redoList = new List<IUndoRedoItem>();
		private bool maintainUndoRedo = true;
		private bool newAllowed = true;
		private bool showNoConnectionMessageBox = true;
		private bool blockMetaTextChanged;
		private bool replaceAll;
		private ReplaceData replaceData;
		/// <summary>The metadata the user set for the selected entries, applied by changeMeta.</summary>
		private TMEntryMetadata newMeta = new TMEntryMetadata();
		/// <summary>Joins the words of a filter expression (split reads them back).</summary>
		private const string joiner = " ";
		private readonly IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
}
}
