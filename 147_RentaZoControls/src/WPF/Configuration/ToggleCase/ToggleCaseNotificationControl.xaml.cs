/*
 * Shows a toggle case notification popup bound to the view model passed to the constructor, which
 * it keeps both as a field and as its DataContext. Closing works through that view model's
 * IsPopupOpened flag rather than through the visuals, so anything bound to the flag reacts. By
 * default, gridPopup fades in over 350 ms when the control is built.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Configuration.ToggleCase
{
    /// <summary>
    /// Interaction logic for ToggleCaseNotificationControl.xaml
    /// </summary>
    public partial class ToggleCaseNotificationControl : UserControl
    {
        private ToggleCaseNotificationViewModel viewModel;

        /// <summary>
        /// Pass animate as false to show the popup at full opacity immediately, with no fade-in.
        /// </summary>
        public ToggleCaseNotificationControl(ToggleCaseNotificationViewModel viewModel, bool animate = true)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            this.DataContext = viewModel;

            if (animate)
            {
                initiateAnimation();
            }
        }

        public ToggleCaseNotificationViewModel ViewModel => viewModel;

        public void Close()
        {
            // Does not set IsHandled, so a popup closed this way stays unhandled, unlike one
            // closed through either command.
            viewModel.IsPopupOpened = false;
        }

        private void initiateAnimation()
        {
            initiateOpacityAnimation(gridPopup);
        }

        private void initiateTranslateTransformAnimation(FrameworkElement element)
        {
            // Places the element 50 units below its layout position and replaces any
            // RenderTransform it already had.
            var translateTransform = new TranslateTransform(0, 50);
            element.SetValue(FrameworkElement.RenderTransformProperty, translateTransform);
            var duration = new Duration(TimeSpan.FromMilliseconds(350));
            // Only the To value is given, so the animation starts from the current Y of 50 and
            // slides to 0 over 350 ms.
            var translateTransformAnimation = new System.Windows.Media.Animation.DoubleAnimation(0, duration);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, translateTransformAnimation);
        }

        private void initiateOpacityAnimation(FrameworkElement element)
        {
            var duration = new Duration(TimeSpan.FromMilliseconds(350));
            // Runs from 0 to 1, so the element starts fully transparent whatever Opacity it had
            // and ends fully visible.
            var opacityAnimation = new System.Windows.Media.Animation.DoubleAnimation(0, 1, duration);
            element.BeginAnimation(FrameworkElement.OpacityProperty, opacityAnimation);
        }
    }
}
