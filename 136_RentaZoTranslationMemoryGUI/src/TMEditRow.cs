using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// One editable translation memory entry: its source and target segment in two edit boxes side
	/// by side, with the entry number on the left. Written from its callers (120's
	/// SegmentInfoListingControlEx and ResolveErrorWarningControlEx, which show one entry of a TM
	/// check); no part holds it.
	/// </summary>
	public class TMEditRow : UserControl
	{
		public delegate void PosFormatChangedHandler();
		public delegate void SelectionChangedHandler();
		public delegate void UndoRedoChangedHandler(Control sender, IRowUndoRedoItem urItem);
		public delegate TMEngineType GetTMEngineTypeDelegate();

		public event PosFormatChangedHandler PosFormatChanged;
		public event SelectionChangedHandler SelectionChanged;
		public event UndoRedoChangedHandler UndoRedoChanged;
		/// <summary>Asked for the engine of the entry's memory (the host knows the memory).</summary>
		public event GetTMEngineTypeDelegate GetTMEngineType;

		private const int SepWidth = 2;

		private readonly Label lblRowNumber;
		private readonly IEditBox ebSource;
		private readonly IEditBox ebTarget;
		private readonly bool sourceRTL;
		private readonly bool targetRTL;

		private EditedTMEntry data;
		private SourceOrTarget activeColumn = SourceOrTarget.Target;
		private bool active;
		private int minimumHeight;

		public TMEditRow(LanguagePair lp)
		{
			SuspendLayout();
			lblRowNumber = new Label { Name = "lblRowNumber", TextAlign = ContentAlignment.TopRight, Location = new Point(0, 0), Width = 30, Margin = new Padding(0) };
			Controls.Add(lblRowNumber);
			ebSource = createEditBox(lp.Source, "ebSource", 1);
			ebTarget = createEditBox(lp.Target, "ebTarget", 2);
			sourceRTL = lp.Source != null && LanguageData.IsRTL(lp.Source);
			targetRTL = lp.Target != null && LanguageData.IsRTL(lp.Target);
			Name = "TMEditRow";
			ResumeLayout(false);
		}

		private IEditBox createEditBox(Language lang, string name, int tabIX)
		{
			IEditBox eb = EditBoxFactory.Create(lang, RentaZo.IMEStateHelper.GetCurrentIMEContext);
			eb.BGColor = EditBoxColors.FgColor;
			eb.Dirty = false;
			eb.MaxHeight = 10;
			eb.VPos = 0;
			Control c = (Control)eb;
			c.Margin = new Padding(0);
			c.Name = name;
			c.TabIndex = tabIX;
			Controls.Add(c);
			SourceOrTarget side = tabIX == 1 ? SourceOrTarget.Source : SourceOrTarget.Target;
			eb.PosFormatChanged += () => { if (active) PosFormatChanged?.Invoke(); };
			eb.SelectionChanged += () => { if (active) SelectionChanged?.Invoke(); };
			// Each edit becomes an undo step that remembers its box, so the host can undo it there.
			eb.UndoRedoChanged += ur => UndoRedoChanged?.Invoke(this, ur == null ? null : new TMDirectEditRowUndoRedoItem((IUndoRedo)ur.Clone(), side));
			eb.ItemSizeChanged += eb_ItemSizeChanged;
			return eb;
		}

		private void eb_ItemSizeChanged()
		{
			if (Parent != null) SetSize(Width, Parent.ClientSize.Height);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox SourceCell => ebSource;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox TargetCell => ebTarget;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SourceOrTarget ActiveColumn
		{
			get { return activeColumn; }
			set { activeColumn = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB => activeColumn == SourceOrTarget.Source ? ebSource : ebTarget;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions
		{
			set
			{
				ebSource.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider SrcGraphicsProvider { set { ebSource.GraphicsProvider = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGraphicsProvider TrgGraphicsProvider { set { ebTarget.GraphicsProvider = value; } }

		/// <summary>
		/// The entry shown. Reading it after an edit writes the boxes' segments back into the entry
		/// first, so a dirty row hands out what the user typed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EditedTMEntry Data
		{
			get
			{
				if (data != null && Dirty)
				{
					if (ebSource.Dirty) data.Entry.SourceSegment = SegmentConverter.Content2Segment(ebSource.TrackedContent);
					if (ebTarget.Dirty) data.Entry.TargetSegment = SegmentConverter.Content2Segment(ebTarget.TrackedContent);
				}
				return data;
			}
			set
			{
				data = value;
				if (data == null)
				{
					ebSource.SetContent(EditContent.EmptyContent, sourceRTL);
					ebTarget.SetContent(EditContent.EmptyContent, targetRTL);
				}
				else
				{
					ebSource.SetContent(SegmentConverter.Segment2Content(data.Entry.SourceSegment), sourceRTL);
					ebTarget.SetContent(SegmentConverter.Segment2Content(data.Entry.TargetSegment), targetRTL);
				}
				ClearDirty();
			}
		}

		public bool Dirty => ebSource.Dirty || ebTarget.Dirty;

		public void ClearDirty()
		{
			ebSource.Dirty = false;
			ebTarget.Dirty = false;
		}

		/// <summary>The number shown in the label: the entry's number, counted from one.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber
		{
			set { lblRowNumber.Text = value < 0 ? string.Empty : (value + 1).ToString(); }
		}

		/// <summary>The label is as wide as the largest number needs.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			set { lblRowNumber.Width = TextRenderer.MeasureText(Math.Max(value, 1).ToString(), lblRowNumber.Font).Width + 6; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get { return active; }
			set
			{
				if (active == value) return;
				active = value;
				// A row that stops being active drops its text selections.
				if (!active)
				{
					ebSource.ClearSelection();
					ebTarget.ClearSelection();
				}
				Invalidate();
			}
		}

		public void FocusItem()
		{
			ActiveEB.SetFocus();
		}

		public void SetMinimumHeight(int height)
		{
			minimumHeight = height;
		}

		/// <summary>Lays the boxes out side by side; the row is never lower than its minimum height.</summary>
		public void SetSize(int width, int maxHeight)
		{
			Width = width;
			int w = Math.Max(width - lblRowNumber.Width - 2 * SepWidth, 20);
			int half = (w - SepWidth) / 2;
			int h = Math.Max(boxHeight(ebSource, half, maxHeight), boxHeight(ebTarget, w - SepWidth - half, maxHeight));
			h = Math.Max(h, minimumHeight);
			Control src = (Control)ebSource, trg = (Control)ebTarget;
			lblRowNumber.Location = new Point(0, 0);
			lblRowNumber.Height = h;
			ebSource.SetSize(half, h);
			ebTarget.SetSize(w - SepWidth - half, h);
			src.Location = new Point(lblRowNumber.Right + SepWidth, 0);
			trg.Location = new Point(src.Right + SepWidth, 0);
			Height = h;
		}

		private static int boxHeight(IEditBox eb, int width, int maxHeight)
		{
			// An empty box still takes one line.
			return eb.TextHeight(width, maxHeight) + (eb.Empty ? eb.LineHeight : 0);
		}
	}
}
