/*
 * Code-behind for the price offer details view, which builds its XAML content and then passes
 * itself to the control localizer.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Displays the details of a price offer.
    /// </summary>
    public partial class SPPriceOfferDetailsView : UserControl
    {
        public SPPriceOfferDetailsView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the element tree it receives already exists.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
    }
}
