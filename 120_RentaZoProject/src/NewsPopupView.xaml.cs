/*
 * Shows a popup anchored to a screen point given in device pixels. On Loaded, the window is placed
 * so its right edge lines up with that point, 5 units below it. Its height is capped to end above
 * the application main form's bottom edge. When the popup loses activation it closes and returns
 * focus to the main form unless the hyperlink flag is set.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Bridarix.Utils.GUI;
using RentaZo.Controls;

namespace RentaZo.Project
{
    [NonLocalized]
    public partial class NewsPopupView : Window
    {
        private Point originalReferenceLocation;
        private Point referenceLocation;

        // The Deactivated handler gets executed before the click handler of the hyperlink. So we need to check if the user has clicked the link or has clicked somewhere else 
        private bool hyperlinkClicked = false;

        public NewsPopupView()
        {
            InitializeComponent();
        }

        public NewsPopupView(Point referenceLocation)
            : this()
        {
            // Stored in device pixels and converted only later, because the conversion needs a
            // loaded visual.
            this.originalReferenceLocation = referenceLocation;
        }

        private void updatePosition()
        {
            // FromVisual needs the window to be shown, so this runs from Loaded.
            Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;

            this.referenceLocation = m.Transform(this.originalReferenceLocation);

            // For example, point X 800 with Width 300 gives Left 500.
            this.Left = this.referenceLocation.X - this.Width;
            this.Top = this.referenceLocation.Y + 5;

            double MaxY = this.transformY(ThreadParentFormHelper.ApplicationMainForm.Bottom, m);
            // Keeps a 40-unit margin above the main form's converted bottom edge.
            this.MaxHeight = MaxY - this.Top - 40;
        }

        private double transformY(int y, Matrix m)
        {
            return m.Transform(new Point(0, y)).Y;
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);

            this.Close();

            if (!this.hyperlinkClicked)
            {
                ThreadParentFormHelper.ApplicationMainForm.Activate();
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks navigation handled so the Hyperlink does not navigate itself.
            e.Handled = true;
            this.hyperlinkClicked = true;
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            this.updatePosition();
        }
    }
}
