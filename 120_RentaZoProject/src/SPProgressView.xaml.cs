/*
 * Progress view that localizes its texts outside the designer and positions its four status popups
 * with one shared placement callback.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RentaZo.Controls;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPProgressView.xaml
    /// </summary>
    internal partial class SPProgressView : UserControl
    {
        public SPProgressView()
        {
            InitializeComponent();

            // Returning early in the designer also skips the popup placement setup below.
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			this.pFinished.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.placePopup);
			this.pInProgress.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.placePopup);
			this.pNotStarted.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.placePopup);
			this.pNeedsAttention.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.placePopup);
		}

		private CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
		{
			// Centres the popup horizontally on its target and puts its top 2 px above the
			// target's bottom edge. Example: a 100-wide popup on a 60-wide, 20-high target lands
			// at (-20, 18).
			CustomPopupPlacement above = new CustomPopupPlacement(new Point((targetSize.Width - popupSize.Width )/ 2 , targetSize.Height- 2), PopupPrimaryAxis.None);
			return new CustomPopupPlacement[] { above};
		}
	}
}
