/*
 * Popup window placed beside a reference element on screen. The constructor stores the raw
 * reference values and hides the window with an opacity of 0. Window_Loaded then converts the
 * location and the parent form's bottom-right corner into device-independent units.
 * Window_ContentRendered runs once ActualWidth and ActualHeight are known: it places the window to
 * the right of the reference, flips it left or up where it would pass the parent's corner, shows
 * the matching arrow path and makes the window visible. Losing activation closes the window.
 */
using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.Utils.Gui;

using System;
using System.Windows;
using System.Windows.Media;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    /// <summary>
    /// Interaction logic for ItemListOverlayView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ItemListOverlayView : Window
    {
        /// <summary>
        /// The location is a raw screen point from the caller, in device pixels; Window_Loaded
        /// converts it to device-independent units. The height is already in device-independent units.
        /// </summary>
        private Point originalReferenceLocation;
        private double originalReferenceHeight;

        private Point referenceLocation;
        private Point bottomRightLimit;
        private double referenceHeight;
        private double referenceWidth;

        private OverlayExpandDirection expandDirection = OverlayExpandDirection.BottomRight;

        public ItemListOverlayView( Point referenceLocation, double referenceHeight, double referenceWidth )
        {
            InitializeComponent();
            this.originalReferenceLocation = referenceLocation;
            this.originalReferenceHeight = referenceHeight;
            this.referenceWidth = referenceWidth;
            // Keeps the window invisible until Window_ContentRendered has moved it, so it is never
            // seen at its default position.
            this.Opacity = 0;
        }

        /// <summary>
        /// Closes as soon as the user activates anything else, such as by clicking outside the
        /// popup.
        /// </summary>
        protected override void OnDeactivated( EventArgs e )
        {
            base.OnDeactivated( e );
            this.Close();
        }

        private void Window_ContentRendered( object sender, EventArgs e )
        {
            // For example, a reference at X=100 and Y=300 with width 200 and height 40 gives a
            // left of 305 and a top of 300-30+20=290, so the reference's vertical middle lines up
            // 30 units below the window's top.
            double windowLeft = referenceLocation.X + referenceWidth + 5;
            double windowTop = referenceLocation.Y - 30 + referenceHeight / 2;

            // When flipped left, the window ends 5 units before the reference's left edge,
            // mirroring the 5-unit gap on the right side.
            if( windowLeft + ActualWidth > bottomRightLimit.X )
            {
                expandDirection = OverlayExpandDirection.BottomLeft;
                windowLeft = referenceLocation.X - ActualWidth - 5;
            }

            if( windowTop + ActualHeight > bottomRightLimit.Y )
            {
                if( expandDirection == OverlayExpandDirection.BottomRight )
                    expandDirection = OverlayExpandDirection.TopRight;
                else
                    expandDirection = OverlayExpandDirection.TopLeft;

                // When flipped up, the window's bottom sits 30 units below the reference's middle;
                // with ActualHeight 150 and the numbers above, the top is 300+20-150+30=200.
                windowTop = referenceLocation.Y + referenceHeight / 2 - ActualHeight + 30;
            }

            this.Left = windowLeft;
            this.Top = windowTop;

            setVisibilities();

            this.Opacity = 1;
        }

        /// <summary>
        /// BottomRight needs no change here; each of the other cases hides pathBottomRight and
        /// shows its own path.
        /// </summary>
        private void setVisibilities()
        {
            switch( expandDirection )
            {
                case OverlayExpandDirection.BottomLeft:
                    pathBottomRight.Visibility = Visibility.Hidden;
                    pathBottomLeft.Visibility = Visibility.Visible;
                    break;

                case OverlayExpandDirection.TopRight:
                    pathBottomRight.Visibility = Visibility.Hidden;
                    pathTopRight.Visibility = Visibility.Visible;
                    break;

                case OverlayExpandDirection.TopLeft:
                    pathBottomRight.Visibility = Visibility.Hidden;
                    pathTopLeft.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // Convert the locations from device pixels to device independent units
            Matrix toDpiTarget = PresentationSource.FromVisual( this ).CompositionTarget.TransformFromDevice;
            referenceLocation = toDpiTarget.Transform( originalReferenceLocation );

            IParentForm actualParent = ThreadParentFormHelper.CurrentThreadsParentForm;
            // The parent form's Right and Bottom values are converted with the same matrix as the
            // location, which treats them as device pixels.
            bottomRightLimit = toDpiTarget.Transform( new Point( actualParent.Right, actualParent.Bottom ) );
            
            // The height is the caller's ActualHeight, already in device independent units, so it
            // is used unscaled like the width.
            referenceHeight = originalReferenceHeight;
        }
    }
}
