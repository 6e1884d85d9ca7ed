/*
 * Code-behind for a sort box user control; after loading its XAML it passes itself and its
 * assembly to ControlLocalizer to set its texts.
 */
using System.Windows.Controls;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Interaction logic for SortBoxView.xaml
    /// </summary>
    public partial class SortBoxView : UserControl
    {
        public SortBoxView()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
    }
}
