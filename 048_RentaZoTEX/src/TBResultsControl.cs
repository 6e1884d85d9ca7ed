using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TEX.Data;
using RentaZo.Utils.Gui;

using MouseSB;

namespace RentaZo.TEX
{
	/// <summary>
	/// The term extraction screen's pane of termbase hits for the active candidate (in no part; written from its
	/// caller, TEXControl, after its sibling OccurrenceControl): a grid of TBResultsRow, one a hit.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class TBResultsControl : UserControl, ISB
	{
		private readonly TBResultsGrid grid;
		private readonly SBH _SBH;

		public TBResultsControl()
		{
			_SBH = new SBH(this);
			grid = new TBResultsGrid { Dock = DockStyle.Fill };
			Controls.Add(grid);
			SBH.AddControlToSB(grid);
		}

		/// <summary>The grid of hits.</summary>
		public TBResultsGrid Grid => grid;

		/// <summary>The screen's layout preferences (set by TEXControl).</summary>
		public TEXOptions Options { get; set; }

		/// <summary>Raised when the user clicks into the pane, making it the active results grid.</summary>
		public ActiveOccurrenceGridHandler ActiveOccurrenceGridChanged;

		public SBH SBH => _SBH;

		/// <summary>The languages of the hits: the source side is the project's source language.</summary>
		public void InitLangPair(LanguagePair lp)
		{
			grid.LanguagePair = lp;
		}

		/// <summary>Shows the given hits (none: the list is emptied).</summary>
		public void UpdateResultsControl(TEXDocument doc, List<TBOccurrenceHit> hits)
		{
			grid.DataBinder = new TBResultsGridDataBinder(hits ?? new List<TBOccurrenceHit>());
		}

		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (sink && m == Msg.Up && ActiveOccurrenceGridChanged != null)
				ActiveOccurrenceGridChanged(this, null);
			return false;
		}

		public bool OnMouseLeft(object sender)
		{
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ActiveOccurrenceGridChanged = null;
				SBH.RemoveControlFromSB(grid);
				grid.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The grid of TBResultsControl (written with it).</summary>
	[NonLocalized]
	[DesignerCategory("Component")]
	public class TBResultsGrid : GridContainer<TBOccurrenceHit, TBResultsRow>
	{
		private LanguagePair LP;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LanguagePair LanguagePair
		{
			get => LP;
			set => LP = value;
		}

		protected override TBResultsRow CreateRow()
		{
			return new TBResultsRow(LP) { AppearanceOptions = TranslationGridAppearance.Instance };
		}

		protected override void InitRowFromData(TBResultsRow row)
		{
			row.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(LP.Source, LP.Source, TheGridGraphicsProvider.Targets.Grid);
			row.AppearanceOptions = TranslationGridAppearance.Instance;
		}

		protected override void DisposeRow(TBResultsRow row)
		{
			row.Dispose();
		}
	}

	/// <summary>The hits TBResultsGrid shows, read-only (written with it, after OccurrenceGridDataBinder).</summary>
	public class TBResultsGridDataBinder : IGridDataBinder<TBOccurrenceHit>
	{
		private readonly List<TBOccurrenceHit> hits;

		public event IGridDataBinderDataUpdatedHandler? DataUpdated;

		public TBResultsGridDataBinder(List<TBOccurrenceHit> hits)
		{
			this.hits = hits;
		}

		public int RowCount { get => hits.Count; }

		public int MaxRowNumber { get => hits.Count + 1; }

		public int GetOriginalRowNumber(int row) => -1;

		public TBOccurrenceHit this[int row]
		{
			get
			{
				if (row < 0 || row >= hits.Count)
					throw new ArgumentOutOfRangeException("row", "RowCount: " + RowCount + "; requested: " + row);
				return hits[row];
			}
			// Rows are read-only.
			set
			{
			}
		}

		public void ForceSaveData()
		{ }

		public bool IsRowUpdated(int row) => false;

		public void ClearUpdateFlag(int row)
		{ }

		public void DataUpdateReadyOnView()
		{ }

		public void UpdateView()
		{
			DataUpdated?.Invoke(false);
		}
	}
}
