/*
 * Loads the XAML-defined content of this user control, then passes the executing assembly and the
 * control to the shared ControlLocalizer so it can set the texts of its WPF elements.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Interaction logic for PriceOfferDetailsView.xaml
    /// </summary>
    public partial class PriceOfferDetailsView : UserControl
    {
        public PriceOfferDetailsView()
        {
            InitializeComponent();

            Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
