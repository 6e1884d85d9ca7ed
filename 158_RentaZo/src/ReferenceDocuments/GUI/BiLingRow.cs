using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MouseSB;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Utils.Gui;
using Language = RentaZo.Languages.Language;
using Segment = RentaZo.CoreStructures.Segment;
using RowEditUndoRedoItem = RentaZo.Translation.RowEditUndoRedoItem;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One row of the bilingual reference document's grid (BiLingGrid): the row number label, the source and target
	/// edit boxes, and the status control that shows the row's status and comment (double-click edits the comment).
	/// Written from its callers (BiLingGrid, BiLingDocumentControl) after 158's AlignmentRow; in no part of the first
	/// commit. Edits go back into the row data when the grid reads it, and mark it dirty for the document's save.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class BiLingRow : UserControl, IRow<BiLingRowData>, ISB, ISelectableRow
	{
		public delegate SourceOrTarget GetActiveColumnEventHandler();
		public delegate bool GridNavigationKeyHandler(KeyEventArgs e, bool test);
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, BiLingUndoEBItem urItem);
		public delegate void AfterStatusCtrlEditHandler(BiLingUndoComment commentUri);
		public delegate RentaZo.CoreStructures.TagDefinition TagDefinitionHandler();

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;
		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event TabPressedHandler TabPressed;
		public event GetActiveColumnEventHandler GetActiveColumn;
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		public event GridNavigationKeyHandler GridNavigationKey;
		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event UndoRedoChangedHandler UndoRedoChanged;
		public event AfterStatusCtrlEditHandler AfterStatusCtrlEdit;
		/// <summary>
		/// Asks the grid for the document's tag definition (the storage service's).
		/// </summary>
		public event TagDefinitionHandler TagDefinition;

		private const int SepWidth = 1;
		private const int StatusWidth = 24;

		private readonly SBH _SBH;
		private readonly Label lbl;
		private readonly Label lblStatus;
		private readonly ToolTip toolTip;
		private readonly IEditBox ebSource;
		private readonly IEditBox ebTarget;
		private readonly bool sourceRTL;
		private readonly bool targetRTL;

		private BiLingRowData data;
		private int rowNumber;
		private bool active;
		private bool selected;
		private bool readOnly;
		private bool statusDirty;
		private bool blockItemSizeChanged;
		private bool lblClicked;

		public BiLingRow(LanguagePair lp)
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			_SBH = new SBH(this);
			SuspendLayout();
			lbl = new Label { Name = "lbl", TextAlign = ContentAlignment.TopRight, Width = 30, Margin = new Padding(0) };
			lblStatus = new Label { Name = "lblStatus", TextAlign = ContentAlignment.TopCenter, Width = StatusWidth, Margin = new Padding(0) };
			lblStatus.DoubleClick += lblStatus_DoubleClick;
			toolTip = new ToolTip();
			Controls.Add(lbl);
			Controls.Add(lblStatus);
			SBH.AddControlToSB(lbl);
			ebSource = createEditBox(lp.Source, "ebSource", 1);
			ebTarget = createEditBox(lp.Target, "ebTarget", 2);
			sourceRTL = lp.Source != null && LanguageData.IsRTL(lp.Source);
			targetRTL = lp.Target != null && LanguageData.IsRTL(lp.Target);
			Name = "BiLingRow";
			ResumeLayout(false);
		}

		private IEditBox createEditBox(Language lang, string name, int tabIX)
		{
			IEditBox eb = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			eb.BGColor = EditBoxColors.FgColor;
			eb.Dirty = false;
			Control c = (Control)eb;
			c.Margin = new Padding(0);
			c.Name = name;
			c.TabIndex = tabIX;
			Controls.Add(c);
			SBH.AddControlToSB(eb);
			eb.ItemSizeChanged += () => { if (!blockItemSizeChanged) ItemSizeChanged?.Invoke(); };
			eb.KeyPressed += e => KeyPressed?.Invoke(this, e);
			eb.CaretRunOutAtTop += (sender, x) => CaretRunOutAtTop?.Invoke(this, x + sender.Left);
			eb.CaretRunOutAtBottom += (sender, x) => CaretRunOutAtBottom?.Invoke(this, x + sender.Left);
			eb.TabPressed += sender => TabPressed?.Invoke(this);
			eb.GridNavigationKey += (e, test) => GridNavigationKey != null && GridNavigationKey(e, test);
			eb.DragDropH += (sender, e, sink) => DragDropH?.Invoke(this, e, sink);
			eb.DragOverH += (sender, e, sink) => DragOverH?.Invoke(this, e, sink);
			eb.HiddenCursorPropHandler += val => HiddenCursor != null ? HiddenCursor(val) : null;
			// Caret, format and selection changes count only in the active row (they drive the toolbar).
			eb.PosFormatChanged += () => { if (active) PosFormatChanged?.Invoke(); };
			eb.SelectionChanged += () => { if (active) SelectionChanged?.Invoke(); };
			// The document control plays edit box 1 back on the source cell, any other on the target cell.
			eb.UndoRedoChanged += urItem => UndoRedoChanged?.Invoke(this, new BiLingUndoEBItem(rowNumber, tabIX, new RowEditUndoRedoItem(urItem)));
			return eb;
		}

		#region Cells

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox TargetCell => ebTarget;

		/// <summary>The box of the column the grid reports active.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB => GetActiveColumn != null && GetActiveColumn() == SourceOrTarget.Target ? ebTarget : ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Segment SourceSegment => SegmentConverter.Content2Segment(ebSource.Content);

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Segment TargetSegment => SegmentConverter.Content2Segment(ebTarget.Content);

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider TrgGraphicsProvider { set { ebTarget.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				readOnly = value;
				ebSource.ReadOnly = value;
				ebTarget.ReadOnly = value;
			}
		}

		/// <summary>Which box lies under p (row coordinates); None elsewhere.</summary>
		public SourceOrTargetSide SideBelow(Point p)
		{
			if (((Control)ebSource).Bounds.Contains(p)) return SourceOrTargetSide.Source;
			if (((Control)ebTarget).Bounds.Contains(p)) return SourceOrTargetSide.Target;
			return SourceOrTargetSide.None;
		}

		/// <summary>Whether the last press was on the row number label (the grid selects rows by it).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LblClicked => lblClicked;

		#endregion

		#region Status control

		private void showStatus()
		{
			if (data == null)
			{
				lblStatus.Text = string.Empty;
				toolTip.SetToolTip(lblStatus, null);
				return;
			}
			switch (data.RowTag.Status)
			{
				case BiLingRowStatusValues.Confirmed:
					lblStatus.Text = "\u2713";
					break;
				case BiLingRowStatusValues.Proofread:
					lblStatus.Text = "\u2713\u2713";
					break;
				default:
					lblStatus.Text = string.Empty;
					break;
			}
			// A row with a comment shows a mark under the status, and the comment as its tooltip.
			if (!string.IsNullOrEmpty(data.RowTag.Comment))
			{
				lblStatus.Text += "\n*";
			}
			toolTip.SetToolTip(lblStatus, data.RowTag.Comment);
		}

		private void lblStatus_DoubleClick(object sender, EventArgs e)
		{
			if (data == null || readOnly)
			{
				return;
			}
			string before = data.RowTag.Comment;
			string after = editComment(before);
			if (after == null || after == before)
			{
				return;
			}
			setComment(after);
			AfterStatusCtrlEdit?.Invoke(new BiLingUndoComment(rowNumber, before, after, data.RowTag.Status, data.RowTag.Status));
		}

		/// <summary>
		/// A small dialog with the comment in a multi-line box; null when cancelled.
		/// </summary>
		private string editComment(string comment)
		{
			using (Form f = new Form())
			using (TextBox tb = new TextBox())
			using (Button ok = new Button())
			using (Button cancel = new Button())
			{
				f.Text = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.CommentEdited");
				f.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				f.StartPosition = FormStartPosition.CenterParent;
				f.ClientSize = new Size(320, 140);
				tb.Multiline = true;
				tb.ScrollBars = ScrollBars.Vertical;
				tb.Text = comment ?? string.Empty;
				tb.SetBounds(6, 6, 308, 96);
				tb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(158, 108, 75, 25);
				ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				cancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(239, 108, 75, 25);
				cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				f.Controls.Add(tb);
				f.Controls.Add(ok);
				f.Controls.Add(cancel);
				f.AcceptButton = null;
				f.CancelButton = cancel;
				return f.ShowDialog(this.FindForm()) == DialogResult.OK ? tb.Text : null;
			}
		}

		private void setComment(string comment)
		{
			data.RowTag.Comment = comment ?? string.Empty;
			statusDirty = true;
			showStatus();
			// The grid writes the row back now, so the document saves the new comment.
			FlushEditedData?.Invoke(this);
		}

		/// <summary>Puts back the comment and status the undo step kept from before the edit.</summary>
		public void StatusControlUndo(BiLingUndoComment comment)
		{
			if (data == null || comment == null) return;
			data.RowTag.Status = comment.StatusBefore;
			setComment(comment.CommentBefore);
		}

		/// <summary>Puts back the comment and status the undo step kept from after the edit.</summary>
		public void StatusControlRedo(BiLingUndoComment comment)
		{
			if (data == null || comment == null) return;
			data.RowTag.Status = comment.StatusAfter;
			setComment(comment.CommentAfter);
		}

		#endregion

		#region IRow

		/// <summary>
		/// Setting shows the row; reading writes edited boxes back into the row data first (and marks it dirty for the
		/// document's save), so the grid hands the binder what the view shows.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BiLingRowData Data
		{
			get
			{
				if (data != null)
				{
					if (ebSource.Dirty)
						data.SourceSegment = SegmentConverter.Content2Segment(ebSource.Content);
					if (ebTarget.Dirty)
						data.TargetSegment = SegmentConverter.Content2Segment(ebTarget.Content);
					if (Dirty)
						data.Dirty = true;
				}
				return data;
			}
			set
			{
				data = value;
				ebSource.SetContent(data?.SourceSegment != null ? SegmentConverter.Segment2Content(data.SourceSegment) : EditContent.EmptyContent, sourceRTL);
				ebTarget.SetContent(data?.TargetSegment != null ? SegmentConverter.Segment2Content(data.TargetSegment) : EditContent.EmptyContent, targetRTL);
				showStatus();
				ClearDirty();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Dirty => ebSource.Dirty || ebTarget.Dirty || statusDirty;

		public void ClearDirty()
		{
			ebSource.Dirty = false;
			ebTarget.Dirty = false;
			statusDirty = false;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SBH SBH => _SBH;

		public void FocusItem()
		{
			ActiveEB.SetFocus();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber
		{
			get { return rowNumber; }
			set { rowNumber = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber
		{
			set { lbl.Text = value.ToString(); }
		}

		/// <summary>The label is as wide as the largest number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lbl.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lbl.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FocusSafeVisible
		{
			set
			{
				// The boxes are hidden before the row and shown after it, so focus never lands in a box of a hidden row.
				if (value)
					Visible = true;
				((Control)ebSource).Visible = value;
				((Control)ebTarget).Visible = value;
				if (!value)
					Visible = false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get { return active; }
			set
			{
				active = value;
				lbl.BackColor = active ? SystemColors.ControlDark : SystemColors.Control;
				if (!active)
				{
					ebSource.ClearSelection();
					ebTarget.ClearSelection();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight => ebSource.LineHeight + 1;

		/// <summary>The width of each box: what the labels leave, halved.</summary>
		private int boxWidth(int width)
		{
			return Math.Max((width - lbl.Width - StatusWidth - 3 * SepWidth) / 2, 20);
		}

		private static int boxHeight(IEditBox eb, int width, int maxHeight)
		{
			// An empty box still takes one line.
			return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
		}

		/// <summary>The height the row needs at this width, with one pixel for the separator.</summary>
		public int Measure(int width, int maxHeight)
		{
			int w = boxWidth(width);
			int height = Math.Max(boxHeight(ebSource, w, maxHeight - 1), boxHeight(ebTarget, w, maxHeight - 1));
			height = Math.Max(height, MinimumHeight - 1);
			return Math.Min(height, Math.Max(maxHeight - 1, MinimumHeight - 1)) + 1;
		}

		public void SetSize(int width, int maxHeight)
		{
			blockItemSizeChanged = true;
			try
			{
				Width = width;
				int h = Measure(width, maxHeight), w = boxWidth(width);
				lbl.SetBounds(0, 0, lbl.Width, h - 1);
				ebSource.SetSize(w, h - 1);
				((Control)ebSource).Location = new Point(lbl.Right + SepWidth, 0);
				ebTarget.SetSize(w, h - 1);
				((Control)ebTarget).Location = new Point(((Control)ebSource).Right + SepWidth, 0);
				lblStatus.SetBounds(((Control)ebTarget).Right + SepWidth, 0, StatusWidth, h - 1);
				Height = h;
			}
			finally
			{
				blockItemSizeChanged = false;
			}
		}

		public bool OnMouseWheelEvent(MouseEventArgs e)
		{
			Point p = PointToClient(e.Location);
			if (((Control)ebSource).Bounds.Contains(p)) return ebSource.HandleWheel(e);
			if (((Control)ebTarget).Bounds.Contains(p)) return ebTarget.HandleWheel(e);
			return false;
		}

		public void SimulateClick(int xp, int yp)
		{
			foreach (IEditBox eb in new[] { ebSource, ebTarget })
			{
				Control c = (Control)eb;
				if (c.Bounds.Contains(xp, yp))
				{
					eb.SimulateClick(xp - c.Left, yp - c.Top);
					return;
				}
			}
		}

		#endregion

		#region ISelectableRow

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value) return;
				selected = value;
				ebSource.BGColor = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
				ebTarget.BGColor = selected ? EditBoxColors.PassiveSelection : EditBoxColors.FgColor;
				Invalidate();
			}
		}

		public void ClearTextSelection()
		{
			ebSource.ClearSelection();
			ebTarget.ClearSelection();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionDragThreshold => ebSource.LineHeight;

		#endregion

		#region ISB

		/// <summary>Notes for the grid whether a press was on the row number label.</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Down)
			{
				lblClicked = sender == lbl;
			}
			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
