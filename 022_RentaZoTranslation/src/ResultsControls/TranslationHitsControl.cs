using System.ComponentModel;
using System.Windows.Forms;
using MouseSB;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// The hit list of the lookup results pane (written from its callers: TranslationResultsControl and the
	/// TranslationControl partials). One TranslationHitRow a hit; the active row is the selected hit, and a double
	/// click on a row asks the owner to insert that hit.
	/// </summary>
	[NonLocalized]
	[DesignerCategory("Component")]
	internal class TranslationHitsControl : GridContainer<ITextPairProvider, TranslationHitRow>
	{
		public delegate void CustomizeAppearanceDelegate();

		public delegate void HitChosenEventHandler(object arg, ushort newSegmentStatus);

		/// <summary>
		/// The status the view shows for a row that got an inserted hit (the value the editor's own insert commands pass).
		/// </summary>
		private const ushort insertedHitStatus = 2000;

		private LanguagePair lp;

		/// <summary>
		/// Raised with the hit of a row the user double clicked.
		/// </summary>
		public event HitChosenEventHandler RowChosen;

		public event MouseOverControlEventHandler MouseOverControl;

		/// <summary>
		/// The owner's handler that opens the appearance settings of the hit list.
		/// </summary>
		public CustomizeAppearanceDelegate OnCustomizeAppearance;

		/// <summary>
		/// The hits the rows show, in display order.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TranslationHitCollection Source { get; set; }

		/// <summary>
		/// The language pair of the hits; rows made afterwards use it.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LanguagePair LanguagePair
		{
			set { lp = value; }
		}

		public void OnMouseOverControl()
		{
			if (MouseOverControl != null)
				MouseOverControl(this);
		}

		protected override TranslationHitRow CreateRow()
		{
			TranslationHitRow row = new TranslationHitRow(lp);
			row.Chosen += row_Chosen;
			return row;
		}

		protected override void DisposeRow(TranslationHitRow row)
		{
			row.Chosen -= row_Chosen;
			row.Dispose();
		}

		/// <summary>
		/// The colours depend on the kind of hit, so they are set after the row got its data.
		/// </summary>
		protected override void InitRowFromData(TranslationHitRow row)
		{
			row.AppearanceOptions = TranslationHitsAppearance.GetAppearanceForHit(row.DataTypeStr());
		}

		private void row_Chosen(object sender, System.EventArgs e)
		{
			TranslationHitRow row = (TranslationHitRow)sender;
			if (row.RowNumber != ActiveRowNum)
				ActiveRowNum = row.RowNumber;
			if (RowChosen != null)
				RowChosen(row.Data, insertedHitStatus);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			OnMouseOverControl();
		}

		/// <summary>
		/// Moves over the rows report the list as the control under the mouse; a right click on a row opens the
		/// list's context menu.
		/// </summary>
		public override bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
		{
			if (m == Msg.Move)
				OnMouseOverControl();
			// The menu is opened before the grid's own handling, which consumes a release where the press was.
			if (sink && m == Msg.Up && e.Button == MouseButtons.Right && this.ContextMenuStrip != null)
				this.ContextMenuStrip.Show(PointToScreen(e.Location));
			return base.OnMouseMsg(sender, ref e, m, sink);
		}
	}
}
