using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Interaction logic for PriceOfferFlatFeeDetailsView.xaml
    /// </summary>
    public partial class PriceOfferFlatFeeDetailsView : UserControl
    {
        public PriceOfferFlatFeeDetailsView()
        {
            InitializeComponent();

            Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// The period and comma keys both insert the current culture's currency decimal separator.
        /// This keeps the typed text parseable into the decimal Price under that culture.
        /// </summary>
        private void tbPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPeriod:
                case Key.OemComma:
                    {
                        // User only able to enter the localized decimal separator character.
                        var decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                        // The separator is always appended at the end of the text, whatever the
                        // caret position or selection, and the caret is then moved to the end.
                        var text = tbPrice.Text + decimalSeparator;
                        tbPrice.Text = text;
                        tbPrice.CaretIndex = text.Length;
                        // Handled stops the key's own character from being inserted as well.
                        e.Handled = true;
                    }

                    break;
            }
        }
    }
}
