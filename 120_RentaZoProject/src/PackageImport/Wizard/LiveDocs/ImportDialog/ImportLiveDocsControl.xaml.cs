/*
 * Builds the user control from its XAML and, only when not running inside the WPF designer,
 * applies localized texts to all its WPF elements from the executing assembly.
 */
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
    /// <summary>
    /// Interaction logic for ImportLiveDocsControl.xaml
    /// </summary>
    public partial class ImportLiveDocsControl : UserControl
    {
        public ImportLiveDocsControl()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(
                    System.Reflection.Assembly.GetExecutingAssembly(),
                    this);
            }
        }
    }
}
