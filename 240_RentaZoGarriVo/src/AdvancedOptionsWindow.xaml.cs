/*
 * Passes the given view model to the closeable base window, then loads the XAML-defined layout.
 */
namespace RentaZo.GarriVo
{
    /// <summary>
    /// Interaction logic for AdvancedOptionsWindow.xaml
    /// </summary>
    internal partial class AdvancedOptionsWindow : CloseableWindow
    {
        public AdvancedOptionsWindow(AdvancedOptionsDesignViewModel advancedVM)
        : base(advancedVM)
        {
            InitializeComponent();
        }
    }
}
