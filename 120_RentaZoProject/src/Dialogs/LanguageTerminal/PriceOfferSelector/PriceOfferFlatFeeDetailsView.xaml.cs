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
                        // The separator replaces the selection (if any) at the caret position,
                        // and the caret is then moved just after the inserted separator.
                        var start = tbPrice.SelectionStart;
                        var text = tbPrice.Text.Remove(start, tbPrice.SelectionLength).Insert(start, decimalSeparator);
                        tbPrice.Text = text;
                        tbPrice.CaretIndex = start + decimalSeparator.Length;
                        // Handled stops the key's own character from being inserted as well.
                        e.Handled = true;
                    }

                    break;
            }
        }
    }
}
