using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MouseSB;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.ConcordanceUI
{
	/// <summary>
	/// The hit list of the concordance window (written from its callers, ConcordanceForm and ConcordanceRowControl):
	/// one ConcordanceRowControl a hit, in the three-column (prefix, middle, suffix) or the two-column (source,
	/// target with the meta data) view, as the form's Is3Column handler says. The grid keeps the active column: the
	/// rows show and focus its edit box, a click on a column makes it active, Tab moves to the next column of the
	/// view. The form's SearchInTarget and ActualOtherSideHL handlers are handed on to the rows.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("Component")]
	public class ConcordanceGrid : GridContainer<ConcordanceItem, ConcordanceRowControl>
	{
		public delegate void ColumnChangedHandler();
		public event ColumnChangedHandler ColumnChanged;

		public delegate bool Is3ColumnHandler();
		public event Is3ColumnHandler Is3Column;

		public delegate bool SearchInTargetHandler();
		public event SearchInTargetHandler SearchInTarget;

		public delegate HLObject[] ActualOtherSideHLHandler(EditContent ec);
		public event ActualOtherSideHLHandler ActualOtherSideHL;

		/// <summary>
		/// Raised when the text selection changes in a row.
		/// </summary>
		public event SelectionChangedHandler SelectionChanged;

		private ConcordanceSettings.ColumnField activeColumn = ConcordanceSettings.ColumnField.Prefix;

		/// <summary>
		/// The source language of the hits; rows made afterwards use it (the form sets both languages before the data).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language SrcLang { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Language TrgLang { get; set; }

		/// <summary>
		/// The column whose edit box the rows use (focus, selection, copy).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConcordanceSettings.ColumnField ActiveColumn
		{
			get { return activeColumn; }
			set
			{
				if (activeColumn == value)
					return;
				activeColumn = value;
				if (ColumnChanged != null)
					ColumnChanged();
			}
		}

		/// <summary>
		/// The column under a point of the grid; None where no row or no edit box is.
		/// </summary>
		public ConcordanceSettings.ColumnField ColumnBelow(Point p)
		{
			int ix = ItemBelowIX(p);
			if (ix == -1)
				return ConcordanceSettings.ColumnField.None;
			ConcordanceRowControl row = GetRow(ix);
			if (row == null)
				return ConcordanceSettings.ColumnField.None;
			return row.ColumnBelow(row.PointToClient(PointToScreen(p)));
		}

		/// <summary>
		/// Lays the rows out again (after the column widths changed).
		/// </summary>
		public void RecalcLayout()
		{
			_RecalcLayout();
		}

		/// <summary>
		/// The grid graphics (fonts of the languages) changed: the rows get the new providers.
		/// </summary>
		public void onGridGraphicsChanged()
		{
			for (int i = 0; i != RowCount; ++i)
			{
				ConcordanceRowControl row = GetRow(i);
				if (row != null)
					setGraphicsProviders(row);
			}
			_RecalcLayout();
		}

		/// <summary>
		/// The translation grid's appearance (colours, edit box options) changed: the rows take it over.
		/// </summary>
		public void onTranslationGridAppearanceChanged()
		{
			for (int i = 0; i != RowCount; ++i)
			{
				ConcordanceRowControl row = GetRow(i);
				if (row != null)
					row.AppearanceOptions = TranslationGridAppearance.Instance;
			}
			_RecalcLayout();
		}

		private void setGraphicsProviders(ConcordanceRowControl row)
		{
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(SrcLang, TrgLang, TheGridGraphicsProvider.Targets.Concordance);
			row.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(TrgLang, SrcLang, TheGridGraphicsProvider.Targets.Concordance);
		}

		private bool is3Column()
		{
			return Is3Column == null || Is3Column();
		}

		#region rows

		protected override ConcordanceRowControl CreateRow()
		{
			ConcordanceRowControl row = new ConcordanceRowControl(new LanguagePair(SrcLang, TrgLang));
			row.Is3Column += row_Is3Column;
			row.SearchInTarget += row_SearchInTarget;
			row.ActualOtherSideHL += row_ActualOtherSideHL;
			row.GetActiveColumn += row_GetActiveColumn;
			row.CaretRunOutAtTop += row_CaretRunOutAtTop;
			row.CaretRunOutAtBottom += row_CaretRunOutAtBottom;
			row.GridNavigationKey += OnGridNavigationKey;
			row.TabPressed += row_TabPressed;
			row.SelectionChanged += row_SelectionChanged;
			return row;
		}

		protected override void DisposeRow(ConcordanceRowControl row)
		{
			row.Is3Column -= row_Is3Column;
			row.SearchInTarget -= row_SearchInTarget;
			row.ActualOtherSideHL -= row_ActualOtherSideHL;
			row.GetActiveColumn -= row_GetActiveColumn;
			row.CaretRunOutAtTop -= row_CaretRunOutAtTop;
			row.CaretRunOutAtBottom -= row_CaretRunOutAtBottom;
			row.GridNavigationKey -= OnGridNavigationKey;
			row.TabPressed -= row_TabPressed;
			row.SelectionChanged -= row_SelectionChanged;
			row.Dispose();
		}

		protected override void InitRowFromData(ConcordanceRowControl row)
		{
			setGraphicsProviders(row);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
		}

		private bool row_Is3Column()
		{
			return is3Column();
		}

		private bool row_SearchInTarget()
		{
			return SearchInTarget != null && SearchInTarget();
		}

		private HLObject[] row_ActualOtherSideHL(EditContent ec)
		{
			return ActualOtherSideHL != null ? ActualOtherSideHL(ec) : null;
		}

		private ConcordanceSettings.ColumnField row_GetActiveColumn()
		{
			return activeColumn;
		}

		private void row_CaretRunOutAtTop(Control sender, IEditBox eb, int x)
		{
			OnCaretRunOutAtTop(sender, x);
		}

		private void row_CaretRunOutAtBottom(Control sender, IEditBox eb, int x)
		{
			OnCaretRunOutAtBottom(sender, x);
		}

		/// <summary>
		/// Tab moves to the next column of the view (the row then focuses its edit box).
		/// </summary>
		private void row_TabPressed(Control sender)
		{
			if (is3Column())
			{
				if (activeColumn == ConcordanceSettings.ColumnField.Prefix)
					ActiveColumn = ConcordanceSettings.ColumnField.Middle;
				else if (activeColumn == ConcordanceSettings.ColumnField.Middle)
					ActiveColumn = ConcordanceSettings.ColumnField.Suffix;
				else
					ActiveColumn = ConcordanceSettings.ColumnField.Prefix;
			}
			else
			{
				ActiveColumn = activeColumn == ConcordanceSettings.ColumnField.Source
					? ConcordanceSettings.ColumnField.Target : ConcordanceSettings.ColumnField.Source;
			}
		}

		private void row_SelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged();
		}

		/// <summary>
		/// A click on an edit box of a row makes its column the active one, before the row becomes active.
		/// </summary>
		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Down && sender is ConcordanceRowControl)
			{
				ConcordanceSettings.ColumnField column = ColumnBelow(e.Location);
				if (column != ConcordanceSettings.ColumnField.None)
					ActiveColumn = column;
			}
			return base.OnMouseMsg(sender, ref e, m, sink);
		}

		#endregion
	}
}
