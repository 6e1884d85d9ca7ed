using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation.Lookup
{
	/// <summary>
	/// Base of the compare views of the lookup results pane (written from its callers: TranslationResultsControl
	/// swaps a TextCompareCtrl and a SegmentCompareControl behind it; CustomizeCompareViewWindow previews both).
	/// A view shows the current source segment next to the source and target of the selected hit.
	/// </summary>
	public abstract class SegmentCompareControlBase : UserControl
	{
		/// <summary>
		/// Raised when the mouse moves over the view, so the results pane can report itself as the control under the mouse.
		/// </summary>
		public event MouseOverControlEventHandler MouseOverControl;

		/// <summary>
		/// Prepares fonts, directions and edit boxes for the language pair; called again when the pair changes.
		/// </summary>
		public abstract void Initialize(LanguagePair lp);

		/// <summary>
		/// Shows the current source and the given hit; a null hit shows the current source alone.
		/// </summary>
		public abstract void UpdateHit(Segment currentSource, ITextPairProvider hit);

		/// <summary>
		/// Stacked layout: the view shows only the segments.
		/// </summary>
		public abstract void SetVerticalOrientation();

		/// <summary>
		/// Side-by-side layout: the view also hosts the hit's meta data control.
		/// </summary>
		public abstract void SetHorizontalOrientation(HitMetaControl hitMeta);

		/// <summary>
		/// The layout last set; the stacked one unless a view keeps its own.
		/// </summary>
		public virtual Orientation Orientation => Orientation.Vertical;

		/// <summary>
		/// Empties the view.
		/// </summary>
		public virtual void Clear()
		{
			this.UpdateHit(null, null);
		}

		/// <summary>
		/// Hides the view's pop-up tips while the compare view settings are open; views without tips do nothing.
		/// </summary>
		internal virtual void CloseNotifications()
		{
		}

		/// <summary>
		/// Lets the view show its pop-up tips again after the settings are saved.
		/// </summary>
		internal virtual void ShowNotifications()
		{
		}

		/// <summary>
		/// Mouse move handler of the view and its boxes.
		/// </summary>
		protected void onMouseMove(object sender, MouseEventArgs e)
		{
			if (MouseOverControl != null)
				MouseOverControl(this);
		}
	}
}
