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

        /// <summary>
        /// Turns both the period and the comma key into the current culture's currency decimal
        /// separator, so either key works whatever the keyboard layout.
        /// </summary>
        private void tbPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPeriod:
                case Key.OemComma:
                    {
                        string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                        // The separator is always appended at the end of the text, wherever the
                        // caret or selection was, and the caret is then moved to the end.
                        string templateString = this.tbPrice.Text + decimalSeparator;
                        this.tbPrice.Text = templateString;
                        this.tbPrice.CaretIndex = templateString.Length;
                        // Stops the pressed character itself from also being inserted.
                        e.Handled = (true);
                        break;
                    }
            }
        }
    }
}
