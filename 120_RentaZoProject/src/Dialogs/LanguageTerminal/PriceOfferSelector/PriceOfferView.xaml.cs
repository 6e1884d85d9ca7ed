/*
 * Code-behind for a user control that loads its XAML, then applies localized texts from the
 * executing assembly.
 */
using System.Reflection;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Interaction logic for PriceOfferView.xaml
    /// </summary>
    public partial class PriceOfferView : UserControl
    {
        public PriceOfferView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the controls it localizes already exist.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
