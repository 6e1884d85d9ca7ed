/*
 * Code-behind for the popup that asks the user to customize compare box messages. The constructor
 * builds the XAML content, localizes its texts, binds it to the supplied view model and, unless
 * asked not to, animates the popup grid into view. Closing the popup is delegated to the view
 * model's IsPopupOpened flag.
 */
using System.Windows;
using System.Windows.Media;
using RentaZo.Controls.WPF.Configuration.CompareBox;
using RentaZo.TranslationMemory.Common;
using DialogResult = System.Windows.Forms.DialogResult;

namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    /// <summary>
    /// Interaction logic for CustomizeCompareBoxMessageControl.xaml
    /// </summary>
    public partial class CustomizeCompareBoxMessageControl
    {
        #region Constructors

        public CustomizeCompareBoxMessageControl(CustomizeCompareBoxMessageViewModel viewModel, bool animate = true)
        {
            // This must run first: it creates gridPopup and the named elements that the localizer
            // and the animation use.
            InitializeComponent();

            this.viewModel = viewModel;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Setting the DataContext makes the view model's commands and IsPopupOpened flag
            // available to the XAML bindings.
            this.DataContext = viewModel;

            if (animate)
            {
                initiateAnimation();
            }
        }

        #endregion

        #region Fields

        private CustomizeCompareBoxMessageViewModel viewModel;

        #endregion

        #region Methods

        /// <summary>
        /// Only clears the view model flag. Nothing in this class removes or hides the control
        /// directly.
        /// </summary>
        public void Close()
        {
            viewModel.IsPopupOpened = false;
        }

        #region Private methods

        private void initiateAnimation()
        {
            initiateTranslateTransformAnimation(gridPopup);
            initiateOpacityAnimation(gridPopup);
        }

        private void initiateTranslateTransformAnimation(FrameworkElement element)
        {
            // Starts the element 50 units below its final position. The animation then moves Y
            // from that value to 0 over 350 ms, so the popup slides up into place.
            var tr = new TranslateTransform(0, 50);
            element.SetValue(RenderTransformProperty, tr);

            var duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 350));
            var da = new System.Windows.Media.Animation.DoubleAnimation(0, duration);
            tr.BeginAnimation(TranslateTransform.YProperty, da);
        }

        private void initiateOpacityAnimation(FrameworkElement element)
        {
            var duration = new Duration(new System.TimeSpan(0, 0, 0, 0, 300));
            // Fades the element from fully transparent to opaque over 300 ms, so the fade ends 50
            // ms before the slide does.
            var da = new System.Windows.Media.Animation.DoubleAnimation(0, 1, duration);
            element.BeginAnimation(OpacityProperty, da);
        }

        #endregion

        #endregion
    }
}
