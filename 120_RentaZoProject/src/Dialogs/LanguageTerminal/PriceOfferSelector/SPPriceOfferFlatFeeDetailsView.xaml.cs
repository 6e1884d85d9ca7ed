/*
 * Code-behind for the flat fee details view: it builds and localizes the view, and turns the
 * period or comma key in the price box into the current culture's currency decimal separator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Interaction logic for SPPriceOfferFlatFeeDetailsView.xaml
    /// </summary>
    public partial class SPPriceOfferFlatFeeDetailsView : UserControl
    {
        public SPPriceOfferFlatFeeDetailsView()
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        private void tbPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Both keys insert the same culture separator; for example, where the separator is
                // ",", pressing "." also inserts ",".
                case Key.OemPeriod:
                case Key.OemComma:
                    {
                        string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                        // The separator replaces the selection (if any) at the caret position,
                        // and the caret is then moved just after the inserted separator.
                        int start = this.tbPrice.SelectionStart;
                        // With no selection, SelectionLength is 0 and Remove deletes nothing, so
                        // this is a plain insertion; for example, "12" with the caret at 2 becomes
                        // "12," with the caret at 3.
                        string templateString = this.tbPrice.Text.Remove(start, this.tbPrice.SelectionLength).Insert(start, decimalSeparator);
                        this.tbPrice.Text = templateString;
                        this.tbPrice.CaretIndex = start + decimalSeparator.Length;
                        // Marking the key as handled stops the typed character from being inserted
                        // in addition to the separator.
                        e.Handled = (true);
                        break;
                    }
            }
        }
    }
}
